// Stand-in for the Unity engine: vectors, quaternions, colours, Mathf, and plain physics on axis-aligned boxes.
using System; using System.Collections.Generic; using System.Linq; using System.Numerics; using NQ = System.Numerics.Quaternion; using NV = System.Numerics.Vector3;
namespace UnityEngine;

public static class Mathf {
	public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
	public static float Abs(float f) => Math.Abs(f);
	public static T Max<T>(T a, T b) where T : IComparable<T> => a.CompareTo(b) < 0 ? b : a;
	public static T Min<T>(T a, T b) where T : IComparable<T> => a.CompareTo(b) > 0 ? b : a;
	public static T Clamp<T>(T v, T min, T max) where T : IComparable<T> => Max(min, Min(v, max));
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static int RoundToInt(float f) => (int)Math.Round(f);
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
	internal Vector3(NV v) : this(v.X, v.Y, v.Z) { }
	internal NV N => new(x, y, z);
	public static readonly Vector3 zero = new(0, 0), one = new(1, 1, 1), up = new(0, 1), down = new(0, -1), right = new(1, 0), forward = new(0, 0, 1);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.N + b.N);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.N - b.N);
	public static Vector3 operator -(Vector3 a) => new(-a.N);
	public static Vector3 operator *(Vector3 a, float f) => new(a.N * f);
	public static Vector3 operator *(float f, Vector3 a) => a * f;
	public static Vector3 operator /(Vector3 a, float f) => new(a.N / f);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-9f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public float sqrMagnitude => N.LengthSquared();
	public float magnitude => N.Length();
	public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
	public void Set(float x, float y, float z) => this = new(x, y, z);
	public static float Dot(Vector3 a, Vector3 b) => NV.Dot(a.N, b.N);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.N * b.N);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) => (this.x, this.y) = (x, y);
	public static readonly Vector2 zero = new(0, 0), one = new(1, 1);
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float f) => new(a.x * f, a.y * f);
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
	public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
}

public struct Quaternion {
	NQ N;
	Quaternion(NQ q) => N = q;
	public static readonly Quaternion identity = new(NQ.Identity);
	public static Quaternion Euler(float x, float y, float z) => new(NQ.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	public static Quaternion AngleAxis(float angle, Vector3 axis) => axis == Vector3.zero ? identity : new(NQ.CreateFromAxisAngle(axis.normalized.N, angle * Mathf.Deg2Rad));
	public static Vector3 operator *(Quaternion q, Vector3 v) => new(NV.Transform(v.N, q.N));
	public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.N * b.N);
	public Vector3 eulerAngles { get { var (x, y, z, w) = (N.X, N.Y, N.Z, N.W);
		return new(D(MathF.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1))), D(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))), D(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)))); } }
	static float D(float rad) { float d = (rad * Mathf.Rad2Deg + 360) % 360; return d >= 360 ? 0 : d; }
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
	Color(Vector4 v) : this(v.X, v.Y, v.Z, v.W) { }
	Vector4 N => new(r, g, b, a);
	public static readonly Color white = new(1, 1, 1), red = new(1, 0, 0), green = new(0, 1, 0), blue = new(0, 0, 1),
		yellow = new(1, 0.92f, 0.016f), cyan = new(0, 1, 1), magenta = new(1, 0, 1);
	public static Color operator *(Color p, Color q) => new(p.N * q.N);
	public static Color operator *(Color p, float f) => new(p.N * f);
	public static bool operator ==(Color p, Color q) => (p.N - q.N).LengthSquared() < 1e-9f;
	public static bool operator !=(Color p, Color q) => !(p == q);
	public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}

public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit {
	public Collider collider; public float distance; public Vector3 normal;
	public Transform transform => collider?.transform;
}

public enum ForceMode { Force, Impulse }

public class Rigidbody : Component {
	public float mass = 1, drag, angularDrag = 0.05f;
	public Vector3 velocity, angularVelocity;
	public bool isKinematic, useGravity = true;
	/// <summary>
	/// Force is scaled by Time.deltaTime, which here follows timeScale; Unity applies the fixed
	/// timestep instead.
	/// </summary>
	Vector3 Dv(Vector3 f, ForceMode m) => isKinematic ? default : f / mass * (m == ForceMode.Force ? Time.deltaTime : 1);
	public void AddForce(Vector3 f, ForceMode m = 0) => velocity += Dv(f, m);
	public void AddTorque(Vector3 f, ForceMode m = 0) => angularVelocity += Dv(f, m);
	internal void Move(float dt) {
		if (useGravity) velocity += Physics.gravity * dt;
		velocity *= 1 / (1 + drag * dt);
		transform.position += velocity * dt;
		transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		angularVelocity *= 1 / (1 + angularDrag * dt);
	}
}

public class PhysicMaterial { public float bounciness; }

