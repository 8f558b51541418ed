using UnityEngine;

/// <summary>
/// The level select pages: one slide is shown at a time, and a swipe moves to the next or previous one.
/// </summary>
public class LevelSelect : MonoBehaviour {

	public static LevelSelect instance;
	public GameObject[] slides;
	public int currentSlide;

	void Awake ()
	{
		instance = this;
		ShowSlide (0);
	}

	public void NextSlide ()
	{
		if (currentSlide < slides.Length - 1)
			ShowSlide (currentSlide + 1);
	}

	public void PreviousSlide ()
	{
		if (currentSlide > 0)
			ShowSlide (currentSlide - 1);
	}

	void ShowSlide (int slide)
	{
		currentSlide = slide;
		for (int i = 0; i < slides.Length; i++)
			slides [i].SetActive (i == slide);
	}
}
