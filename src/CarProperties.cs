/*
 * Holds the game's car list and, at startup, fills in each car's coin cost, payoff, blueprint
 * count and price from shared constants, then works out which cars are unlocked. Awake registers
 * the first instance as the static _instance and, when a global flag is set, unlocks every car.
 * Start then runs in a fixed order: prices by car name, unlock flags read back from saved
 * preferences, then Android purchase records. Those records drive ad removal, a combo flag and
 * saved per-car unlock keys. When the combo is owned, every car is unlocked at the end.
 */
using UnityEngine;
using Prime31;

public class CarProperties : MonoBehaviour {
	
	/// <summary>
	/// Car entries whose _CarName strings drive both the price lookup and the saved unlock keys. As
	/// a public field on a MonoBehaviour it is filled through Unity serialization, and its order is
	/// the order every loop here walks.
	/// </summary>
	public _CarProperties [] Cars;
	/// <summary>
	/// Static handle to the first CarProperties that runs Awake; later instances leave it
	/// unchanged.
	/// </summary>
	public static CarProperties _instance;
	
	void Awake ()
	{
		// Only the first Awake claims the handle, so with two such objects loaded, the earlier one
		// stays the one reached through _instance.
		if (_instance == null) {
			_instance = this;		
		}
		// When the global unlock switch is on, every car is marked unlocked and all three
		// unlock-method flags are cleared, so no car offers coin, purchase or blueprint unlocking.
		// Start runs after Awake and never sets these flags back.
		if (RALVENIXGameConstants.UnlockEveryCar) {		
		for (int i = 0; i < Cars.Length; i++) {
						Cars [i]._IsCarUnlocked = true;
						Cars [i]._UnlockByCoin = false;
						Cars [i]._UnlockByIAP = false;
						Cars [i]._UnlockByBluePrints = false;
				}
		}
	}
	// Use this for initialization
	void Start () {
		// Pricing pass: the switch key is the car name plus "_coins". A car named BMW_i8 yields
		// BMW_i8_coins and takes the BMW_i8 constants. The name must match a case exactly,
		// spelling and letter case included; a name with no case keeps the values it already had.
		for(int i = 0; i< Cars.Length; i++)
		{
			var CarOptionKey = Cars[i]._CarName + "_coins" ;
			switch(CarOptionKey)
			{
			case ("AstonMartinAMRB_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.AstonMartinAMRB_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.AstonMartinAMRB_Payoff;
				Cars[i].CarBluePrints =RALVENIXGameConstants.AstonMartinAMRB_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.AstonMartinAMRB_IAP;
			}
				break;
			case ("AstonMartinDP100_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.AstonMartinDP100_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.AstonMartinDP100_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.AstonMartinDP100_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.AstonMartinDP100_IAP;
			}
				break;
			case ("BMW_i8_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.BMW_i8_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.BMW_i8_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.BMW_i8_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.BMW_i8_IAP;
			}
				break;
			case ("Chevrolet_FNR_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.Chevrolet_FNR_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.Chevrolet_FNR_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.Chevrolet_FNR_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.Chevrolet_FNR_IAP;
			}
				break;
			case ("Ferrari512SM_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.Ferrari512SM_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.Ferrari512SM_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.Ferrari512SM_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.Ferrari512SM_IAP;
			}
				break;
			case ("HondaFCEV_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.HondaFCEV_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.HondaFCEV_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.HondaFCEV_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.HondaFCEV_IAP;
			}
				break;
			case ("Infinity_gran_turismo_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.Infinity_gran_turismo_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.Infinity_gran_turismo_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.Infinity_gran_turismo_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.Infinity_gran_turismo_IAP;
			}
				break;
			case ("Lamborghini_egoista_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.Lamborghini_egoista_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.Lamborghini_egoista_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.Lamborghini_egoista_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.Lamborghini_egoista_IAP;
			}
				break;
			case ("MercedesBenzVisionTokyo_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.MercedesBenzVisionTokyo_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.MercedesBenzVisionTokyo_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.MercedesBenzVisionTokyo_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.MercedesBenzVisionTokyo_IAP;
			}
				break;
			case ("Mersedes_biome_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.Mersedes_biome_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.Mersedes_biome_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.Mersedes_biome_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.Mersedes_biome_IAP;
			}
				break;
			case ("Nissan_2020_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.Nissan_2020_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.Nissan_2020_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.Nissan_2020_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.Nissan_2020_IAP;
			}
				break;
			case ("Renault_Alpine_Vision_Gran_Turismo_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.Renault_Alpine_Vision_Gran_Turismo_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.Renault_Alpine_Vision_Gran_Turismo_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.Renault_Alpine_Vision_Gran_Turismo_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.Renault_Alpine_Vision_Gran_Turismo_IAP;
			}
				break;
			case ("RenaultCoupeC_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.RenaultCoupeC_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.RenaultCoupeC_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.RenaultCoupeC_bluePrints;
				Cars[i].carPrice =RALVENIXGameConstants.RenaultCoupeC_IAP;
			}
				break;
			case ("ToyotaFcv_coins"):
			{
				Cars[i].CoinValue = RALVENIXGameConstants.ToyotaFcv_coins;
				Cars[i].CarPayOff = RALVENIXGameConstants.ToyotaFcv_Payoff;
				Cars[i].CarBluePrints = RALVENIXGameConstants.ToyotaFcv_bluePrints;
			}
				break;
				
			}

			
		}
		// Reads saved unlock flags keyed "CarIsUnlock_" plus the car name, and clears the
		// unlock-method flags for any car already owned. It walks _instance.Cars, which is this
		// object's own array only when this object claimed the handle in Awake.
		for(int i =0; i< _instance.Cars.Length; i++)
		{
			if(P31Prefs.getBool("CarIsUnlock_" + _instance.Cars[i]._CarName))
			{
				_instance.Cars[i]._IsCarUnlocked = true;
				_instance.Cars[i]._UnlockByCoin = false;
				_instance.Cars[i]._UnlockByIAP = false;
				_instance.Cars[i]._UnlockByBluePrints = false;	
			}
		}
		// Walks the Android purchase records; only entries whose purchase state is 0 are acted on,
		// and each entry is logged.
		for (int i = 0; i < IAP.androidPurchasedItems.Count; i++) {
			Debug.Log("The purchased item are as follows.... "+IAP.androidPurchasedItems[i].productId);	
			if(IAP.androidPurchasedItems[i].purchaseState == 0)
			{
				Debug.Log("The purchase state are as follows.... "+IAP.androidPurchasedItems[i].purchaseState);	
				// Owning the no-ads product sets the static flag and removes both the banner and
				// the exit ad. DeviceSize.isPhone() picks the phone or the tablet ad unit ID for
				// each.
				if(IAP.androidPurchasedItems[i].productId == RALVENIXGameConstants.IAP_NoAds)
				{		
					RALVENIXGameConstants.NoAdsPurchased = true;
					MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
                    MoPub.destroyBanner(DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);
				}
				// The combo pack implies no ads as well, so it sets both flags and removes the
				// same two ad units. ComboPurchased must be set here, before the check at the end
				// of Start reads it.
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Combo_MegaPack ) {
						Debug.Log("The purchased productId.... "+IAP.androidPurchasedItems[i].productId);	
						RALVENIXGameConstants.ComboPurchased = true;
						RALVENIXGameConstants.NoAdsPurchased = true;
						MoPub.destroyBanner (DeviceSize.isPhone() ? RALVENIXGameConstants.mopubBannerPhoneID : RALVENIXGameConstants.mopubBannerTabID);
						MoPub.destroyBanner (DeviceSize.isPhone() ? RALVENIXGameConstants.mopubExitAdPhoneID : RALVENIXGameConstants.mopubExitAdTabID);
				}
			}
		}


