using UnityEngine;

public class FreedriveBluePrints : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Any saved PlayerPrefs key equal to this object's name hides the object on every load.
		if(PlayerPrefs.HasKey(name))
			gameObject.SetActive(false);
	}
	
}
