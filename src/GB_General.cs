/*
 * Handles many menu and lobby buttons in one class, choosing the action by the GameObject's name.
 * Renaming a button in the scene silently turns its click into a no-op, and unknown names do
 * nothing. The actions forward to the GameManager, NetworkManager, LobbyController, MenuController
 * and tutorial singletons, and some also log a design event. Clicks only act when timeScale is
 * positive or the ad manager reports it is not paused.
 */
using UnityEngine;

public class GB_General : GameButton {

	// Use this for initialization
	public override void Start () {
		base.Start();
	}

	public override void OnPress(){
		base.OnPress();
	}
	
	public override void OnStay(){
		base.OnStay();
	}
	
	public override void OnClick(){
		base.OnClick(); 
		if(Time.timeScale > 0f || Chartboost.CBManager.isPaused == false){
			switch(gameObject.name){
			case "HasPassword":
				// Looks up the sibling "ServerPassword" twice, so the toggle flips whatever its
				// current active state is.
				transform.parent.FindChild("ServerPassword").gameObject.SetActive(!transform.parent.FindChild("ServerPassword").gameObject.activeSelf);
				break;

			case "plusPlayers":
				GameManager.instance.AddMaxPlayers(1);
				break;
				
			case "minusPlayers":
				GameManager.instance.AddMaxPlayers(-1);
				break;
				
			case "plusTime":
				GameManager.instance.AddMaxTime(1);
				break;
				
			case "minusTime":
				GameManager.instance.AddMaxTime(-1);
				break;
				
			case "plusGols":
				GameManager.instance.AddMaxGols(1);
				break;
				
			case "minusGols":
				GameManager.instance.AddMaxGols(-1);
				break;
				
			case "Create":
				NetworkManager.instance.StartServer();
				GA.API.Design.NewEvent("ButtonsPressed:StartServer");
				break;
				
				
			case "switchSide":
				LobbyController.instance.SwitchSides(transform.parent.gameObject);
				break;
				
			case "removeBot":
				LobbyController.instance.RemoveBot(transform.parent.gameObject);
				break;

			case "StartGame":
				// RPCMode.All includes the sender, so the host runs StartGame itself too.
				// RestartGame below sends the same RPC.
				GameManager.instance.networkView.RPC("StartGame", RPCMode.All);//Start Game for all connections				
				GA.API.Design.NewEvent("ButtonsPressed:StartGame");
				break;
			
				
			case "RestartGame":
				GameManager.instance.networkView.RPC("StartGame", RPCMode.All);//Start Game for all connections				
				GA.API.Design.NewEvent("ButtonsPressed:RestartGame");
				break;
				
			case "closeLobby":
				LobbyController.instance.ActivateLobby();
				break;
				
			case "closeStats":
				// The host returns to the lobby, while a client only closes the stats popup.
				if(Network.isServer){
					LobbyController.instance.ActivateLobby();
				}else{
					MenuController.instance.HidePopUpWindow();
				}
				break;
				
			case "goHome":
				NetworkManager.instance.Disconnect(true);
				break;
				
			case "ToggleNames":
				GameManager.instance.ToggleNames();
				break;


			case "Pause":
				LobbyController.instance.ActivateLobby();
				break;
				
			case "AddBot":
				// Spawns another player owned by this peer, passing true as the second argument.
				NetworkManager.instance.SpawnPlayer(Network.player,true);
				GA.API.Design.NewEvent("ButtonsPressed:AddBot");
				break;
			
				
			case "closePopUp":
				MenuController.instance.HidePopUpWindow();
				// Closing the tutorial popup also stops its animation, so it does not keep running
				// while hidden.
				if(transform.parent.name == "Tutorial"){
					animateTutorial.instance.StopAnimation();
				}
				break;

			case "BuyNoAds":
				Soomla.Example.SoomlaDemo.instance.BuyNoAds();
				GA.API.Design.NewEvent("ButtonsPressed:BuyNoAds");
				break;
			
			case "RestoreAds":
				Soomla.Example.SoomlaDemo.instance.RestoreTransaction();
				GA.API.Design.NewEvent("ButtonsPressed:RestoreNoAds");
				break;
			case "MoreApps":
				AdsManager.instance.ShowMoreApps();
				GA.API.Design.NewEvent("ButtonsPressed:MoreApps");
				break;		
				
			case "minusBallWeight":
				// Each step moves the clip's x by 0.1, with no clamping here. Ball.Start later
				// uses x + 0.5 as a multiplier, so moving x from 0.5 to 0.6 turns a factor of 1.0
				// into 1.1. The bounciness, gravity and player-size buttons step the same way.
				MenuController.instance.ballWeightCliped.clipTopRight -= new Vector2(0.1f, 0);
				break;
			
			case "plusBallWeight":
				MenuController.instance.ballWeightCliped.clipTopRight += new Vector2(0.1f, 0);	
				break;
				
			case "minusBounciness":
				MenuController.instance.bouncinessCliped.clipTopRight -= new Vector2(0.1f, 0);
				break;
			
			case "plusBounciness":
				MenuController.instance.bouncinessCliped.clipTopRight += new Vector2(0.1f, 0);		
				break;
				
			case "minusGravity":
				MenuController.instance.gravityCliped.clipTopRight -= new Vector2(0.1f, 0);
				break;
			
			case "plusGravity":
				MenuController.instance.gravityCliped.clipTopRight += new Vector2(0.1f, 0);	
				break;
				
			case "minusPlayerSize":
				MenuController.instance.playerSizeCliped.clipTopRight -= new Vector2(0.1f, 0);
				break;
			
			case "plusPlayerSize":
				MenuController.instance.playerSizeCliped.clipTopRight += new Vector2(0.1f, 0);	
				break;
				
			case "NextField":
				// NextField passes false and PreviousField passes true.
				MenuController.instance.changeField(false);
				break;
			
			case "PreviousField":
				MenuController.instance.changeField(true);
				break;
				
			case "Connect":
				// Uses the host that GB_StartActiveGame stored in PasswordCheck before opening the
				// password popup, along with the typed password.
				NetworkManager.instance.JoinServer(PasswordCheck.instance.hostToConnect,  PasswordCheck.instance.password.text, true);
				GA.API.Design.NewEvent("ButtonsPressed:JoinServer");
				break;
				
			case "PreviousTutorial":
				animateTutorial.instance.ShowPrevious();
				break;
			case "NextTutorial":
				animateTutorial.instance.ShowNext();
				break;
			
			}
			
		}
	}
	
	public override void OnMoveOut(){
		base.OnMoveOut();
	}
	
	public override void OnRelease(){
		base.OnRelease();
	}


}
