// Stand-in for the car kit that drives the player's car (VehicleControl) and follows it (CarCameras): the
// values that the scripts set; no physics or rendering.
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
	public int currentGear;
	public float accel;
}

public class CarCameras : MonoBehaviour { }
