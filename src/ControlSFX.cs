using UnityEngine;

public class ControlSFX : MonoBehaviour {

	public AudioSource[] myAudio;

	// Use this for initialization
	void Start () {
	
		UpdateVolume ();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateVolume()
	{

			myAudio = GetComponents <AudioSource>();
		//also stop volume to 0 if user has turned off the sfx
			if (myAudio.Length > 0)
			{
				for (int i = 0; i < myAudio.Length; i++)
				{
					// SFX_STATE defaults to on; when it is 0, every source is muted whatever the
					// sfx level is.
					if(PlayerPrefs.GetInt("SFX_STATE", 1) != 0)
						myAudio[i].volume = RALVENIXGameConstants.sfx / 6f;
				else
						myAudio[i].volume = 0f;
				}
			}
	}
}
