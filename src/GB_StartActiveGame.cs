/*
 * A list entry for one server found by the lobby. SetData fills its labels from HostData, and a
 * click either joins directly or opens the password popup with the host stored for the Connect
 * button.
 */
using UnityEngine;

public class GB_StartActiveGame : GameButton {
	
	public HostData host;
	
	public tk2dTextMesh gameName;
	public tk2dTextMesh numPlayers;
		
	public tk2dTextMesh maxTime;
	public tk2dTextMesh maxGols;
	
	public tk2dTextMesh password;
	public bool hasPassword;
	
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
	
	public override void OnRelease(){
		base.OnRelease();
	}
	
	public override void OnMoveOut(){
		base.OnMoveOut();
	}
	
	public override void OnClick(){
		base.OnClick();
		// Passworded hosts go through PasswordCheck, whose Connect button joins with the typed
		// password and true. Open hosts join at once with this entry's password text and false.
		if(hasPassword){
			PasswordCheck.instance.hostToConnect = host;
			MenuController.instance.ShowPopUpWindow(PasswordCheck.instance.thisGameObject);
		}else{
			NetworkManager.instance.JoinServer(host, password.text, false);
		}
	}
	
	public void SetData(HostData hostData){
		host = hostData;
		gameName.text = hostData.gameName;
		numPlayers.text = hostData.connectedPlayers + "/" + hostData.playerLimit;
		
		// For example, the comment "With:5:3" sets hasPassword true, maxGols "5" and maxTime "3".
		// Any first part other than "With" means no password, and a comment without a colon leaves
		// all three unchanged.
		string[] comment = hostData.comment.Split(':');

		if(comment.Length > 1){
			
			if(comment[0] == "With"){
				hasPassword = true;
			}else{
				hasPassword = false;
			}
			maxGols.text = comment[1];
			maxTime.text = comment[2];
		}
		
	}
}
