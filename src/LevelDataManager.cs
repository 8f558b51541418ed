/*
 * Keeps a single LevelDataManager across scene loads; later copies destroy themselves.
 * LoadNextLevel stores the level number and play state, loads roadsigns alone, then adds Level_N
 * and HUD on top. For example, level 3 adds Level_3, and GameManager reads startLevelNo when it
 * wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts city-driving levels: the city, the level and the HUD. Kept across scenes.
/// </summary>
public class LevelDataManager : MonoBehaviour {

	public static LevelDataManager instance;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public void LoadNextLevel (int levelNumber)
	{
		RALVENIXGameConstants.startLevelNo = levelNumber;
		RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;
		SceneManager.LoadScene ("roadsigns");
		SceneManager.LoadScene ("Level_" + levelNumber, LoadSceneMode.Additive);
		SceneManager.LoadScene ("HUD", LoadSceneMode.Additive);
	}

	public void RestartLevel (int levelNumber)
	{
		LoadNextLevel (levelNumber);
	}
}
