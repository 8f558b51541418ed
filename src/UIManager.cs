using UnityEngine;

public class UIManager : MonoBehaviour {

	public static UIManager ui;
	public GameObject onScreenUIPanel;

	void Awake ()
	{
		ui = this;
	}

	// The accelerator pedal of the on-screen controls.
	public void Accelerator (float value)
	{
		GameManager.gameManager.temp.GetComponent<VehicleControl> ().accel = value;
	}
}
