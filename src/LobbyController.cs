/*
 * Draws the lobby: one row per entry of NetworkManager.playersList, placed under team A (layer 9)
 * or team B (layer 10). Rows are rebuilt from scratch after each change. A row's index in rows
 * maps it back to its player, so the two lists have to stay in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyController : MonoBehaviour {

	public GameObject lobbyWindow;
	public GameObject rowPrefab;
	public Transform teamAList;
	public Transform teamBList;

	//rows[i] shows NetworkManager.playersList[i]
	List<GameObject> rows = new List<GameObject>();

	public static LobbyController instance;

	void Awake () {
		instance = this;
	}

	public void UpdateList(){
		foreach(GameObject row in rows)
			Destroy(row);
		rows.Clear();
		int teamA = 0, teamB = 0;
		foreach(GameObject p in NetworkManager.instance.playersList){
			Player player = p.GetComponent<Player>();
			GameObject row = (GameObject)Instantiate(rowPrefab);
			row.name = "row" + rows.Count;
			row.transform.parent = p.layer == 9 ? teamAList : teamBList;
			// The count is used before it is incremented, so a team's first row sits at 0, its
			// second at -0.6, and so on.
			row.transform.localPosition = Vector3.down*0.6f*(p.layer == 9 ? teamA++ : teamB++);
			row.GetComponent<tk2dTextMesh>().text = player.playerNameText.text;
			row.transform.FindChild("removeBot").gameObject.SetActive(player.isBot);
			rows.Add(row);
		}
	}

	Player PlayerOf(GameObject row){
		return NetworkManager.instance.playersList[rows.IndexOf(row)].GetComponent<Player>();
	}

	public void SwitchSides(GameObject row){
		Player player = PlayerOf(row);
		// Sends the flipped layer (9 to 10 or back) as a buffered RPC. It passes
		// GameManager.playerSize rather than the slider value that SpawnPlayer uses.
		player.thisNetworkView.RPC("SetPlayer", RPCMode.AllBuffered, player.thisPlayer, player.thisGameObject.layer == 9 ? 10 : 9, player.isBot, GameManager.instance.playerSize);
		UpdateList();
	}

	public void RemoveBot(GameObject row){
		Player player = PlayerOf(row);
		if(!player.isBot)
			return;
		NetworkManager.instance.playersList.Remove(player.thisGameObject);
		GameManager.instance.SendStatsPointer -= player.SendStats;
		// The buffered SetPlayer calls are removed before the object is destroyed, so they are not
		// replayed for later joiners.
		Network.RemoveRPCs(player.thisNetworkView.viewID);
		Network.Destroy(player.thisGameObject);
		UpdateList();
	}

	//Pause opens the lobby over the match, closeLobby closes it
	public void ActivateLobby(){
		// The same call opens or closes the lobby popup, depending on whether it is showing.
		if(lobbyWindow.activeSelf){
			MenuController.instance.HidePopUpWindow();
		}else{
			MenuController.instance.ShowPopUpWindow(lobbyWindow);
			AdsManager.instance.ShowAds(GameLocation.MatchupLobbyScreen);
		}
	}
}
