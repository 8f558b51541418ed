/*
 * Runs the end-of-round screen. Awake registers the first instance in the static _inst and copies
 * each car's unlock-popup flag. Start then adds one to the stored gameplay counter, sends
 * end-of-round analytics for the current mode and loads a cached promo image. It also sets up
 * panels, texts, stars and purchase buttons from the win/lose, mode and purchase flags held in
 * RALVENIXGameConstants. Update keeps the coin label and indicator blips in step with that shared
 * state every frame. The public methods are button handlers that log events, load scenes, start
 * purchases, open links or show rewarded video, and RewardDoubleCoins relies on values that Start
 * filled in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using NiobiumStudios;
using Prime31;
using System.IO;


/// <summary>
/// Only the first instance is stored in _inst, but every instance still runs its own Start and
/// Update.
/// </summary>
public class GameOver : MonoBehaviour {
	public Text coinBalance;

	public RawImage yoyoRawImage;
	public GameObject nextButton;
	/// <summary>
	/// At least three entries are needed, because Start uses indices 0 to 2 both to toggle their
	/// visibility and to swap their Image sprite between StarON and StarOff.
	/// </summary>
	public GameObject[] star;
	public Sprite StarON;
	public Sprite StarOff;
	public Text LevelStatusText;
	public Text ChallengeStatusText;
	public GameObject LevelFailTryAgain;
	public GameObject ChallengeFailTryAgain;
	public GameObject LevelBonus;
	public GameObject LevelReward;
	public GameObject ChallengeBonus;
	public GameObject ChallengeReward;
	public Text LevelRewardText;
	public Text LevelBonusText;
	public Text ChallengeRewardeText;
    public Text ChallengeBonusText;
	public GameObject ChallengeAwesome;
	public GameObject FeedbackPanel;
	public GameObject CarUnlockBlip;
    public Image CarOnGarageBtn;

	/// <summary>
	/// This is the target of the promo tap in Yoyo. LoadYoYo sets it to a default and replaces it
	/// with the stored per-image link when a cached promo exists and that link is non-empty.
	/// </summary>
	public string yoyoClickURL;

	/// <summary>
	/// Set by the first Awake to run and not cleared anywhere in this class.
	/// </summary>
	public static GameOver _inst;
	public Text ComboPrice;
	public Text noAdsPrice;
	public GameObject[] objectsToHideForFreeDrive;
	public GameObject freeDriveButtonsPanel;

	public GameObject ComboButton;
	public GameObject noAdsButton;
	public GameObject cityDrivingPanel;
	public GameObject challengePanel;
	public Text TotalCoinText;
	/// <summary>
	/// Start sets this only for a won city-driving or challenge round; otherwise it keeps its
	/// inspector value. RewardDoubleCoins adds it to the balance and then doubles it.
	/// </summary>
	public int totalCoinsEarned;
	public GameObject doubleCoinButton;
	public GameObject levelTotal;

	public GameObject  levelCarUnlockedPanel;
	public GameObject noInternetPopup;
	public Text unlockedCarText;
	public Image unlockedCarImage;
	public Sprite[] carImages;

	/// <summary>
	/// Working copy of the per-level rewarded-video counter, read and written in RewardDoubleCoins.
	/// </summary>
	public int doubleCoinVideoCount;
	/// <summary>
	/// Count of finished rounds loaded from PlayerPrefs, increased by one each time Start runs.
	/// </summary>
	public int noOfGamePlays;

	public GameObject dailyRewardBlip;
	public GameObject dailyRewardButton;

	/// <summary>
	/// Filled once per instance in Awake with one flag per car, in car order.
	/// </summary>
	public List<bool> _CarPopUpshown = new List<bool> ();

	public GameObject RateUsPanel;

	void Awake()
	{
		if (_inst == null) {
			_inst = this;

		}
		// Reads isCarUnlockPopUpShown by car index, so that array must have at least as many
		// entries as Cars.
		for (int i = 0; i < CarProperties._instance.Cars.Length; i++) {
			_CarPopUpshown.Add (RALVENIXGameConstants.isCarUnlockPopUpShown [i]);
		}
	}

	// Use this for initialization
	void Start () {


		// GetInt returns 0 when the key is missing, so the first finished round stores 1.
		noOfGamePlays = PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_GAMEPLAYCOUNT);
		noOfGamePlays++;
		PlayerPrefs.SetInt(RALVENIXGameConstants.KEY_GAMEPLAYCOUNT,noOfGamePlays);
		RALVENIXGameConstants.ComingFromTunnel = false;
		// This is an analytics milestone every tenth round. At 10, 20 and so on up to 60, the
		// count goes into the event name. At 70 and every later multiple of ten, the single 61+
		// bucket is used instead.
		if(noOfGamePlays % 10 == 0)
		{
			if(noOfGamePlays > 60)
			{
				GAHelper.LogRichEvent("GPlays - 61+");

			}
			else
			{
				GAHelper.LogRichEvent("GPlays - "+noOfGamePlays);

			}
		}

        // Only the free-drive and blueprints modes report revive costs. A counter of 1 or 2 picks
        // the matching coin price, any value above 2 uses the third price, and 0 logs nothing. A
        // video revive is logged in addition to the coin revive, not instead of it.
        if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING)
        {
			GAHelper.LogEvent("SC End : "+GameManager.gameManager.thisLevelNumber,"Tapped");
        }
        else if (RALVENIXGameConstants.gameModePF == GameModePF.BLUEPRINTS_DRIVING)
        {
			GAHelper.LogEvent("ITF End","Coins Closing Balance",ScoreManager.GetCoinBalance().ToString(),1);
			if(RALVENIXGameConstants.reviveCounter == 1)
			{
				GAHelper.LogEvent("ITF End","Revive", RALVENIXGameConstants.Revive_Coins_1.ToString(),1);

			}
			else if(RALVENIXGameConstants.reviveCounter == 2)
			{
				GAHelper.LogEvent("ITF End","Revive", RALVENIXGameConstants.Revive_Coins_2.ToString(),1);
			}
			else if(RALVENIXGameConstants.reviveCounter > 2)
			{
				GAHelper.LogEvent("ITF End","Revive", RALVENIXGameConstants.Revive_Coins_3.ToString(),1);
			}

			if(RALVENIXGameConstants.reviveWatchvideo == true)
			{
				GAHelper.LogEvent("ITF End","Revive","Video",1);
			}

        }
        else if (RALVENIXGameConstants.gameModePF == GameModePF.FREE_DRIVE)
        {
			// Any LastRoamCity value other than "new" is reported under the Old prefix.
			if(RALVENIXGameConstants.LastRoamCity == "new")
			{
				GAHelper.LogEvent("TC End New","Coins Closing Balance",ScoreManager.GetCoinBalance().ToString(),1);
				GAHelper.LogEvent("TC End New","Coins Earned",RALVENIXGameConstants.coinsEarnedinTwins.ToString(),1);


				if(RALVENIXGameConstants.reviveCounter == 1)
				{
					GAHelper.LogEvent("TC End New","Revive", RALVENIXGameConstants.Revive_Coins_1.ToString(),1);
				}
				else if(RALVENIXGameConstants.reviveCounter == 2)
				{
					GAHelper.LogEvent("TC End New","Revive", RALVENIXGameConstants.Revive_Coins_2.ToString(),1);
				}
				else if(RALVENIXGameConstants.reviveCounter > 2)
				{
					GAHelper.LogEvent("TC End New","Revive", RALVENIXGameConstants.Revive_Coins_3.ToString(),1);
				}

				if(RALVENIXGameConstants.reviveWatchvideo == true)
				{
					GAHelper.LogEvent("TC End New","Revive","Video",1);
				}
			}
			else
			{
				GAHelper.LogEvent("TC End Old","Coins Closing Balance",ScoreManager.GetCoinBalance().ToString(),1);
				GAHelper.LogEvent("TC End Old","Coins Earned",RALVENIXGameConstants.coinsEarnedinTwins.ToString(),1);


				if(RALVENIXGameConstants.reviveCounter == 1)
				{
					GAHelper.LogEvent("TC End Old","Revive", RALVENIXGameConstants.Revive_Coins_1.ToString(),1);
				}
				else if(RALVENIXGameConstants.reviveCounter == 2)
				{
					GAHelper.LogEvent("TC End Old","Revive", RALVENIXGameConstants.Revive_Coins_2.ToString(),1);
				}
				else if(RALVENIXGameConstants.reviveCounter > 2)
				{
					GAHelper.LogEvent("TC End Old","Revive", RALVENIXGameConstants.Revive_Coins_3.ToString(),1);
				}

				if(RALVENIXGameConstants.reviveWatchvideo == true)
				{
					GAHelper.LogEvent("TC End Old","Revive","Video",1);
				}
			}

        }
        // Loaded before the panels are set up; when no promo is cached, only the default link is
        // set.
        LoadYoYo();

		ComboPrice.text = RALVENIXGameConstants.Combo_IAP;
		noAdsPrice.text = RALVENIXGameConstants.NoAds_IAP;


		// Free-drive play hides every object in objectsToHideForFreeDrive and shows the free-drive
		// button row in their place.
		if (RALVENIXGameConstants.isPlayingFreeDrive) {
			for (int i = 0; i < objectsToHideForFreeDrive.Length; i++) {
				objectsToHideForFreeDrive [i].SetActive (false);
			}
			freeDriveButtonsPanel.SetActive (true);
		}

		GAHelper.LogEvent ("End Screen", "Tapped");


        // Random.Range with int bounds excludes the upper bound, so the resource name is one of 1
        // to 5. GetSpriteFromResources expects a Texture2D with that name under Resources.
        CarOnGarageBtn.sprite = GetSpriteFromResources(Random.Range(1, 6).ToString()); // 1 to 5 cars only

		// Next is disabled when the following level is still locked, except when the current level
		// is 75. Free-drive and blueprints rounds then disable it whatever the unlock state.
		if(!ScoreManager.isNextLevelUnlocked(GameManager.gameManager.thisLevelNumber) && GameManager.gameManager.thisLevelNumber != 75)
		{
			nextButton.GetComponent<Button>().interactable = false;
		}

		if(RALVENIXGameConstants.gameModePF == GameModePF.FREE_DRIVE  || RALVENIXGameConstants.gameModePF == GameModePF.BLUEPRINTS_DRIVING )
		{
			nextButton.GetComponent<Button>().interactable = false;
		}

		// Level_win_lose true means the round was won. A win in free-drive or blueprints mode
		// matches neither inner branch, so those panels keep their scene state.
		if (RALVENIXGameConstants.Level_win_lose == true)
		{
            if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING)
            {
				cityDrivingPanel.gameObject.SetActive(true);
				challengePanel.gameObject.SetActive(false);
                LevelStatusText.text = "LEVEL CLEARED!";
                LevelFailTryAgain.gameObject.SetActive(false);
                ChallengeAwesome.gameObject.SetActive(false);
                print("bonusCoinsEarned " + RALVENIXGameConstants.bonusCoinsEarned);
                print("rewardedCoinsEarned " + RALVENIXGameConstants.rewardedCoinsEarned);
                if (RALVENIXGameConstants.isLevelRewarded)
                {
                    LevelBonus.gameObject.SetActive(true);
                    LevelReward.gameObject.SetActive(true);
                    ChallengeBonus.gameObject.SetActive(false);
                    ChallengeReward.gameObject.SetActive(false);
                }
                else
                {
                    LevelBonus.gameObject.SetActive(true);
                    LevelReward.gameObject.SetActive(true);
                    ChallengeBonus.gameObject.SetActive(false);
                    ChallengeReward.gameObject.SetActive(false);
                }
                // The bonus label sums bonus and rewarded coins, and the reward label shows the
                // car payoff. With bonus 20, rewarded 10 and payoff 15, the labels read 30 and 15
                // and the total is 45.
                LevelBonusText.text = (RALVENIXGameConstants.bonusCoinsEarned + RALVENIXGameConstants.rewardedCoinsEarned).ToString();
				LevelRewardText.text = (RALVENIXGameConstants.carPayoffEarned).ToString();
				totalCoinsEarned = RALVENIXGameConstants.bonusCoinsEarned + RALVENIXGameConstants.rewardedCoinsEarned+RALVENIXGameConstants.carPayoffEarned;
				TotalCoinText.text = totalCoinsEarned.ToString();
                star[0].SetActive(true);
                star[1].SetActive(true);
                star[2].SetActive(true);
            }
            else  if (RALVENIXGameConstants.gameModePF == GameModePF.CHALLENGE)
            {
				cityDrivingPanel.gameObject.SetActive(false);
				challengePanel.gameObject.SetActive(true);
                ChallengeStatusText.text = "CHALLENGE CLEARED!";
				ChallengeFailTryAgain.gameObject.SetActive(false);
                ChallengeAwesome.gameObject.SetActive(true);
                print("bonusCoinsEarned " + RALVENIXGameConstants.bonusCoinsEarned);
                print("rewardedCoinsEarned " + RALVENIXGameConstants.rewardedCoinsEarned);
                // isChallengeRewarded only decides whether the reward row shows; the bonus row is
                // visible either way.
                if (RALVENIXGameConstants.isChallengeRewarded)
                {
                    LevelBonus.gameObject.SetActive(false);
                    LevelReward.gameObject.SetActive(false);
                    ChallengeBonus.gameObject.SetActive(true);
                    ChallengeReward.gameObject.SetActive(true);
                }
                else
                {
                    LevelBonus.gameObject.SetActive(false);
                    LevelReward.gameObject.SetActive(false);
                    ChallengeBonus.gameObject.SetActive(true);
                    ChallengeReward.gameObject.SetActive(false);
                }
                ChallengeBonusText.text = RALVENIXGameConstants.bonusCoinsEarned.ToString();
				ChallengeRewardeText.text = RALVENIXGameConstants.rewardedCoinsEarned.ToString();
				// The challenge total leaves out carPayoffEarned, and TotalCoinText is not written
				// in this branch.
				totalCoinsEarned = RALVENIXGameConstants.bonusCoinsEarned + RALVENIXGameConstants.rewardedCoinsEarned;
                star[0].SetActive(false);
                star[1].SetActive(false);
                star[2].SetActive(false);
            }
        } 

		else 
		{ 
            // A loss in any of the three driving modes uses one layout. That layout also hides the
            // level total and the double-coin button, so coins cannot be doubled after a loss.
            if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING  || RALVENIXGameConstants.gameModePF == GameModePF.FREE_DRIVE
			||RALVENIXGameConstants.gameModePF == GameModePF.BLUEPRINTS_DRIVING)
            {
				cityDrivingPanel.gameObject.SetActive(true);
				challengePanel.gameObject.SetActive(false);
                LevelStatusText.text = "OH NO, TOO MUCH DAMAGE!";
                LevelFailTryAgain.gameObject.SetActive(true);
                ChallengeAwesome.gameObject.SetActive(false);
                LevelBonus.gameObject.SetActive(false);
                LevelReward.gameObject.SetActive(false);
                ChallengeBonus.gameObject.SetActive(false);
                ChallengeReward.gameObject.SetActive(false);
				levelTotal.gameObject.SetActive(false);
				doubleCoinButton.gameObject.SetActive(false);
            }
            else if (RALVENIXGameConstants.gameModePF == GameModePF.CHALLENGE)
            {
				cityDrivingPanel.gameObject.SetActive(false);
				challengePanel.gameObject.SetActive(true);
                ChallengeStatusText.text = "CHALLENGE FAILED!";
                ChallengeFailTryAgain.gameObject.SetActive(true);
                ChallengeAwesome.gameObject.SetActive(false);
                LevelBonus.gameObject.SetActive(false);
                LevelReward.gameObject.SetActive(false);
                ChallengeBonus.gameObject.SetActive(false);
                ChallengeReward.gameObject.SetActive(false);
            }
            // The star objects are hidden after any loss and after a cleared challenge; only a
            // cleared city level activates them.
            star[0].SetActive(false);
            star[1].SetActive(false);
            star[2].SetActive(false);
        }


		// The three checks run in order, and each later one overwrites the earlier sprites, so the
		// highest threshold met decides the pattern. A count of 2 gives on, on, off. A count of 0
		// or less leaves the sprites as set in the scene. The sprites change even on stars whose
		// objects were deactivated above.
		if (RALVENIXGameConstants.currentStarCount >= 1) {
			star [0].GetComponent<Image> ().sprite = StarON;
			star [1].GetComponent<Image> ().sprite = StarOff;
			star [2].GetComponent<Image> ().sprite = StarOff;
		}
		if (RALVENIXGameConstants.currentStarCount >= 2) 
		{
			star [0].GetComponent<Image> ().sprite = StarON;
			star [1].GetComponent<Image> ().sprite = StarON;
			star [2].GetComponent<Image> ().sprite = StarOff;
		}
		if (RALVENIXGameConstants.currentStarCount >= 3) {
			star [0].GetComponent<Image> ().sprite = StarON;
			star [1].GetComponent<Image> ().sprite = StarON;
			star [2].GetComponent<Image> ().sprite = StarON;
		}

		//combo
		if(RALVENIXGameConstants.ComboPurchased)
		{
			ComboButton.SetActive(false);
			noAdsButton.SetActive(false);
		}
		if(RALVENIXGameConstants.UnlockedCarsCount > 12 && RALVENIXGameConstants.NoAdsPurchased)
		{
			ComboButton.SetActive(false);
		}
		if(RALVENIXGameConstants.NoAdsPurchased)
		{
			noAdsButton.SetActive(false);
		}

		// This runs after the win/lose branches, so the pedestrian message replaces whatever
		// LevelStatusText was set to above.
		if(RALVENIXGameConstants.gameOverByPedestrian)
		{
			LevelStatusText.text = "OUCH!\n YOU HIT A PEDESTRIAN.";
		}

		// The daily reward button is hidden when offline or when all rewards have been collected,
		// and nothing here turns it back on.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			dailyRewardButton.SetActive(false);
		}
		if(RALVENIXGameConstants.DailyRewardsCollectedAll)
		{
			dailyRewardButton.SetActive(false);
		}

        // Start offers the rate-us popup, which asks for an interstitial whenever the popup stays closed.
        CheckForRateUsPopup();
    }

    /// <summary>
    /// Runs every frame, so the balance label follows purchases or rewards made while the screen is
    /// open. The daily-reward blip is only ever turned off here, while the car-unlock blip follows
    /// its flag in both directions.
    /// </summary>
    void Update()
	{
		if(!RALVENIXGameConstants.isRewardAvailable)
		{
			dailyRewardBlip.SetActive(false);
		}


		coinBalance.text =  ScoreManager.GetCoinBalance().ToString();

		if(RALVENIXGameConstants.CarUnlockBlip)
		{
			CarUnlockBlip.SetActive(true);
		}
		else
		{
			CarUnlockBlip.SetActive(false);
		}


	}

	void CheckForRateUsPopup()
	{
			// The popup is considered only while RateUsPopupCount is at most 3 and rating is not
			// done. The day count is cast to int, and only days 1, 2 and 3 have cases. On each of
			// those days the popup shows once, when that day's three-star count has reached 3, and
			// that day's shown flag blocks repeats.
			if(RALVENIXGameConstants.RateUsPopupCount <= 3 && !RALVENIXGameConstants.RateUsDone)
		{
			
			Debug.Log ("ReturnDays "+ DateMaster.instance.returnDays ());
			switch ((int)DateMaster.instance.returnDays ()) {



			case 1:
				if (RALVENIXGameConstants.RateUs_3_StarCountDay_1 >= 3 && !RALVENIXGameConstants.RateUs_3_StarPopupShownDay_1) {
					GAHelper.LogEvent ("Rate popup - Shown", "Tapped");
					RateUsPanel.SetActive (true);
					RALVENIXGameConstants.RateUs_3_StarPopupShownDay_1 = true;
					RALVENIXGameConstants.RateUsPopupCount++;

				}
				break;

			case 2:
				if (RALVENIXGameConstants.RateUs_3_StarCountDay_2 >= 3 && !RALVENIXGameConstants.RateUs_3_StarPopupShownDay_2) {
					GAHelper.LogEvent ("Rate popup - Shown", "Tapped");
					RateUsPanel.SetActive (true);
					RALVENIXGameConstants.RateUs_3_StarPopupShownDay_2 = true;
					RALVENIXGameConstants.RateUsPopupCount++;

				}
				break;

			case 3:
				if (RALVENIXGameConstants.RateUs_3_StarCountDay_3 >= 3 && !RALVENIXGameConstants.RateUs_3_StarPopupShownDay_3) {
					GAHelper.LogEvent ("Rate popup - Shown", "Tapped");
					RateUsPanel.SetActive (true);
					RALVENIXGameConstants.RateUs_3_StarPopupShownDay_3 = true;
					RALVENIXGameConstants.RateUsPopupCount++;

				}
					break;
			

		}
		}
		// This reads activeSelf, so a RateUsPanel that was already active in the scene also holds
		// back the interstitial.
		if(!RateUsPanel.activeSelf)
		{
            RALVENIXAdHelper.CheckForInterstitial();
		}
	}
		
	/// <summary>
	/// gameState is switched first, and Store loads additively, so the end screen stays underneath
	/// it.
	/// </summary>
	public void OpenStore()
	{
		GAHelper.LogEvent("Open Store","Source","End Screen",1);
        GAHelper.LogRichEvent("Open Store");

        RALVENIXGameConstants.gameState = GameStates.STORE;
		SceneManager.LoadScene("Store",LoadSceneMode.Additive);
    }

	/// <summary>
	/// City, free-drive and blueprints rounds all return to the city level list, and the mode is
	/// reset to CITY_DRIVING before the load. In any other mode besides CHALLENGE, no scene is
	/// loaded even though gameState has already changed.
	/// </summary>
	public void OpenLevelSelect()
	{
		GAHelper.LogEvent("Level Select","Source","End Screen",1);

		RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
        if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING || RALVENIXGameConstants.gameModePF == GameModePF.FREE_DRIVE
        || RALVENIXGameConstants.gameModePF == GameModePF.BLUEPRINTS_DRIVING)
        {
            RALVENIXGameConstants.gameModePF = GameModePF.CITY_DRIVING;
            SceneManager.LoadScene("LevelSelect");
        }
        else if (RALVENIXGameConstants.gameModePF == GameModePF.CHALLENGE)
        {
			SceneManager.LoadScene("LevelSelect_Challenge");
        }
        
    }

	/// <summary>
	/// Clears the game mode to none before returning to chapter selection.
	/// </summary>
	public void OpenChapterSelect()
	{
		GAHelper.LogEvent("Select Home","Source","End Screen",1);

		RALVENIXGameConstants.gameState = GameStates.CHAPTER_SELECT;
        RALVENIXGameConstants.gameModePF = GameModePF.GAME_MODE_NONE;
        SceneManager.LoadScene("ChapterSelect");
    }
	
	/// <summary>
	/// Logs a replay event for the current mode and then restarts it. CHALLENGE matches no branch,
	/// so it neither logs nor restarts here.
	/// </summary>
	public void Replay()
	{
        if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING)
        {
			GAHelper.LogEvent("SC Replay Level : "+GameManager.gameManager.thisLevelNumber,"Source","End Screen",1);

        }

        if (RALVENIXGameConstants.gameModePF == GameModePF.BLUEPRINTS_DRIVING)
        {
			GAHelper.LogEvent("ITF Replay","Source","End Screen",1);
        }

        if (RALVENIXGameConstants.gameModePF == GameModePF.FREE_DRIVE)
        {
			GAHelper.LogEvent("TC Replay","Source","End Screen",1);
        }

        if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING)
        {
            // A free-drive session recorded under CITY_DRIVING picks one of two road scenes at
            // random, because Random.Range(0, 2) gives 0 or 1. Other city rounds restart through
            // LevelDataManager.
            if (RALVENIXGameConstants.isPlayingFreeDrive)
            {
                int tempRandomLevel = Random.Range(0, 2);
                if (tempRandomLevel == 0)
                {
                    SceneManager.LoadScene("roadsigns");
                }
                else
                {
                    SceneManager.LoadScene("roadsigns_dusk");
                }
                // The additive load comes after the single load, so Level_free is stacked on top
                // of the chosen road scene.
                SceneManager.LoadScene("Level_free", LoadSceneMode.Additive);
            }
            else
            {
                LevelDataManager.instance.RestartLevel(GameManager.gameManager.thisLevelNumber);
            }
        }
        else if (RALVENIXGameConstants.gameModePF == GameModePF.FREE_DRIVE)
        {
            OpenFreeDrive();
        }
        else if (RALVENIXGameConstants.gameModePF == GameModePF.BLUEPRINTS_DRIVING)
        {
            OpenBluePrintsDriving();
        }
    }

	/// <summary>
	/// Runs a full garbage collection before leaving. Levels beyond Grace_plays need an internet
	/// connection; without one, the no-internet popup opens and nothing loads.
	/// </summary>
	public void OpenNextLevel()
	{
		System.GC.Collect();
		// This is written before the connection check, so startLevelNo holds the next level number
		// even when the load is refused.
		RALVENIXGameConstants.startLevelNo = GameManager.gameManager.nextLevelNumber;
		if (RALVENIXGameConstants.startLevelNo > RALVENIXGameConstants.Grace_plays && Application.internetReachability == NetworkReachability.NotReachable)
        {
			noInternetPopup.SetActive(true);
			print("No Internet");
			return;
		}
		// In city mode, a next level of 51 goes to chapter selection instead of loading a level.
		// Any other case logs the start events with the opening balance and loads through
		// LevelDataManager.
		if(GameManager.gameManager.nextLevelNumber == 51 && RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING)
        {
            SceneManager.LoadScene("ChapterSelect");
        }
        else 
        {
			GAHelper.LogEvent("SC Start : "+GameManager.gameManager.nextLevelNumber,"Source","End Screen",1);
			GAHelper.LogEvent("SC Start : "+GameManager.gameManager.nextLevelNumber,"Opening Coin Balance",ScoreManager.GetCoinBalance().ToString(),1);
            LevelDataManager.instance.LoadNextLevel(GameManager.gameManager.nextLevelNumber);
        }
    }

	/// <summary>
	/// Takes the same path as the Next button, including its internet and level checks.
	/// </summary>
	public void DriveNowUnlockedCar()
	{
		OpenNextLevel ();
	}

	public void OpenSettings()
	{
		GAHelper.LogEvent("Select Settings", "Source", "End Screen",1);
		SceneManager.LoadScene("Settings",LoadSceneMode.Additive);
	}

	/// <summary>
	/// Picks the cached promo images in rotation. The stored index wraps to 0 once it passes
	/// yoyoCount - 1, so with 3 cached images the indices run 0, 1, 2, 0. The image is read from
	/// persistentDataPath, and index plus one is saved for the next end screen. ReadAllBytes throws
	/// if that file does not exist.
	/// </summary>
	public void LoadYoYo()
	{
		yoyoClickURL = "https://play.google.com/store/apps/details?id=com.ralnovan.parkingfrenzy";
		if (RALVENIXYoYocaching.yoyoLoaded)
		{
			int count = PlayerPrefs.GetInt ("currentyoyocount",0);

			if(count > PlayerPrefs.GetInt ("yoyoCount",0) - 1)
                
				count = 0;

			byte[] textBytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + "yoyoImg_" + (count) + ".yoyo");
			Texture2D yoyoTex = new Texture2D(250, 250, TextureFormat.RGBA32, false);
			// LoadImage replaces the 250 by 250 starting size with the decoded image's own size.
			yoyoTex.LoadImage(textBytes);
			yoyoRawImage.texture = yoyoTex;
			yoyoClickURL = PlayerPrefs.GetString ("yoyo_click_url"+(count));
			if (string.IsNullOrEmpty(yoyoClickURL))
			{
				print("kali");
				yoyoClickURL = "https://play.google.com/store/apps/details?id=com.ralnovan.parkingfrenzy";
			}
			count++;
			PlayerPrefs.SetInt ("currentyoyocount",count);
		}
	}
	public void RateUs()
	{
		// The rating link opens only when a network is reachable; otherwise a native alert is
		// shown.
		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{
		Application.OpenURL(RALVENIXGameConstants.RateUsLink);
		}
		else
		{
			Prime31.EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}
	#region IAP
	public void IAP_NoAds()
	{

		if(Application.internetReachability!=NetworkReachability.NotReachable){
			// The callback runs when the purchase completes. On success, both banner slots for the
			// device size are destroyed, the No Ads flag is set and the button hidden, and
			// analytics record play count, progress, balance, session and day. A failure only logs
			// the error.
			IAP.purchaseNonconsumableProduct( RALVENIXGameConstants.IAP_NoAds, (didSucceed, error) =>
				{
					Debug.Log("Purchasing: " + RALVENIXGameConstants.IAP_NoAds);
					// onComplete is mandatory and will be called with true if the purchase succeeded, false otherwise
					if (didSucceed)
				{
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);
					RALVENIXGameConstants.NoAdsPurchased = true;
					noAdsButton.SetActive(false);


						GAHelper.LogEvent("Buy IAP Essential-No Ads","GamePlayCount",RALVENIXGameConstants.GamePlayCounter.ToString(),1);
						GAHelper.LogEvent("Buy IAP Essential-No Ads","Last unlocked level",RALVENIXGameConstants.ChapterName()+":"+RALVENIXGameConstants.lastUnlockedLevel,1);
						GAHelper.LogEvent("Buy IAP Essential-No Ads","Coin Balance",ScoreManager.GetCoinBalance().ToString(),1);
						GAHelper.LogEvent("Buy IAP Essential-No Ads","Session-"+RALVENIXGameConstants.SessionCounter,"Days -"+DateMaster.instance.returnDays(),1);
						GAHelper.LogEvent("Buy IAP Essential-No Ads","Source","End Screen",1);
				}
				else	
				{
					Debug.Log("Purchase Error: " + error);
				}
			});
		}
		else
		{
			// An offline tap never starts the purchase.
			Prime31.EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}


	}


	public void IAP_Combo(){


		if(Application.internetReachability!=NetworkReachability.NotReachable){
			// Follows the same flow as IAP_NoAds, but success also sets the combo and No Ads
			// flags, unlocks an achievement and marks every car as unlocked.
			IAP.purchaseNonconsumableProduct( RALVENIXGameConstants.IAP_Combo_MegaPack, (didSucceed, error) =>
				{
					Debug.Log("Purchasing: " + RALVENIXGameConstants.IAP_Combo_MegaPack);
					// onComplete is mandatory and will be called with true if the purchase succeeded, false otherwise
					if (didSucceed)
				{
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
					 MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);

					RALVENIXGameConstants.ComboPurchased = true;
					RALVENIXGameConstants.NoAdsPurchased = true;
					ComboButton.SetActive(false);
					noAdsButton.SetActive(false);
					GameServicesHelper.UnlockAchievements (RALVENIXGameConstants.ACH_The_Galactic_Collector);

					GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)","GamePlayCount",RALVENIXGameConstants.GamePlayCounter.ToString(),1);
					GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)","Last unlocked level",RALVENIXGameConstants.ChapterName()+":"+RALVENIXGameConstants.lastUnlockedLevel,1);
					GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)","Coin Balance",ScoreManager.GetCoinBalance().ToString(),1);
					GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)","Session-"+RALVENIXGameConstants.SessionCounter,"Days -"+DateMaster.instance.returnDays(),1);
					GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)","Source","End Sceen",1);


					// Each car has its other unlock routes cleared, and a flag keyed by car name
					// is saved. PlayerPrefs.Save runs once per car inside the loop.
					for(int i = 0;i<CarProperties._instance.Cars.Length;i++)
					{
						CarProperties._instance.Cars[i]._IsCarUnlocked = true;
						CarProperties._instance.Cars[i]._UnlockByIAP = false;
						CarProperties._instance.Cars[i]._UnlockByCoin = false;
						CarProperties._instance.Cars[i]._UnlockByBluePrints = false;
						P31Prefs.setBool("CarIsUnlock_"+CarProperties._instance.Cars[i]._CarName,true);
						PlayerPrefs.Save ();
					}
				}
				else	
				{
					Debug.Log("Purchase Error: " + error);
				}
			});
		}
		else
		{
			Prime31.EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}


	}
	#endregion

	/// <summary>
	/// Builds a sprite covering the whole texture, with a centred pivot and 100 pixels per unit.
	/// Resources.Load returns null for an unknown name, and reading width on null then throws.
	/// </summary>
	private Sprite GetSpriteFromResources(string name)
    {
        Texture2D texture = Resources.Load(name) as Texture2D;
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        return sprite;
    }
    
	public void FeedbackButton()
	{
		// The feedback panel opens only when online.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			GAHelper.LogEvent ("Open Feedback", "Tapped");
			FeedbackPanel.SetActive (true);
		} else {
			Prime31.EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	public void Garage()
	{
		GAHelper.LogEvent("Open Garage","Source","Game Over",1);
		// The flag is set before the single-scene load replaces this screen.
		RALVENIXGameConstants.GarageFromLevelEnd = true;

		SceneManager.LoadScene("Garage");
	}

    /// <summary>
    /// Logs promo analytics, including the stored image address, and then opens yoyoClickURL as set
    /// by LoadYoYo.
    /// </summary>
    public void Yoyo(){

		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{
			GAHelper.LogEvent("Promo Clicked","Image URL",PlayerPrefs.GetString("yoyoimageurl"),1);
			GAHelper.LogEvent("Promo Clicked","Session",RALVENIXGameConstants.SessionCounter.ToString(),1);
			GAHelper.LogEvent("Promo Clicked","Day",DateMaster.instance.returnDays().ToString(),1);
			GAHelper.LogEvent("Promo Clicked","Last Unlocked Level",string.Format("Chapter {0}:{1}",RALVENIXGameConstants.ChapterName(),RALVENIXGameConstants.lastUnlockedLevel),1);

			Application.OpenURL(yoyoClickURL);
		}
		else
		{
			Prime31.EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");	
		}
	}

	/// <summary>
	/// This only arms the reward: isDoubleCoin is set before the rewarded video is shown. No method
	/// in this class calls RewardDoubleCoins. With no video or no network, an alert is shown, and
	/// the offline analytics event is sent only in city mode.
	/// </summary>
	public void DoubleYourCoins()
	{
		print("Inside DOUBLE COIN*****");
		if (Application.internetReachability != NetworkReachability.NotReachable) 
		{
			if (IronSource.Agent.isRewardedVideoAvailable()) {
				RALVENIXGameConstants.isDoubleCoin = true;
				RALVENIXAdHelper.ShowRewardedVideo ();
			} else {
				GAHelper.LogEvent("Double Coins","SC :"+ GameManager.gameManager.thisLevelNumber,"No Video Available",1);
				Prime31.EtceteraAndroid.showAlert("No Video Available.", "Please Try Again Later.", "OK");

			}
		} 
		else 
		{
            if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING)
                GAHelper.LogEvent("Double Coins","SC :"+ GameManager.gameManager.thisLevelNumber,"No Internet",1);

            Prime31.EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");	
		}

	}

	public void RewardDoubleCoins()
	{
		// The button is hidden first, so the reward cannot be claimed again from this screen.
		doubleCoinButton.gameObject.SetActive (false);
		// The chapter name picks the analytics event, and other chapters send none.
		if(RALVENIXGameConstants.ChapterName() == "Secret Code")
		{
			GAHelper.LogEvent ("Double Coins", "SC : " + GameManager.gameManager.thisLevelNumber);
		}
		else if(RALVENIXGameConstants.ChapterName() == "Into The Future")
		{
			GAHelper.LogEvent ("Double Coins", "ITS", string.Format("{0}",RALVENIXGameConstants.ChapterName()),1);
		}

        // City and challenge use different key infixes, so their per-level video counts stay
        // separate; other modes count nothing.
        if (RALVENIXGameConstants.gameModePF == GameModePF.CITY_DRIVING)
        {
            doubleCoinVideoCount = PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_DOUBLECOINVIDEOCOUNT + "Level_1_" + GameManager.gameManager.thisLevelNumber);
            doubleCoinVideoCount++;
            PlayerPrefs.SetInt(RALVENIXGameConstants.KEY_DOUBLECOINVIDEOCOUNT + "Level_1_" + GameManager.gameManager.thisLevelNumber, doubleCoinVideoCount);
        }
        else if (RALVENIXGameConstants.gameModePF == GameModePF.CHALLENGE)
        {
            doubleCoinVideoCount = PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_DOUBLECOINVIDEOCOUNT + "Level_2_"+GameManager.gameManager.thisLevelNumber);
            doubleCoinVideoCount++;
            PlayerPrefs.SetInt(RALVENIXGameConstants.KEY_DOUBLECOINVIDEOCOUNT + "Level_2_" + GameManager.gameManager.thisLevelNumber, doubleCoinVideoCount);
        }


        // Credits one more copy of the earned coins before the texts are doubled. With 40 earned,
        // the balance rises by 40 and the total shows 80.
        P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance () + totalCoinsEarned);
		// Parses the texts set in Start for the mode. They must still hold plain integers.
		if (RALVENIXGameConstants.gameModePF == GameModePF.CHALLENGE) {
			ChallengeRewardeText.text = (2 * int.Parse(ChallengeRewardeText.text)).ToString();
			ChallengeBonusText.text = (2 * int.Parse(ChallengeBonusText.text)).ToString();
		} else {
			LevelRewardText.text = (2 * int.Parse(LevelRewardText.text)).ToString();
			LevelBonusText.text = (2 * (int.Parse(LevelBonusText.text))).ToString();
		}
		totalCoinsEarned = 2 * (totalCoinsEarned);
		TotalCoinText.text = totalCoinsEarned.ToString();
		// Set here so the label changes at once rather than on the next Update.
		coinBalance.text = ScoreManager.GetCoinBalance().ToString ();
	}

	public void NoInternetCloseBtn()
	{
		noInternetPopup.SetActive(false);
	}

	/// <summary>
	/// Shows the phone or tablet banner and marks the rewards as opened from this path. The
	/// DailyReward scene loads additively only when no DailyRewardsInterface exists yet; otherwise
	/// that object's canvas is re-enabled.
	/// </summary>
	public void DailyRewardButton()
	{
		
		GAHelper.LogEvent("Daily Reward - Shown","Source","End Screen",1);
		MoPub.showBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID, false);
		RALVENIXGameConstants.isRewardFromStore = true;

		if (FindObjectOfType<DailyRewardsInterface>() == null)
		{
			RALVENIXGameConstants.ShowingDailyRewardsFromFreeGift = true;
			SceneManager.LoadScene ("DailyReward", LoadSceneMode.Additive);
		}
		else
		{
			FindObjectOfType<DailyRewardsInterface>().canvas.gameObject.SetActive(true);
			RALVENIXGameConstants.ShowingDailyRewardsFromFreeGift = true;

		}

	}
	/// <summary>
	/// RateUsDone stays unchanged, so CheckForRateUsPopup can show the panel again on a later day
	/// within its limits.
	/// </summary>
	public void RateUsLater()
	{
		RateUsPanel.SetActive (false);
	}
	public void RateUsNow()
	{
		// Only an online tap sets RateUsDone, which stops any further rate-us popups.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			RateUsPanel.SetActive (false);
			RALVENIXGameConstants.RateUsDone = true;

			Application.OpenURL (RALVENIXGameConstants.RateUsLink);
		} else {
			Prime31.EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// Adds the Loading scene, sets mode and state, and then starts the coroutine by its string
	/// name, which must match the method name exactly.
	/// </summary>
	public void OpenFreeDrive()
	{
		SceneManager.LoadScene("Loading",LoadSceneMode.Additive);
		RALVENIXGameConstants.gameModePF = GameModePF.FREE_DRIVE;
		RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;
		StartCoroutine("StartSceneCoFreeRoam","FreeDriveCity2");
	}

	/// <summary>
	/// After a 0.1 second wait, all scenes are replaced with the road scene chosen by LastRoamCity,
	/// and the level and HUD are added on top. If LastRoamCity is neither "old" nor "new", no
	/// single load happens, and the level and HUD are added to the scenes already open.
	/// </summary>
	IEnumerator StartSceneCoFreeRoam(string levelno)
	{
		yield return new WaitForSeconds(0.1f);
		if(RALVENIXGameConstants.LastRoamCity == "old")
		{
			SceneManager.LoadScene("roadsigns");
		}
		else if(RALVENIXGameConstants.LastRoamCity == "new")
		{
			SceneManager.LoadScene("roadsigns_New");
		}
		SceneManager.LoadScene(levelno, LoadSceneMode.Additive);
		SceneManager.LoadScene("HUD", LoadSceneMode.Additive);
	}

	/// <summary>
	/// Runs the same sequence as StartSceneCoFreeRoam, but always uses roadsigns_New as the base
	/// scene.
	/// </summary>
	IEnumerator StartSceneCo(string levelno)
	{
		yield return new WaitForSeconds(0.1f);
		SceneManager.LoadScene("roadsigns_New");
		SceneManager.LoadScene(levelno, LoadSceneMode.Additive);
		SceneManager.LoadScene("HUD", LoadSceneMode.Additive);
	}

    /// <summary>
    /// Blueprints driving starts through StartSceneCo with FreeDriveCity1 as its level scene.
    /// </summary>
    public void OpenBluePrintsDriving()
    {
		SceneManager.LoadScene("Loading",LoadSceneMode.Additive);

        RALVENIXGameConstants.gameModePF = GameModePF.BLUEPRINTS_DRIVING;
        RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;
        StartCoroutine("StartSceneCo", "FreeDriveCity1");
    }



}
