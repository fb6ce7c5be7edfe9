/*
 * Applies this sprite's color to the teams and closes the popup when clicked. The other overrides
 * only pass the event to the base class.
 */
using UnityEngine;


public class GB_ColorPicker : GameButton {
	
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
		// Acts when the game is not time-paused or the ad manager reports it is not paused.
		if(Time.timeScale > 0f || Chartboost.CBManager.isPaused == false){
			Color c = gameObject.GetComponent<tk2dSprite>().color;
			
			GameManager.instance.ChangeTeamsColor(c);
			MenuController.instance.HidePopUpWindow();
		}
	}

}
