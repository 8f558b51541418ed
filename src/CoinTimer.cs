/*
 * Registers its parent as the GameManager's current parking spot, starts timing once the temp
 * object comes within 60 units, and after 8 seconds hands over to nextPoint while hiding its own
 * parent.
 */
using UnityEngine;

public class CoinTimer : MonoBehaviour {


	public static CoinTimer instance;
	public float deactiveTime;
	public float timer;

	public GameObject nextPoint;
	bool istimerStart;
	// Use this for initialization
	void Start () {
	
		instance = this;

		deactiveTime = 8f;

		GameManager.gameManager.currentParkingspot = transform.parent.gameObject;
	
	}
	
	// Update is called once per frame
	void Update () {
	if(Vector3.Distance(GameManager.gameManager.temp.transform.position, transform.position) < 60)
			istimerStart = true;

		// The flag is never reset, so counting goes on even if the temp object moves away again.
		if(istimerStart)
		{
			timer += Time.deltaTime;
		
			if(timer > deactiveTime)
			{
				GameManager.gameManager.currentParkingspot = nextPoint;
				nextPoint.SetActive(true);
				transform.parent.gameObject.SetActive(false);
		
			}
		}



	}
}
