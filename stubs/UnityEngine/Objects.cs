// Stand-in for the Unity engine: objects, components, transforms, cloning, the host's frame loop, messages, time, input.
using System; using System.Collections; using System.Collections.Generic; using System.Linq; using System.Reflection; using static System.Reflection.BindingFlags; using static UnityEngine.Engine;
namespace UnityEngine;

public class Object {
	static int next;
	internal int id = ++next; internal bool dead;
	public virtual string name { get; set; } = "";
	public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => o != null;
	internal Object Copy() { var o = (Object)MemberwiseClone(); o.id = ++next; return o; }
	public static void Destroy(Object o) { if (o is not null) doomed.Add(o); }
	public static Object Instantiate(Object o) => Cloner.Clone(o, null, default);
	public static Object Instantiate(Object o, Vector3 pos, Quaternion rot) => Cloner.Clone(o, pos, rot);
	public static T[] FindObjectsOfType<T>() where T : Object => Comps<T>().ToArray();
}

// Shared by game objects and components.
public abstract class Part : Object {
	internal GameObject go;
	public GameObject gameObject => go;
	public Transform transform => go?.tr;
	public string tag { get => go.tg; set => go.tg = value; }
	public T GetComponent<T>() => go.comps.OfType<T>().FirstOrDefault();
	public Collider collider => GetComponent<Collider>(); public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public NetworkView networkView => GetComponent<NetworkView>(); public AudioSource audio => GetComponent<AudioSource>();
	public HingeJoint hingeJoint => GetComponent<HingeJoint>(); public Camera camera => GetComponent<Camera>();
}

public class GameObject : Part {
	internal List<Component> comps = new(); internal Transform tr; internal string tg = "Untagged";
	public int layer;
	public GameObject(string name) { this.name = name; go = this; tr = new() { go = this }; comps.Add(tr); all.Add(this); }
	public bool activeSelf { get; internal set; } = true;
	public bool activeInHierarchy => activeSelf && (tr.p is null || tr.p.go.activeInHierarchy);
	public void SetActive(bool value) { bool was = activeInHierarchy; activeSelf = value; if (!building && was != activeInHierarchy) Tree(this, value); }
	public T AddComponent<T>() where T : Component { var c = Activator.CreateInstance<T>(); c.go = this; comps.Add(c); if (!building) Wake(c); return c; }
	public static GameObject Find(string name) {
		var p = name.Trim('/').Split('/', 2);
		return all.Where(g => g.name == p[0]).Select(g => p.Length > 1 ? g.tr.Find(p[1]) : g.tr).FirstOrDefault(t => t && t.go.activeInHierarchy)?.go;
	}
}

public class Component : Part {
	internal bool awake, started, on;
	public override string name { get => go?.name; set => go.name = value; }
}

public class Behaviour : Component {
	bool en = true;
	public bool enabled { get => en; set { if (en == value) return; en = value; if (building) return; if (value) Wake(this); else Off(this); } }
}

public class MonoBehaviour : Behaviour {
	public Coroutine StartCoroutine(IEnumerator e) => Co(this, e, null);
	public Coroutine StartCoroutine(string name, object arg = null) => Find(GetType(), name, false) is { } m && Call(this, m, [arg]) is IEnumerator e ? Co(this, e, name) : null;
	public void StopCoroutine(string name) { foreach (var c in cos) if (c.m == (object)this && (name == null || c.n == name)) c.done = true; }
}

public class Coroutine { internal MonoBehaviour m; internal IEnumerator e; internal string n; internal float until; internal int frame; internal bool done; }
public class WaitForSeconds(float seconds) { internal float s = seconds; }

