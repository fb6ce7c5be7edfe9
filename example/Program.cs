// The start: does the engine's part (scenes, frames, typed input) and prints the screen as text.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each line typed is run through Do against the live scenes. Reading stops at "quit", or when
/// ReadLine gives null at the end of input. PlayerPrefs are saved only after that.
/// </summary>
public static class Program {
	public static void Main() {
		Start();
		Console.WriteLine("commands: click <object or path>, type <object> <text>, hold <button>[=<axis>] <s>, wait <s>, remote <name> <players>/<limit> <comment> [password], pause, resume, show, quit");
		for (Console.Write("> "); Console.ReadLine() is string line && line.Trim() != "quit"; Console.Write("> "))
			Do(line);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The scene builders are registered before level 0 is loaded. Running one second of frames
	/// lets the Awake and Start methods of the loaded objects run before the first command.
	/// </summary>
	public static void Start() {
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Run(1);
	}

	public static void Do(string line) {
		// The line splits into at most three parts, so the text after "type <object>" keeps its
		// spaces. "remote" splits the line again itself because it needs more than three words.
		var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		var go = w.Length > 1 ? GameObject.Find(w[1]) : null;
		// The is-pattern binds to w[0] alone, so this reads as go == null && (click or type).
		// Other commands run even when w[1] names nothing.
		if (go == null && w[0] is "click" or "type") { Console.WriteLine("nothing shown is called " + (w.Length > 1 ? w[1] : "that")); return; }
		switch (w[0]) {
		case "click":
			// The mouse is put on the object's screen point and held for exactly one Step.
			// TouchManager then sees one press frame, and the release frames within the next 0.1 s
			// turn it into OnClick or OnRelease.
			Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
			Input.SetMouseButton(0, true);
			Engine.Step();
			Input.SetMouseButton(0, false);
			Engine.Run(0.1f);
			break;
		case "type":
			go.GetComponent<tk2dTextMesh>().text = w.Length > 2 ? w[2] : "";
			break;
		case "hold":
			var b = w[1].Split('=');
			Input.SetButton(b[0], true);
			// "hold Horizontal=-1 2" holds the button with axis -1 for 2 seconds, while "hold Fire
			// 2" uses axis 1. Both are reset afterwards and stepped once so the release is seen.
			Input.SetAxis(b[0], b.Length > 1 ? float.Parse(b[1]) : 1);
			Engine.Run(float.Parse(w[2]));
			Input.SetButton(b[0], false);
			Input.SetAxis(b[0], 0);
			Engine.Step();
			break;
		case "wait":
			Engine.Run(float.Parse(w[1]));
			break;
		case "remote":
			var r = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var n = r[2].Split('/');
			// "remote Cup 3/8 With:5:2 pw" lists 3 of 8 players, with the comment in the form
			// GB_StartActiveGame.SetData reads. A given password is stored as its MD5 sum, as
			// NetworkManager.Hash does.
			MasterServer.games.Add(new HostData { gameType = NetworkManager.instance.gameType, gameName = r[1], connectedPlayers = int.Parse(n[0]), playerLimit = int.Parse(n[1]),
				comment = r[3], passwordProtected = r.Length > 4, password = r.Length > 4 ? MD5Wrapper.Md5Sum(r[4]) : "" });
			break;
		case "pause":
		case "resume":
			// "pause" sends focus false and pause true, while "resume" sends the reverse.
			// AdsManager reacts to the pause message carrying false.
			Engine.SendToAll("OnApplicationFocus", w[0] == "resume");
			Engine.SendToAll("OnApplicationPause", w[0] == "pause");
			Engine.Step();
			break;
		case "show":
			Console.WriteLine(Show());
			break;
		default:
			Console.WriteLine("unknown command: " + w[0]);
			break;
		}
	}

	public static string Show() {
		var menu = MenuController.instance;
		var gm = GameManager.instance;
		// activePopUp is tested through the Unity object's bool conversion, so a destroyed or
		// missing popup prints nothing.
		var s = "window: " + menu.activeWindow.name + (menu.activePopUp ? "  popup: " + menu.activePopUp.name : "") + "  field: " + menu.fields[menu.currField].name + "\n";
		foreach (var t in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>().Where(t => t.text != ""))
			s += "  " + Path(t.transform) + ": " + t.text.Replace("\n", " | ") + "\n";
		s += "buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<GameButton>().Select(b => b.name)) + "\n";
		s += "score " + gm.score1 + "-" + gm.score2 + "  time " + (int)gm.currTime + "/" + gm.maxTime + "s" + (gm.isReady ? "  playing" : "") + "\n";
		foreach (var p in NetworkManager.instance.playersList)
			s += "  player " + p.GetComponent<Player>().playerNameText.text + " team " + (p.layer == 9 ? "A" : "B") + " at " + p.transform.position + "\n";
		if (Ball.instance) s += "  ball at " + Ball.instance.transform.position + "\n";
		return s;
	}

	/// <summary>
	/// Builds the slash-separated path from the root, e.g. "StartWindow/JoinGame". It is printed by
	/// Show for the user to pass back to click or type.
	/// </summary>
	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
