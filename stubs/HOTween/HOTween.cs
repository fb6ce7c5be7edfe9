// Stand-in for the HOTween tween library: tweens float and Vector3 fields with two eases and loops, updated each frame.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {
	public enum EaseType { EaseInOutQuad, EaseOutCubic }
	public enum LoopType { Restart, Yoyo }

	public class TweenParms {
		internal List<(string name, object to, bool relative)> props = new List<(string, object, bool)>();
		internal EaseType ease = EaseType.EaseOutCubic;
		internal int loops = 1;
		internal LoopType loopType;
		public TweenParms Prop(string name, object endValue, bool isRelative) { props.Add((name, endValue, isRelative)); return this; }
		public TweenParms Ease(EaseType e) { ease = e; return this; }
		public TweenParms Loops(int n, LoopType type) { loops = n; loopType = type; return this; }
	}

	public class Tweener {
		internal object target; internal float duration, elapsed; internal TweenParms parms;
		internal List<(FieldInfo field, object from, object to)> fields = new List<(FieldInfo, object, object)>();

		// False once the tween has finished its loops or its target is gone.
		internal bool Advance(float dt) {
			if (target is Object o && o == null) return false;
			elapsed += dt;
			int loop = (int)(elapsed / duration);
			bool done = parms.loops >= 0 && loop >= parms.loops;
			float t = done ? 1 : elapsed / duration - loop;
			if (parms.loopType == LoopType.Yoyo && (done ? parms.loops - 1 : loop) % 2 == 1) t = 1 - t;
			t = parms.ease == EaseType.EaseInOutQuad ? (t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t)) : 1 - (1 - t) * (1 - t) * (1 - t);
			foreach (var f in fields)
				f.field.SetValue(target, f.from is float a ? (object)(a + ((float)f.to - a) * t) : Vector3.Lerp((Vector3)f.from, (Vector3)f.to, t));
			return !done;
		}
	}

	public static class HOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();
		static Runner runner;

		class Runner : MonoBehaviour {
			void Update() { tweens.RemoveAll(t => !t.Advance(Time.deltaTime)); }
		}

		public static Tweener To(object target, float duration, TweenParms parms) {
			if (runner == null) { tweens.Clear(); runner = new GameObject("HOTween").AddComponent<Runner>(); }
			var t = new Tweener { target = target, duration = duration, parms = parms };
			foreach (var p in parms.props) {
				// Only public fields are found here. HOTween itself also tweens properties such as
				// Transform.position, which GetField here does not find.
				FieldInfo f = target.GetType().GetField(p.name);
				object from = f.GetValue(target), to = p.to;
				if (p.relative) to = from is float a ? (object)(a + (float)to) : (Vector3)from + (Vector3)to;
				t.fields.Add((f, from, to));
			}
			tweens.Add(t);
			return t;
		}
	}
}
