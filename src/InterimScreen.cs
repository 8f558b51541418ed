/*
 * Runs the screen shown between levels. Start logs the visit, resets the chapter icons, copies
 * each car's popup-shown flag, hooks the daily-reward event, and sets the stars and the rate-us
 * state. It then shows the Twin Cities popup and stops there, or else offers a coin-affordable car
 * and then either a combo IAP upsell or a promo for a locked IAP car. A persisted option
 * alternates between those two upsells. Start leaves its choices in fields such as coinsCarName,
 * carName and IAP_Store, and the button handlers read them later. Purchases write "CarIsUnlock_"
 * flags through P31Prefs, and ReInit copies those flags back into the shared CarProperties car
 * table.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Prime31;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using NiobiumStudios;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour for the interim scene. The static instance points at the latest copy once its
/// Start has run.
/// </summary>
public class InterimScreen : MonoBehaviour {

	[HeaderAttribute("Gameobjects")]
	public GameObject carWithinRangePopup;
    public GameObject comboPromoPopup;
    /// <summary>
    /// Indexed by popupNum, so it needs an entry for every value the combo upsell order can return,
    /// up to index 4.
    /// </summary>
    public GameObject[] comboPromoPopups;
	public GameObject randomGarageCarPopup;
    public Transform carSpawnPoint;
    /// <summary>
    /// Null until Start runs, and overwritten by each new interim screen.
    /// </summary>
    public static InterimScreen instance;
	/// <summary>
	/// SetStars reads indexes 0 to 2, so it needs at least three entries.
	/// </summary>
	public GameObject[] star;
	public GameObject carCamera;
	public GameObject feedbackPanel;
	public GameObject carUnlockBlip;
	public GameObject enoughCoinsUnlockChapterPopup;
	/// <summary>
	/// Start deactivates indexes 0 and 1, so it needs at least two entries.
	/// </summary>
	public GameObject[] enoughCoinsPopupIconObjects;
	public GameObject dailyRewardButton;
	public GameObject dailyRewardBlip;
	public GameObject RateUsPanel;
	public GameObject mainCamera;
	public GameObject chapterUnlockedPopup;
	/// <summary>
	/// Index 0 is shown for the Academy unlock and index 1 for the Free Drive unlock by
	/// ShowChapterUnlockedPopup.
	/// </summary>
	public GameObject[] chapterUnlockedPopupIconObjects;
	/// <summary>
	/// Filled by ShowCarUnlockPopup with locked coin cars the current balance can already buy, then
	/// sorted by CoinValue.
	/// </summary>
	public List<_CarProperties> carsUnlocked = new List<_CarProperties> ();
	public List<_CarProperties> carsUnlockedDesc = new List<_CarProperties> ();
	/// <summary>
	/// Prices of the cars in carsUnlocked, sorted ascending. Once both lists are sorted, index i of
	/// each describes the same car price.
	/// </summary>
	public List<int> carsUnlockedCoinValues = new List<int> ();
	/// <summary>
	/// One flag per car, in the same order as CarProperties._instance.Cars. Start fills it, and
	/// ShowCarUnlockedScene saves it to "isCarUnlockPopUpShown" and then clears it.
	/// </summary>
	public List<bool> _CarPopUpshown = new List<bool> ();

	[HeaderAttribute("UI")]
	public Text carWithinRangeText;
	public Text coinBalanceText;
	public Text creditBalanceText;
	public Text chapterUnlockInfoText;
	public Image chapterUnlockPopupIcon;
	public Image chapterUnlockedPopupIcon;
	public Text chapterUnlockedInfoText;
    /// <summary>
    /// Cycled by the static carupselltextcount, so each random-car promo shows the next caption in
    /// turn.
    /// </summary>
    public string[] carUpsellTexts;
    public Text captionText;
    public Text[] comboInfoTexts;
    public Text randomCarPromoText;

    /// <summary>
    /// Read by the chapter popup handlers. Only 2 (Academy) and 3 (Free Drive) select a branch; any
    /// other value makes them log or open nothing.
    /// </summary>
    private int chapterToUnlock;
	/// <summary>
	/// Width of the coin window below a car's price that CheckCarAvailableWithinRange accepts.
	/// </summary>
	private int priceRange;
    /// <summary>
    /// Index of the combo upsell being shown, chosen in ShowComboUpsellPopup and passed to
    /// SetComboTexts.
    /// </summary>
    private int popupNum;
    /// <summary>
    /// Index into the car table, valid only after CheckCarAvailableWithinRange has returned true.
    /// </summary>
    private int nearestCarAvailableNum;
    private int randomCarAvailableNum;
    private bool carAvailableWithinRange;
    /// <summary>
    /// Persisted choice of upsell for the next interim screen. The default 2 means the first screen
    /// shows the combo upsell. Every write saves PlayerPrefs at once so the choice survives a quit.
    /// </summary>
    private static int InterimOption
    {
        get
        {
            // A missing key returns 2.
            return PlayerPrefs.GetInt("InterimOption", 2);
        }
        set
        {
            PlayerPrefs.SetInt("InterimOption", value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Coins still missing for the car found by CheckCarAvailableWithinRange.
    /// </summary>
    private int coinsRequiredToUnlockCar;
    /// <summary>
    /// Static, so the value set by OpenGarage is still readable after the Garage scene replaces
    /// this one.
    /// </summary>
    public static bool comingFromInterimScreenPopup;

    [HeaderAttribute("Sprites")]
    public Sprite StarON;
    public Sprite StarOff;
    public Sprite academyModeSprite;
    public Sprite freeDriveModeSprite;
    public Sprite[] carImages;
    public Image carImage;
    public Image carImageWithinRange;
    public Image garageButtonImage;
    public string unlockedCarName;

    public Button randomGarageButton;
    public Button randomGarageDriveButton;
    public Text randomGarageText;
    /// <summary>
    /// Store product id picked by SetComboTexts and bought by StoreIap. The purchase callbacks read
    /// this field when they run, not when the purchase starts.
    /// </summary>
    public string IAP_Store;

    public GameObject carUnlockPopup;
    public GameObject DriveButton;
    public Text carUnlockText;
    public Image carUnlockedImage;
    public int carnumberinGarage;
    /// <summary>
    /// Name of the car on the within-range or random-garage popup. IAPPurchaseButton buys the IAP
    /// car whose name equals it.
    /// </summary>
    public string carName = string.Empty;
    /// <summary>
    /// Name of the car offered by ShowCarUnlockPopup. Drive unlocks only the car with this exact
    /// name.
    /// </summary>
    public string coinsCarName = string.Empty;
    public List<int> carsUnlockByCoins = new List<int>();

    public Button storeIapUpsellButton;

    public GameObject intoTheFuturePopup;
    public GameObject twinCitiesPopup;
    /// <summary>
    /// Static, so the caption rotation continues across interim screens in the same session.
    /// </summary>
    public static int carupselltextcount;

    private void Start () {
        GAHelper.LogEvent("Interim Shown", "SC :" + GameManager.gameManager.thisLevelNumber.ToString());
		// Set before any popup logic so other code can reach this screen while it is showing.
		instance = this;

        // Hides the first two icon objects of both popups so that only the icon chosen later
        // becomes visible.
        for (int i = 0; i < 2; i++) {
            enoughCoinsPopupIconObjects [i].SetActive (false);
			chapterUnlockedPopupIconObjects [i].SetActive (false);
		}

		// Random.Range with ints excludes the upper bound, so any index of carImages can be
		// picked. The array must not be empty.
		garageButtonImage.sprite = carImages [Random.Range (0, carImages.Length)];

        //Get price range
        priceRange = RALVENIXGameConstants.InterimScreenCarPriceRange;
		Debug.Log ("Interim screen price range: " + RALVENIXGameConstants.InterimScreenCarPriceRange);

        // Both branches add exactly one flag per car, keeping _CarPopUpshown aligned with the car
        // table. After a combo purchase every flag is forced true, so no car-unlocked popup can be
        // chosen.
        if (!RALVENIXGameConstants.ComboPurchased)
        {
            for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
            {
                _CarPopUpshown.Add(RALVENIXGameConstants.isCarUnlockPopUpShown[i]);
            }
        }
        else
        {
            for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
            {
                // Writes back to the shared array as well as the local list.
                RALVENIXGameConstants.isCarUnlockPopUpShown[i] = true;
                _CarPopUpshown.Add(RALVENIXGameConstants.isCarUnlockPopUpShown[i]);
            }
        }
        //Daily reward camera event listener
        DailyRewardsInterface.interimScreenCameraEvent.AddListener (HandleDailyRewardsClaim);

        // The button is hidden after day 30 or when offline. Otherwise only the blip follows
        // reward availability, and Update keeps hiding it once no reward is left.
        if (PlayerPrefs.GetInt("currentDay") > 30 || Application.internetReachability == NetworkReachability.NotReachable)
        {
            dailyRewardButton.SetActive(false);
        }
        else
        {
            if (RALVENIXGameConstants.isRewardAvailable)
            {
                dailyRewardBlip.SetActive(true);
            }
            else
            {
                dailyRewardBlip.SetActive(false);
            }
        }

		//Show coinbalance
		coinBalanceText.text = ScoreManager.GetCoinBalance().ToString ();
		if (RALVENIXGameConstants.CarUnlockBlip)
			carUnlockBlip.SetActive (true);
		else
			carUnlockBlip.SetActive (false);
		SetStars ();

		CheckForRateUsPopup ();

		//ACHIEVEMENTS
		if (RALVENIXGameConstants.TotalBluePrints == 5) {
			GameServicesHelper.UnlockAchievements (RALVENIXGameConstants.ACH_The_Accumulator);
		} else if (RALVENIXGameConstants.TotalBluePrints == 15) {
			GameServicesHelper.UnlockAchievements (RALVENIXGameConstants.ACH_The_Master_Collector);
		} else if (RALVENIXGameConstants.TotalBluePrints == 30) {
			GameServicesHelper.UnlockAchievements (RALVENIXGameConstants.ACH_IRIS_Explorer);
		}
        // The Twin Cities popup takes priority. When it shows, this screen offers no car popup and
        // no upsell.
        if (ShouldShowChapterUnlockPopup())
            return;
        ShowCarUnlockPopup();
        // Alternates the upsell on each visit. Option 2 shows the combo and stores 3. Option 3
        // shows a random IAP car and stores 2, but only if a locked, unaffordable IAP car exists;
        // otherwise it shows the combo again and keeps 3.
        if (InterimOption == 2)
        {
            InterimOption = 3;
            ShowComboUpsellPopup();
        }
        else if (InterimOption == 3)
        {
            if (IsRandomCarAvailable())
            {
                InterimOption = 2;
                ShowRandomGarageCars();
            }
            else
            {
                InterimOption = 3;
                ShowComboUpsellPopup();
            }
        }
    }


    //--CAR UNLOCK START--
    public void Drive()
    {
        // Looks for the locked coin car named coinsCarName and unlocks it only if the balance
        // covers its price. The level loads either way.
        for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
        {
            if (CarProperties._instance.Cars[i]._UnlockByCoin && !CarProperties._instance.Cars[i]._IsCarUnlocked)
            {
                if (string.Equals(CarProperties._instance.Cars[i]._CarName, coinsCarName))
                {
                    if (ScoreManager.GetCoinBalance() >= CarProperties._instance.Cars[i].CoinValue)
                    {
                        RALVENIXGameConstants.UnlockedCarsCount++;
                        // The new balance is the stored KEY_COINBALANCE value minus the price, for
                        // example 5000 − 3500 = 1500.
                        Prime31.P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE, PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_COINBALANCE) - CarProperties._instance.Cars[i].CoinValue);
                        RALVENIXGameConstants.TotalCreditsUsed += CarProperties._instance.Cars[i].CoinValue;
                        Profile.CarsOwned++;
                        GAHelper.LogEvent("Tolal Credits Used ", "Coins", RALVENIXGameConstants.TotalCreditsUsed.ToString(), 1);
                        RALVENIXGameConstants.CarUnlockBlip = false;
                        // The persisted flag is what ReInit and other screens use to treat the car
                        // as owned. Setting CurrentCar makes it the selected car.
                        P31Prefs.setBool("CarIsUnlock_" + CarProperties._instance.Cars[i]._CarName, true);
                        PlayerPrefs.SetString("CurrentCar", CarProperties._instance.Cars[i]._CarName);
                        PlayerPrefs.Save();
                        RALVENIXGameConstants.blipCarName = CarProperties._instance.Cars[i]._CarName;
                        RALVENIXGameConstants.Last_Current_Index = CarProperties._instance.Cars[i]._CarNumbInGarage;
                        // Exact matches, so each achievement fires only when the owned count
                        // reaches that number through this path.
                        if (Profile.CarsOwned == 5)
                        {
                            GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_Machine_Maven);
                        }
                        else if (Profile.CarsOwned == 10)
                        {
                            GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_Cyberage_Specialist);
                        }
                        else if (Profile.CarsOwned == 14)
                        {
                            GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_The_Galactic_Collector);
                        }
                        coinBalanceText.text = ScoreManager.GetCoinBalance().ToString();
                        carUnlockBlip.SetActive(true);
                        DriveButton.SetActive(false);
                        carUnlockText.text = "Congratulations! YOU HAVE UNLOCKED THIS CAR";
                        // Copies the new unlock into the car table before the next level loads.
                        StartCoroutine(ReInit());
                    }
                }
            }
        }
        // Runs whether or not a car was bought, so Drive always continues to the next level.
        GAHelper.LogEvent("SC Start : " + GameManager.gameManager.nextLevelNumber.ToString(), "Source",
            "Drive Now", 1);
        GAHelper.LogEvent("SC Start : " + GameManager.gameManager.nextLevelNumber.ToString(), "Opening Coin Balance",
            ScoreManager.GetCoinBalance().ToString(), 1);
        LevelDataManager.instance.LoadNextLevel(GameManager.gameManager.nextLevelNumber);
    }
    public void DriveIAP()
    {
        // Unlocks and selects whatever blipCarName holds. No coins are checked or deducted here.
        P31Prefs.setBool("CarIsUnlock_" + RALVENIXGameConstants.blipCarName, true);
        PlayerPrefs.SetString("CurrentCar", RALVENIXGameConstants.blipCarName);
        RALVENIXGameConstants.CarUnlockBlip = false;
        LevelDataManager.instance.LoadNextLevel(GameManager.gameManager.nextLevelNumber);
    }

    /// <summary>
    /// Offers the most expensive coin car that the balance already covers and whose popup has not
    /// been shown yet. Runs only after a won level.
    /// </summary>
    private void ShowCarUnlockPopup()
    {
        if (RALVENIXGameConstants.Level_win_lose)
        {
            int CarCoin = 0;
            for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
            {

                // Candidates are locked coin cars that are not blueprint cars and have no
                // "POPUPSHOWN" flag.
                if (CarProperties._instance.Cars[i]._UnlockByCoin && !CarProperties._instance.Cars[i]._IsCarUnlocked && !CarProperties._instance.Cars[i]._UnlockByBluePrints && !PlayerPrefsX.GetBool(CarProperties._instance.Cars[i]._CarName + "POPUPSHOWN"))
                {
                    if (ScoreManager.GetCoinBalance() >= CarProperties._instance.Cars[i].CoinValue)
                    {
                        carsUnlocked.Add(CarProperties._instance.Cars[i]);
                        carsUnlockedCoinValues.Add(CarProperties._instance.Cars[i].CoinValue);
                        print("dfbdgjbjdbkjfvb" + CarProperties._instance.Cars[i].CoinValue);
                    }
                }
            }
            // Sorting both lists by price keeps index i pointing at the same price in each.
            carsUnlocked.Sort(delegate(_CarProperties a, _CarProperties b) { return a.CoinValue.CompareTo(b.CoinValue); });

            carsUnlockedCoinValues.Sort();

            if (carsUnlockedCoinValues.Count > 0)
            {
                // CarCoin ends up as the highest affordable price. Here it is only printed.
                CarCoin = carsUnlockedCoinValues[carsUnlockedCoinValues.Count - 1];
            }
            print(CarCoin);
            if (carsUnlocked.Count > 0)
            {
                // Walks from the dearest candidate down and returns on the first match. For
                // example, with a balance of 4000 and candidates at 1000 and 3000, the sorted
                // lists give index 1, so the 3000 car is offered.
                for (int i = carsUnlocked.Count - 1; i >= 0; i--)
                {
                    if (carsUnlocked[i].CoinValue == carsUnlockedCoinValues[i])
                    {
                            RALVENIXGameConstants.blipCarName = carsUnlocked[i]._CarName;
                            coinsCarName = carsUnlocked[i]._CarName;
                            carnumberinGarage = carsUnlocked[i]._CarNumbInGarage;
                            RALVENIXGameConstants.CarUnlockBlip = true;
                            // Appends the price to whatever text the label already holds.
                            carUnlockText.text += (carsUnlocked[i].CoinValue).ToString() + " COINS";
                            // Persisted, so this car is never offered by this popup again.
                            PlayerPrefsX.SetBool(carsUnlocked[i]._CarName + "POPUPSHOWN", true);
                            Debug.Log("Please show a popUp : car number : " + i);
                            RALVENIXGameConstants.CarUnlockPopUpNumber = i;
                            carUnlockPopup.SetActive(true);
                            // Loads the sprite named after the car from Resources/CarSprites and
                            // uses a copy of it.
                            carUnlockedImage.sprite = Instantiate(Resources.Load<Sprite>("CarSprites/" + RALVENIXGameConstants.blipCarName));
                            carUnlockedImage.SetNativeSize();
                            GAHelper.LogEvent("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), RALVENIXGameConstants.blipCarName + " : " + carsUnlocked[i]._CarNumbInGarage.ToString(), 1);
                            return;
                    }
                    else
                        print("ralaa");
                }

            }
        }
    }

    /// <summary>
    /// Picks a car for the CarUnlocked scene. The first loop finds the highest price among
    /// affordable cars not flagged unlocked. The second loop takes the first coin car that is not
    /// current, has a nonzero price, is unflagged, is affordable, has no popup shown yet, and costs
    /// exactly that maximum.
    /// </summary>
    private bool ShowCarUnlockedScene()
    {
        
        if (RALVENIXGameConstants.Level_win_lose)
        {
            int CarCoin = 0;
            for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
            {
                if (ScoreManager.GetCoinBalance() >= CarProperties._instance.Cars[i].CoinValue && !P31Prefs.getBool("CarIsUnlock_" + CarProperties._instance.Cars[i]._CarName))
                {
                    if (CarProperties._instance.Cars[i].CoinValue >= CarCoin)
                    {
                        // The >= comparison means ties keep the same value, so CarCoin ends as the
                        // maximum affordable price, for example 3000 among prices 1000, 3000 and
                        // 3000.
                        CarCoin = CarProperties._instance.Cars[i].CoinValue;

                    }
                }
            }
            for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
            {
                if (PlayerPrefs.GetString("CurrentCar") != CarProperties._instance.Cars[i]._CarName && CarProperties._instance.Cars[i]._UnlockByCoin && CarProperties._instance.Cars[i].CoinValue != 0 && !P31Prefs.getBool("CarIsUnlock_" + CarProperties._instance.Cars[i]._CarName))
                {
                    if (ScoreManager.GetCoinBalance() >= CarProperties._instance.Cars[i].CoinValue && !_CarPopUpshown[i])
                    {
                       if(CarProperties._instance.Cars[i].CoinValue==CarCoin)
                        { 
                        _CarPopUpshown[i] = true;
                        // Saves every car's flag together so the choice survives restarts. The
                        // list is cleared right afterwards.
                        PlayerPrefsX.SetBoolArray("isCarUnlockPopUpShown", _CarPopUpshown.ToArray());
                        PlayerPrefs.Save();
                        _CarPopUpshown.Clear();
                        RALVENIXGameConstants.CarUnlockPopUpNumber = CarProperties._instance.Cars[i]._CarNumbInGarage;
                        carCamera.SetActive(false);
                        // Loaded additively, so this screen stays loaded beneath it. The car
                        // camera is turned off first.
                        SceneManager.LoadScene("CarUnlocked", LoadSceneMode.Additive);
                        return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    //--CAR UNLOCK END--

    private void OnDisable()
    {
        // Matches the AddListener call in Start.
        DailyRewardsInterface.interimScreenCameraEvent.RemoveListener(HandleDailyRewardsClaim);
    }

    //Finds the first car within the chosen price range that's not unlocked
    private bool CheckCarAvailableWithinRange ()
    {
        // One entry per car, where 1 means the within-range popup was already shown. The edited
        // array is written back so each car triggers it once.
        int[] popupShownForCar = RALVENIXGameConstants.CarWithinRangePopupShownForCar;
        for (int i = 0; i < CarProperties._instance.Cars.Length; i++) {
            if (!CarProperties._instance.Cars [i]._IsCarUnlocked && CarProperties._instance.Cars [i]._UnlockByCoin && popupShownForCar[i] == 0 && CarProperties._instance.Cars[i]._UnlockByBluePrints==false) {
                //If user's balance is within the price range below the car's price
                if (ScoreManager.GetCoinBalance () >= CarProperties._instance.Cars [i].CoinValue - priceRange && ScoreManager.GetCoinBalance () < CarProperties._instance.Cars [i].CoinValue) {
                    coinsRequiredToUnlockCar = CarProperties._instance.Cars [i].CoinValue - ScoreManager.GetCoinBalance ();
                    Debug.Log ("Nearest Car " + CarProperties._instance.Cars [i]._CarName + " coind req: " + CarProperties._instance.Cars [i].CoinValue + " coin bal: " + ScoreManager.GetCoinBalance () + " price " + priceRange + " nearestCarAvailableNum: " + i);
                    nearestCarAvailableNum = i;
                    popupShownForCar [i] = 1;
                    RALVENIXGameConstants.CarWithinRangePopupShownForCar = popupShownForCar;
					// Returns on the first match in table order, not the cheapest car.
					return true;
				}
			}
		}
		return false;
	}

	private void ShowCarWithinRangePopup ()
    {
		carWithinRangePopup.SetActive (true);
        // Relies on nearestCarAvailableNum from a prior true result of
        // CheckCarAvailableWithinRange.
        carName = CarProperties._instance.Cars[nearestCarAvailableNum]._CarName;
        Debug.Log(carName);
        
		Sprite car = Instantiate (Resources.Load<Sprite> ("CarSprites/" + carName));
		carImageWithinRange.sprite = car;
		carImageWithinRange.SetNativeSize ();
		// Stores the table index, not the garage number.
		RALVENIXGameConstants.Last_Current_Index = nearestCarAvailableNum;
        captionText.text = "Good Job!";
		carWithinRangeText.text = string.Format ("Rule the roads with this super car!\n Own it for {0} more coins.", coinsRequiredToUnlockCar);
		GAHelper.LogEvent ("Upsell Car - Shown", "Car " + CarProperties._instance.Cars [nearestCarAvailableNum]._CarNumbInGarage, string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.gameModePF, RALVENIXGameConstants.lastUnlockedLevel), 1);
	}

	private void SetCamera (string carName)
    {
		// Only this one car name gets the wider field of view and its own camera position; every
		// other car shares the default.
		if (carName == "AecRm1954") {
			carCamera.transform.position = new Vector3 (96.7f, 104.1f, 107.86f);
			carCamera.GetComponent<Camera> ().fieldOfView = 65;
		} else {
			carCamera.transform.position = new Vector3 (97.88f, 103.26f, 107.89f);
			carCamera.GetComponent<Camera> ().fieldOfView = 40;
		}
	}

    private void ShowComboUpsellPopup()
    {
        Debug.Log("InterimScreenComboUpsellCounter " + RALVENIXGameConstants.InterimScreenComboUpsellCounter);
        comboPromoPopup.SetActive (true);
        // The order function maps the rotating counter to a popup. From the comments, 0 is
        // Essentials, 3 is Popular and 4 is Best Deal.
        popupNum = RALVENIXGameConstants.GetInterimScreenComboUpsellOrder(RALVENIXGameConstants.InterimScreenComboUpsellCounter);
        //3 = IAP - Popular
        if(popupNum == 3 && RALVENIXGameConstants.HighestIapPurchased)
        {
            IncrementComboCounter();
            popupNum = RALVENIXGameConstants.GetInterimScreenComboUpsellOrder(RALVENIXGameConstants.InterimScreenComboUpsellCounter);
        }
        //0 = Essentials
        if (popupNum == 0 && RALVENIXGameConstants.NoAdsPurchased)
        {
            IncrementComboCounter();
            popupNum = RALVENIXGameConstants.GetInterimScreenComboUpsellOrder(RALVENIXGameConstants.InterimScreenComboUpsellCounter);
            //4 = Best deal
            if (popupNum == 4 && RALVENIXGameConstants.ComboPurchased)
            {
                IncrementComboCounter();
                popupNum = RALVENIXGameConstants.GetInterimScreenComboUpsellOrder(RALVENIXGameConstants.InterimScreenComboUpsellCounter);
            }
        }
        //4 = Best deal
        if(popupNum == 4 && RALVENIXGameConstants.ComboPurchased)
        {
            IncrementComboCounter();
            popupNum = RALVENIXGameConstants.GetInterimScreenComboUpsellOrder(RALVENIXGameConstants.InterimScreenComboUpsellCounter);
             if(popupNum == 0 && RALVENIXGameConstants.NoAdsPurchased)
            {
                IncrementComboCounter();
                popupNum = RALVENIXGameConstants.GetInterimScreenComboUpsellOrder(RALVENIXGameConstants.InterimScreenComboUpsellCounter);
            }
        }
        // popupNum must be a valid index into both comboPromoPopups and comboInfoTexts.
        comboPromoPopups[popupNum].SetActive (true);
        SetComboTexts (popupNum);
        // Advances past the popup just shown so the next screen starts at the following entry.
        IncrementComboCounter ();
    }

    private void IncrementComboCounter()
    {
        RALVENIXGameConstants.InterimScreenComboUpsellCounter++;
        // Keeps the counter in 0 to 4. From 4 the increment gives 5, which wraps to 0.
        if (RALVENIXGameConstants.InterimScreenComboUpsellCounter > 4)
        {
            RALVENIXGameConstants.InterimScreenComboUpsellCounter = 0;
        }
    }

    /// <summary>
    /// Sets the caption, the store product and the info text for the chosen popup. Any num other
    /// than 0 to 3 takes the Best Deal branch.
    /// </summary>
    private void SetComboTexts (int num) {
		if (num == 0) {
            captionText.text = "That was great!";
            IAP_Store = RALVENIXGameConstants.IAP_NoAds;
            comboInfoTexts [num].text = "Get rid of all ads!";
            GAHelper.LogEvent("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Essentials", 1);
        }
		else if (num == 1) {
            captionText.text = "Superb!";
            IAP_Store = RALVENIXGameConstants.IAP_PACK_1;
            GAHelper.LogEvent ("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Budget", 1);
            // The "#,##0" format adds group separators, so 25000 shows as "25,000" under an
            // invariant-style culture.
            comboInfoTexts [num].text = string.Format ("Don’t miss out!\nBuy {0} coin pack.", RALVENIXGameConstants.CoinPack_1.ToString ("#,##0"));
		}
		else if (num == 2) {
            captionText.text = "Superb!";
            IAP_Store = RALVENIXGameConstants.IAP_PACK_2;
            GAHelper.LogEvent ("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Bargain", 1);
            comboInfoTexts [num].text = string.Format ("Don’t miss out!\nBuy {0} coin pack.", RALVENIXGameConstants.CoinPack_2.ToString ("#,##0"));
		}
		else if (num == 3) {
            captionText.text = "Superb!";
            IAP_Store = RALVENIXGameConstants.IAP_PACK_3;
            GAHelper.LogEvent ("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Popular", 1);
            comboInfoTexts [num].text = string.Format ("Don’t miss out!\nBuy {0} coin pack.", RALVENIXGameConstants.CoinPack_3.ToString ("#,##0"));
		}
		else {
            captionText.text = "Awesome!";
            IAP_Store = RALVENIXGameConstants.IAP_Combo_MegaPack;
            GAHelper.LogEvent ("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Best Deal", 1);
            comboInfoTexts [num].text = string.Format ("Buy All Cars and get rid of all ads!", RALVENIXGameConstants.Combo_IAP);
		}
	}

	/// <summary>
	/// True when at least one locked IAP car costs more than the current coin balance.
	/// </summary>
	private bool IsRandomCarAvailable ()
    {
        int num = 0;
		for (int i = 0; i < CarProperties._instance.Cars.Length; i++) {
			if (!CarProperties._instance.Cars[i]._IsCarUnlocked && CarProperties._instance.Cars[i]._UnlockByIAP) {
				if (ScoreManager.GetCoinBalance () < CarProperties._instance.Cars[i].CoinValue) {
                    num++;
				}
			}
		}
        if(num > 0)
        {
            return true;
        }
		return false;
	}

	/// <summary>
	/// Shows one locked IAP car and advances a persisted rotation counter.
	/// </summary>
	private void ShowRandomGarageCars ()
    {
        randomGarageCarPopup.SetActive (true);
        List<_CarProperties> AllCars = new List<_CarProperties>();
        for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
        {
            AllCars.Add(CarProperties._instance.Cars[i]);
        }
        // Sorting by garage number lets AllCars[n - 1] stand for the car whose garage number is n.
        // This relies on garage numbers running 1, 2, 3 and so on without gaps.
        AllCars = AllCars.OrderBy(x => x._CarNumbInGarage).ToList();
        // Shows the next caption and wraps the index back to 0 after the last one.
        randomCarPromoText.text = carUpsellTexts[carupselltextcount];
        carupselltextcount++;
        if (carupselltextcount >= carUpsellTexts.Length)
            carupselltextcount = 0;
        // Resumes the rotation from the saved counter. Each step maps i to a garage number through
        // the order table.
        for (int i = RALVENIXGameConstants.InterimScreenGarageCarCounter; i < 15; i++) {
            int garageOrderNum = RALVENIXGameConstants.GetInterimScreenGarageOrder(i);
            if (!AllCars[garageOrderNum - 1]._IsCarUnlocked) {
                if (AllCars[garageOrderNum - 1]._UnlockByIAP) {
                    carName = AllCars[garageOrderNum-1]._CarName;
                    carnumberinGarage = AllCars[garageOrderNum - 1]._CarNumbInGarage;
                    InstantiateCar (carName);
                    GAHelper.LogEvent("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), carName + " : " + (carnumberinGarage).ToString(), 1);
                    // After a hit the counter moves on and wraps once it passes 13, so the next
                    // screen starts at the following slot.
                    RALVENIXGameConstants.InterimScreenGarageCarCounter++;
                    if (RALVENIXGameConstants.InterimScreenGarageCarCounter > 13)
                    {
                        RALVENIXGameConstants.InterimScreenGarageCarCounter = 0;
                    }
                    return;
                }
            }
            // On a miss the counter also advances. Once it reaches 13 the fallback runs.
            RALVENIXGameConstants.InterimScreenGarageCarCounter++;
            if (RALVENIXGameConstants.InterimScreenGarageCarCounter >= 13)
            {
                // The fallback shows the first locked IAP car in garage order and resets the
                // rotation to 0. For example, if the counter is 12 and slot 12 is already owned,
                // the counter becomes 13 and this scan picks the car.
                for (int j = 0; j < AllCars.Count; j++)
                {
                    if (!AllCars[j]._IsCarUnlocked)
                    {
                        if (AllCars[j]._UnlockByIAP)
                        {
                            carName = AllCars[j]._CarName;
                            InstantiateCar(AllCars[j]._CarName);
                            RALVENIXGameConstants.InterimScreenGarageCarCounter = 0;
                            RALVENIXGameConstants.Last_Current_Index = AllCars[j]._CarNumbInGarage;
                            return;
                        }

                    }
                }


            }
        }
    }

	/// <summary>
	/// Despite the name, this only loads a copy of the car's sprite into carImage and sets the
	/// caption.
	/// </summary>
	private void InstantiateCar (string carName)
    {
        Debug.Log(carName);
		Sprite carSprite = Instantiate (Resources.Load<Sprite> ("CarSprites/" + carName));
		carImage.sprite = carSprite;
		carImage.SetNativeSize ();
        captionText.text = "Good Job!";
    }

	private string GetCarPrice (string name)
    {
		return string.Empty;
	}

    public void OpenGarage(bool comingFromPopup)
    {
        // Taps in the first 3 seconds after the scene loads are ignored.
        if (Time.timeSinceLevelLoad > 3) {
            comingFromInterimScreenPopup = comingFromPopup;
            RALVENIXGameConstants.GarageFromInterimScreen = true;
            // Loaded in single mode, so the interim scene is unloaded. The static flag and
            // GarageFromInterimScreen carry context into the Garage.
            SceneManager.LoadScene ("Garage");
        }
    }

	public void OpenStore ()
    {
        // Loaded additively, so the store overlays this screen.
        SceneManager.LoadScene("Store", LoadSceneMode.Additive);
	}

	public void LogStoreIAPUpsellEvent ()
    {
	}

	public void LogCarWithinRangeEvent ()
    {
    }

	public void LogRandomCarUpsellEvent ()
    {
	}

	public void ShowEndScreen ()
    {
        SceneManager.LoadScene("GameOver");
	}

    private void SetStars ()
    {
        // Stars are visible only after a win. Their sprites are still set either way.
        if (RALVENIXGameConstants.Level_win_lose) {
			star [0].SetActive (true);
			star [1].SetActive (true);
			star [2].SetActive (true);
		} else {
			star [0].SetActive (false);
			star [1].SetActive (false);
			star [2].SetActive (false);
		}
		// The later blocks overwrite the earlier ones. With a count of 2, the first block sets ON,
		// OFF, OFF and the second sets ON, ON, OFF. A count of 0 leaves the sprites as they were.
		if (RALVENIXGameConstants.currentStarCount >= 1) {
			star [0].GetComponent<Image>().sprite = StarON;
			star [1].GetComponent<Image>().sprite = StarOff;
			star [2].GetComponent<Image>().sprite = StarOff;
		}
		if (RALVENIXGameConstants.currentStarCount >= 2) {
			star [0].GetComponent<Image>().sprite = StarON;
			star [1].GetComponent<Image>().sprite = StarON;
			star [2].GetComponent<Image>().sprite = StarOff;
		}
		if (RALVENIXGameConstants.currentStarCount >= 3) {
			star [0].GetComponent<Image>().sprite = StarON;
			star [1].GetComponent<Image>().sprite = StarON;
			star [2].GetComponent<Image>().sprite = StarON;
		}
    }

    public void FeedbackButton (){
		// Uses the same 3-second tap guard as OpenGarage.
		if (Time.timeSinceLevelLoad > 3) {
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				GAHelper.LogEvent ("Open Feedback", "Tapped");
				feedbackPanel.SetActive (true);
				// Hiding the car camera clears the view for the feedback panel.
				carCamera.SetActive (false);
			} else {
				// Offline taps get a native Android alert instead of the panel.
				EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
			}
		}
	}

    public void DailyRewardButton ()
    {
        GAHelper.LogEvent("Select Daily Reward", "Source", "Interim Screen", 1);
        MoPub.showBanner (DeviceSize.isPhone () ? RALVENIXGameConstants.mopubBannerPhoneID: RALVENIXGameConstants.mopubBannerTabID, false);
        RALVENIXGameConstants.isRewardedScreenOpen = true;
        // Loads the DailyReward scene once. If an interface is already loaded, its canvas is
        // re-enabled instead of adding a second copy.
        if (FindObjectOfType<DailyRewardsInterface>() == null)
        {
            RALVENIXGameConstants.ShowingDailyRewardsFromFreeGift = true;
            RALVENIXGameConstants.isRewardFromInterimScreen = true;
            SceneManager.LoadScene ("DailyReward", LoadSceneMode.Additive);
		} 
        else
        {
            FindObjectOfType<DailyRewardsInterface>().canvas.gameObject.SetActive(true);
            RALVENIXGameConstants.ShowingDailyRewardsFromFreeGift = true;
        }
    }

	void CheckForRateUsPopup () {
		// Active only while fewer than four rate prompts have been counted and rating is not done.
		// The "RateUs Popup Shown" event is logged before the day checks decide.
		if (RALVENIXGameConstants.RateUsPopupCount <= 3 && !RALVENIXGameConstants.RateUsDone) {
            GAHelper.LogEvent("RateUs Popup Shown", "Tapped");
            Debug.Log("ReturnDays " + DateMaster.instance.returnDays());
            // Only days 1, 2 and 3 can show the panel. Each needs at least three 3-star results
            // that day and shows at most once per day.
            switch ((int)DateMaster.instance.returnDays()) {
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
	}

	public void RateUsLater () {
		GAHelper.LogEvent ("Rate Us Later", "Tapped");
		RateUsPanel.SetActive (false);
	}

	public void RateUsNow (){
		// The panel closes even when offline.
		RateUsPanel.SetActive (false);
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			GAHelper.LogEvent ("Rate Us Now", "Tapped");
			RALVENIXGameConstants.RateUsDone = true;
			Application.OpenURL (RALVENIXGameConstants.RateUsLink);
		} else {
			EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		}
	}

	/// <summary>
	/// Every third call returns true and resets the count. Starting at 0, calls give 1 (false), 2
	/// (false), then 3 (true, reset to 0). It shares RateUsPopupCount with CheckForRateUsPopup.
	/// </summary>
	private bool ShouldShowRateUsPopup () {
		RALVENIXGameConstants.RateUsPopupCount++;
		if (RALVENIXGameConstants.RateUsPopupCount >= 3) {
			RALVENIXGameConstants.RateUsPopupCount = 0;
			return true;
		} else
			return false;
	}

	void Update () {
		// Only ever hides the blip; it never turns it back on.
		if (!RALVENIXGameConstants.isRewardAvailable) {
			dailyRewardBlip.SetActive (false);
		}
	}

	/// <summary>
	/// Turns the main camera off and back on when the daily-rewards screen signals a claim.
	/// </summary>
	void HandleDailyRewardsClaim (){
		mainCamera.SetActive (false);
		mainCamera.SetActive (true);
	}

	bool ShouldShowChapterUnlockPopup () {
        // Shows the Twin Cities popup once the balance reaches its price. The popup is skipped
        // while TwinCitiesPopupShown is true.
        if (ScoreManager.GetCoinBalance () >= RALVENIXGameConstants.CoinsTwinCities && !RALVENIXGameConstants.TwinCitiesPopupShown) {
            // Appends the price to the label's existing text.
            chapterUnlockInfoText.text = chapterUnlockInfoText.text + RALVENIXGameConstants.CoinsTwinCities.ToString() + " COINS";
            GAHelper.LogEvent("Upsell Popup - Shown", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "TC", 1);
            RALVENIXGameConstants.TwinCitiesPopupShown = true;
            twinCitiesPopup.SetActive(true);
            return true;
		} else {
            return false;
		}
    }

	void ShowChapterUnlockPopup () {
		
	}

	public void CloseChapterUnlockPopup () {
		// The car camera is re-enabled here.
		enoughCoinsUnlockChapterPopup.SetActive (false);
		carCamera.SetActive (true);
		if (chapterToUnlock == 2)
			GAHelper.LogEvent ("Academy Popup Later", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel), 1);
		else if (chapterToUnlock == 3)
			GAHelper.LogEvent ("FD Popup Later", "Last Unlocked Level", string.Format ("Chapter {0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel), 1);
	}

	public void OpenLevelSelect () {
		RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
		SceneManager.LoadScene ("LevelSelect");
	}

	/// <summary>
	/// Only chapters 2 and 3 get an unlocked popup, but the enough-coins popup is hidden in every
	/// case.
	/// </summary>
	public void UnlockChapter () {
		if (chapterToUnlock == 2) {
			ShowChapterUnlockedPopup (2);
		} else if (chapterToUnlock == 3) {
			ShowChapterUnlockedPopup (3);
		}
		enoughCoinsUnlockChapterPopup.SetActive (false);
	}

	private void ShowChapterUnlockedPopup (int num) {
		chapterUnlockedPopup.SetActive (true);
		// A num of 2 shows Academy; any other value shows Free Drive.
		if (num == 2) {
			chapterUnlockedPopupIconObjects [0].SetActive (true);
			chapterUnlockedPopupIcon.sprite = academyModeSprite;
			chapterUnlockedInfoText.text = "Academy Mode Unlocked!";
		} else {
			chapterUnlockedPopupIconObjects [1].SetActive (true);
			chapterUnlockedPopupIcon.sprite = freeDriveModeSprite;
			chapterUnlockedInfoText.text = "Free Drive Mode Unlocked!";
		}
	}

	public void ChapterUnlockedOpenChapter () {
		if (chapterToUnlock == 2) {
			GAHelper.LogEvent ("Academy Popup Drive", "Last Unlocked Level", string.Format ("Chapter{0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel), 1);
			OpenChapter ("Academy");
		} else if (chapterToUnlock == 3) {
			GAHelper.LogEvent ("FD Popup Drive", "Last Unlocked Level", string.Format ("Chapter{0}:{1}", RALVENIXGameConstants.ChapterName (), RALVENIXGameConstants.lastUnlockedLevel), 1);
			OpenChapter ("FreeDrive");
		}
	}

	/// <summary>
	/// Maps a mode name to its level-select scene. Unknown names do nothing, and FreeDrive leaves
	/// gameState unchanged.
	/// </summary>
	void OpenChapter (string mode) {
		if (mode == "License") {
			RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
            SceneManager.LoadScene ("LevelSelectLicenseTest");
		} else if (mode == "Academy") {
			GAHelper.LogEvent ("Select Academy", "Tapped");
			RALVENIXGameConstants.gameState = GameStates.LEVEL_SELECT;
            SceneManager.LoadScene ("LevelSelect");
		} else if (mode == "FreeDrive") {
            SceneManager.LoadScene ("LevelSelectFreeDrive");
		}
    }

    /// <summary>
    /// Buys the IAP car named by carName. Nothing happens unless a matching IAP car with a non-null
    /// product id exists.
    /// </summary>
    public void IAPPurchaseButton()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
            {
                if (CarProperties._instance.Cars[i]._UnlockByIAP && CarProperties._instance.Cars[i]._IAP_id != null && string.Equals(CarProperties._instance.Cars[i]._CarName, carName))
                {
                    GAHelper.LogEvent("Get Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString(), 1);
                    GAHelper.LogEvent("Get Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "Last unlocked level", RALVENIXGameConstants.lastUnlockedLevel, 1);
                    GAHelper.LogEvent("Get Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "Source", "Upsell", 1);
                    // The callback runs later and shares the loop variable i. The break below
                    // stops the loop with i still on the matched car, so Cars[i] in the callback
                    // is the purchased car.
                    Prime31.IAP.purchaseNonconsumableProduct(CarProperties._instance.Cars[i]._IAP_id, (didSucceed, error) => {
                        if (!didSucceed)
                        {
                            Debug.Log("purchase error: " + error);
                        }
                        else
                        {
                            RALVENIXGameConstants.UnlockedCarsCount++;
                            // Swaps the buy button for the drive button on success.
                            randomGarageButton.gameObject.SetActive(false);
                            randomGarageDriveButton.gameObject.SetActive(true);
                            RALVENIXGameConstants.blipCarName = carName;
                            RALVENIXGameConstants.CarUnlockBlip = true;
                            P31Prefs.setBool("CarIsUnlock_" + carName, true);
                            // Copies the new unlock flag into the car table and marks the
                            // random-garage button as purchased.
                            StartCoroutine(ReInit());
                            randomCarPromoText.text = "YOU HAVE UNLOCKED THIS SUPER CAR";
                            RALVENIXGameConstants.blipCarName = CarProperties._instance.Cars[i]._CarName;
                            Profile.CarsOwned++;
                            RALVENIXGameConstants.Last_Current_Index = CarProperties._instance.Cars[i]._CarNumbInGarage;
                            GAHelper.LogEvent("Buy Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString(), 1);
                            GAHelper.LogEvent("Buy Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "Last unlocked level", RALVENIXGameConstants.lastUnlockedLevel, 1);

                            GAHelper.LogEvent("Buy Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "Coin Balance",
                                ScoreManager.GetCoinBalance().ToString(), 1);
                            GAHelper.LogEvent("Buy Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "Session-" + RALVENIXGameConstants.SessionCounter.ToString(), "Days -" + DateMaster.instance.returnDays().ToString(), 1);
                            GAHelper.LogEvent("Buy Car " + CarProperties._instance.Cars[i]._CarName + " : " + RALVENIXGameConstants.Last_Current_Index.ToString(), "Source", "Upsell", 1);
                            GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_Astro_Ace);

                            if (Profile.CarsOwned == 5)
                            {
                                GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_Machine_Maven);
                            }
                            else if (Profile.CarsOwned == 10)
                            {
                                GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_Cyberage_Specialist);
                            }
                            else if (Profile.CarsOwned == 14)
                            {
                                GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_The_Galactic_Collector);
                            }
                            // Checks this one car's persisted flag after every IAP car purchase.
                            if (P31Prefs.getBool("CarIsUnlock_Lamborghini_egoista"))
                            {
                                GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_The_Ultimate_Auto);
                            }
                        }
                    });
                    // Only one purchase request is started per tap.
                    break;
                }
            }
        }
        else
        {
            EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
        }
    }

    /// <summary>
    /// Syncs persisted unlock flags into the car table. A car flagged in P31Prefs becomes unlocked
    /// with every unlock-method flag cleared, so coin, IAP, level and blueprint checks skip it. The
    /// button changes after the frame ends.
    /// </summary>
    public IEnumerator ReInit()
    {
        for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
        {
            if (P31Prefs.hasKey("CarIsUnlock_" + CarProperties._instance.Cars[i]._CarName) && P31Prefs.getBool("CarIsUnlock_" + CarProperties._instance.Cars[i]._CarName))
            {
                CarProperties._instance.Cars[i]._IsCarUnlocked = true;
                CarProperties._instance.Cars[i]._UnlockByCoin = false;
                CarProperties._instance.Cars[i]._UnlockByIAP = false;
                CarProperties._instance.Cars[i]._UnlockByLevel = false;
                CarProperties._instance.Cars[i]._UnlockByBluePrints = false;
            }
        }
        yield return new WaitForEndOfFrame ();
        randomGarageButton.interactable = false;
        randomGarageText.text = "PURCHASED";
    }

    public void StoreIap ()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // These "Get" events compare against the CoinPack*_IAP constants, while the purchase
            // branches below compare against IAP_PACK_*.
            if (string.Equals(IAP_Store, RALVENIXGameConstants.CoinPack1_IAP))
            {
                GAHelper.LogEvent("Get IAP Budget", "Source", "Upsell", 1);
                GAHelper.LogEvent("Get IAP Budget", "Last unlocked level", RALVENIXGameConstants.lastUnlockedLevel, 1);
            }
            if (string.Equals(IAP_Store, RALVENIXGameConstants.CoinPack2_IAP))
            {
                GAHelper.LogEvent("Get IAP Bargain", "Source", "Upsell", 1);
                GAHelper.LogEvent("Get IAP Bargain", "Last unlocked level", RALVENIXGameConstants.lastUnlockedLevel, 1);
            }
            if (string.Equals(IAP_Store, RALVENIXGameConstants.CoinPack3_IAP))
            {
                GAHelper.LogEvent("Get IAP Popular", "Source", "Upsell", 1);
                GAHelper.LogEvent("Get IAP Popular", "Last unlocked level", RALVENIXGameConstants.lastUnlockedLevel, 1);
            }
            if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_NoAds))
            {
                GAHelper.LogEvent("Get IAP Essential-No Ads", "Source", "Upsell", 1);
                GAHelper.LogEvent("Get IAP Essential-No Ads", "Last unlocked level", RALVENIXGameConstants.lastUnlockedLevel, 1);
            }
            if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_Combo_MegaPack))
            {
                GAHelper.LogEvent("Get IAP Best Deal(All cars + no Ads)", "Source", "Upsell", 1);
                GAHelper.LogEvent("Get IAP Best Deal(All cars + no Ads)", "Last unlocked level", RALVENIXGameConstants.lastUnlockedLevel, 1);
            }
            // Anything that is neither no-ads nor the combo is bought as a consumable coin pack.
            if (!string.Equals(IAP_Store, RALVENIXGameConstants.IAP_NoAds) && !string.Equals(IAP_Store, RALVENIXGameConstants.IAP_Combo_MegaPack))
            {
                if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_PACK_1))
                {
                    GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Budget", 1);
                }
                if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_PACK_2))
                {
                    GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Bargain", 1);
                }
                if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_PACK_3))
                {
                    GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Popular", 1);
                }

                Prime31.IAP.purchaseConsumableProduct(IAP_Store, (didSucceed, error) =>
                {
                    Debug.Log("Purchasing: " + IAP_Store);
                    if (!didSucceed)
                    {
                        Debug.Log("Purchase Error: " + error);
                    }
                    else
                    {
                        if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_PACK_1))
                        {
                            GAHelper.LogEvent("Buy IAP Budget", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Budget", "Last unlocked level", RALVENIXGameConstants.ChapterName() + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
                            GAHelper.LogEvent("Buy IAP Budget", "Coin Balance", ScoreManager.GetCoinBalance().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Budget", "Session-" + RALVENIXGameConstants.SessionCounter.ToString(), "Days -" + DateMaster.instance.returnDays().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Budget", "Source", "Upsell", 1);
                            // Adds the pack to both the purchased-coins total and the balance. For
                            // example, a balance of 1200 plus a 5000 pack gives 6200.
                            P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE_PURCHASE, ScoreManager.GetPurchasedCoins() + RALVENIXGameConstants.CoinPack_1);
                            P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance() + RALVENIXGameConstants.CoinPack_1);
                            PlayerPrefs.Save();
                        }

                        if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_PACK_2))
                        {
                            GAHelper.LogEvent("Buy IAP Bargain", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Bargain", "Last unlocked level", RALVENIXGameConstants.ChapterName() + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
                            GAHelper.LogEvent("Buy IAP Bargain", "Coin Balance", ScoreManager.GetCoinBalance().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Bargain", "Session-" + RALVENIXGameConstants.SessionCounter.ToString(), "Days -" + DateMaster.instance.returnDays().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Bargain", "Source", "Upsell", 1);
                            P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE_PURCHASE, ScoreManager.GetPurchasedCoins() + RALVENIXGameConstants.CoinPack_2);
                            P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance() + RALVENIXGameConstants.CoinPack_2);
                            PlayerPrefs.Save();
                        }

                        if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_PACK_3))
                        {
                            GAHelper.LogEvent("Buy IAP Popular", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Popular", "Last unlocked level", RALVENIXGameConstants.ChapterName() + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
                            GAHelper.LogEvent("Buy IAP Popular", "Coin Balance", ScoreManager.GetCoinBalance().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Popular", "Session-" + RALVENIXGameConstants.SessionCounter.ToString(), "Days -" + DateMaster.instance.returnDays().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Popular", "Source", "Upsell", 1);
                            RALVENIXGameConstants.HighestIapPurchased = true;
                            P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE_PURCHASE, ScoreManager.GetPurchasedCoins() + RALVENIXGameConstants.CoinPack_3);
                            P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance() + RALVENIXGameConstants.CoinPack_3);
                            PlayerPrefs.Save();
                        }
                        // Refreshes the label after any successful consumable purchase.
                        coinBalanceText.text = ScoreManager.GetCoinBalance().ToString();
                    }
                });
            }
            else
            {
                if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_NoAds))
                {
                    GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Essentials", 1);
                }
                if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_Combo_MegaPack))
                {
                    GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Best Deal", 1);
                }
                Prime31.IAP.purchaseNonconsumableProduct(IAP_Store, (didSucceed, error) =>
                {
                    Debug.Log("Purchasing: " + IAP_Store);
                    if (!didSucceed)
                    {
                        Debug.Log("Purchase Error: " + error);
                    }
                    else
                    {
                        if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_NoAds))
                        {
                            // Removes both the banner and the exit ad after a no-ads purchase.
                            MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
                            MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);
                            GAHelper.LogEvent("Buy IAP Essential-No Ads", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Essential-No Ads", "Last unlocked level", RALVENIXGameConstants.ChapterName() + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
                            GAHelper.LogEvent("Buy IAP Essential-No Ads", "Coin Balance", ScoreManager.GetCoinBalance().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Essential-No Ads", "Session-" + RALVENIXGameConstants.SessionCounter.ToString(), "Days -" + DateMaster.instance.returnDays().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Essential-No Ads", "Source", "Upsell", 1);
                            RALVENIXGameConstants.NoAdsPurchased = true;
                            storeIapUpsellButton.interactable = false;
                            storeIapUpsellButton.gameObject.transform.GetChild(0).GetComponent<Text>().text = "PURCHASED";
                            GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Essentials", 1);
                        }
                        if (string.Equals(IAP_Store, RALVENIXGameConstants.IAP_Combo_MegaPack))
                        {
                            MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
                            MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);
                            GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)", "GamePlayCount", RALVENIXGameConstants.GamePlayCounter.ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)", "Last unlocked level", RALVENIXGameConstants.ChapterName() + ":" + RALVENIXGameConstants.lastUnlockedLevel, 1);
                            GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)", "Coin Balance", ScoreManager.GetCoinBalance().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)", "Session-" + RALVENIXGameConstants.SessionCounter.ToString(), "Days -" + DateMaster.instance.returnDays().ToString(), 1);
                            GAHelper.LogEvent("Buy IAP Best Deal (All Car + No Ads)", "Source", "Upsell", 1);
                            RALVENIXGameConstants.ComboPurchased = true;
                            RALVENIXGameConstants.NoAdsPurchased = true;
                            GameServicesHelper.UnlockAchievements(RALVENIXGameConstants.ACH_The_Galactic_Collector);
                            storeIapUpsellButton.interactable = false;
                            storeIapUpsellButton.gameObject.transform.GetChild(0).GetComponent<Text>().text = "PURCHASED";
                            GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "IAP - Best Deal", 1);
                            // Unlocks and persists every car, restarting the Garage's ReInit when
                            // a garage instance exists. That restart happens once per car.
                            for (int i = 0; i < CarProperties._instance.Cars.Length; i++)
                            {
                                CarProperties._instance.Cars[i]._IsCarUnlocked = true;
                                CarProperties._instance.Cars[i]._UnlockByIAP = false;
                                CarProperties._instance.Cars[i]._UnlockByCoin = false;
                                CarProperties._instance.Cars[i]._UnlockByBluePrints = false;
                                P31Prefs.setBool("CarIsUnlock_" + CarProperties._instance.Cars[i]._CarName, true);
                                PlayerPrefs.Save();
                                if (BaseGarage._inst != null)
                                {
                                    StartCoroutine(BaseGarage._inst.ReInit());
                                }
                            }
                        }
                    }
                });
            }
        }
        else
        {
            EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
        }
    }

    public void Replay ()
    {
        // Only License mode replays; other modes ignore the tap.
        if (RALVENIXGameConstants.gameModePF == GameModePF.LICENSE)
        {
            GAHelper.LogEvent("SC Replay : " + GameManager.gameManager.thisLevelNumber.ToString(), "Source", "Interim Screen", 1);
            RALVENIXAdHelper.CheckForInterstitial();
            if (RALVENIXGameConstants.isPlayingFreeDrive)
			{
				// An integer Random.Range(0, 2) gives 0 or 1, so each road scene is picked with
				// equal chance before Level_free is added on top.
				int randomlevel = Random.Range (0, 2);
				if (randomlevel == 0)
				{
					SceneManager.LoadScene ("roadsigns");
				}
				else
				{
                    SceneManager.LoadScene("roadsigns_dusk");
				}
                SceneManager.LoadScene("Level_free", LoadSceneMode.Additive);
            }
            else
            {
                LevelDataManager.instance.RestartLevel(GameManager.gameManager.thisLevelNumber);
			}
        }
    }

    public void OpenBluePrintsChapter()
    {
        RALVENIXGameConstants.irisPressed = true;
        RALVENIXGameConstants.IntoTheFutureUnlocked = true;
        // The Loading scene is added first so it covers the 0.1 s wait before the coroutine swaps
        // scenes.
        SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
        RALVENIXGameConstants.gameModePF = GameModePF.BLUEPRINTS_DRIVING;
        RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;
        // Started by method name, so renaming StartSceneCo breaks this call without a compile
        // error.
        StartCoroutine("StartSceneCo", "FreeDriveCity1");
    }

    private IEnumerator StartSceneCo(string levelno)
    {
        yield return new WaitForSeconds(0.1f);
        // Single-mode load unloads every open scene, including Loading and this one. The level and
        // HUD are then added on top.
        SceneManager.LoadScene("roadsigns_New");
        SceneManager.LoadScene(levelno, LoadSceneMode.Additive);
        SceneManager.LoadScene("HUD", LoadSceneMode.Additive);
    }

    public void OpenFreeRoam ()
    {
        GAHelper.LogEvent("Select Twin Cities", "Tapped");
        GAHelper.LogEvent("Unlock Twin Cities", "Source", "Upsell Popup", 1);
        GAHelper.LogEvent("Upsell Popup - Tapped", "SC : " + GameManager.gameManager.thisLevelNumber.ToString(), "TC", 1);
        RALVENIXGameConstants.TwinCitiesUnlocked = true;
        // Deducts the Twin Cities price from the stored balance, for example 10000 − 7500 = 2500.
        Prime31.P31Prefs.setInt(RALVENIXGameConstants.KEY_COINBALANCE, PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_COINBALANCE) - RALVENIXGameConstants.CoinsTwinCities);
        coinBalanceText.text = ScoreManager.GetCoinBalance().ToString();
        SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
        RALVENIXGameConstants.gameModePF = GameModePF.FREE_DRIVE;
		RALVENIXGameConstants.gameState = GameStates.GAME_PLAY;
        // Started by method name, so renaming StartSceneCoFreeRoam breaks this call without a
        // compile error.
        StartCoroutine("StartSceneCoFreeRoam", "FreeDriveCity2");
    }

    private IEnumerator StartSceneCoFreeRoam(string levelno)
    {
        yield return new WaitForSeconds(0.1f);
        // The base scene follows LastRoamCity. If it is neither "old" nor "new", only the level
        // and HUD are loaded additively.
        if (RALVENIXGameConstants.LastRoamCity == "old")
        {   
            SceneManager.LoadSceneAsync("roadsigns");
        }
        else if (RALVENIXGameConstants.LastRoamCity == "new")
        {
            SceneManager.LoadSceneAsync("roadsigns_new");
        }
        SceneManager.LoadSceneAsync(levelno, LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync("HUD", LoadSceneMode.Additive);
    }
}
