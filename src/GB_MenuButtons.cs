/*
 * Switches the menu to finalWindow after closing any popup. It shows an ad when the target is
 * "StartWindow" or when this button is named "MatchCreationScreen".
 */
using UnityEngine;

public class GB_MenuButtons : GameButton {

	public GameObject finalWindow;

	
	public override void OnPress(){
		base.OnPress();
	}
	
	public override void OnStay(){
		base.OnStay();

	}
	
	public override void OnRelease(){
		base.OnRelease();
	}
	
	public override void OnMoveOut(){
		base.OnMoveOut();
	}
	
	public override void OnClick(){
		base.OnClick();
		// Same pause gate as the other game buttons.
		if(Time.timeScale > 0f || Chartboost.CBManager.isPaused == false){
			MenuController.instance.HidePopUpWindow();
			MenuController.instance.ChangeWindow(finalWindow);
			if(finalWindow.name == "StartWindow"){
				AdsManager.instance.ShowAds(GameLocation.GameLaunch);
			}
			if(gameObject.name == "MatchCreationScreen"){
				AdsManager.instance.ShowAds(GameLocation.MatchCreationScreen);
			}
		}
	}
}
