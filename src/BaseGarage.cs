using UnityEngine;
using System.Collections;
using Prime31;

public class BaseGarage : MonoBehaviour {

	public static BaseGarage _inst;

	void Awake ()
	{
		_inst = this;
	}

	// Applies the saved unlocks to the cars, so a car bought elsewhere shows as owned in the garage.
	public IEnumerator ReInit ()
	{
		for (int i = 0; i < CarProperties._instance.Cars.Length; i++) {
			if (P31Prefs.getBool ("CarIsUnlock_" + CarProperties._instance.Cars [i]._CarName)) {
				CarProperties._instance.Cars [i]._IsCarUnlocked = true;
				CarProperties._instance.Cars [i]._UnlockByCoin = false;
				CarProperties._instance.Cars [i]._UnlockByIAP = false;
				CarProperties._instance.Cars [i]._UnlockByBluePrints = false;
			}
		}
		yield return null;
	}
}
