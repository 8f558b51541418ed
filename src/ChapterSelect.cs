/*
 * Runs the chapter select screen. Each button handler either starts a game mode by switching
 * scenes or opens a popup that holds the mode back behind a coin price, a collected-password
 * count, a first-visit info panel or an internet check. Coin unlocks write the reduced balance and
 * an unlocked flag, then swap the locked, unlocked and congrats popups, while Update keeps the
 * balance label current. Launching a drive mode shows banners, adds the Loading scene, sets the
 * shared gameModePF and gameState, and starts a coroutine that after 0.1 s replaces the open
 * scenes with a road-sign base scene and adds the level and HUD. Start also asks for location and
 * audio permissions and fills six cross-promotion images from cached files.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using System;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene controller whose public methods are wired to the screen's buttons; most game state it
/// reads and writes lives in the static RALVENIXGameConstants rather than in this object.
/// </summary>
public class ChapterSelect : MonoBehaviour
{
	
	public GameObject noInternetPopup;
	public Text coinBalance;
	public GameObject permissionPopup;
	/// <summary>
	/// Static, so it outlives scene reloads for the rest of the app run: once any path in Start
	/// shows the permission popup, the rationale path will not show it again until the app
	/// restarts.
	/// </summary>
	public static bool HasAskedForPermission=false;
	/// <summary>
	/// Android permission names checked on every Start and requested again in
	/// ShowNativePermissionPopup.
	/// </summary>
	string locationPermission = "android.permission.ACCESS_COARSE_LOCATION";
	string recordAudioPermission = "android.permission.RECORD_AUDIO";
	public Image CharacterImginPermission;

	public Button PromoBtn_1, PromoBtn_2, PromoBtn_3;
	Sprite happyFace;

	public GameObject FreeDriveLockedPopUp, FreeDriveUnLockedPopUp, CongratsPopUp;

	public GameObject ChallengeLockedPopUp, ChallengeUnLockedPopUp, ChallengeCongratsPopUp;

	public Text totalCoins;
	public Text totalCoinsChallenge;

	public Text FreeDriveRequiredCoins;

	public Text ChallengeRequiredCoins;

	/// <summary>
	/// Holds the first instance that ran Awake; UnlockButton updates the balance label through it
	/// rather than through this.
	/// </summary>
	public static ChapterSelect _inst;

	public Sprite Default_1, Default_2, Default_3;

	public GameObject TimePanel;
	public GameObject ProfilePanel;
	/// <summary>
	/// Cached by AlsoPlay when left unassigned, so that AlsoPlayBack can reactivate the same object
	/// after it has been hidden.
	/// </summary>
	public GameObject carObj;
	public GameObject AlsoPlayPanel;
	public GameObject ChapterSelectPanel;

	[Header ("UI")]
	public RawImage alsoPlayImg01;
	public RawImage alsoPlayImg02;
	public RawImage alsoPlayImg03;
	public RawImage alsoPlayImg04;
	public RawImage alsoPlayImg05;
	public RawImage alsoPlayImg06;
	public Text creditBalance;
	public RawImage alsoPlayPanelImg;


	public Text chapterLockText, chapterLockInfoText, chapterUnlockedInfoText;
	public Image chapterLockPopupIcon, chapterUnlockedPopupIcon;

	[Header("Gameobjects")]
	public GameObject chapterLockedPopup;

	public GameObject chapterUnlockedPopup;

	public GameObject chapterLockBuyCoinsBtn;
	public GameObject chapterLockUnlockNowbtn;

	public GameObject janusInfoPanel;
	public GameObject irisInfoPanel;

	/// <summary>
	/// When set, the free-drive coin lock and the password and first-visit gates of the blueprints
	/// chapter are skipped, but the internet checks still apply.
	/// </summary>
	public bool UnlockChapterCheat;

	public GameObject freeDriveBuyCoinsButton;
	public GameObject freeDriveUnlockButton;

	public GameObject bluePrintsLockedPanel;

	/// <summary>
	/// Opens the store on top of this scene; the locked popup is hidden 0.4 s later through Invoke,
	/// which counts scaled time, so it relies on the timeScale of 1 that Start sets.
	/// </summary>
	public void BuyCoinsButton()
	{
		SceneManager.LoadScene("Store",LoadSceneMode.Additive);

		Invoke("DisableLockedPopup",0.4f);
	}

	void DisableLockedPopup()
	{
		FreeDriveLockedPopUp.SetActive(false);
	}

	/// <summary>
	/// Pays for free drive: logs the unlock with chapter context, shows the unlocked popup, sets
	/// both free-drive flags and stores the balance minus CoinsTwinCities, e.g. 500 - 300 = 200.
	/// </summary>
	public void UnlockButton()
	{
		GAHelper.LogEvent ("Unlock Twin Cities", "Source", "Chapter Select Scren");
		// Only these two chapter names add the last-unlocked-level event; any other chapter logs
		// just the source and the coin cost.
		if(RALVENIXGameConstants.ChapterName() == "Secret Code"){
			GAHelper.LogEvent ("Unlock Twin Cities", "Last Unlocked Level", string.Format("{0}:{1}",RALVENIXGameConstants.ChapterName(),RALVENIXGameConstants.lastUnlockedLevel));
		}
		else if(RALVENIXGameConstants.ChapterName() == "Into The Future"){
			GAHelper.LogEvent ("Unlock Twin Cities", "Last Unlocked Level", string.Format("{0}",RALVENIXGameConstants.ChapterName()));
		}
		GAHelper.LogEvent ("Unlock Twin Cities", "Coins", RALVENIXGameConstants.CoinsTwinCities.ToString());
		FreeDriveUnLockedPopUp.SetActive(true);
		RALVENIXGameConstants.TwinCitiesUnlocked = true;
		RALVENIXGameConstants.TwinCitiesPopupShown = true;
		// The current balance is read from PlayerPrefs and the new one is written through
		// P31Prefs; there is no check here that the balance covers the cost.
		P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE, PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_COINBALANCE) - (RALVENIXGameConstants.CoinsTwinCities));
		_inst.coinBalance.text = ScoreManager.GetCoinBalance ().ToString ();
	}

/// <summary>
/// Decides what a tap on free drive does. A cost of 0 opens it at once, with no lock or internet
/// check. With the cheat on, only the connection is checked. Otherwise a locked mode shows the
/// locked popup and an unlocked one needs a connection before OpenFreeRoam runs.
/// </summary>
public void CheckForFreeDriveLock()
	{
		GAHelper.LogEvent ("Select Twin Cities", "Tapped");
		if(RALVENIXGameConstants.CoinsTwinCities == 0)
		{
			OpenFreeRoam ();
			return;
		}
		if (UnlockChapterCheat) {
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				OpenFreeRoam ();
			}else{
				noInternetPopup.SetActive(true);
			}
		} else {
			if (!RALVENIXGameConstants.TwinCitiesUnlocked)
			{
				GAHelper.LogEvent ("Select Twin Cities - Locked", "Tapped");
				FreeDriveLockedPopUp.SetActive (true);
			}
			else
			{
				if (Application.internetReachability != NetworkReachability.NotReachable) {
					OpenFreeRoam ();
				}else{
					noInternetPopup.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Sets the static instance only if none is set yet, so a second ChapterSelect leaves _inst
	/// pointing at the first, and forces a garbage collection when the screen loads.
	/// </summary>
	void Awake()
	{
		if(_inst == null)
			_inst = this;

		//Grbg Collector.....
		System.GC.Collect();
	}

	/// <summary>
	/// Resets the tunnel flag, sets up the free-drive unlock buttons and text, seeds a default car,
	/// runs the permission prompts, clears a leftover Pause scene and loads the six cached
	/// promotion images.
	/// </summary>
	void Start()
	{
		RALVENIXGameConstants.ComingFromTunnel = false;
		coinBalance.text = ScoreManager.GetCoinBalance ().ToString ();

				 

		// Both buttons start hidden and exactly one is turned on: a balance below the cost shows
		// buy coins, any other balance shows unlock, e.g. 120 against 200 shows buy coins.
		freeDriveBuyCoinsButton.SetActive(false);
		freeDriveUnlockButton.SetActive(false);
		if(ScoreManager.GetCoinBalance() < RALVENIXGameConstants.CoinsTwinCities)
		{
		
			freeDriveBuyCoinsButton.SetActive(true);
		}
		else if(ScoreManager.GetCoinBalance() >= RALVENIXGameConstants.CoinsTwinCities)
		{
			freeDriveUnlockButton.SetActive(true);
		}
		FreeDriveRequiredCoins.text = "UNLOCK MODE WITH " +RALVENIXGameConstants.CoinsTwinCities +" COINS!";
		#region My PLAYER
		// On first launch the saved car name is taken from entry 13 of
		// CarProperties._instance.Cars while the index is set to 0; CarProperties must already be
		// initialised when this runs.
		if (!PlayerPrefs.HasKey ("CurrentCar")) {
			PlayerPrefs.SetString ("CurrentCar", CarProperties._instance.Cars [13]._CarName);
			PlayerPrefs.Save ();
			RALVENIXGameConstants.Last_Current_Index = 0;
		}
		#endregion
		#region Permissions

		// First-run prompt: if either permission is missing and the prompt was never recorded, the
		// popup is shown once and the PlayerPrefs key keeps it from showing on later launches.
		if (!EtceteraAndroid.checkSelfPermission (locationPermission) || !EtceteraAndroid.checkSelfPermission (recordAudioPermission)) {
			if (!PlayerPrefs.HasKey ("LocationPermissionAsked")) {
				GAHelper.LogEvent ("Permission popup", "Tapped");
				PlayerPrefs.SetInt ("LocationPermissionAsked", 1);
				HasAskedForPermission = true;
				permissionPopup.SetActive (true);
			}		
		} 
		// Later prompt: with a permission still missing and Android asking for a rationale, the
		// popup shows again, but at most once per app run because of the static flag.
		if (!EtceteraAndroid.checkSelfPermission (locationPermission) || !EtceteraAndroid.checkSelfPermission (recordAudioPermission)) {
			if (EtceteraAndroid.shouldShowRequestPermissionRationale (locationPermission) || EtceteraAndroid.shouldShowRequestPermissionRationale (recordAudioPermission)) {
				if (!HasAskedForPermission) {
					GAHelper.LogEvent ("Permission popup", "Tapped");
					HasAskedForPermission = true;
					permissionPopup.SetActive (true);
				}
			}
		}


		#endregion


		// A Pause scene left loaded from gameplay is unloaded and time is resumed; timeScale is
		// also set to 1 just below in any case.
		if (GetLoadedSceneByName ("Pause")) {
			SceneManager.UnloadScene ("Pause");
			Time.timeScale = 1;
		}


		Time.timeScale = 1;

		print("persistentDataPath " + Application.persistentDataPath);
		// Each image is read whole from persistentDataPath; if a file is missing, ReadAllBytes
		// throws and the images after it in this block stay unassigned.
		byte[] fileData;
		Texture2D tex;

		#region alsoPlayImg
		//Load the Image 1 from the cache
		fileData = File.ReadAllBytes(Application.persistentDataPath + "/alsoPlayImg_1.alsoplay");
		// The 250x250 size is only a starting point, since LoadImage replaces it with the size of
		// the decoded image.
		tex = new Texture2D(250, 250, TextureFormat.RGBA32, false);  
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

		alsoPlayImg01.texture = tex;

		//Load the Image 2 from the cache
		fileData = File.ReadAllBytes(Application.persistentDataPath + "/alsoPlayImg_2.alsoplay");
		tex = new Texture2D(250, 250, TextureFormat.RGBA32, false);  
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

		alsoPlayImg02.texture = tex;

		//Load the Image 3 from the cache
		fileData = File.ReadAllBytes(Application.persistentDataPath + "/alsoPlayImg_3.alsoplay");
		tex = new Texture2D(250, 250, TextureFormat.RGBA32, false);  
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

		alsoPlayImg03.texture = tex;

		//Load the Image 4 from the cache
		fileData = File.ReadAllBytes(Application.persistentDataPath + "/alsoPlayImg_4.alsoplay");
		tex = new Texture2D(250, 250, TextureFormat.RGBA32, false);  
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

		alsoPlayImg04.texture = tex;

		//Load the Image 5 from the cache
		fileData = File.ReadAllBytes(Application.persistentDataPath + "/alsoPlayImg_5.alsoplay");
		tex = new Texture2D(250, 250, TextureFormat.RGBA32, false);  
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

		alsoPlayImg05.texture = tex;

		//Load the Image 6 from the cache
		fileData = File.ReadAllBytes(Application.persistentDataPath + "/alsoPlayImg_6.alsoplay");
		tex = new Texture2D(250, 250, TextureFormat.RGBA32, false);  
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

		alsoPlayImg06.texture = tex;

		#endregion
	}

	/// <summary>
	/// Scans the currently loaded scenes in order and returns true at the first exact name match,
	/// or false when none matches.
	/// </summary>
	public bool GetLoadedSceneByName(string name)
	{
		for(int i = 0 ; i < SceneManager.sceneCount ; i++)
		{
			if( SceneManager.GetSceneAt(i).name == name)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Hides the in-game explanation popup and waits 0.5 s before the system dialog appears, so the
	/// two are not on screen together.
	/// </summary>
	public void RequestPermission()
	{
		permissionPopup.SetActive (false);
		Invoke ("ShowNativePermissionPopup", 0.5f);
		
	}

	/// <summary>
	/// Requests both permissions when both are missing, or only the one that is missing; when both
	/// are already granted no request is made, and all three branches pass the same request code.
	/// </summary>
	void ShowNativePermissionPopup()
	{
		if (!EtceteraAndroid.checkSelfPermission (locationPermission) && !EtceteraAndroid.checkSelfPermission (recordAudioPermission)) {
			EtceteraAndroid.requestPermissions (new string[] {
				"android.permission.ACCESS_COARSE_LOCATION",
				"android.permission.RECORD_AUDIO"
			}, 575757);
		} else if (!EtceteraAndroid.checkSelfPermission (locationPermission)) {
				EtceteraAndroid.requestPermissions (new string[] {
					"android.permission.ACCESS_COARSE_LOCATION"
				}, 575757);
			
		} else if (!EtceteraAndroid.checkSelfPermission (recordAudioPermission)) {
			EtceteraAndroid.requestPermissions (new string[] {
				"android.permission.RECORD_AUDIO"
			}, 575757);

		}

	}

	/// <summary>
	/// Gates and starts the blueprints drive. irisPressed is set before any gate is checked. With
	/// the cheat off, fewer than 30 collected passwords shows the locked panel, and the first
	/// allowed tap shows the info panel instead of launching.
	/// </summary>
	public void OpenBluePrintsChapter()
	{
		RALVENIXGameConstants.irisPressed = true;
		GAHelper.LogEvent ("Select Into The Future", "Source", "Chapter Select Screen");
		if(!UnlockChapterCheat)
		{
			if (RALVENIXGameConstants.CollectedPasswordCount < 30) {
				GAHelper.LogEvent ("Select Into The Future - Locked", "Tapped");
				bluePrintsLockedPanel.SetActive (true);
				return;

		}
		// This first-visit check sits inside the cheat-off block, so with the cheat on the info
		// panel is never shown from here.
		if (!PlayerPrefs.HasKey ("openFirstTime")) {
			
			// The key is saved before the panel is shown, so the panel appears only once even if
			// the player leaves without continuing.
			PlayerPrefs.SetInt ("openFirstTime", 1);
			irisInfoPanel.SetActive (true);
			return; }		}
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			GAHelper.LogEvent ("ITF Start", "Source", "chapter select");
			GAHelper.LogEvent ("ITF Start", "Opening Coin Balance", ScoreManager.GetCoinBalance ().ToString ());
			SceneManager.LoadScene ("Loading", LoadSceneMode.Additive);

			// Banners show only when the remote flag equals exactly 1; phone or tablet ad IDs are
			// picked by DeviceSize.isPhone.
			if (RALVENIXGameConstants.IsInGameBannerOn == 1) {
				if (DeviceSize.isPhone ()) {
					Debug.Log ("Banner show");
					MoPub.showBanner (RALVENIXGameConstants.mopubBannerPhoneID, true);					
                    MoPub.showBanner(RALVENIXGameConstants.mopubExitAdPhoneID, false);
				} else {
					Debug.Log ("Banner show");
					MoPub.showBanner (RALVENIXGameConstants.mopubBannerTabID, true);					
                    MoPub.showBanner(RALVENIXGameConstants.mopubExitAdTabID, false);
				}
			}
			RALVENIXGameConstants.gameModePF = GameModePF.BLUEPRINTS_DRIVING;
			RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;		
			// The coroutine is started by name with the level scene as its argument; the game mode
			// and state must be set first because the scenes it loads run after this.
			StartCoroutine ("StartSceneCo", "FreeDriveCity1");
		} else {
			noInternetPopup.SetActive(true);
		}
	}

	/// <summary>
	/// Runs the same launch as OpenBluePrintsChapter but without the password, first-visit and
	/// irisPressed steps and without the start logging, so it relies on the player having passed
	/// those gates already.
	/// </summary>
	public void IrisIntroContinueContinue()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
				if (RALVENIXGameConstants.IsInGameBannerOn == 1) {
					if (DeviceSize.isPhone ()) {
						Debug.Log ("Banner show");
						MoPub.showBanner (RALVENIXGameConstants.mopubBannerPhoneID, true);					
                        MoPub.showBanner(RALVENIXGameConstants.mopubExitAdPhoneID, false);
					} else {
						Debug.Log ("Banner show");
						MoPub.showBanner (RALVENIXGameConstants.mopubBannerTabID, true);					
                        MoPub.showBanner(RALVENIXGameConstants.mopubExitAdTabID, false);
					}
				}

				SceneManager.LoadScene ("Loading", LoadSceneMode.Additive);
				RALVENIXGameConstants.gameModePF = GameModePF.BLUEPRINTS_DRIVING;
				RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;

				StartCoroutine ("StartSceneCo", "FreeDriveCity1");
		} else {
			noInternetPopup.SetActive(true);
		}
	}

	/// <summary>
	/// Waits 0.1 s so the additive Loading scene can appear, then does a single-mode load of the
	/// base scene, which replaces every open scene including this one, and queues the level and HUD
	/// to be added on top of it in call order.
	/// </summary>
	IEnumerator StartSceneCo(string levelno)
	{
		yield return new WaitForSeconds(0.1f);

		SceneManager.LoadScene ("roadsigns_New");

		SceneManager.LoadScene (levelno,LoadSceneMode.Additive);
		SceneManager.LoadScene ("HUD",LoadSceneMode.Additive);
	}

	/// <summary>
	/// Rewrites the label every frame, so balance changes made by the additive Store scene or by
	/// the unlock handlers show up without an explicit refresh.
	/// </summary>
	void Update()
	{
		coinBalance.text = ScoreManager.GetCoinBalance ().ToString ();
	}

	/// <summary>
	/// Builds a sprite covering the whole texture with a centred pivot at 100 pixels per unit; the
	/// resource must exist and be a Texture2D, because a null from the cast makes texture.width
	/// throw.
	/// </summary>
	Sprite GetSpriteFromResources(string name)
	{
		Texture2D texture = Resources.Load(name) as Texture2D;
		Sprite s = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
		return s;
	}

	/// <summary>
	/// The first tap only shows the info panel and records the key; every later tap switches to
	/// level select in city-driving mode.
	/// </summary>
	public void OpenCityDrive()
	{
		GAHelper.LogEvent("Select Secret Code", "Tapped");
		if (!PlayerPrefs.HasKey ("chapterselectFirst")) {

			PlayerPrefs.SetInt ("chapterselectFirst", 1);
			janusInfoPanel.SetActive (true);
		} else {
			RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
			RALVENIXGameConstants.gameModePF = GameModePF.CITY_DRIVING;
			SceneManager.LoadScene ("LevelSelect");
		}
	}

	/// <summary>
	/// Same switch as the second branch of OpenCityDrive.
	/// </summary>
	public void JanusIntroContinue()
	{
		RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
		RALVENIXGameConstants.gameModePF = GameModePF.CITY_DRIVING;
		SceneManager.LoadScene ("LevelSelect");
	}
    /// <summary>
    /// The challenge lock is held by the presence of the IsChallengeUnlocked key. Without it, the
    /// unlocked popup opens when the balance covers UnlockChallenges_Coins and the locked popup
    /// opens otherwise, e.g. 80 coins against a cost of 100 shows the locked one with "You only
    /// have 80 coins." With the key, it goes to challenge level select.
    /// </summary>
    public void OpenChallenge()
    {
		if (!P31Prefs.hasKey ("IsChallengeUnlocked")) {
			if (ScoreManager.GetCoinBalance () >= RALVENIXGameConstants.UnlockChallenges_Coins) {
				ChallengeUnLockedPopUp.SetActive (true);
				ChallengeLockedPopUp.SetActive (false);
			}else{
				ChallengeLockedPopUp.SetActive(true);
				ChallengeUnLockedPopUp.SetActive(false);
				totalCoinsChallenge.text = "You only have " + ScoreManager.GetCoinBalance().ToString() + " coins.";
			}
		}else{
			GAHelper.LogEvent("Select Chapter 2", "Tapped");
			RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
			RALVENIXGameConstants.gameModePF = GameModePF.CHALLENGE;
			SceneManager.LoadScene("LevelSelect_Challenge");
		}
    }

    public void OpenStore()
    {
		GAHelper.LogEvent ("Open Store", "Source", "Chapter Select");
		GAHelper.LogRichEvent("Open Store");

        RALVENIXGameConstants.gameState = GameStates.STORE;
        SceneManager.LoadScene("Store", LoadSceneMode.Additive);
    }

    public void Garage()
    {
		GAHelper.LogEvent ("Open Garage", "Source", "Chapter Select");
        RALVENIXGameConstants.gameState = GameStates.GARAGE;
        SceneManager.LoadScene("Garage");
    }

    public void OpenProfile()
    {
		GAHelper.LogEvent("My Profile", "Tapped");
    }

    /// <summary>
    /// Needs a connection; a player who is not signed in only gets the sign-in flow, and
    /// achievements appear on a later tap once signed in.
    /// </summary>
    public void OpenAchievement()
    {
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (!PlayGameServices.isSignedIn())
			{
				PlayGameServices.authenticate();
			}
			else
			{
				PlayGameServices.showAchievements();
			}
		}
		else
		{
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
    }
	public void OpenSettings()
	{
		GAHelper.LogEvent ("Select Settings", "Source", "Chapter Select");
        SceneManager.LoadScene("Settings", LoadSceneMode.Additive);
    }
	public void BacktoIntro()
	{
		RALVENIXGameConstants.gameState = GameStates.INTRO;
		SceneManager.LoadScene("Intro");
	}

	/// <summary>
	/// Request and Show pick the same phone or tablet interstitial ID, so an ad requested here is
	/// the one Show displays.
	/// </summary>
	public void Request()
	{
		string getInterstitialID= DeviceSize.isPhone () ? RALVENIXGameConstants.mopubInterstitialPhoneID : RALVENIXGameConstants.mopubInterstitialTabID;
		MoPub.requestInterstitialAd(getInterstitialID,string.Empty);

	}

	public void Show()
	{
		string getInterstitialID= DeviceSize.isPhone () ? RALVENIXGameConstants.mopubInterstitialPhoneID : RALVENIXGameConstants.mopubInterstitialTabID;

		MoPub.showInterstitialAd(getInterstitialID);

	}
	#region ChallengePopUp
	public void ChallengeLaterUnlocked()
	{
		ChallengeUnLockedPopUp.SetActive (false);

	}
	/// <summary>
	/// Deducts the challenge price, adds it to TotalCreditsUsed, sets the unlock key that
	/// OpenChallenge checks and saves. The popups then switch to congrats and the label is
	/// refreshed.
	/// </summary>
	public void ChallengeUnlockNowUnlocked()
	{
		P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance () - RALVENIXGameConstants.UnlockChallenges_Coins);
		RALVENIXGameConstants.TotalCreditsUsed += RALVENIXGameConstants.UnlockChallenges_Coins;

		P31Prefs.setBool("IsChallengeUnlocked", true);

		PlayerPrefs.Save();

		ChallengeUnLockedPopUp.SetActive(false);
		ChallengeLockedPopUp.SetActive(false);
		ChallengeCongratsPopUp.SetActive(true);
		coinBalance.text = ScoreManager.GetCoinBalance().ToString();


	}
	public void ChallengeLaterLocked()
	{
		ChallengeLockedPopUp.SetActive (false);

	}

	//CPNGRATS
	public void ChallengeLaterCongrats()
	{
		ChallengeCongratsPopUp.SetActive (false);

	}
	public void ChallengeDriveNowCongrats()
	{
		ChallengeCongratsPopUp.SetActive (false);
		RALVENIXGameConstants.gameModePF = GameModePF.CHALLENGE;
		SceneManager.LoadScene ("LevelSelect_Challenge");
	}
	#endregion

	public void LaterUnlocked()
	{
		FreeDriveUnLockedPopUp.SetActive(false);
	}

	/// <summary>
	/// Deducts the free-drive price, counts it as credits used, logs the play count, sets
	/// IsFreeDriveUnlocked and saves. It then closes both free-drive popups, shows congrats and
	/// hides the required-coins text.
	/// </summary>
	public void UnlockNowUnlocked()
	{
		P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance () - RALVENIXGameConstants.UnlockFreeDrive_Coins);
		RALVENIXGameConstants.TotalCreditsUsed += RALVENIXGameConstants.UnlockFreeDrive_Coins;

			GAHelper.LogEvent("Unlock Free Drive", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString());


		P31Prefs.setBool("IsFreeDriveUnlocked", true);

		PlayerPrefs.Save();

		FreeDriveUnLockedPopUp.SetActive(false);
		FreeDriveLockedPopUp.SetActive(false);
		CongratsPopUp.SetActive(true);
		FreeDriveRequiredCoins.gameObject.SetActive(false);
		coinBalance.text = ScoreManager.GetCoinBalance().ToString();

	}

	public void LaterLocked()
	{
		FreeDriveLockedPopUp.SetActive(false);
	}

	/// <summary>
	/// Closes all six unlock and congrats popups before adding the Store scene, so none of them
	/// stays over the store.
	/// </summary>
	public void StoreLocked()
	{
		FreeDriveUnLockedPopUp.SetActive(false);
		FreeDriveLockedPopUp.SetActive(false);
		CongratsPopUp.SetActive(false);
		ChallengeUnLockedPopUp.SetActive (false);
		ChallengeLockedPopUp.SetActive (false);
		ChallengeCongratsPopUp.SetActive (false);
		OpenStore();
	}
	#region GAS

	public void LaterCongrats()
	{
		CongratsPopUp.SetActive(false);
	}

	/// <summary>
	/// TimePanel is optional; when it is unassigned only the popup is closed and the event logged.
	/// </summary>
	public void DriveNowCongrats()
	{
		CongratsPopUp.SetActive(false);
		if (TimePanel != null)
			TimePanel.SetActive (true);
		GAHelper.LogEvent("Select Chapter 3", "Tapped");
	}

	/// <summary>
	/// If no car was assigned, the first active VehicleControl in the loaded scenes is found and
	/// cached. Then the car is hidden. A VehicleControl must be active when this runs.
	/// </summary>
	public void AlsoPlay()
	{
		GAHelper.LogEvent ("Select Also Play", "Tapped");

		if (carObj == null)
		{
			carObj = FindObjectOfType <VehicleControl> ().gameObject;
			carObj.SetActive (false);
		}
		else if (carObj != null)
		{
			carObj.SetActive (false);
		}
	}

	/// <summary>
	/// Reactivates the car hidden by AlsoPlay. The lookup branch only works while the car is still
	/// active, because FindObjectOfType skips inactive objects.
	/// </summary>
	public void AlsoPlayBack()
	{
		if (carObj != null)
		{
			carObj.SetActive (true);
		}
		else if (carObj == null)
		{
			carObj= FindObjectOfType <VehicleControl> ().gameObject;
			carObj.SetActive (true);
		}
	}

	/// <summary>
	/// The six promo handlers share one pattern: with a connection, button N opens the click URL
	/// saved under also_play_click_url_N, or a built-in store link if none is saved. It then logs
	/// the stored URL, session count, day count and chapter with last level. Offline, a native
	/// alert is shown instead.
	/// </summary>
	public void promoClick1()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL (PlayerPrefs.GetString ("also_play_click_url_1", "https://play.google.com/store/apps/details?id=com.ralnovan.drivingacademy"));
			if (PlayerPrefs.GetString ("also_play_click_url_1") != null) {
				GAHelper.LogEvent ("Cross promotion - 1", "Image URL", PlayerPrefs.GetString ("also_play_click_url_1"));
			}
			GAHelper.LogEvent ("Cross promotion - 1", "Session", RALVENIXGameConstants.SessionCounter.ToString ());
			GAHelper.LogEvent ("Cross promotion - 1", "Day", DateMaster.instance.returnDays ().ToString ());	
			GAHelper.LogEvent ("Cross promotion - 1", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel));
			GAHelper.LogRichEvent ("Cross promotion - 1");
		} else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	public void promoClick2()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL (PlayerPrefs.GetString ("also_play_click_url_2", "https://play.google.com/store/apps/details?id=com.ralnovan.highschooldt"));
			if (PlayerPrefs.GetString ("also_play_click_url_2") != null) {
				GAHelper.LogEvent ("Cross promotion - 2", "Image URL", PlayerPrefs.GetString ("also_play_click_url_2"));
			}
			GAHelper.LogEvent ("Cross promotion - 2", "Session", RALVENIXGameConstants.SessionCounter.ToString ());
			GAHelper.LogEvent ("Cross promotion - 2", "Day", DateMaster.instance.returnDays ().ToString ());
			GAHelper.LogEvent ("Cross promotion - 2", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel));
			GAHelper.LogRichEvent ("Cross promotion - 2");
		} else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	public void promoClick3()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL (PlayerPrefs.GetString ("also_play_click_url_3", "https://play.google.com/store/apps/details?id=com.ralnovan.drivingpresidenttrump"));
			if (PlayerPrefs.GetString ("also_play_click_url_3") != null) {
				GAHelper.LogEvent ("Cross promotion - 3", "Image URL", PlayerPrefs.GetString ("also_play_click_url_3"));
			}
			GAHelper.LogEvent ("Cross promotion - 3", "Session", RALVENIXGameConstants.SessionCounter.ToString ());
			GAHelper.LogEvent ("Cross promotion - 3", "Day", DateMaster.instance.returnDays ().ToString ());
			GAHelper.LogEvent ("Cross promotion - 3", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel));
			GAHelper.LogRichEvent ("Cross promotion - 3");
		} else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	public void promoClick4()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL (PlayerPrefs.GetString ("also_play_click_url_4", "https://play.google.com/store/apps/details?id=com.ralnovan.parkingfrenzy"));
			if (PlayerPrefs.GetString ("also_play_click_url_4") != null) {
				GAHelper.LogEvent ("Cross promotion - 4", "Image URL", PlayerPrefs.GetString ("also_play_click_url_4"));
			}
			GAHelper.LogEvent ("Cross promotion - 4", "Session", RALVENIXGameConstants.SessionCounter.ToString ());
			GAHelper.LogEvent ("Cross promotion - 4", "Day", DateMaster.instance.returnDays ().ToString ());
			GAHelper.LogEvent ("Cross promotion - 4", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel));
			GAHelper.LogRichEvent ("Cross promotion - 4");
		} else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	public void promoClick5()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL (PlayerPrefs.GetString ("also_play_click_url_5", "https://play.google.com/store/apps/details?id=com.ralnovan.superschooldriver"));
			if (PlayerPrefs.GetString ("also_play_click_url_5") != null) {

				GAHelper.LogEvent ("Cross promotion - 5", "Image URL", PlayerPrefs.GetString ("also_play_click_url_5"));
			}
			GAHelper.LogEvent ("Cross promotion - 5", "Session", RALVENIXGameConstants.SessionCounter.ToString ());
			GAHelper.LogEvent ("Cross promotion - 5", "Day", DateMaster.instance.returnDays ().ToString ());
			GAHelper.LogEvent ("Cross promotion - 5", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel));
			GAHelper.LogRichEvent ("Cross promotion - 5");
		} else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	public void promoClick6()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Application.OpenURL (PlayerPrefs.GetString ("also_play_click_url_6", "https://play.google.com/store/apps/details?id=com.ralnovan.drivewithfriends"));
			if (PlayerPrefs.GetString ("also_play_click_url_6") != null) {

				GAHelper.LogEvent ("Cross promotion - 6", "Image URL", PlayerPrefs.GetString ("also_play_click_url_6"));
			}
			GAHelper.LogEvent ("Cross promotion - 6", "Session", RALVENIXGameConstants.SessionCounter.ToString ());
			GAHelper.LogEvent ("Cross promotion - 6", "Day", DateMaster.instance.returnDays ().ToString ());
			GAHelper.LogEvent ("Cross promotion - 6", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel));
			GAHelper.LogRichEvent ("Cross promotion - 6");
		} else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	#endregion


	/// <summary>
	/// Starts free drive. It shows banners, logs a new or old start based on LastRoamCity and marks
	/// the popup as shown. It then adds the Loading scene, sets the mode and state, and starts the
	/// loading coroutine with the level scene.
	/// </summary>
	public void OpenFreeRoam()
	{

		if (RALVENIXGameConstants.IsInGameBannerOn == 1) {
			if (DeviceSize.isPhone ()) {
				Debug.Log ("Banner show");
				MoPub.showBanner (RALVENIXGameConstants.mopubBannerPhoneID, true);					
                MoPub.showBanner(RALVENIXGameConstants.mopubExitAdPhoneID, false);
			} else {
				Debug.Log ("Banner show");
				MoPub.showBanner (RALVENIXGameConstants.mopubBannerTabID, true);					
                MoPub.showBanner(RALVENIXGameConstants.mopubExitAdTabID, false);
			}
		}
		if(RALVENIXGameConstants.LastRoamCity == "new"){
			GAHelper.LogEvent ("TC Start New", "Source", "chapter select");
			GAHelper.LogEvent ("TC Start New", "Opening Coin Balance", ScoreManager.GetCoinBalance ().ToString ());
		}else{
			GAHelper.LogEvent ("TC Start Old", "Source", "chapter select");
			GAHelper.LogEvent ("TC Start Old", "Opening Coin Balance", ScoreManager.GetCoinBalance ().ToString ());
		}
		RALVENIXGameConstants.TwinCitiesPopupShown = true;
		SceneManager.LoadScene ("Loading", LoadSceneMode.Additive);
		RALVENIXGameConstants.gameModePF = GameModePF.FREE_DRIVE;
		RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;
		StartCoroutine("StartSceneCoFreeRoam", "FreeDriveCity2");
	}


	/// <summary>
	/// Waits 0.1 s for the Loading scene, then picks the base scene from LastRoamCity: "old" and
	/// "new" each map to their own road-sign scene, and any other value loads no base scene, so the
	/// level and HUD are added beside the scenes already open.
	/// </summary>
	IEnumerator StartSceneCoFreeRoam(string levelno)
	{
		yield return new WaitForSeconds(0.1f);

		if (RALVENIXGameConstants.LastRoamCity == "old") {
			SceneManager.LoadSceneAsync ("roadsigns");
		} else if (RALVENIXGameConstants.LastRoamCity == "new") {
			SceneManager.LoadSceneAsync ("roadsigns_new");
		}

		// Queued behind the async base load, so they are added after it has replaced the open
		// scenes.
		SceneManager.LoadSceneAsync (levelno,LoadSceneMode.Additive);
		SceneManager.LoadSceneAsync ("HUD",LoadSceneMode.Additive);
	}
}
