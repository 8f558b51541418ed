/*
 * Shows either the old-city or the new-city coin object, based on the last roamed city. EnableText
 * adds the twin-cities in-game coins to the stored balance and shows the amount as text. Start
 * sets the static instance, so the last copy started wins.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsManager : MonoBehaviour {

	public GameObject oldcityCoinsObj, newCityCoinsObj;

	public Text coinsAddText;

	public static CoinsManager instance;

	// Use this for initialization
	void Start () {

		instance = this;

		
		if(gameObject.name != "CoinsAddedText")
		{
			if(oldcityCoinsObj != null && newCityCoinsObj!=null)
			{
				oldcityCoinsObj.SetActive(false);
				newCityCoinsObj.SetActive(false);
				if(RALVENIXGameConstants.LastRoamCity == "old")
					oldcityCoinsObj.SetActive(true);
				
				else if(RALVENIXGameConstants.LastRoamCity == "new") 
					newCityCoinsObj.SetActive(true);
			}
		}
	
	}
	
	public void DisableText()
	{
		if(coinsAddText != null)
			coinsAddText.gameObject.SetActive(false);
	}

	public void EnableText()
	{
		// Each call adds the same amount again, so calling it twice credits the coins twice.
		RALVENIXGameConstants.coinsEarnedinTwins += RALVENIXGameConstants.TwinCitiesIngameCoins;
		//again update the coins
		Prime31.P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance () + RALVENIXGameConstants.TwinCitiesIngameCoins);
		
		if(coinsAddText != null)
		{
			coinsAddText.text =  "+ " + RALVENIXGameConstants.TwinCitiesIngameCoins.ToString() + " COINS";
			coinsAddText.gameObject.SetActive(true);
		}
	}
}
