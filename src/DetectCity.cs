/*
 * On Awake, records this scene's city as the last roamed city. It hides the pointer, the letters
 * panel or both, depending on game mode, collected password count and twin-city unlock. In mode
 * NONE it also creates the portal gate's minimap icon.
 */
using UnityEngine;


public class DetectCity : MonoBehaviour {

	public static DetectCity instance;
	public string city;
	public RectTransform pointer;
	public GameObject lettersPanel;
	public bl_MiniMapItem portalGate;
	bool ontime;

	void Awake () 
	{

		instance = this;

		//each time save the last city in this string and reload it when required
		RALVENIXGameConstants.LastRoamCity = city;

		//pointers need to be disabled
		if(RALVENIXGameConstants.gameModePF == GameModePF.BLUEPRINTS_DRIVING)
		{

			pointer.gameObject.SetActive(false);
		}

		if(RALVENIXGameConstants.gameModePF == GameModePF.FREE_DRIVE)
		{
			pointer.gameObject.SetActive(false);
			lettersPanel.SetActive(false);
		}


		// Thirty or more collected passwords hide the letters panel only in mode NONE.
		if(RALVENIXGameConstants.CollectedPasswordCount >= 30 && RALVENIXGameConstants.gameModePF == GameModePF.NONE)	
		{
			lettersPanel.SetActive (false);
		}
		if(city == "new" && RALVENIXGameConstants.TwinCitiesUnlocked == true)
		{
			lettersPanel.SetActive(false);
		}

		if(RALVENIXGameConstants.gameModePF == GameModePF.NONE)
		{
			portalGate.CreateIcon ();
		}


	}




}
