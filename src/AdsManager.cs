using UnityEngine;

public class AdsManager : MonoBehaviour {

	public static AdsManager instance;

	void Awake () {
		instance = this;
	}

	void OnApplicationPause(bool paused){
		if(!paused)
			ShowAds(GameLocation.OnResume);
	}

	//true when an ad is shown: none once "no ads" is bought
	public bool ShowAds(GameLocation location){
		if(Soomla.Example.SoomlaDemo.instance.noAdsOwned)
			return false;
		Chartboost.CBManager.showInterstitial(location.ToString());
		return true;
	}

	public void ShowMoreApps(){
		Chartboost.CBManager.showMoreApps();
	}
}
