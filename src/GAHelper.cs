using UnityEngine;

/// <summary>
/// Analytics events, written to the log.
/// </summary>
public static class GAHelper
{
	public static void LogEvent (string category, string action, string label = null, long value = 0)
	{
		Debug.Log ("GA event: " + category + " | " + action + (label == null ? "" : " | " + label + " | " + value));
	}

	public static void LogRichEvent (string eventName)
	{
		Debug.Log ("GA rich event: " + eventName);
	}
}