public class Collider : Component {
	public bool isTrigger, enabled = true;
	public Vector3 center;
	public PhysicMaterial material = new();
	public Rigidbody attachedRigidbody { get { for (var t = transform; t; t = t.parent) if (t.go.rigidbody) return t.go.rigidbody; return null; } }
	internal virtual Vector3 Size => Vector3.one;
	/// <summary>
	/// Every collider is handled as an axis-aligned box at the transform's position and scale, with
	/// its rotation ignored. A SphereCollider becomes the cube of side twice its radius, where
	/// Unity uses the real, rotated shape.
	/// </summary>
	internal (NV c, NV h) Box() { var s = transform.lossyScale; return ((transform.position + Vector3.Scale(s, center)).N, NV.Abs(Vector3.Scale(s, Size).N) / 2); }
}
public class BoxCollider : Collider { public Vector3 size = Vector3.one; internal override Vector3 Size => size; }
public class SphereCollider : Collider { public float radius = 0.5f; internal override Vector3 Size => Vector3.one * radius * 2; }
public class HingeJoint : Component { }

public class Collision { public GameObject gameObject; public Transform transform; public Collider collider; public Rigidbody rigidbody; }

public static class Physics {
	public static Vector3 gravity = new(0, -9.81f);
	static HashSet<(Collider, Collider)> ignored = new();
	static Dictionary<(Collider, Collider), bool> touching = new();
	static readonly Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
	static int Top(NV v) => v.X >= v.Y && v.X >= v.Z ? 0 : v.Y >= v.Z ? 1 : 2;
	internal static void Clear() { ignored.Clear(); touching.Clear(); }
	public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { if (ignore) ignored.UnionWith([(a, b), (b, a)]); else ignored.ExceptWith([(a, b), (b, a)]); }
	static List<Collider> Live() => Engine.Comps<Collider>().Where(c => c.enabled).ToList();
	static float W(Rigidbody r) => r && !r.isKinematic ? 1 / r.mass : 0;

	/// <summary>
	/// An overlapping solid pair is pushed apart along its one axis of least overlap, shared out by
	/// inverse mass, and bounces on that axis only. There is no friction and no spin from contact,
	/// unlike Unity's solver. Pairs up to 0.01 apart still get Enter, Stay and Exit.
	/// </summary>
	internal static void Step(float dt) {
		foreach (var r in Engine.Comps<Rigidbody>()) if (!r.isKinematic) r.Move(dt);
		var cs = Live(); var rs = cs.ConvertAll(c => c.attachedRigidbody);
		var now = new Dictionary<(Collider, Collider), bool>();
		for (int i = 0; i < cs.Count; i++) for (int j = i + 1; j < cs.Count; j++) {
			Collider a = cs[i], b = cs[j]; Rigidbody ra = rs[i], rb = rs[j]; bool t = a.isTrigger || b.isTrigger;
			float wa = W(ra), wb = W(rb), w = wa + wb;
			if (ra && ra == rb || (t ? !ra && !rb : w == 0) || ignored.Contains((a, b))) continue;
			var (p, ph) = a.Box(); var (q, qh) = b.Box(); var d = NV.Abs(q - p) - ph - qh; int x = Top(d);
			if (d[x] > 0.01f) continue;
			if (!t && d[x] < 0) {
				var n = q[x] < p[x] ? -axes[x] : axes[x];
				if (wa > 0) ra.transform.position += n * (d[x] * wa / w);
				if (wb > 0) rb.transform.position -= n * (d[x] * wb / w);
				float vr = Vector3.Dot((wb > 0 ? rb.velocity : default) - (wa > 0 ? ra.velocity : default), n) * (1 + Math.Max(a.material.bounciness, b.material.bounciness)) / w;
				if (vr < 0) { if (wa > 0) ra.velocity += n * (vr * wa); if (wb > 0) rb.velocity -= n * (vr * wb); }
			}
			now[(a, b)] = t; Tell(a, b, t, touching.ContainsKey((a, b)) ? "Stay" : "Enter");
		}
		foreach (var ((a, b), t) in touching) if (!now.ContainsKey((a, b)) && !a.dead && !b.dead) Tell(a, b, t, "Exit");
		touching = now;
	}

	static void Tell(Collider a, Collider b, bool trigger, string s) {
		s = (trigger ? "OnTrigger" : "OnCollision") + s;
		foreach (var (me, o) in new[] { (a, b), (b, a) }) {
			var r = o.attachedRigidbody; var g = r ? r.go : o.go; var mg = me.attachedRigidbody?.go;
			object arg = trigger ? o : new Collision { gameObject = g, transform = g.tr, collider = o, rigidbody = r };
			Engine.Tell(me.go, s, arg);
			if (mg && mg != me.go) Engine.Tell(mg, s, arg);
		}
	}

	public static bool Raycast(Ray r, out RaycastHit hit, float max = 1e30f) => Raycast(r.origin, r.direction, out hit, max);
	public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float max = 1e30f) {
		hit = default; dir = dir.normalized;
		NV o = origin.N, v = dir.N;
		if (v == NV.Zero) return false;
		foreach (var c in Live()) {
			var (m, h) = c.Box();
			NV t1 = (m - h - o) / v, t2 = (m + h - o) / v, near = NV.Min(t1, t2), far = NV.Max(t1, t2);
			int ax = Top(near); float tn = near[ax];
			if (!(tn > 0 && tn <= MathF.Min(far.X, MathF.Min(far.Y, far.Z)) && tn <= max) || hit.collider && tn >= hit.distance) continue;
			hit = new RaycastHit { collider = c, distance = tn, normal = v[ax] > 0 ? -axes[ax] : axes[ax] };
		}
		return hit.collider;
	}
}
