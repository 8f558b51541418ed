// Stand-in for the PlayerPrefsX helper: booleans and arrays kept in PlayerPrefs (arrays as text).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetBool(string name, bool value) => PlayerPrefs.SetInt(name, value ? 1 : 0);
	public static bool GetBool(string name) => PlayerPrefs.GetInt(name) == 1;

	public static void SetBoolArray(string key, bool[] boolArray) => Set(key, boolArray.Select(b => b ? 1f : 0f));
	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize) =>
		Get(key, defaultValue ? 1f : 0f, defaultSize).Select(f => f != 0).ToArray();

	public static void SetIntArray(string key, int[] intArray) => Set(key, intArray.Select(i => (float)i));
	public static int[] GetIntArray(string key, int defaultValue, int defaultSize) => Get(key, defaultValue, defaultSize).Select(f => (int)f).ToArray();

	public static void SetFloatArray(string key, float[] floatArray) => Set(key, floatArray);
	public static float[] GetFloatArray(string key, float defaultValue, int defaultSize) => Get(key, defaultValue, defaultSize);

	/// <summary>
	/// Arrays are saved here as semicolon-joined invariant text. The public PlayerPrefsX writes
	/// them as Base64-encoded bytes instead.
	/// </summary>
	static void Set(string key, System.Collections.Generic.IEnumerable<float> values) =>
		PlayerPrefs.SetString(key, string.Join(";", values.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));

	// A missing array, or a shorter one, is filled up to defaultSize with defaultValue.
	static float[] Get(string key, float defaultValue, int defaultSize)
	{
		var saved = PlayerPrefs.GetString(key).Split(';', StringSplitOptions.RemoveEmptyEntries)
			.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToList();
		while (saved.Count < defaultSize)
			saved.Add(defaultValue);
		return saved.ToArray();
	}
}
