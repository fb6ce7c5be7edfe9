/*
 * Hosts, lists and joins games through Unity's legacy networking and master server, and keeps the
 * list of player objects that the lobby and stats read. A host's passwords are stored and compared
 * as MD5 sums. Once a server starts, the host registers with the master server, spawns the ball
 * and its own player, and opens the game window with the lobby over it. Joiners reach that same
 * window from OnConnectedToServer. Disconnect tears the match down locally.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkManager : MonoBehaviour {

	public string gameType = "Soccer2D";
	public int port = 25000;

	public GameObject playerPrefab;
	public GameObject ballPrefab;
	public GameObject rowPrefab;

	public tk2dTextMesh serverPassword;
	public tk2dTextMesh statusText;
	public GameObject startWindow;
	public GameObject gamesWindow;
	public Transform gamesList;

	public List<GameObject> playersList = new List<GameObject>();

	public static NetworkManager instance;

	void Awake () {
		instance = this;
	}

	public void StartServer(){
		string password = serverPassword.gameObject.activeSelf ? serverPassword.text : string.Empty;
		Network.incomingPassword = Hash(password);
		// One slot is left out because the host itself is one of maxPlayers.
		Network.InitializeServer(GameManager.instance.maxPlayers - 1, port, false);
	}

	//host and joiner hash the same way, so an empty password stays empty on both sides
	static string Hash(string password){
		return password == string.Empty ? string.Empty : MD5Wrapper.Md5Sum(password);
	}

	void OnServerInitialized(){
		//the comment is read back by GB_StartActiveGame.SetData: password:goals:minutes
		MasterServer.RegisterHost(gameType, GameManager.instance.playerName, (Network.incomingPassword == string.Empty ? "Without:" : "With:") + GameManager.instance.maxGols + ":" + GameManager.instance.maxTime/60);
		Network.Instantiate(ballPrefab, Vector3.zero, Quaternion.identity, 0);
		SpawnPlayer(Network.player, false);
		OpenGame();
	}

	void OpenGame(){
		MenuController.instance.ChangeWindow(GameManager.instance.gameWindow);
		LobbyController.instance.ActivateLobby();
	}

	public void SpawnPlayer(NetworkPlayer player, bool isBot){
		int teamA = playersList.FindAll(p => p.layer == 9).Count;
		// A new player joins team A while A holds no more than half of the list. For example, 1 of
		// 2 gives 2 <= 2 and joins A, while 2 of 3 gives 4 > 3 and joins B. An empty list sends
		// the first player to A.
		int layer = teamA * 2 <= playersList.Count ? 9 : 10;
		GameObject newPlayer = (GameObject)Network.Instantiate(playerPrefab, new Vector3(layer == 9 ? -4 : 4, -2, 0), Quaternion.identity, 0);
		// The buffered RPC lets players who join later also set this player up. Size is the
		// slider's x plus 0.5.
		newPlayer.networkView.RPC("SetPlayer", RPCMode.AllBuffered, player, layer, isBot, MenuController.instance.playerSizeCliped.clipTopRight.x + 0.5f);
	}

	public void RefreshHostList(){
		foreach(Transform row in gamesList)
			Destroy(row.gameObject);
		statusText.text = string.Empty;
		MasterServer.RequestHostList(gameType);
		HostData[] hosts = MasterServer.PollHostList();
		// Rows are built from whatever PollHostList returns in this call, each 1 unit below the
		// previous one.
		for(int i = 0; i < hosts.Length; i++){
			GameObject row = (GameObject)Instantiate(rowPrefab);
			row.name = hosts[i].gameName;
			row.transform.parent = gamesList;
			row.transform.localPosition = Vector3.down*i;
			row.GetComponent<GB_StartActiveGame>().SetData(hosts[i]);
		}
	}

	public void JoinServer(HostData host, string password, bool fromPopUp){
		// The typed password is hashed the same way as the host's, so an empty password matches an
		// open game.
		Network.Connect(host, Hash(password));
	}

	void OnConnectedToServer(){
		MenuController.instance.HidePopUpWindow();
		OpenGame();
	}

	void OnFailedToConnect(NetworkConnectionError error){
		statusText.text = error == NetworkConnectionError.InvalidPassword ? "Wrong password" : "Could not join the game";
	}

	public void Disconnect(bool goHome){
		if(Network.isServer)
			MasterServer.UnregisterHost();
		Network.Disconnect();
		foreach(GameObject p in playersList){
			// Each player's stats handler is detached before the player is destroyed, so EndGame
			// never calls a destroyed player.
			GameManager.instance.SendStatsPointer -= p.GetComponent<Player>().SendStats;
			Destroy(p);
		}
		playersList.Clear();
		if(Ball.instance != null)
			Destroy(Ball.instance.gameObject);
		GameManager.instance.isReady = false;
		MenuController.instance.HidePopUpWindow();
		if(goHome)
			MenuController.instance.ChangeWindow(startWindow);
	}
}
