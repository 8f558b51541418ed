// Stand-in for the Prime31 plug-ins: P31Prefs (saved values), IAP (Google Play billing), EtceteraAndroid (the
// device's permission and alert dialogs) and PlayGameServices (sign-in and achievements). Not the plug-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	/// <summary>Hands on to PlayerPrefs, the same store that the scripts read directly.</summary>
	public static class P31Prefs
	{
		public static void setInt(string key, int value) => PlayerPrefs.SetInt(key, value);
		public static void setBool(string key, bool value) => PlayerPrefsX.SetBool(key, value);
		public static bool getBool(string key) => PlayerPrefsX.GetBool(key);
		public static bool hasKey(string key) => PlayerPrefs.HasKey(key);
	}

	public class Purchase
	{
		public string productId;
		public int purchaseState;
	}

	/// <summary>The billing service. It answers unpaid; only a test's own call can make it pay.</summary>
	public static class IAP
	{
		public static readonly List<Purchase> androidPurchasedItems = new List<Purchase>();
		internal static bool paid;

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) =>
			Answer(productId, false, completionHandler);

		public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler) =>
			Answer(productId, true, completionHandler);

		static void Answer(string productId, bool kept, Action<bool, string> completionHandler)
		{
			Debug.Log("Billing: " + productId + (paid ? " paid" : " not paid"));
			if (paid && kept)
				androidPurchasedItems.Add(new Purchase { productId = productId, purchaseState = 0 });
			completionHandler(paid, paid ? "" : "The purchase was not paid.");
		}
	}

	/// <summary>The device's dialogs: permissions start missing and a request grants them, as a player who taps Allow.</summary>
	public static class EtceteraAndroid
	{
		internal static readonly HashSet<string> granted = new HashSet<string>();

		public static bool checkSelfPermission(string permission) => granted.Contains(permission);
		public static bool shouldShowRequestPermissionRationale(string permission) => false;

		public static void requestPermissions(string[] permissions, int requestCode)
		{
			Debug.Log("Permission request " + requestCode + ": " + string.Join(", ", permissions));
			granted.UnionWith(permissions);
		}

		public static void showAlert(string title, string message, string positiveButton) => Debug.Log("Alert: " + title + " " + message);
	}

	/// <summary>A sign-in stand-in: authenticate signs in, the rest is logged.</summary>
	public static class PlayGameServices
	{
		internal static bool signedIn;

		public static bool isSignedIn() => signedIn;

		public static void authenticate()
		{
			signedIn = true;
			Debug.Log("Play Games: signed in");
		}

		public static void showAchievements() => Debug.Log("Play Games: achievements shown");
		public static void unlockAchievement(string achievementId) => Debug.Log("Play Games: achievement " + achievementId);
	}
}
