/*
 * Reads a press-and-release of mouse button 0 each frame as a swipe and pages LevelSelect: left
 * calls NextSlide, right calls PreviousSlide, and up and down are only logged.
 */
using UnityEngine;

public class SwipeScript  : MonoBehaviour {


	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;
	public RectTransform[] panels;

	void Update()
	{
		Swipe ();
	}


	public void Swipe () {

		if (Input.GetMouseButtonDown (0)) {
			firstPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
		}

		if (Input.GetMouseButtonUp (0)) {
			secondPressPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			currentSwipe = new Vector2 (secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			// After normalising, only direction counts. A component inside ±0.5 means within 30°
			// of the axis, so a drag of (100, 40) becomes about (0.93, 0.37) and counts as right.
			// A diagonal such as (0.71, 0.71) and a tap with no movement match no direction.
			currentSwipe.Normalize ();

			//swipe upwards
			if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
				Debug.Log ("up swipe");

			}
			//swipe down
			if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f) {
				Debug.Log ("down swipe");

			}
			//swipe left
			if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
				Debug.Log ("left swipe");
				LevelSelect.instance.NextSlide();

			}
			//swipe right
			if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
				Debug.Log ("right swipe");
				LevelSelect.instance.PreviousSlide();
			}
		}
	}


}
