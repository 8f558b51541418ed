using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void CarCatalogueTakesPricesAndRestoresUnlocksAndPurchases()
	{
		PlayerPrefsX.SetBool("CarIsUnlock_BMW_i8", true);
		IAP.androidPurchasedItems.Add(new Purchase { productId = RALVENIXGameConstants.IAP_NoAds });
		IAP.androidPurchasedItems.Add(new Purchase { productId = RALVENIXGameConstants.IAP_Nissan_2020 });
		Restart();

		var cars = CarProperties._instance.Cars;
		Assert.Equal(RALVENIXGameConstants.AstonMartinAMRB_coins, cars[0].CoinValue);
		Assert.Equal(RALVENIXGameConstants.Lamborghini_egoista_Payoff, cars[7].CarPayOff);
		Assert.Equal(RALVENIXGameConstants.RenaultCoupeC_IAP, cars[12].carPrice);
		Assert.True(cars[2]._IsCarUnlocked);
		Assert.False(cars[2]._UnlockByCoin);
		Assert.False(cars[3]._IsCarUnlocked);
		Assert.True(RALVENIXGameConstants.NoAdsPurchased);
		Assert.True(Logs("MoPub banner banner-phone destroyed"));
		Assert.True(P31Prefs.getBool("CarIsUnlock_Nissan_2020"));
		Assert.False(RALVENIXGameConstants.ComboPurchased);
	}

	[Fact]
	public void RestoredComboUnlocksAndSavesEveryCar()
	{
		IAP.androidPurchasedItems.Add(new Purchase { productId = RALVENIXGameConstants.IAP_Combo_MegaPack });
		Restart();

		Assert.True(RALVENIXGameConstants.ComboPurchased && RALVENIXGameConstants.NoAdsPurchased);
		Assert.All(CarProperties._instance.Cars, car => Assert.True(car._IsCarUnlocked && P31Prefs.getBool("CarIsUnlock_" + car._CarName)));
	}
}