public class Transform : Component, IEnumerable {
	internal Transform p; internal List<Transform> kids = new();
	public Vector3 localPosition, localScale = Vector3.one;
	public Quaternion rotation = Quaternion.identity;
	public Transform parent { get => p; set { var w = position; p?.kids.Remove(this); p = value; value?.kids.Add(this); position = w; } }
	public Vector3 lossyScale => p ? Vector3.Scale(p.lossyScale, localScale) : localScale;
	/// <summary>
	/// World position here adds the parent's position scaled by its lossy scale, and leaves out the
	/// parent's rotation. Rotation is a separate field that does not turn with the parent, whereas
	/// Unity's transform combines both.
	/// </summary>
	public Vector3 position {
		get => p ? p.position + Vector3.Scale(p.lossyScale, localPosition) : localPosition;
		set => localPosition = p ? new((value - p.position).N / p.lossyScale.N) : value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 right => rotation * Vector3.right;
	public Transform FindChild(string name) => kids.Find(k => k.name == name);
	public Transform Find(string path) => path.Split('/').Aggregate(this, (t, s) => t?.FindChild(s));
	public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
}

static class Cloner {
	internal static Object Clone(Object o, Vector3? pos, Quaternion rot) {
		var src = o as GameObject ?? ((Component)o).go; var map = new Dictionary<Object, Object>();
		var t = Go(src, null, map).tr;
		t.go.name += "(Clone)"; t.localPosition = pos ?? src.tr.position; t.rotation = pos.HasValue ? rot : src.tr.rotation;
		var cs = map.Values.OfType<Component>().ToArray();
		foreach (var c in cs) Fix(c, map);
		if (!building) foreach (var c in cs) Wake(c);
		return map[o];
	}
	static GameObject Go(GameObject s, Transform parent, Dictionary<Object, Object> map) {
		var g = new GameObject(s.name) { tg = s.tg, layer = s.layer, activeSelf = s.activeSelf }; Transform st = s.tr, t = g.tr;
		map[s] = g; map[st] = t; t.localPosition = st.localPosition; t.localScale = st.localScale; t.rotation = st.rotation;
		if (parent) { t.p = parent; parent.kids.Add(t); }
		foreach (var c in s.comps) if (c is not Transform) { var n = Comp(c); n.go = g; g.comps.Add(n); map[c] = n; }
		foreach (var k in st.kids) Go(k.go, t, map);
		return g;
	}
	static Component Comp(Component c) {
		var ty = c.GetType(); bool stub = ty.Assembly == typeof(Object).Assembly;
		var n = (Component)(stub ? c.Copy() : Activator.CreateInstance(ty));
		// A clone of a script receives only public, writable fields whose type is a value, a
		// string, an engine object or an array of these. Lists, other class-typed fields and
		// private fields keep a fresh instance's values, whereas Unity's Instantiate copies every
		// serialized field, lists and serializable classes included.
		if (!stub) foreach (var f in ty.GetFields(Public | Instance)) if (!f.IsInitOnly && Kept(f.FieldType)) f.SetValue(n, f.GetValue(c) is Array a ? a.Clone() : f.GetValue(c));
		if (n is Behaviour b) b.enabled = ((Behaviour)c).enabled;
		if (n is Collider k) k.material = new() { bounciness = k.material.bounciness };
		n.awake = n.started = n.on = false;
		return n;
	}
	static bool Kept(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray && Kept(t.GetElementType());
	static void Fix(Component c, Dictionary<Object, Object> map) {
		for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
			foreach (var f in t.GetFields(Any))
				if (f.GetValue(c) is Object o && map.TryGetValue(o, out var m)) f.SetValue(c, m);
				else if (f.GetValue(c) is Object[] a) {
					a = (Object[])a.Clone();
					for (int i = 0; i < a.Length; i++) if (a[i] is not null && map.TryGetValue(a[i], out m)) a[i] = m;
					f.SetValue(c, a);
				}
	}
}

public static class Engine {
	public static float step = 0.02f;
	internal const BindingFlags Any = Public | NonPublic | Instance | DeclaredOnly;
	internal static List<GameObject> all = new(); internal static List<Object> doomed = new(); internal static List<Coroutine> cos = new();
	internal static List<(string n, Action b)> scenes = new();
	internal static int load = -1, frame; internal static bool building;
	static Dictionary<(Type, string, bool), MethodInfo> cache = new();

	public static void AddScene(string name, Action build) => scenes.Add((name, build));
	public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += step) Step(); }
	public static void SendToAll(string message, params object[] args) { foreach (var m in Comps<MonoBehaviour>()) Send(m, message, args); }
	public static void Step() {
		frame++;
		if (load >= 0) Load();
		Input.Edges();
		Time.time += Time.deltaTime = step * Time.timeScale;
		Starts();
		// FixedUpdate and physics run exactly once per Step, with the same deltaTime as Update.
		// Unity instead runs them zero or more times a frame on its fixed timestep.
		if (Time.timeScale > 0) { Each("FixedUpdate"); Physics.Step(Time.deltaTime); }
		Starts();
		Each("Update");
		foreach (var c in cos.ToArray())
			if (c.m.dead || !c.m.go.activeInHierarchy) c.done = true;
			else if (!c.done && c.frame != frame && Time.time + 1e-4f >= c.until) Adv(c);
		cos.RemoveAll(c => c.done);
		foreach (var o in doomed.ToArray()) Kill(o);
		doomed.Clear();
	}
	public static void Reset() {
		Clear(); load = -1;
		Time.timeScale = 1; Time.time = Time.deltaTime = 0;
		Input.Clear(); Network.Clear(); MasterServer.Clear();
		Physics.gravity = new(0, -9.81f); Application.loadedLevel = 0; AudioListener.pause = false;
	}

