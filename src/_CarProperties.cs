/// <summary>
/// Serializable data for one garage car: name, slot, lock state, unlock routes, and coin, blueprint
/// and price values.
/// </summary>
[System.Serializable]
public class _CarProperties
{
	public string _CarName;
	public int _CarNumbInGarage;
	public bool _IsCarUnlocked;
	public bool _UnlockByCoin;
	public bool _UnlockByIAP;
	public bool _UnlockByBluePrints;
	public bool _UnlockByLevel;
	public string _IAP_id;
	public int CoinValue;
	public int CarPayOff;
	public int CarBluePrints;
	public string carPrice;
}
