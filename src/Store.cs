/*
 * Runs the store screen. Start fills the coin total, pack sizes, price labels and purchase states
 * from RALVENIXGameConstants and ScoreManager. The public handlers start a rewarded video, buy a
 * consumable coin pack, or buy the no-ads or combo product. Each purchase handler checks
 * reachability and then does its work inside the purchase completion callback: it adds coins to
 * the stored balance or sets purchased flags, updates the UI and logs analytics. OnEnable and
 * OnDisable toggle isStoreLoaded, which BackButton reads to choose between unloading this scene
 * and loading LevelSelect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Prime31;

public class Store : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable only while it is still null, and never cleared in this class, so it keeps
	/// pointing at the first store that was enabled.
	/// </summary>
	public static Store _store;
	public Text rewardedCoinPack;
	public Text coinPack_1;
	public Text coinPack_2;
	public Text coinPack_3;
	public Text LocalizedCoinPack1;
	public Text LocalizedCoinPack2;
	public Text LocalizedCoinPack3;
	public Text localizedCombo;
	public Text localizedNoAds;
	public GameObject CarUnlockBlip;
	public Text TotalCoins;
	public Image CarOnGarageBtn;
	public Button ComboButton, noAdsButton;
	public GameObject freeCoinAddedPanel;
	public GameObject dailyRewardBlip;
	public GameObject dailyRewardButton;


	/// <summary>
	/// isStoreLoaded is raised on every enable, so it reflects whether a store is currently active.
	/// </summary>
	void OnEnable()
	{
		if (_store == null)
		{
			_store = this;
		}

		RALVENIXGameConstants.isStoreLoaded = true;
	}
	/// <summary>
	/// Cleared here so that code reading isStoreLoaded sees the store as gone once this object is
	/// disabled or its scene is unloaded.
	/// </summary>
	void OnDisable()
	{
		RALVENIXGameConstants.isStoreLoaded = false;
	}
	// Use this for initialization
	void Start ()
	{
		
		// The banner id is picked by device class, phone or tablet; the same choice is repeated
		// wherever the banner is shown or destroyed.
		MoPub.showBanner (DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID, false);

		// Random.Range with int arguments excludes the upper bound, so this loads a texture named
		// "1" through "5" from Resources.
		CarOnGarageBtn.sprite = GetSpriteFromResources (UnityEngine.Random.Range (1, 6).ToString ());

		// These labels are set once here; only the coin total is also refreshed every frame in
		// Update.
		TotalCoins.text = ScoreManager.GetCoinBalance ().ToString ();
		rewardedCoinPack.text = RALVENIXGameConstants.RewardVideo_Coins.ToString ();
		coinPack_1.text = RALVENIXGameConstants.CoinPack_1.ToString ();
		coinPack_2.text = RALVENIXGameConstants.CoinPack_2.ToString ();
		coinPack_3.text = RALVENIXGameConstants.CoinPack_3.ToString ();

		LocalizedCoinPack1.text = RALVENIXGameConstants.CoinPack1_IAP;
		LocalizedCoinPack2.text = RALVENIXGameConstants.CoinPack2_IAP;
		LocalizedCoinPack3.text = RALVENIXGameConstants.CoinPack3_IAP;

		// An owned product shows "Purchased" and gets a disabled button; otherwise the label shows
		// its localized price string.
		if (RALVENIXGameConstants.NoAdsPurchased)
		{
			noAdsButton.interactable = false;
			localizedNoAds.text = "Purchased";
		}
		else
		{
			noAdsButton.interactable = true;
			localizedNoAds.text = RALVENIXGameConstants.NoAds_IAP;
		}

		if (RALVENIXGameConstants.ComboPurchased)
		{
			localizedCombo.text = "Purchased";
			ComboButton.interactable = false;
		}
		else
		{
			localizedCombo.text = RALVENIXGameConstants.Combo_IAP;
			ComboButton.interactable = true;
		}

		// Both checks can only hide the daily reward button, and nothing here shows it again, so
		// reconnecting while the store is open leaves it hidden.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			dailyRewardButton.SetActive (false);
		}
		if (RALVENIXGameConstants.DailyRewardsCollectedAll)
		{
			dailyRewardButton.SetActive (false);
		}
	}

	/// <summary>
	/// isRewardFromStore is set before the video is shown. If no video is ready, or the device is
	/// offline, the player gets an alert instead.
	/// </summary>
	public void WatchVideoBtn()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (IronSource.Agent.isRewardedVideoAvailable ())
			{
				RALVENIXGameConstants.isRewardFromStore = true;
				RALVENIXAdHelper.ShowRewardedVideo ();
			} else
			{
				GAHelper.LogEvent ("No Video Available.", "Tapped");
				EtceteraAndroid.showAlert ("No Video Available.", "Please Try Again Later.", "OK");
			}
		}
		else
		{
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// Buys coin pack 1 as a consumable. On success it writes balance plus CoinPack_1, for example
	/// 500 + 1000 = 1500, then saves, shows the new total, logs analytics and raises the
	/// purchased-coins total by the same amount.
	/// </summary>
	public void BuyCoinPack_1()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GAHelper.LogEvent ("Get IAP Budget", "Tapped");
			Prime31.IAP.purchaseConsumableProduct (RALVENIXGameConstants.IAP_PACK_1,
				(didSucceed, error) => {
					Debug.Log ("Purchasing: " + RALVENIXGameConstants.IAP_PACK_1);

					// When didSucceed is false, this condition holds for any error value, whether
					// empty, null or text, so every failed purchase logs and returns before any
					// coins are granted.
					if (!didSucceed){
						if (error != string.Empty || string.IsNullOrEmpty(error))
						{
							Debug.Log ("Purchase Error: " + error);
							return;
						}
					}
					Debug.Log ("Purchase Succeed");
					// The balance is read again inside the callback, so coins gained while the
					// purchase dialog was open are kept in the sum.
					Prime31.P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE, (ScoreManager.GetCoinBalance () + RALVENIXGameConstants.CoinPack_1));
					PlayerPrefs.Save ();
					TotalCoins.text = ScoreManager.GetCoinBalance ().ToString ();
					GAHelper.LogEvent ("Buy IAP Budget", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Budget", "Last unlocked level", RALVENIXGameConstants.ChapterName () + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
					GAHelper.LogEvent ("Buy IAP Budget", "Coin Balance", ScoreManager.GetCoinBalance ().ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Budget", "Session-" + RALVENIXGameConstants.SessionCounter, "Days -" + DateMaster.instance.returnDays (), 1);
					GAHelper.LogEvent ("Buy IAP Budget", "Source", "Store", 1);
					// This key is written after the PlayerPrefs.Save call above.
					Prime31.P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE_PURCHASE, (ScoreManager.GetPurchasedCoins () + RALVENIXGameConstants.CoinPack_1));
				});
		}
		else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// Same flow as BuyCoinPack_1 for pack 2, but analytics are logged first, so "Coin Balance"
	/// reports the balance before the pack is added.
	/// </summary>
	public void BuyCoinPack_2()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GAHelper.LogEvent ("Get IAP Bargain", "Tapped");
			Prime31.IAP.purchaseConsumableProduct (RALVENIXGameConstants.IAP_PACK_2,
				(didSucceed, error) => {
					Debug.Log ("Purchasing: " + RALVENIXGameConstants.IAP_PACK_2);

					if (!didSucceed){
						if (error != string.Empty || string.IsNullOrEmpty(error))
						{
							Debug.Log ("Purchase Error: " + error);
							return;
						}
					}
					Debug.Log ("Purchase Succeed");
					GAHelper.LogEvent ("Buy IAP Bargain", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Bargain", "Last unlocked level", RALVENIXGameConstants.ChapterName () + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
					GAHelper.LogEvent ("Buy IAP Bargain", "Coin Balance", ScoreManager.GetCoinBalance ().ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Bargain", "Session-" + RALVENIXGameConstants.SessionCounter, "Days -" + DateMaster.instance.returnDays (), 1);
					GAHelper.LogEvent ("Buy IAP Bargain", "Source", "Store", 1);
					// Here the purchased-coins total is written before the balance, and both
					// writes come before Save.
					Prime31.P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE_PURCHASE, (ScoreManager.GetPurchasedCoins () + RALVENIXGameConstants.CoinPack_2));
					Prime31.P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE, (ScoreManager.GetCoinBalance () + RALVENIXGameConstants.CoinPack_2));
					PlayerPrefs.Save ();
					TotalCoins.text = ScoreManager.GetCoinBalance ().ToString ();
				});
		}
		else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// Same flow as BuyCoinPack_2 for pack 3. It also sets HighestIapPurchased, and it writes the
	/// balance key before the purchased-coins key.
	/// </summary>
	public void BuyCoinPack_3()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GAHelper.LogEvent ("Get IAP Popular", "Tapped");
			Prime31.IAP.purchaseConsumableProduct (RALVENIXGameConstants.IAP_PACK_3,
				(didSucceed, error) => {
					Debug.Log ("Purchasing: " + RALVENIXGameConstants.IAP_PACK_3);

					if (!didSucceed){
						if (error != string.Empty || string.IsNullOrEmpty(error))
						{
							Debug.Log ("Purchase Error: " + error);
							return;
						}
					}
					GAHelper.LogEvent ("Buy IAP Popular", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Popular", "Last unlocked level", RALVENIXGameConstants.ChapterName () + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
					GAHelper.LogEvent ("Buy IAP Popular", "Coin Balance", ScoreManager.GetCoinBalance ().ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Popular", "Session-" + RALVENIXGameConstants.SessionCounter, "Days -" + DateMaster.instance.returnDays (), 1);
					GAHelper.LogEvent ("Buy IAP Popular", "Source", "Store", 1);
					RALVENIXGameConstants.HighestIapPurchased = true;
					Prime31.P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE, (ScoreManager.GetCoinBalance () + RALVENIXGameConstants.CoinPack_3));
					Prime31.P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE_PURCHASE, (ScoreManager.GetPurchasedCoins () + RALVENIXGameConstants.CoinPack_3));
					PlayerPrefs.Save ();
					TotalCoins.text = ScoreManager.GetCoinBalance ().ToString ();

				});
		}
		else {
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// Non-consumable purchase. On success it removes the banner and the exit ad for this device
	/// class, sets NoAdsPurchased so that Start shows "Purchased" next time, and disables the
	/// button at once.
	/// </summary>
	public void IAP_NoAds()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			GAHelper.LogEvent ("Get Essential-No Ads", "Source", "Store", 1);
			Prime31.IAP.purchaseNonconsumableProduct(RALVENIXGameConstants.IAP_NoAds,
				(didSucceed, error) => {
					Debug.Log ("Purchasing: " + RALVENIXGameConstants.IAP_NoAds);

					if (!didSucceed){
						if (error != string.Empty || string.IsNullOrEmpty(error))
						{
							Debug.Log ("Purchase Error: " + error);
							return;
						}
					}
					// The phone or tablet choice matches the id Start used to show the banner.
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);
					RALVENIXGameConstants.NoAdsPurchased = true;

					localizedNoAds.text = "Purchased";
					noAdsButton.interactable = false;

					GAHelper.LogEvent ("Buy IAP Essential-No Ads", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Essential-No Ads", "Last unlocked level", RALVENIXGameConstants.ChapterName () + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
					GAHelper.LogEvent ("Buy IAP Essential-No Ads", "Coin Balance", ScoreManager.GetCoinBalance ().ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Essential-No Ads", "Session-" + RALVENIXGameConstants.SessionCounter, "Days -" + DateMaster.instance.returnDays (), 1);
					GAHelper.LogEvent ("Buy IAP Essential-No Ads", "Source", "Store", 1);
				});
		}
		else
		{
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// The combo grants no-ads plus every car. It does the same ad removal as IAP_NoAds, marks both
	/// the combo and no-ads products purchased, unlocks an achievement, and then unlocks each car.
	/// </summary>
	public void IAP_Combo()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			GAHelper.LogEvent ("Get IAP Best Deal (All Car + No Ads)", "Source", "Store", 1);
			Prime31.IAP.purchaseNonconsumableProduct (RALVENIXGameConstants.IAP_Combo_MegaPack,
				(didSucceed, error) => {
					Debug.Log ("Purchasing: " + RALVENIXGameConstants.IAP_Combo_MegaPack);

					if (!didSucceed){
						if (error != string.Empty || string.IsNullOrEmpty(error))
						{
							Debug.Log ("Purchase Error: " + error);
							return;
						}
					}
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);
					ComboButton.interactable = false;
					noAdsButton.interactable = false;

					RALVENIXGameConstants.ComboPurchased = true;
					// NoAdsPurchased is set too, so later Start calls also show the no-ads product
					// as owned.
					RALVENIXGameConstants.NoAdsPurchased = true;

					localizedCombo.text = "Purchased";
					localizedNoAds.text = "Purchased";

					GAHelper.LogEvent ("Buy IAP Best Deal (All Car + No Ads)", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Best Deal (All Car + No Ads)", "Last unlocked level", RALVENIXGameConstants.ChapterName () + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
					GAHelper.LogEvent ("Buy IAP Best Deal (All Car + No Ads)", "Coin Balance", ScoreManager.GetCoinBalance ().ToString (), 1);
					GAHelper.LogEvent ("Buy IAP Best Deal (All Car + No Ads)", "Session-" + RALVENIXGameConstants.SessionCounter, "Days -" + DateMaster.instance.returnDays (), 1);
					GAHelper.LogEvent ("Buy IAP Best Deal (All Car + No Ads)", "Source", "Store", 1);

					GameServicesHelper.UnlockAchievements (RALVENIXGameConstants.ACH_The_Galactic_Collector);

					// For each car, the loop marks it unlocked, clears the three unlock-method
					// flags, saves a key built from the car name, and saves prefs.
					for (int i = 0; i < CarProperties._instance.Cars.Length; i++) {
						CarProperties._instance.Cars [i]._IsCarUnlocked = true;
						CarProperties._instance.Cars [i]._UnlockByIAP = false;
						CarProperties._instance.Cars [i]._UnlockByCoin = false;
						CarProperties._instance.Cars [i]._UnlockByBluePrints = false;
						Prime31.P31Prefs.setBool ("CarIsUnlock_" + CarProperties._instance.Cars [i]._CarName, true);
						PlayerPrefs.Save ();

						// ReInit starts once per car, so with 10 cars it runs 10 times. The
						// coroutine belongs to this Store, so Unity stops it if the store object
						// is deactivated or its scene is unloaded.
						if(BaseGarage._inst != null ) StartCoroutine(BaseGarage._inst.ReInit());


					}
				});
		}
		else
		{
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// Every frame: the daily-reward blip is only ever switched off here, never on; the car-unlock
	/// blip follows the CarUnlockBlip flag; and the coin label picks up balance changes made by
	/// callbacks or the reward flow.
	/// </summary>
	void Update()
	{
		if (!RALVENIXGameConstants.isRewardAvailable)
		{
			dailyRewardBlip.SetActive (false);
		}

		if (RALVENIXGameConstants.CarUnlockBlip)
		{
			CarUnlockBlip.SetActive (true);
		}
		else
		{
			CarUnlockBlip.SetActive (false);
		}

		TotalCoins.text = ScoreManager.GetCoinBalance ().ToString ();
	}

	/// <summary>
	/// Builds a sprite that covers the whole texture, with a centred pivot and 100 pixels per unit.
	/// If no Texture2D has that name under Resources, texture is null and reading its width throws.
	/// </summary>
	Sprite GetSpriteFromResources(string name)
	{
		Texture2D texture = Resources.Load (name) as Texture2D;
		Sprite newSprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f), 100f);
		return newSprite;
	}

	/// <summary>
	/// A single-mode load replaces every open scene, this store included.
	/// </summary>
	public void GarageBtn()
	{
		SceneManager.LoadScene ("Garage");
	}

	/// <summary>
	/// Settings opens additively on top of the store, which stays loaded.
	/// </summary>
	public void SettingsBtn()
	{
		SceneManager.LoadScene ("Settings", LoadSceneMode.Additive);
	}

	/// <summary>
	/// Returns from the store. If the store is active, it re-shows the banner and unloads the Store
	/// scene; otherwise it sets gameState and loads LevelSelect.
	/// </summary>
	public void BackButton()
	{
		if (RALVENIXGameConstants.isStoreLoaded)
		{
			
			// An additively loaded scene does not become active by itself, so this checks the
			// scene underneath. The menu scenes listed get false as the second banner argument,
			// and every other scene gets true.
			if(SceneManager.GetActiveScene().name == "ChapterSelect" || SceneManager.GetActiveScene().name == "Garage" || SceneManager.GetActiveScene().name == "roadsigns" || SceneManager.GetActiveScene().name == "roadsigns_dusk" || SceneManager.GetActiveScene().name == "LevelSelect" || SceneManager.GetActiveScene().name == "LevelSelect_Challenge")
				MoPub.showBanner (DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID, false);
			else
				MoPub.showBanner (DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID, true);
		
			SceneManager.UnloadScene ("Store");
		}
		else
		{
			RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
			SceneManager.LoadScene ("LevelSelect");
		}
	}

	/// <summary>
	/// If a DailyRewardsInterface already exists, its canvas is re-enabled; otherwise the
	/// DailyReward scene is loaded additively. Both paths set ShowingDailyRewardsFromFreeGift, and
	/// isRewardFromStore is set first, as it is for the rewarded video.
	/// </summary>
	public void DailyRewardButton ()
	{

		GAHelper.LogEvent ("Daily Reward - Shown", "Source", "Store", 1);
		MoPub.showBanner (DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID, false);
		RALVENIXGameConstants.isRewardFromStore = true;
		if (GameObject.FindObjectOfType<NiobiumStudios.DailyRewardsInterface> () == null)
		{
			RALVENIXGameConstants.ShowingDailyRewardsFromFreeGift = true;
			SceneManager.LoadScene ("DailyReward", LoadSceneMode.Additive);
		}
		else
		{
			GameObject.FindObjectOfType<NiobiumStudios.DailyRewardsInterface> ().canvas.gameObject.SetActive (true);
			RALVENIXGameConstants.ShowingDailyRewardsFromFreeGift = true;
		}
	}
}
