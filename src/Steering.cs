/*
 * Keeps a wheel angle, reachable through the instance that woke last.
 */
using UnityEngine;

public class Steering : MonoBehaviour {

	public static Steering instance;
	public float wheelAngle;

	void Awake ()
	{
		instance = this;
	}
}
