/*
 * Sets the AudioSource volume to the music setting over six on start and on each enable.
 */
using UnityEngine;

public class ControlMusic : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UpdateVolume ();
	}

	void OnEnable()
	{
		UpdateVolume ();
	}

	void Update()
	{
	}
	
	public void UpdateVolume()
	{
		GetComponent<AudioSource>().volume = RALVENIXGameConstants.music / 6f;
	}
}
