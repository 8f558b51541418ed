/*
 * In each frame while the intro is active, calls showBanner with false for the phone or tablet
 * banner ID.
 */
using UnityEngine;

public class DisableBanner : MonoBehaviour {

	public GameObject IngameIntro;
	
	void Start () {

	}
	
	void Update () {
		if(IngameIntro.activeSelf){
			if(DeviceSize.isPhone()){
				MoPub.showBanner(RALVENIXGameConstants.mopubBannerPhoneID, false);
			}else{
				MoPub.showBanner(RALVENIXGameConstants.mopubBannerTabID, false);
			}
		}
	}
}
