using UnityEngine;

public static class ScoreManager
{
	public static int GetCoinBalance()
	{
		return PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_COINBALANCE);
	}

	public static int GetPurchasedCoins()
	{
		return PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_COINBALANCE_PURCHASE);
	}

	// The level after this one is open once the last unlocked level has reached it.
	public static bool isNextLevelUnlocked(int level)
	{
		return level + 1 <= int.Parse(RALVENIXGameConstants.lastUnlockedLevel);
	}
}
