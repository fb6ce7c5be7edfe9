/*
 * Holds the match settings, score and clock, and runs a match from StartGame to EndGame. The
 * settings change only through clamped Add methods that also redraw their labels. StartGame resets
 * score and clock, sets gravity from the gravity slider, places the players and shows the game
 * window. While isReady, the server advances the clock and sends it by RPC through its own player,
 * and each peer checks the time and goal limits every frame. The Pointer delegates are hooks from
 * which LobbyController and NetworkManager detach Player.SendStats.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	public delegate void Pointer();
	public Pointer SendStatsPointer;
	public Pointer ResetStatsPointer;
	public Pointer InitSetupPointer;

	public AudioSource MenuMusic;
	public Color player1Color;
	public Color player2Color;
	public string teamAName = string.Empty;
	public string teamBName = string.Empty;
	public string playerName = "Player";
	public float playerSize = 1;
	public bool toggleNames = true;

	public int maxPlayers = 4;
	//match length and clock, both in seconds
	public int maxTime = 120;
	public float currTime;
	//0 means no goal limit
	public int maxGols;
	public int score1;
	public int score2;
	public bool isReady;

	public Transform baliza1;
	public Transform baliza2;
	public Player thisPlayer;

	public tk2dTextMesh maxPlayersText;
	public tk2dTextMesh maxTimeText;
	public tk2dTextMesh maxGolsText;
	public tk2dTextMesh score1Text;
	public tk2dTextMesh score2Text;
	public tk2dTextMesh timeText;
	public GameObject gameWindow;
	public GameObject statsWindow;

	public NetworkView thisNetworkView;
	public static GameManager instance;

	void Awake () {
		instance = this;
		thisNetworkView = networkView;
	}

	void Start () {
		// Adding 0 only clamps and writes the labels: 4 players, "2 min", "No limit".
		AddMaxPlayers(0);
		AddMaxTime(0);
		AddMaxGols(0);
		MenuMusic.Play();
	}

	void Update () {
		if(!isReady)
			return;
		if(Network.isServer){
			currTime += Time.deltaTime;
			thisPlayer.thisNetworkView.RPC("UpdateTimmer", RPCMode.All, currTime, maxTime);
		}
		// For example, maxTime 120 and currTime 45.3 leave 74.7, which rounds to 75 and shows as
		// "1:15". The clamp to 0 keeps a late frame from showing a negative time.
		int left = Mathf.Max(0, Mathf.RoundToInt(maxTime - currTime));
		timeText.text = left / 60 + ":" + (left % 60).ToString("00");
		//checked a frame after the goal, once the scorer's stats are counted
		if(currTime > maxTime || maxGols > 0 && (score1 >= maxGols || score2 >= maxGols))
			EndGame();
	}

	public void AddMaxPlayers(int i){
		// The limit runs from 2 to 8. StartServer opens maxPlayers - 1 connections, since the host
		// is one of the players.
		maxPlayers = Mathf.Clamp(maxPlayers + i, 2, 8);
		maxPlayersText.text = maxPlayers.ToString();
	}

	public void AddMaxTime(int i){
		// i counts minutes: 120 + 1×60 = 180 seconds. The result is kept between 1 and 10 minutes.
		maxTime = Mathf.Clamp(maxTime + i*60, 60, 600);
		maxTimeText.text = maxTime/60 + " min";
	}

	public void AddMaxGols(int i){
		maxGols = Mathf.Clamp(maxGols + i, 0, 10);
		maxGolsText.text = maxGols == 0 ? "No limit" : maxGols.ToString();
	}

	public void ChangeTeamsColor(Color c){
		if(MenuController.instance.activePaintSlot.name == "ColorPlayer1")
			player1Color = c;
		else
			player2Color = c;
		MenuController.instance.activePaintSlot.GetComponent<tk2dSprite>().color = c;
		if(InitSetupPointer != null)
			InitSetupPointer();
	}

	//RRGGBB, callers add the alpha
	public string ColorToHex(Color c){
		// Each channel becomes two hex digits, so pure red gives "FF0000".
		return Mathf.RoundToInt(c.r*255).ToString("X2") + Mathf.RoundToInt(c.g*255).ToString("X2") + Mathf.RoundToInt(c.b*255).ToString("X2");
	}

	public void ToggleNames(){
		toggleNames = !toggleNames;
		foreach(GameObject p in NetworkManager.instance.playersList)
			p.GetComponent<Player>().ShowHideName(toggleNames);
	}

	[RPC]
	void StartGame(){
		score1 = 0;
		score2 = 0;
		currTime = 0;
		UpdateScore(0);
		if(ResetStatsPointer != null)
			ResetStatsPointer();
		// The slider's x plus 0.5 scales Earth gravity. x = 0.5, as the scenes build it, gives
		// 9.81 downward.
		Physics.gravity = Vector3.down*9.81f*(MenuController.instance.gravityCliped.clipTopRight.x + 0.5f);
		Ball.instance.ResetBallPosition(true);
		if(Network.isServer){
			foreach(GameObject p in NetworkManager.instance.playersList){
				// Team A starts at x = -4 and team B at x = 4, the same places SpawnPlayer uses.
				p.transform.position = new Vector3(p.layer == 9 ? -4 : 4, -2, 0);
				p.rigidbody.velocity = Vector3.zero;
			}
		}
		MenuController.instance.HidePopUpWindow();
		MenuController.instance.ChangeWindow(gameWindow);
		// Set last, so Update does not count time or check limits until the match is laid out.
		isReady = true;
	}

	//1 is a goal in baliza1, scored by the team of layer 10; -1 in baliza2, by the team of layer 9
	[RPC]
	void UpdateScore(int side){
		// Any other side, such as the 0 sent by StartGame, leaves the score as it is and only
		// redraws the labels.
		if(side == 1)
			score2++;
		else if(side == -1)
			score1++;
		score1Text.text = score1.ToString();
		score2Text.text = score2.ToString();
	}

	void EndGame(){
		isReady = false;
		SoundManager.instance.somAmbiente.volume = 0;
		MenuController.instance.ShowPopUpWindow(statsWindow);
		if(SendStatsPointer != null)
			SendStatsPointer();
	}
}
