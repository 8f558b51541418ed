// Stand-in for the NiobiumStudios daily rewards package: its screen (a canvas and the interim screen's camera
// event) and the world clock answer that DateMaster reads.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NiobiumStudios
{
	public class DailyRewardsInterface : MonoBehaviour
	{
		public Canvas canvas;
		public static UnityEvent interimScreenCameraEvent = new UnityEvent();
	}

	[Serializable]
	public class WorldClock
	{
		public string currentDateTime;
	}
}
