/*
 * Shows the last few scorers for each team. Each AddPlayerGoal RPC enqueues an entry and caps its
 * queue at three. Update ages every entry and drops a queue's oldest once it passes three seconds.
 * Every change rebuilds both text meshes, coloring names by side and fading older names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerGoals : MonoBehaviour {

	public tk2dTextMesh TeamAGoalsText;
	public tk2dTextMesh TeamBGoalsText;
	
	public Queue<PlayerGoal> TeamAGoalsQueue = new Queue<PlayerGoal>();
	public Queue<PlayerGoal> TeamBGoalsQueue = new Queue<PlayerGoal>();
	
	public NetworkView thisNetworkView;
	public static PlayerGoals instance;
	
	void Awake(){
		instance = this;
		thisNetworkView = networkView;
	}
	// Update is called once per frame
	void Update () {
	
		foreach(PlayerGoal x in TeamAGoalsQueue){
			x.Update(Time.deltaTime);
		}
	
	
		foreach(PlayerGoal x in TeamBGoalsQueue){
			x.Update(Time.deltaTime);
		}	
		
		// Runs after the ages are updated. It removes at most one expired entry per queue each
		// frame.
		CheckPlayers();
	}
	
	public void UpdateInfo(){
		TeamAGoalsText.text = string.Empty;	
		TeamBGoalsText.text = string.Empty;	


		Color c;
		PlayerGoal[] array = TeamAGoalsQueue.ToArray();
		// i counts down, so names are written oldest first. With 3 entries the alpha values are 85
		// ("55"), 170 ("AA") and 255 ("FF"), so only the newest is fully opaque.
		for(int i = array.Length; i > 0; i--){
			// Side 9 uses player1Color; any other side uses player2Color.
			if(array[array.Length - i].playerSide == 9){
				c = GameManager.instance.player1Color;
			}else{
				c = GameManager.instance.player2Color;
			}
			TeamAGoalsText.text +=  "\n^C"+GameManager.instance.ColorToHex(c)+((int)((1-(i-1)*1f/(array.Length))*255)).ToString("X2")+array[array.Length-i].playerName;
		}
		
		array = TeamBGoalsQueue.ToArray();
		for(int i = array.Length; i > 0; i--){
			if(array[array.Length - i].playerSide == 9){
				c = GameManager.instance.player1Color;
			}else{
				c = GameManager.instance.player2Color;
			}
			TeamBGoalsText.text +=  "\n^C"+GameManager.instance.ColorToHex(c)+((int)((1-(i-1)*1f/(array.Length))*255)).ToString("X2")+array[array.Length-i].playerName;
		}

	}
	
	[RPC]
	public void AddPlayerGoal(string _name, int _side, int goalSide){
		PlayerGoal pg = new PlayerGoal(_name, _side);
		// goalSide 1 goes to TeamA and any other value to TeamB. A fourth entry pushes the oldest
		// out at once.
		if(goalSide == 1){
			TeamAGoalsQueue.Enqueue(pg);
			if(TeamAGoalsQueue.Count > 3){
				RemovePlayer(ref TeamAGoalsQueue);
			}
		}else{
			TeamBGoalsQueue.Enqueue(pg);
			if(TeamBGoalsQueue.Count > 3){
				RemovePlayer(ref TeamBGoalsQueue);
			}
		}
		UpdateInfo();
	}
	
	
	void CheckPlayers(){
		if(TeamAGoalsQueue.Count > 0){
			PlayerGoal x = TeamAGoalsQueue.Peek();
			if(x.currTime > 3){			
				RemovePlayer(ref TeamAGoalsQueue);
			}
		}

		if(TeamBGoalsQueue.Count > 0){
			PlayerGoal x = TeamBGoalsQueue.Peek();
			if(x.currTime > 3){			
				RemovePlayer(ref TeamBGoalsQueue);
			}
		}


	}
	
	/// <summary>
	/// Every removal path refreshes the text at once.
	/// </summary>
	void RemovePlayer(ref Queue<PlayerGoal> remove){
		remove.Dequeue();
		UpdateInfo();
	}
}
