/*
 * Opens finalWindow as a popup. Unlike the other buttons, it does so without the timeScale or
 * pause check.
 */
using UnityEngine;

public class GB_PopUpMenus : GameButton {
	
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
		
	 	 // The two color-slot buttons record themselves as MenuController's activePaintSlot before
	 	 // the color popup opens.
	 	 switch(gameObject.name){
			case "ColorPlayer1":
				MenuController.instance.activePaintSlot = gameObject;
				break;
			
			case "ColorPlayer2":
				MenuController.instance.activePaintSlot = gameObject;
				break;
			
			default:
				break;
		}
		
		MenuController.instance.ShowPopUpWindow(finalWindow);

		// Button-specific extras run after the popup is shown.
		if(gameObject.name == "MatchCreationScreen"){
			AdsManager.instance.ShowAds(GameLocation.MatchCreationScreen);
		}else if(gameObject.name == "Instructions"){
			GA.API.Design.NewEvent("ButtonsPressed:Instructions");
		}
		
	}
}
