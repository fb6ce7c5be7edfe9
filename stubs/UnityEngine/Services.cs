// Stand-in for the Unity engine: network in one process, camera, sound as log lines, prefs, random, log.
using System; using System.Collections.Generic; using System.IO; using System.Linq; using static UnityEngine.Engine;
namespace UnityEngine;

public record struct NetworkPlayer { internal int id; public override string ToString() => "" + id; }
public struct NetworkViewID { internal int id; }
public enum RPCMode { Server, Others, All, AllBuffered }
public enum NetworkConnectionError { NoError, InvalidPassword }
public enum NetworkDisconnection { Disconnected }

public class NetworkView : Behaviour {
	public NetworkViewID viewID => new() { id = id };
	/// <summary>
	/// Calls never leave this process. All and AllBuffered, or Server on the server, run the
	/// matching RPC methods on this object at once, and Others does nothing; Unity's legacy
	/// networking sends the call to remote players.
	/// </summary>
	public void RPC(string name, RPCMode mode, params object[] args) {
		if (mode >= RPCMode.All || mode == RPCMode.Server && Network.isServer)
			foreach (var m in go.comps.OfType<MonoBehaviour>().ToArray()) if (Find(m.GetType(), name, true) is { } mi) Call(m, mi, args);
	}
}

public static class Network {
	public static bool isServer, isClient;
	public static NetworkPlayer player => new() { id = isClient ? 1 : 0 };
	public static string incomingPassword = "";
	public static int maxConnections;
	public static NetworkConnectionError InitializeServer(int connections, int port, bool nat) {
		maxConnections = connections; isServer = true; isClient = false;
		SendToAll("OnServerInitialized");
		return 0;
	}
	public static NetworkConnectionError Connect(HostData host, string password) {
		if ((host.password ?? "") == (password ?? "")) { isClient = true; SendToAll("OnConnectedToServer"); }
		else SendToAll("OnFailedToConnect", NetworkConnectionError.InvalidPassword);
		return 0;
	}
	public static void Disconnect() {
		if (!isServer && !isClient) return;
		isServer = isClient = false;
		SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
	}
	public static Object Instantiate(Object o, Vector3 pos, Quaternion rot, int group) => Object.Instantiate(o, pos, rot);
	public static void Destroy(GameObject g) => Object.Destroy(g);
	/// <summary>
	/// This is empty, because nothing is ever buffered in this stub.
	/// </summary>
	public static void RemoveRPCs(NetworkViewID id) { }
	internal static void Clear() { isServer = isClient = false; incomingPassword = ""; maxConnections = 0; }
}

public class HostData { public string gameType, gameName, comment, password; public int connectedPlayers, playerLimit; public bool passwordProtected; }

public static class MasterServer {
	public static List<HostData> games = new();
	static HostData mine; static HostData[] got = { };
	public static void RegisterHost(string type, string name, string comment) {
		if (!Network.isServer) return;
		var p = Network.incomingPassword ?? "";
		var h = new HostData { gameType = type, gameName = name, comment = comment, connectedPlayers = 1, playerLimit = Network.maxConnections + 1, password = p, passwordProtected = p != "" };
		if (mine != null && games.IndexOf(mine) is var i and >= 0) games[i] = h; else games.Add(h);
		mine = h;
	}
	public static void UnregisterHost() { games.Remove(mine); mine = null; }
	public static void RequestHostList(string type) => got = games.Where(g => g.gameType == type).ToArray();
	public static HostData[] PollHostList() => got;
	internal static void Clear() { games.Clear(); got = new HostData[0]; mine = null; }
}

public class Camera : Behaviour {
	public float orthographicSize = 5;
	public float aspect => (float)Screen.width / Screen.height;
	/// <summary>
	/// Without a camera tagged MainCamera, this still returns the first enabled camera, where Unity
	/// returns null.
	/// </summary>
	public static Camera main => Comps<Camera>().Where(c => c.enabled).OrderBy(c => c.tag != "MainCamera").FirstOrDefault();
	public Ray ScreenPointToRay(Vector3 s) {
		float h = orthographicSize; var p = transform.position;
		return new(new(p.x + (s.x * 2 / Screen.width - 1) * h * aspect, p.y + (s.y * 2 / Screen.height - 1) * h, p.z), Vector3.forward);
	}
	public Vector3 WorldToScreenPoint(Vector3 w) {
		var d = w - transform.position;
		return new((d.x / orthographicSize / aspect + 1) * Screen.width / 2, (d.y / orthographicSize + 1) * Screen.height / 2, d.z);
	}
}

public class AudioClip : Object { }
public class AudioListener : Behaviour { public static bool pause; }
public class AudioSource : Behaviour {
	public AudioClip clip; public float volume = 1, maxDistance = 500;
	public void Play() { if (enabled) Say(clip ? clip.name : name); }
	public static void PlayClipAtPoint(AudioClip clip, Vector3 at, float volume = 1) => Say(clip?.name);
	static void Say(string n) { if (!AudioListener.pause) Debug.Log("sound: " + n); }
}

public static class PlayerPrefs {
	public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is { Length: > 0 } s ? s : Path.Combine(Path.GetTempPath(), "playerprefs.txt");
	static string from; static Dictionary<string, int> d;
	static Dictionary<string, int> D => from == path ? d : d = !File.Exists(from = path) ? new() : File.ReadLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
	public static int GetInt(string key, int def = 0) => D.TryGetValue(key, out var v) ? v : def;
	public static void SetInt(string key, int value) => D[key] = value;
	public static bool HasKey(string key) => D.ContainsKey(key);
	public static void Save() => File.WriteAllLines(path, D.Select(p => p.Key + "=" + p.Value));
}

public static class Random {
	static System.Random r = new(); static int s;
	public static int seed { get => s; set { s = value; r = new(value); } }
	public static int Range(int min, int max) => max <= min ? min : r.Next(min, max);
	public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
}

public static class Debug { public static void Log(object o) => Console.WriteLine(o); }
public static class Gizmos { public static void DrawSphere(Vector3 at, float r) { } }
public static class Screen { public static int width = 960, height = 640; }

public class RPCAttribute : Attribute { }
public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
public class NotRenamedAttribute : Attribute { }
public class NotConvertedAttribute : Attribute { }
