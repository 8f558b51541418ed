/*
 * Saved count of owned cars, written to disk on every set.
 */
using UnityEngine;

public static class Profile
{
	public static int CarsOwned
	{
		get { return PlayerPrefs.GetInt ("CarsOwned"); }
		set { PlayerPrefs.SetInt ("CarsOwned", value); PlayerPrefs.Save (); }
	}
}
