// The engine's part: the two scenes that its scene files would hold, built in code. Art is a blank placeholder.
using System;
using UnityEngine;

/// <summary>
/// Builds both scenes in code and wires the references the src classes read through their public
/// fields.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Parent of the templates that are later copied with Instantiate and Network.Instantiate.
	/// Window leaves it inactive, so the templates themselves stay out of play.
	/// </summary>
	static Transform prefabs;

	public static void Register() {
		Engine.AddScene("loader", () => new GameObject("loader").AddComponent<loader>());
		Engine.AddScene("Scene", BuildScene);
	}

	/// <summary>
	/// The position is local to parent, or a world position when parent is null.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x, float y, float z = 0) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(string name, Transform parent, float x, float y, float z = 0) where T : Component {
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}

	static tk2dTextMesh Text(string name, Transform parent, float x, float y, string text = "") {
		var t = Add<tk2dTextMesh>(name, parent, x, y);
		t.text = text;
		return t;
	}

	/// <summary>
	/// The 1.4 × 0.6 box is what TouchManager's raycast hits. Without it a button can't be pressed.
	/// </summary>
	static T Button<T>(string name, Transform parent, float x, float y) where T : GameButton {
		var go = Obj(name, parent, x, y);
		go.AddComponent<BoxCollider>().size = new Vector3(1.4f, 0.6f, 0.2f);
		go.AddComponent<tk2dSprite>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Lays buttons out left to right, 1.6 apart, leaving a 0.2 gap between 1.4-wide boxes. For
	/// example, x = -3 with three names places them at -3, -1.4 and 0.2.
	/// </summary>
	static GameObject General(Transform parent, float x, float y, params string[] names) {
		foreach (var n in names) { Button<GB_General>(n, parent, x, y); x += 1.6f; }
		return parent.gameObject;
	}

	/// <summary>
	/// Windows sit at z = -1 and popups at z = -2. With the camera at z = -10, popups are nearer,
	/// so a raycast through both hits the popup first.
	/// </summary>
	static GameObject Window(string name, float z, bool active = false) {
		var w = Obj(name, null, 0, 0, z);
		w.SetActive(active);
		return w;
	}

	static BoxCollider Box(string name, Transform parent, float x, float y, float w, float h, string tag = "Untagged", bool trigger = false) {
		var b = Add<BoxCollider>(name, parent, x, y);
		b.size = new Vector3(w, h, 1);
		b.tag = tag;
		b.isTrigger = trigger;
		return b;
	}

	static AudioSource Sound(GameObject go, string clip, float volume = 1) {
		var s = go.AddComponent<AudioSource>();
		s.clip = new AudioClip { name = clip };
		s.volume = volume;
		return s;
	}

	static void BuildScene() {
		prefabs = Window("Prefabs", 0).transform;
		var cam = Obj("Main Camera", null, 0, 0, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraManager>();
		cam.AddComponent<CameraControl>();
		cam.AddComponent<TouchManager>();

		// NetworkView is added before GameManager, whose Awake keeps networkView in
		// thisNetworkView.
		var managers = Obj("Managers", null, 0, 0);
		managers.AddComponent<NetworkView>();
		var gm = managers.AddComponent<GameManager>();
		var menu = managers.AddComponent<MenuController>();
		var sound = managers.AddComponent<SoundManager>();
		var net = managers.AddComponent<NetworkManager>();
		var lobby = managers.AddComponent<LobbyController>();
		managers.AddComponent<AdsManager>();
		managers.AddComponent<FPSCounter>();
		managers.AddComponent<tk2dDemoReloadController>();
		var fx = managers.AddComponent<EffectsManager>();
		fx.waveEffect = fx.jellyEffect = true;
		fx.waveAmplitude = 0.2f;
		fx.wavePeriod = 1;
		gm.MenuMusic = Sound(managers, "menuMusic");
		// The ambient source starts silent. SoundManager.PlaySomAmbiente raises it to volume 1 and
		// GameManager.EndGame lowers it to 0 again.
		sound.somAmbiente = Sound(Obj("Ambient", managers.transform, 0, 0), "somAmbiente", 0);
		sound.click = new AudioClip { name = "click" };
		sound.cheers = new AudioClip { name = "cheers" };
		sound.awwwww = new AudioClip { name = "awwwww" };
		sound.baliza = new AudioClip { name = "baliza" };
		// The team colours are set here, before the colour slots further down copy them into their
		// sprites.
		gm.player1Color = Color.red;
		gm.player2Color = Color.blue;
		var flag = Obj("Flag", null, 0, 4.5f);
		flag.AddComponent<NetworkView>();
		flag.AddComponent<HingeJoint>();
		flag.AddComponent<networkUpdate>();

		// The pitch: floor, walls lower than the sky so a ball can fly out, goals with their GetOut zone.
		menu.fields = new[] { Obj("Field1", null, 0, 0, 1), Obj("Field2", null, 0, 0, 1) };
		// Only Field1 is shown, matching currField 0. MenuController.changeField moves between the
		// two.
		menu.fields[1].SetActive(false);
		Box("Floor", null, 0, -4.5f, 17, 1, "Floor");
		// Each wall is centred at y = -1 with height 6, spanning -4 to 2. It meets the floor's top
		// at -4.5 + 0.5 = -4 and stays far below OutTop at 12.
		Box("WallLeft", null, -8, -1, 1, 6);
		Box("WallRight", null, 8, -1, 1, 6);
		Box("OutLeft", null, -10, 0, 1, 30, "OutOfBounds", true);
		Box("OutRight", null, 10, 0, 1, 30, "OutOfBounds", true);
		Box("OutTop", null, 0, 12, 21, 1, "OutOfBounds", true);
		gm.baliza1 = Box("baliza1", null, -7, -3, 1, 2, "Gol", true).transform;
		gm.baliza2 = Box("baliza2", null, 7, -3, 1, 2, "Gol", true).transform;
		// Each GetOut box is a child at local 0, 0, so it takes the same place and size as its
		// goal.
		Box("GetOut", gm.baliza1, 0, 0, 1, 2, "GetOut", true);
		Box("GetOut", gm.baliza2, 0, 0, 1, 2, "GetOut", true);

		// This is the ball template. net.ballPrefab points to it, and
		// NetworkManager.OnServerInitialized spawns the match ball from it.
		var ball = Add<SphereCollider>("Ball", prefabs, 0, 0);
		ball.radius = 0.25f;
		ball.tag = "Ball";
		ball.material.bounciness = 0.6f;
		ball.gameObject.AddComponent<Rigidbody>().mass = 0.5f;
		ball.gameObject.AddComponent<NetworkView>();
		Sound(ball.gameObject, "kick");
		var b = ball.gameObject.AddComponent<Ball>();
		b.blurBalls = new Transform[3];
		for (int i = 0; i < 3; i++) b.blurBalls[i] = Obj("blur" + i, ball.transform, 0, 0).transform;
		b.blurBallsMultiplier = 0.02f;
		net.ballPrefab = ball.gameObject;

		var player = Add<Player>("Player", prefabs, 0, 0);
		var body = player.gameObject;
		body.AddComponent<BoxCollider>().size = new Vector3(1, 2.5f, 1);
		var rb = body.AddComponent<Rigidbody>();
		rb.drag = 2;
		body.AddComponent<NetworkView>();
		player.sprite = Add<tk2dSprite>("Sprite", body.transform, 0, 0);
		player.spriteAnimator = player.sprite.gameObject.AddComponent<tk2dSpriteAnimator>();
		// Looping is decided by prefix, so "correrAvatar" and "idleAvatar" loop while
		// "chutoAvatar" plays once.
		player.spriteAnimator.clips = Array.ConvertAll("idle correr chuto saltar picar pontapeBicicleta idleAvatar correrAvatar chutoAvatar saltarAvatar picarAvatar pontapeBicicletaAvatar".Split(' '),
			n => new tk2dSpriteAnimationClip { name = n, fps = 15, frames = 5, loop = n.StartsWith("idle") || n.StartsWith("correr") });
		player.playerNameText = Text("Name", body.transform, 0, 2);
		// The head box spans y 1.2 to 1.8, just overlapping the top of the 2.5-high body at 1.25.
		player.headCollider = Box("Head", body.transform, 0, 1.5f, 1, 0.6f);
		net.playerPrefab = body;

		// Each listed game becomes a copy of this row. NetworkManager.RefreshHostList places
		// copies 1 unit apart and fills these texts through SetData.
		var row = Button<GB_StartActiveGame>("GameRow", prefabs, 0, 0);
		row.gameName = Text("gameName", row.transform, -3, 0);
		row.numPlayers = Text("numPlayers", row.transform, -1, 0);
		row.maxGols = Text("maxGols", row.transform, 0, 0);
		row.maxTime = Text("maxTime", row.transform, 1, 0);
		row.password = Text("password", row.transform, 2, 0);
		net.rowPrefab = row.gameObject;

		// LobbyController.UpdateList finds the "removeBot" child by name, so that button name has
		// to stay.
		var lobbyRow = Text("LobbyRow", prefabs, 0, 0);
		General(lobbyRow.transform, 1.5f, 0, "switchSide", "removeBot");
		lobby.rowPrefab = lobbyRow.gameObject;

		// Windows, one shown at a time, and popups in front of them.
		var start = Window("StartWindow", -1, true).transform;
		var create = Window("MatchCreation", -1).transform;
		var games = Window("GamesWindow", -1).transform;
		var hud = Window("GameWindow", -1).transform;
		var colors = Window("ColorPopup", -2).transform;
		var tutorial = Window("Tutorial", -2).transform;
		var lobbyWindow = Window("Lobby", -2).transform;
		menu.activeWindow = start.gameObject;
		net.startWindow = start.gameObject;
		net.gamesWindow = games.gameObject;
		gm.gameWindow = hud.gameObject;
		lobby.lobbyWindow = lobbyWindow.gameObject;

		Button<GB_MenuButtons>("MatchCreationScreen", start, -3, 2).finalWindow = create.gameObject;
		Button<GB_MenuButtons>("JoinGame", start, 0, 2).finalWindow = games.gameObject;
		Button<GB_PopUpMenus>("Instructions", start, 3, 2).finalWindow = tutorial.gameObject;
		General(start, -3, 0, "MoreApps", "BuyNoAds", "RestoreAds");
		var toggle = Button<GB_ToogleSound>("Sound", start, 3, -2);
		toggle.on = Add<tk2dSprite>("on", toggle.transform, 0, 0);
		toggle.off = Add<tk2dSprite>("off", toggle.transform, 0, 0);

		General(create, -6, 4, "HasPassword");
		// StartServer uses this text only while the field is active. While it stays hidden, a
		// match is created without a password.
		net.serverPassword = Text("ServerPassword", create, -4, 4);
		net.serverPassword.gameObject.SetActive(false);
		var settings = new[] { "Players", "Time", "Gols" };
		var texts = new tk2dTextMesh[3];
		// Rows go down from y = 3: Players, Time, Gols. GameManager.Start fills these texts later
		// through AddMax*(0).
		for (int i = 0; i < 3; i++) {
			General(create, -6, 3 - i, "minus" + settings[i], "plus" + settings[i]);
			texts[i] = Text("max" + settings[i], create, -2.5f, 3 - i);
		}
		gm.maxPlayersText = texts[0];
		gm.maxTimeText = texts[1];
		gm.maxGolsText = texts[2];
		var sliders = new tk2dClippedSprite[4];
		var names = new[] { "BallWeight", "Bounciness", "Gravity", "PlayerSize" };
		for (int i = 0; i < 4; i++) {
			General(create, 1, 3 - i, "minus" + names[i], "plus" + names[i]);
			sliders[i] = Add<tk2dClippedSprite>(names[i], create, 5, 3 - i);
			// Starting x of 0.5 gives a factor of 1 wherever code adds 0.5. Gravity becomes 9.81 ×
			// 1, and NetworkManager.SpawnPlayer's size becomes 1.
			sliders[i].clipTopRight = new Vector2(0.5f, 1);
		}
		menu.ballWeightCliped = sliders[0];
		menu.bouncinessCliped = sliders[1];
		menu.gravityCliped = sliders[2];
		menu.playerSizeCliped = sliders[3];
		General(create, -6, -1, "PreviousField", "NextField");
		// Both slots open the same popup. GameManager.ChangeTeamsColor tells them apart by the
		// name "ColorPlayer1".
		var slot1 = Button<GB_PopUpMenus>("ColorPlayer1", create, -6, -2);
		var slot2 = Button<GB_PopUpMenus>("ColorPlayer2", create, -4.4f, -2);
		slot1.finalWindow = slot2.finalWindow = colors.gameObject;
		slot1.GetComponent<tk2dSprite>().color = gm.player1Color;
		slot2.GetComponent<tk2dSprite>().color = gm.player2Color;
		General(create, 4, -4, "Create");
		Button<GB_MenuButtons>("Back", create, 6, -4).finalWindow = start.gameObject;

		// The palette has one colour more than pickers: the other team's colour is left out.
		var palette = colors.gameObject.AddComponent<reorderColors>();
		palette.colors = new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.cyan, Color.magenta, Color.white };
		palette.colorPickers = new tk2dSprite[6];
		// The six pickers run from x = -4 to x = 4 in steps of 1.6.
		for (int i = 0; i < 6; i++) palette.colorPickers[i] = Button<GB_ColorPicker>("Color" + i, colors, -4 + 1.6f * i, 0).GetComponent<tk2dSprite>();
		palette.leftColor = slot1.GetComponent<tk2dSprite>();
		palette.rightColor = slot2.GetComponent<tk2dSprite>();
		General(colors, 5, -2, "closePopUp");

		net.gamesList = Obj("GamesList", games, -2, 3).transform;
		net.statusText = Text("Status", games, 0, -3);
		Button<GB_MenuButtons>("Back", games, 6, -4).finalWindow = start.gameObject;

		// Built with Obj rather than Window, so unlike the other popups it starts active.
		var check = Obj("PasswordPopup", null, 0, 0, -2);
		General(check.transform, -1, -1, "Connect", "closePopUp");
		check.AddComponent<PasswordCheck>().password = Text("Password", check.transform, 0, 1);

		// Scores start at "0". GameManager.UpdateScore rewrites both labels.
		gm.score1Text = Text("Score1", hud, -2, 4.5f, "0");
		gm.score2Text = Text("Score2", hud, 2, 4.5f, "0");
		gm.timeText = Text("Time", hud, 0, 4.5f);
		General(hud, 6, 4.5f, "Pause");
		hud.gameObject.AddComponent<NetworkView>();
		var goals = hud.gameObject.AddComponent<PlayerGoals>();
		goals.TeamAGoalsText = Text("TeamAGoals", hud, -6, 3);
		goals.TeamBGoalsText = Text("TeamBGoals", hud, 6, 3);

		lobby.teamAList = Obj("TeamA", lobbyWindow, -5, 3).transform;
		lobby.teamBList = Obj("TeamB", lobbyWindow, 1, 3).transform;
		General(lobbyWindow, -6, -3, "StartGame", "AddBot", "ToggleNames", "closeLobby", "goHome");

		// StatsMenu hides itself in Awake and moves to its normal place unless an ad banner shows.
		var statsObj = Obj("Stats", null, 0, 0.5f, -2);
		gm.statsWindow = statsObj;
		var stats = statsObj.AddComponent<StatsMenu>();
		stats.thisNetworkView = statsObj.AddComponent<NetworkView>();
		stats.redTeamName = Text("TeamAName", statsObj.transform, -3, 4);
		stats.blueTeamName = Text("TeamBName", statsObj.transform, 3, 4);
		stats.redTeamGoals = Text("TeamAGoals", statsObj.transform, -3, 3);
		stats.blueTeamGoals = Text("TeamBGoals", statsObj.transform, 3, 3);
		stats.peopleList = Text("Leaders", statsObj.transform, -2, 1);
		stats.totalList = Text("Totals", statsObj.transform, 2, 1);
		General(statsObj.transform, -1, -4, "closeStats", "RestartGame");

		var tut = tutorial.gameObject.AddComponent<animateTutorial>();
		tut.pages = new GameObject[3];
		// animateTutorial.OnEnable shows page 0 and starts turning pages when this popup is shown.
		for (int i = 0; i < 3; i++) tut.pages[i] = Text("Page" + (i + 1), tutorial, 0, 2, "Tutorial page " + (i + 1)).gameObject;
		General(tutorial, -2, -3, "PreviousTutorial", "NextTutorial", "closePopUp");
	}
}
