/*
 * Toggles game audio with a two-sprite button and keeps the choice in the "toggleSound"
 * PlayerPrefs key, where 0 means off and 1 means on. On Start, and when the pause or focus
 * callbacks pass false, the saved state is reapplied. When they pass true and the saved value is
 * 0, the menu music is disabled. A click flips the state based on which sprite is showing.
 */
using UnityEngine;

public class GB_ToogleSound : GameButton {
	public tk2dSprite on;
	public tk2dSprite off;
	
	public override void Start () 
	{
		base.Start();
		checkButtonState();
	}
	
	#region Check ToggleSound
	void OnApplicationPause(bool b){
		if(!b) checkButtonState();
		else{
			if(PlayerPrefs.GetInt("toggleSound") == 0) GameManager.instance.MenuMusic.enabled = false;
		}
	}
	
	void OnApplicationFocus(bool b){
		if(!b) checkButtonState();
		else{
			if(PlayerPrefs.GetInt("toggleSound") == 0) GameManager.instance.MenuMusic.enabled = false;
		}
	}
	
	/// <summary>
	/// An existing key reapplies the sprites and the listener pause through switchButton(int). A
	/// missing key defaults to 1 and leaves the sprites as they are.
	/// </summary>
	void checkButtonState(){
		// check key on pref
		if(PlayerPrefs.HasKey("toggleSound")){
			int state = PlayerPrefs.GetInt("toggleSound");
			switchButton(state);
		}
		else PlayerPrefs.SetInt("toggleSound", 1);
		
		PlayerPrefs.Save();
		
		GameManager.instance.MenuMusic.enabled = true;
	}
	#endregion
	
	
	#region Switch Button
	void switchButton(){
		if(Time.timeScale <= 0  && Chartboost.CBManager.isPaused) return;	// for bug toogle button when time freeze and ads full screen show
		
		Debug.Log(Chartboost.CBManager.isPaused+" "+Time.timeScale);
		
		// A visible "on" sprite means sound is on, so the new state is 0; otherwise it is 1.
		if(on.gameObject.activeSelf) switchButton(0);
		else switchButton(1);
	}
	
	
	/// <summary>
	/// Any value other than 0, not only 1, is treated as on.
	/// </summary>
	void switchButton(int i){
		if(i == 0){
			off.gameObject.SetActive(true);
			on.gameObject.SetActive(false);
			
			AudioListener.pause = true;
			
			PlayerPrefs.SetInt("toggleSound", 0);
		}
		else{
			off.gameObject.SetActive(false);
			on.gameObject.SetActive(true);
			
			AudioListener.pause = false;
			
			PlayerPrefs.SetInt("toggleSound", 1);
		}
	}
	#endregion
	
	
	#region Override
	public override void OnPress () 
	{
		base.OnPress ();
	}

	public override void OnStay () 
	{
		base.OnStay();
	}

	public override void OnClick () 
	{
		base.OnClick();
		
		switchButton();
	}

	public override void OnMoveOut() 
	{
		base.OnMoveOut ();
	}	

	public override void OnRelease () 
	{
		base.OnRelease ();
		switchButton();
	}
	#endregion
}
