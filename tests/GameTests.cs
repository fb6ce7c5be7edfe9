// One test a job of the game, run as a user runs it: the example's scenes, taps, keys and frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Soomla.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// This flag is static because xUnit builds a new GameTests for every test, and Engine.Reset
	/// leaves the scene list untouched. Registering the scenes again would append a second copy of
	/// every scene.
	/// </summary>
	static bool registered;
	readonly StringWriter log = new StringWriter();

	public GameTests() {
		// Each test begins from the same state: output is captured, prefs are empty, the engine is
		// cleared and the random seed is fixed. The first scene then runs for one second, which is
		// 50 steps of 0.02 s and well past the 0.6 s at which the first test already sees the
		// start window.
		Console.SetOut(log);
		// PlayerPrefs reloads its values whenever path changes, and the new temp file is empty, so
		// no saved toggleSound value carries over from one test to the next.
		PlayerPrefs.path = Path.GetTempFileName();
		Engine.Reset();
		if (!registered) Scenes.Register();
		registered = true;
		SoomlaDemo.instance.noAdsOwned = false;
		UnityEngine.Random.seed = 7;
		Application.LoadLevel(0);
		Engine.Run(1);
	}

	static void Do(params string[] commands) { foreach (var c in commands) Program.Do(c); }
	static GameManager Gm => GameManager.instance;
	static string Window => MenuController.instance.activeWindow.name;
	static string PopUp => MenuController.instance.activePopUp ? MenuController.instance.activePopUp.name : null;
	static string Text(string path) => GameObject.Find(path).GetComponent<tk2dTextMesh>().text;
	static List<GameObject> Players => NetworkManager.instance.playersList;
	/// <summary>
	/// Returns the output written since the last call and then empties the buffer, so each check
	/// sees only what the commands just before it logged.
	/// </summary>
	string Log() { var l = log.ToString(); log.GetStringBuilder().Clear(); return l; }

	/// <summary>
	/// Reset drops the scene the constructor loaded. Run(0.4f) is 20 steps, and the loader scene is
	/// still current after it; 0.2 s more brings up the start window. A requested level is loaded
	/// at the start of the next Step, so one Step after Reload is all the test allows for a new
	/// GameManager to appear.
	/// </summary>
	[Fact]
	public void Start_LoaderOpensTheSceneAfterHalfASecond_ReloadStartsItAfresh() {
		Engine.Reset();
		Application.LoadLevel(0);
		Engine.Run(0.4f);
		Assert.Equal("loader", Application.loadedLevelName);
		Engine.Run(0.2f);
		Assert.Equal("StartWindow", Window);
		var first = Gm;
		Do("click MatchCreationScreen");
		Engine.SendToAll("Reload");
		Engine.Step();
		Assert.NotSame(first, Gm);
		Assert.Equal("StartWindow", Window);
	}

	[Fact]
	public void Menus_ChangeWindow_OpenAndClosePopUps_WithAdsAtTheirPlaces() {
		Do("click MatchCreationScreen");
		Assert.Equal("MatchCreation", Window);
		Assert.Contains("ad: interstitial at MatchCreationScreen", Log());
		Do("click Back");
		Assert.Equal("StartWindow", Window);
		Assert.Contains("ad: interstitial at GameLaunch", Log());
		Do("click Instructions");
		Assert.Equal("Tutorial", PopUp);
		Do("click closePopUp");
		Assert.Null(PopUp);
	}

	/// <summary>
	/// pause is set back to false by hand before resume and before the reload, so each later true
	/// can only come from the saved setting being applied again.
	/// </summary>
	[Fact]
	public void Sound_ATapFlipsItOnce_ItIsKeptAndRestoredOnStartAndResume() {
		Do("click Sound");
		Assert.True(AudioListener.pause);
		Assert.Equal(0, PlayerPrefs.GetInt("toggleSound"));
		Assert.NotNull(GameObject.Find("Sound/off"));
		Log();
		Do("click MoreApps");
		Assert.DoesNotContain("sound:", Log());
		AudioListener.pause = false;
		Do("resume");
		Assert.True(AudioListener.pause);
		AudioListener.pause = false;
		Engine.SendToAll("Reload");
		Engine.Run(0.1f);
		Assert.True(AudioListener.pause);
		Assert.Null(GameObject.Find("Sound/on"));
	}

	/// <summary>
	/// Contains and DoesNotContain compare colours with Equals, which for Color checks each field
	/// exactly rather than with the tolerance of ==. The swatches must therefore hold the exact
	/// constants.
	/// </summary>
	[Fact]
	public void Colours_PaletteLeavesOutTheOtherTeam_APickColoursTheTeamAndItsPlayers() {
		Do("click MatchCreationScreen", "click ColorPlayer1");
		Assert.Equal("ColorPopup", PopUp);
		var picks = Enumerable.Range(0, 6).Select(i => GameObject.Find("Color" + i).GetComponent<tk2dSprite>().color).ToList();
		Assert.DoesNotContain(Color.blue, picks);
		Assert.Contains(Color.white, picks);
		Do("click Color1");
		Assert.Equal(Color.green, Gm.player1Color);
		Assert.Equal(Color.green, GameObject.Find("ColorPlayer1").GetComponent<tk2dSprite>().color);
		Do("click Create");
		Assert.Equal(Color.green, Gm.thisPlayer.sprite.color);
	}

	/// <summary>
	/// Each tap is expected to change its value by a tenth, and the change only takes effect at
	/// StartGame. One plusGravity turns the -9.81 that Engine.Reset restores into -10.791, one
	/// plusBallWeight takes a mass of 0.5 to 0.55, and one minusPlayerSize takes a scale of 0.4 to
	/// 0.36. Values are compared to three decimals.
	/// </summary>
	[Fact]
	public void Settings_StayWithinBounds_SlidersApplyWhenTheMatchStarts_FieldsCycle() {
		Do("click MatchCreationScreen");
		for (int i = 0; i < 5; i++) Do("click plusPlayers");
		Do("click minusGols", "click minusTime", "click minusTime", "click plusBallWeight", "click plusGravity", "click minusPlayerSize", "click PreviousField");
		Assert.Equal("8", Text("maxPlayers"));
		Assert.Equal("No limit", Text("maxGols"));
		Assert.Equal("1 min", Text("maxTime"));
		Assert.NotNull(GameObject.Find("Field2"));
		Do("click Create", "click StartGame");
		Assert.Equal(-9.81f * 1.1f, Physics.gravity.y, 3);
		Assert.Equal(0.5f * 1.1f, Ball.instance.thisRigidbody.mass, 3);
		Assert.Equal(0.4f * 0.9f, Gm.thisPlayer.transform.localScale.x, 3);
	}

	/// <summary>
	/// The comment reads as a password flag, then the goal limit, then the time; for example, one
	/// plusGols turns Without:0:2 into With:1:2. Single shows that the second Create left one
	/// listing, not two.
	/// </summary>
	[Fact]
	public void Create_RegistersTheGameWithOrWithoutPassword_AndOpensTheLobbyWithTheHost() {
		Do("click MatchCreationScreen", "click Create");
		Assert.Equal("Without:0:2", Assert.Single(MasterServer.games).comment);
		Do("click goHome", "click MatchCreationScreen", "click plusGols", "click HasPassword", "type ServerPassword secret", "click Create");
		var game = Assert.Single(MasterServer.games);
		Assert.Equal("With:1:2", game.comment);
		Assert.Equal(MD5Wrapper.Md5Sum("secret"), game.password);
		Assert.Equal("Lobby", PopUp);
		Assert.Equal("Player", Text("row0"));
	}

	/// <summary>
	/// The rows are filled from the listing comment: Without:3:2 shows 3 goals for Bob, and
	/// With:0:5 shows a time of 5 for Ann. The stub Connect succeeds only when the password it
	/// receives equals the listing's own, so the two tries test what the popup passes on.
	/// </summary>
	[Fact]
	public void Join_RowsShowTheGames_APasswordIsAskedFor_AWrongOneIsRefused() {
		Do("remote Bob 1/4 Without:3:2", "remote Ann 2/6 With:0:5 letmein", "click JoinGame");
		Assert.Equal("3", Text("Bob/maxGols"));
		Assert.Equal("2/6", Text("Ann/numPlayers"));
		Assert.Equal("5", Text("Ann/maxTime"));
		Do("click Ann");
		Assert.Equal("PasswordPopup", PopUp);
		Do("type Password nope", "click Connect");
		Assert.False(Network.isClient);
		Assert.Equal("Wrong password", Text("Status"));
		Do("type Password letmein", "click Connect");
		Assert.True(Network.isClient);
		Assert.Equal("Lobby", PopUp);
		Do("click goHome", "click JoinGame", "click Bob");
		Assert.True(Network.isClient);
	}

	/// <summary>
	/// Layers stand for teams. With the host on 9, the first bot goes to the empty side 10, and the
	/// second, with the teams at one each, goes to 9. RemoveBot on the host's row changes nothing,
	/// so removing row2 takes three players down to two.
	/// </summary>
	[Fact]
	public void Lobby_BotsJoinTheSmallerTeam_SwitchSides_OnlyBotsAreRemoved_PauseAndHome() {
		Do("click MatchCreationScreen", "click Create", "click AddBot", "click AddBot");
		Assert.Equal(new[] { 9, 10, 9 }, Players.Select(p => p.layer));
		Do("click row1/switchSide");
		Assert.Equal(9, Players[1].layer);
		Assert.Null(GameObject.Find("row0/removeBot"));
		LobbyController.instance.RemoveBot(GameObject.Find("row0"));
		Do("click row2/removeBot", "click ToggleNames");
		Assert.Equal(2, Players.Count);
		Assert.Null(GameObject.Find("row2"));
		Assert.False(Gm.thisPlayer.playerNameText.gameObject.activeSelf);
		Do("click closeLobby");
		Assert.Null(PopUp);
		Do("click Pause");
		Assert.Equal("Lobby", PopUp);
		Do("click goHome");
		Assert.Equal("StartWindow", Window);
		Assert.Empty(Players);
		Assert.False(Network.isServer);
		Assert.Empty(MasterServer.games);
	}

	[Fact]
	public void Match_KeysMoveAndJumpTheHost_BotsPlay_TheClockRuns() {
		Do("click MatchCreationScreen", "click Create", "click AddBot", "click StartGame");
		Assert.True(Gm.isReady);
		Assert.Null(PopUp);
		Transform host = Gm.thisPlayer.transform, bot = Players[1].transform;
		float x = host.position.x, botX = bot.position.x;
		Do("hold Horizontal=1 1");
		Assert.True(host.position.x > x + 1);
		float y = host.position.y;
		Do("hold Jump 0.2");
		Assert.True(host.position.y > y + 0.3f);
		Assert.True(Math.Abs(bot.position.x - botX) > 1);
		Do("wait 10");
		Assert.StartsWith("1:4", Text("Time"));
		Assert.Contains("sound: kick", Log());
	}

	[Fact]
	public void EndOfMatch_TimeUpShowsTheStats_RestartPlaysAgain() {
		Do("click MatchCreationScreen", "click minusTime", "click Create", "click StartGame", "wait 61");
		Assert.False(Gm.isReady);
		Assert.Equal("Stats", PopUp);
		Do("wait 1.1");
		Assert.Equal("Team A", Text("TeamAName"));
		Assert.Equal(Gm.score2.ToString(), Text("Stats/TeamBGoals"));
		Assert.StartsWith("^CFF0000FFPlayer\n", Text("Leaders"));
		Do("click RestartGame");
		Assert.True(Gm.isReady);
		Assert.True(Gm.currTime < 1);
	}

	/// <summary>
	/// The flag is set by hand because BuyNoAds only logs in the stub. Once no ads is owned,
	/// leaving the match screen logs no ad line at all.
	/// </summary>
	[Fact]
	public void AdsAndStore_AdsShowUntilNoAdsIsOwned_TheStoreNeverPaysNorRestores() {
		Do("click MoreApps", "click BuyNoAds", "click RestoreAds", "click MatchCreationScreen");
		var l = Log();
		Assert.Contains("ad: more apps page", l);
		Assert.Contains("store: purchase of no ads not paid", l);
		Assert.Contains("store: nothing to restore", l);
		Assert.Contains("ad: interstitial at MatchCreationScreen", l);
		Assert.False(SoomlaDemo.instance.noAdsOwned);
		SoomlaDemo.instance.noAdsOwned = true;
		Do("click Back");
		Assert.DoesNotContain("ad:", Log());
	}

	/// <summary>
	/// From page 1, two backward taps are expected to wrap round to Page3, and four idle seconds to
	/// turn to Page1. After closing, five seconds leave currPage at 0.
	/// </summary>
	[Fact]
	public void Tutorial_PagesTurnByHandAndByThemselves_ClosingStopsThem() {
		Do("click Instructions", "click NextTutorial");
		Assert.Equal(1, animateTutorial.instance.currPage);
		Do("click PreviousTutorial", "click PreviousTutorial");
		Assert.NotNull(GameObject.Find("Page3"));
		Do("wait 4");
		Assert.NotNull(GameObject.Find("Page1"));
		Do("click closePopUp", "wait 5");
		Assert.Equal(0, animateTutorial.instance.currPage);
	}

	/// <summary>
	/// Each Step adds 0.02 s at timeScale 1, so the counter should read 1 / 0.02 = 50. The RPC with
	/// mode All runs inside this process, so the flag's new angle can be read straight back.
	/// </summary>
	[Fact]
	public void EffectsAndCounters_TweensRun_FpsIsCounted_RotationIsSynced_Md5() {
		var fx = EffectsManager.instance;
		float wave = fx.waveValue;
		Engine.Run(0.3f);
		Assert.NotEqual(wave, fx.waveValue);
		Assert.InRange(fx.waveValue, -0.2f, 0.2f);
		Assert.InRange(fx.jellyValue.y, 0.01f, 0.2f);
		Assert.Equal(50, FPSCounter.fps, 2);
		var flag = GameObject.Find("Flag");
		flag.networkView.RPC("UpdateObjectRot", RPCMode.All, new Vector3(0, 0, 30));
		Assert.Equal(30, flag.transform.eulerAngles.z, 2);
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
	}

	// The rules the match rests on.

	static void Score(Player by, Transform goal) {
		// Waits 1.1 s so each call starts from a settled match, then credits the ball to the given
		// player and puts it on the goal. Two further steps, 0.04 s, let the physics step see the
		// overlap and send its messages.
		Engine.Run(1.1f);
		Ball.instance.lastPlayerHit = by;
		Ball.instance.transform.position = goal.position;
		Engine.Run(0.04f);
	}

	/// <summary>
	/// Traced: a ball credited to nobody in baliza2 and the host's ball at OutTop both leave the
	/// score at 0-0. The bot's ball in baliza1 makes it 0-1, and two host goals in baliza2 make it
	/// 2-1, which opens Stats. A third host goal then adds nothing.
	/// </summary>
	[Fact]
	public void Goals_CountForTheTeamAttackingThatGoal_OnlyAfterATouch_UpToTheLimit_WithSpreesAndLeaders() {
		Do("click MatchCreationScreen", "click plusGols", "click plusGols", "click Create", "click AddBot", "click StartGame");
		Player host = Gm.thisPlayer, bot = Players[1].GetComponent<Player>();
		Score(null, Gm.baliza2);
		Score(host, GameObject.Find("OutTop").transform);
		Assert.Equal((0, 0), (Gm.score1, Gm.score2));
		Score(bot, Gm.baliza1);
		Assert.Equal((0, 1), (Gm.score1, Gm.score2));
		Score(host, Gm.baliza2);
		Score(host, Gm.baliza2);
		Assert.Equal((2, 1), (Gm.score1, Gm.score2));
		Assert.Equal("Stats", PopUp);
		Score(host, Gm.baliza2);
		Assert.Equal(2, Gm.score1);
		Assert.StartsWith("^CFF0000FFPlayer\n^CFF0000FFPlayer\n^C0000FFFFBotPlayer\n", Text("Leaders"));
		Assert.StartsWith("2\n2\n", Text("Totals"));
		Do("click closeStats");
		Assert.Equal("Lobby", PopUp);
	}

	/// <summary>
	/// Of four goals for side 1, only the three newest are kept. Older lines carry a lower alpha in
	/// their colour code, which the dots in the pattern match loosely, and the goal sent with -1
	/// lands in the team B list.
	/// </summary>
	[Fact]
	public void ScorerList_KeepsTheThreeNewest_FadesOlderOnes_InTheScorersColour_DropsThemAfterThreeSeconds() {
		Do("click MatchCreationScreen", "click Create");
		foreach (var name in new[] { "a", "b", "c", "d" })
			PlayerGoals.instance.thisNetworkView.RPC("AddPlayerGoal", RPCMode.All, name, 9, 1);
		PlayerGoals.instance.thisNetworkView.RPC("AddPlayerGoal", RPCMode.All, "e", 9, -1);
		Assert.Matches("^\n\\^CFF00005.b\n\\^CFF0000A.c\n\\^CFF0000FFd$", Text("GameWindow/TeamAGoals"));
		Assert.Equal("\n^CFF0000FFe", Text("GameWindow/TeamBGoals"));
		Engine.Run(3.1f);
		Assert.Equal("", Text("GameWindow/TeamAGoals") + Text("GameWindow/TeamBGoals"));
	}

	static void Touch(Player p, float x, float y) {
		// Stops the ball and places it at an offset from the player, then runs three steps, 0.06
		// s, for the contact to be handled.
		Ball.instance.thisRigidbody.velocity = Vector3.zero;
		Ball.instance.transform.position = p.transform.position + new Vector3(x, y);
		Engine.Run(0.06f);
	}

	/// <summary>
	/// A touch 0.4 to the right and 0.25 below counts no kick before StartGame and one kick after
	/// it. The same touch from the left sends the ball up, yet the count stays at 1. A touch 0.9
	/// above counts as a header, or as a bike kick after the player moves left and jumps.
	/// </summary>
	[Fact]
	public void Kicks_DependOnWhereTheBallMeetsThePlayer_AndCountOnlyInAMatch() {
		Do("click MatchCreationScreen", "click Create", "wait 1");
		Player p = Gm.thisPlayer;
		Touch(p, 0.4f, -0.25f);
		Assert.Equal(0, p.playerStats.totalKicks.total);
		Do("click StartGame", "wait 1");
		Touch(p, 0.4f, -0.25f);
		Assert.True(Ball.instance.thisRigidbody.velocity.x > 1);
		Assert.Equal(1, p.playerStats.totalKicks.total);
		Do("wait 1");
		Touch(p, -0.4f, -0.25f);
		Assert.True(Ball.instance.thisRigidbody.velocity.y > 1);
		Assert.Equal(1, p.playerStats.totalKicks.total);
		Do("wait 1");
		Touch(p, 0, 0.9f);
		Assert.Equal(1, p.playerStats.header.total);
		Do("wait 1.5", "hold Horizontal=-1 0.3", "hold Jump 0.1");
		Touch(p, 0, 0.9f);
		Assert.Equal(1, p.playerStats.bikeKick.total);
	}
}