		// Second pass over the same records maps each owned car product to its saved unlock key,
		// for example IAP_BMWi8 to CarIsUnlock_BMW_i8, and saves after each write. This pass only
		// writes preferences; it does not change the unlock flags on the Cars entries.
		for (int i = 0; i < IAP.androidPurchasedItems.Count; i++) {
			print ("The purchased item are as follows.... " + IAP.androidPurchasedItems [i].productId);
			if (IAP.androidPurchasedItems [i].purchaseState == 0) {

				// Each hand-written key must equal "CarIsUnlock_" plus the matching _CarName to
				// follow the key format the rest of this class builds from car names.
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Nissan_2020) {
					PlayerPrefsX.SetBool ("CarIsUnlock_Nissan_2020", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Infinity_Turismo) {
					PlayerPrefsX.SetBool ("CarIsUnlock_Infinity_gran_turismo", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Chevrolet) {
					PlayerPrefsX.SetBool ("CarIsUnlock_Chevrolet_FNR", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Vision_Tokyo) {
					PlayerPrefsX.SetBool ("CarIsUnlock_MercedesBenzVisionTokyo", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Mersedes_Ben) {
					PlayerPrefsX.SetBool ("CarIsUnlock_Mersedes_biome", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Egoista_Lamborghini) {
					PlayerPrefsX.SetBool ("CarIsUnlock_Lamborghini_egoista", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_AstonMartinAMRB) {
					PlayerPrefsX.SetBool ("CarIsUnlock_AstonMartinAMRB", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Aston_Martin_DP100) {
					PlayerPrefsX.SetBool ("CarIsUnlock_AstonMartinDP100", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_BMWi8) {
					PlayerPrefsX.SetBool ("CarIsUnlock_BMW_i8", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Ferrari512SM) {
					PlayerPrefsX.SetBool ("CarIsUnlock_Ferrari512SM", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_HondaFCEV) {
					PlayerPrefsX.SetBool ("CarIsUnlock_HondaFCEV", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Renault_Coupe_C) {
					PlayerPrefsX.SetBool ("CarIsUnlock_RenaultCoupeC", true);
					PlayerPrefs.Save ();
				}
				if (IAP.androidPurchasedItems [i].productId == RALVENIXGameConstants.IAP_Renault_Gran_Turismo) {
					PlayerPrefsX.SetBool ("CarIsUnlock_Renault_Alpine_Vision_Gran_Turismo", true);
					PlayerPrefs.Save ();
				}

			}
		}

		// With the combo owned, every car is saved as unlocked and also unlocked in memory at
		// once, so all cars are available in this same session. This also covers cars that have no
		// product mapping in the pass above.
		if (RALVENIXGameConstants.ComboPurchased) {			
			for (int i = 0; i < Cars.Length; i++) {
				PlayerPrefsX.SetBool ("CarIsUnlock_" + Cars [i]._CarName, true);
				PlayerPrefs.Save ();
				Cars [i]._IsCarUnlocked = true;
				Cars [i]._UnlockByCoin = false;
				Cars [i]._UnlockByIAP = false;
				Cars [i]._UnlockByBluePrints = false;
			}
		}
	}
	
}
