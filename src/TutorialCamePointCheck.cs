/*
 * Runs a scripted tutorial stop when a car hits this object. It freezes the car, hides the driving
 * UI and minimap canvas, eases mainCam to camPosToFix, and shows tunnelShowPopup.
 * TunnelShowContinue and then CollectLetterContinue move the sequence on. The last step removes
 * this collider, restores the UI, turns on the checkpoint and compass, and targets the first
 * parking spot. GameManager.explain stays true until that step.
 */
using UnityEngine;
using System.Collections;

public class TutorialCamePointCheck : MonoBehaviour {

	Rigidbody carRigidbody;
	public GameObject CheckPoint; 
	public GameObject compassArrow;

	public Transform mainCam;

	public Transform camPosToFix ;

	public GameObject tunnelShowPopup;
	public GameObject collectLetterPopup;

	public GameObject miniMap;

	public VehicleControl carControl;

	void Start () {

		// Overrides any miniMap set in the inspector; if no object named MiniMapCircle exists, the
		// minimap calls below fail.
		miniMap = GameObject.Find ("MiniMapCircle");
	}

	void OnCollisionEnter (Collision c )
	{
		
		// Only objects tagged Car start the sequence. The rigidbody and VehicleControl are looked
		// up on the hit object or its parents.
		if (c.gameObject.tag == "Car") {
			if (carRigidbody == null) {
				carRigidbody = c.gameObject.GetComponentInParent<Rigidbody> ();
			}
			carControl = c.gameObject.GetComponentInParent<VehicleControl> ();


			Camera.main.GetComponent<CarCameras> ().enabled = false;
			UIManager.ui.onScreenUIPanel.SetActive (false);
			GameManager.gameManager.explain = true;
			// Gear, accelerator input and accel are all zeroed so the car stops driving while the
			// popups are up.
			carControl.currentGear = 0;
			UIManager.ui.Accelerator (0);
			carControl.accel = 0;

			// Child 1 of the minimap holds the Canvas hidden for the sequence;
			// CollectLetterContinue enables it again.
			miniMap.transform.GetChild (1).GetComponent<Canvas> ().enabled = false;
			StartCoroutine (TurnCamera ());

			StartCoroutine (ShowTunnelContinuePopup ());
				

		}
	}

	/// <summary>
	/// lerpProgress grows by half of deltaTime each frame, so the move lasts about 2 seconds. Each
	/// step lerps from the current pose, so the camera closes in quickly and lands exactly on the
	/// target when progress reaches 1.
	/// </summary>
	IEnumerator TurnCamera()
	{
		float lerpProgress = 0.0f;
		while (lerpProgress < 1f)
		{
			lerpProgress += Time.deltaTime * 0.5f;//lerp the CameraPivot to the transform of the parking
			mainCam.position = Vector3.Lerp (mainCam.position, camPosToFix.position, lerpProgress);

			mainCam.rotation = Quaternion.Lerp (mainCam.rotation, camPosToFix.rotation, lerpProgress);
			yield return null;
		}
		yield return null;

	}

	IEnumerator ShowTunnelContinuePopup()
	{
		// Waits 0.3 seconds and runs alongside the camera move, so the popup can appear before the
		// camera arrives.
		yield return new WaitForSeconds(0.3f);
		tunnelShowPopup.SetActive (true);
	}

	public void TunnelShowContinue()
	{
		tunnelShowPopup.SetActive (false);
		Camera.main.GetComponent<CarCameras> ().enabled = true;
		if (Steering.instance != null)
		Steering.instance.wheelAngle = 0;
		StartCoroutine (ShowLetterCollectPopup ());
	}

	IEnumerator ShowLetterCollectPopup()
	{
		yield return new WaitForSeconds(1);
		collectLetterPopup.SetActive (true);
	}

	public void CollectLetterContinue()
	{
		
		// Removing the BoxCollider keeps the sequence from starting again when the car drives on.
		Destroy (GetComponent<BoxCollider> ());
		miniMap.transform.GetChild (1).GetComponent<Canvas> ().enabled = true;
		UIManager.ui.onScreenUIPanel.SetActive (true);
		CheckPoint.SetActive (true);
		GameManager.gameManager.currentParkingspot = GameManager.gameManager.allParkings [0].gameObject;
		compassArrow.SetActive (true);
		collectLetterPopup.SetActive (false);
		if (Steering.instance != null)
		Steering.instance.wheelAngle = 0;

		GameManager.gameManager.explain = false;
	}


}