	static void Load() {
		int i = load; load = -1; Clear();
		Application.loadedLevel = i; building = true;
		try { scenes[i].b(); } finally { building = false; }
		foreach (var c in Comps<Component>()) Wake(c);
	}
	static void Clear() { foreach (var g in all.ToArray()) Kill(g); doomed.Clear(); cos.Clear(); Physics.Clear(); }
	static void Kill(Object o) {
		if (o.dead) return;
		if (o is GameObject g) {
			foreach (var k in g.tr.kids.ToArray()) Kill(k.go);
			foreach (var c in g.comps) c.dead = true;
			g.dead = true; all.Remove(g); g.tr.p?.kids.Remove(g.tr);
		} else if (o is Component c and not Transform) { c.dead = true; c.go.comps.Remove(c); }
	}

	internal static IEnumerable<T> Comps<T>() { foreach (var g in all.ToArray()) foreach (var c in g.comps.ToArray()) if (c is T t && !c.dead && g.activeInHierarchy) yield return t; }
	static IEnumerable<MonoBehaviour> Scripts() => Comps<MonoBehaviour>().Where(m => m.enabled);
	static void Starts() { foreach (var m in Scripts()) if (m.awake && !m.started) { m.started = true; Send(m, "Start"); } }
	static void Each(string message) { foreach (var m in Scripts()) if (m.started) Send(m, message); }
	internal static void Wake(Component c) {
		if (c is not MonoBehaviour m || m.dead || !m.go.activeInHierarchy) return;
		if (!m.awake) { m.awake = true; Send(m, "Awake"); }
		if (m.enabled && !m.on && m.go.activeInHierarchy) { m.on = true; Send(m, "OnEnable"); }
	}
	internal static void Off(Component c) { if (c.on) { c.on = false; Send(c, "OnDisable"); } }
	internal static void Tree(GameObject g, bool on) {
		foreach (var c in g.comps.ToArray()) if (on) Wake(c); else Off(c);
		foreach (var k in g.tr.kids.ToArray()) if (k.go.activeSelf) Tree(k.go, on);
	}
	internal static void Tell(GameObject g, string message, object arg) { if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) Send(c, message, arg); }
	internal static void Send(Component c, string message, params object[] args) {
		if (c is MonoBehaviour m && Find(m.GetType(), message, false) is { } mi && Call(m, mi, args) is IEnumerator e) Co(m, e, null);
	}
	internal static object Call(MonoBehaviour m, MethodInfo mi, object[] args) => mi.Invoke(m, DoNotWrapExceptions, null, mi.GetParameters().Length == 0 ? null : args, null);
	internal static MethodInfo Find(Type t, string name, bool rpc) {
		if (cache.TryGetValue((t, name, rpc), out var r)) return r;
		for (var x = t; r == null && x != typeof(MonoBehaviour); x = x.BaseType) r = x.GetMethods(Any).FirstOrDefault(mi => mi.Name == name && (!rpc || mi.IsDefined(typeof(RPCAttribute))));
		return cache[(t, name, rpc)] = r;
	}
	internal static Coroutine Co(MonoBehaviour m, IEnumerator e, string name) { var c = new Coroutine { m = m, e = e, n = name }; cos.Add(c); Adv(c); return c; }
	static void Adv(Coroutine c) {
		c.frame = frame;
		if (!c.e.MoveNext()) c.done = true;
		else c.until = c.e.Current is WaitForSeconds w ? Time.time + w.s : 0;
	}
}

public static class Application {
	public static int loadedLevel;
	public static string loadedLevelName => scenes.ElementAtOrDefault(loadedLevel).n;
	public static void LoadLevel(int index) => load = index;
	public static void LoadLevel(string name) => LoadLevel(scenes.FindIndex(s => s.n == name));
}

public static class Time { public static float deltaTime, time, timeScale = 1; }

public static class Input {
	static HashSet<string> held = new(), now = new(), was = new(); static Dictionary<string, float> axes = new();
	public static Vector3 mousePosition;
	public static void SetButton(string name, bool on) { if (on) held.Add(name); else held.Remove(name); }
	public static void SetAxis(string name, float value) => axes[name] = value;
	public static void SetMouseButton(int b, bool on) => SetButton("#m" + b, on);
	internal static void Edges() { was = now; now = new(held); }
	internal static void Clear() { held.Clear(); now.Clear(); was.Clear(); axes.Clear(); mousePosition = default; }
	public static bool GetButton(string name) => now.Contains(name);
	public static bool GetButtonDown(string name) => now.Contains(name) && !was.Contains(name);
	/// <summary>
	/// An axis that was never set reads 0 here, and any button name is accepted. Unity throws for
	/// an axis or button that is not set up in its input settings.
	/// </summary>
	public static float GetAxisRaw(string name) => axes.GetValueOrDefault(name);
	public static bool GetMouseButton(int b) => GetButton("#m" + b);
	public static bool GetMouseButtonDown(int b) => GetButtonDown("#m" + b);
}
