using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public class LoadDynamicData : MonoBehaviour {
	
	public static LoadDynamicData dynamicData;
	
	public JSONNode dynamic_City_Driving_Data;
	
	public JSONNode root_values;
	
	private string rootjsonstring;
	
	private string json_City_Driving_string; //cc
	
	
	/// <summary>
	/// The first loader persists across scenes, and any later copy destroys itself, so only one
	/// loader exists.
	/// </summary>
	void Awake () {
		if(dynamicData == null)
		{
			DontDestroyOnLoad(gameObject);
			dynamicData = this;
		}
		else if(dynamicData != this)
		{
			Destroy(gameObject);
		}
		
	}
	
	// Use this for initialization
	void Start () {

		// The bundled data is parsed first on both paths, so saved targets exist even if the
		// online fetch fails or never finishes. The online data then replaces them only if its
		// version is not lower.
		if(!RALVENIXGameConstants.isLevelDynamicDataLoaded)
		{
			//load offline values anyhow
			
			//check for reachability
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				LoadValuesOffline();
				
				
				//load online values
				StartCoroutine("LoadValuesOnline");
			} 
			else if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				LoadValuesOffline();
				
			}
			
			
		}

	}
	
	
	//load dynamic values online.
	IEnumerator LoadValuesOnline()
	{
		//storing the link to the root json string
		string rooturl = RALVENIXGameConstants.dynamicDataLink;
		// WWW reports failure through error, not an exception, so each request below checks error
		// before using the response.
		WWW rootwww = new WWW(rooturl);
		yield return rootwww;
		if(rootwww.error == null)
		{
			rootjsonstring = rootwww.data;
			//Parsing the root values in a JSON structure to get values for each prefab
			root_values = JSON.Parse(rootjsonstring);
		} else {
			Debug.Log("ERROR: " + rootwww.error);
		}
		
		//for city driving mode
		
		 //   storing the URL into a string.
            string url_City_Driving = RALVENIXGameConstants.CityDrivingDynamicLevelDataURL;
            //Fetching the json folder using www() and then we wait for the value to be shown.
            WWW www_CD = new WWW(url_City_Driving);
            yield return www_CD;
            //if the loading is done properly then we keep the fetched json string
            if (www_CD.error == null)
            {
                json_City_Driving_string = www_CD.text;
            }
            else //if the loading is not done correctly, then we set the value to the base as its set already
            {
                Debug.Log("ERROR: " + www_CD.error);
                // This uses the same resource name as LoadValuesOffline, so renaming the bundled
                // file means changing both places.
                TextAsset txt_City_Driving = (TextAsset)Resources.Load("city_driving_level_data_cc_v_1_4", typeof(TextAsset));
                json_City_Driving_string = txt_City_Driving.text;
            }
		
			// The loaded flag is set only on this online path. Without network it stays unset
			// after the bundled data is parsed.
			populateValues ();


		//setting this variable so as not to load the json again
			RALVENIXGameConstants.isLevelDynamicDataLoaded = true;

		
	}
	
	void populateValues()
	{

		// Equal versions are accepted, so the same data can be written again. A lower version
		// leaves the saved targets untouched.
		dynamic_City_Driving_Data = JSON.Parse(json_City_Driving_string);//cc

		//Check if the new values are loaded properly.
		
		if(dynamic_City_Driving_Data ["Version"].AsFloat >= RALVENIXGameConstants.dynamicVersionCityDriving)
		{
			// Raising the stored version means older data, such as the bundled file parsed
			// earlier, is ignored from then on.
			RALVENIXGameConstants.dynamicVersionCityDriving = dynamic_City_Driving_Data["Version"].AsFloat;
         
			loadTargetsCityDriving();
		} 


	}
	
	void loadTargetsCityDriving()
	{
		//three star targets for all prefabs
		List<int> star1 = new List<int>();
		List<int> star2 = new List<int>();
		List<int> star3 = new List<int>();
		List<int> bonus = new List<int>();
		
		List<float> time1 = new List<float>();
		List<float> time2 = new List<float>();
		
		// Levels are keyed "1" through "50", so each saved array holds 50 entries, with index 0
		// for level 1.
		for(int i = 1; i < 51; i ++)
		{
			star1.Add(dynamic_City_Driving_Data[i.ToString()]["Star_1"].AsInt);
			star2.Add(dynamic_City_Driving_Data[i.ToString()]["Star_2"].AsInt);
			
			star3.Add(dynamic_City_Driving_Data[i.ToString()]["Star_3"].AsInt);
			bonus.Add(dynamic_City_Driving_Data[i.ToString()]["Level_Bonus"].AsInt);
			
			time1.Add(dynamic_City_Driving_Data[i.ToString()]["Time1"].AsFloat);
			time2.Add(dynamic_City_Driving_Data[i.ToString()]["Time2"].AsFloat);
			
		}
		
		
		//save the fetched data into the PlayerPref values.
		PlayerPrefsX.SetIntArray("city_driving_star_1", star1.ToArray());
		PlayerPrefsX.SetIntArray("city_driving_star_2", star2.ToArray());
		PlayerPrefsX.SetIntArray("city_driving_star_3", star3.ToArray());
		PlayerPrefsX.SetIntArray("city_driving_bonus", bonus.ToArray());
		
		
		PlayerPrefsX.SetFloatArray("city_driving_LevelTime1", time1.ToArray());
		PlayerPrefsX.SetFloatArray("city_driving_LevelTime2", time2.ToArray());
		
		
		//clearing the lists
		star1.Clear();
		star2.Clear();
		star3.Clear();
		time1.Clear();
		time2.Clear();
		bonus.Clear();
	}
	
	//load Targets for challenges. Temporarily in BETA as of now
	void loadTargetsChallenge()
	{
		
	}
	
	
	//Function Called to load json TextAsset Offline
	void LoadValuesOffline()
	{
		//load the base values from Resources folder
        
        //load the base values from Resources folder
        TextAsset txt_City_Driving = (TextAsset)Resources.Load("city_driving_level_data_cc_v_1_4", typeof(TextAsset));//cc
        // The bundled file must exist under this name in a Resources folder, because
        // Resources.Load returns null otherwise.
        json_City_Driving_string = txt_City_Driving.text; //cc
		
		populateValues ();
	}

}
