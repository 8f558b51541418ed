using UnityEngine;

/// <summary>
/// The round in the HUD: which level is played, the player's car and the parking spots.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager gameManager;

	public int thisLevelNumber;
	public int nextLevelNumber;

	public GameObject temp;
	public GameObject currentParkingspot;
	public Transform[] allParkings;
	public bool explain;

	void Awake ()
	{
		gameManager = this;
		// The level is the one LevelDataManager (or GameOver) started.
		thisLevelNumber = RALVENIXGameConstants.startLevelNo;
		nextLevelNumber = thisLevelNumber + 1;
	}
}
