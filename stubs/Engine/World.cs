// Stand-in for the Unity engine's player loop: the scene's objects, the life cycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause/Focus), coroutines, Invoke and Destroy,
// on simulated time with a fixed step, so a test runs in no real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StandIn
{
	public static class World
	{
		public const float Step = 0.05f;
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<float, UnityEngine.Object>> doomed = new List<KeyValuePair<float, UnityEngine.Object>>();
		static readonly List<Invocation> invokes = new List<Invocation>();

		/// <summary>Forgets every object and pending call: a fresh start of the app.</summary>
		public static void Reset()
		{
			foreach (var g in AllObjects().ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			Roots.Clear(); routines.Clear(); doomed.Clear(); invokes.Clear();
			Time.time = 0f; Time.frameCount = 0; Time.realtimeSinceStartup = 0f;
			Input.Clear();
		}

		internal static void AddRoot(GameObject go) { if (!Roots.Contains(go)) Roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { Roots.Remove(go); }

		public static IEnumerable<GameObject> AllObjects()
		{
			var stack = new Stack<Transform>(Roots.Select(r => r.transform).Reverse());
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				if (t.gameObject.destroyed) continue;
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			return AllObjects().Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
		}

		public static IEnumerable<UnityEngine.Object> FindAll(Type type)
		{
			if (type == typeof(GameObject)) return AllObjects().Where(g => g.Live).Cast<UnityEngine.Object>().ToList();
			return AllObjects().Where(g => g.Live).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)
				&& (!(c is Behaviour b) || b.enabledFlag)).Cast<UnityEngine.Object>().ToList();
		}

		// ---- life cycle ----
		internal static void Wake(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake", null); }
			if (mb.enabledFlag && !mb.enabledCalled && mb.gameObject.Live && !mb.destroyed) { mb.enabledCalled = true; Messages.Call(mb, "OnEnable", null); }
		}

		static void Sleep(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			// Sleep also runs when only the behaviour is disabled, so this stub stops its
			// coroutines then too. Unity stops them only when the game object goes inactive or is
			// destroyed.
			foreach (var r in mb.routines) r.stopped = true;
			if (mb.enabledCalled) { mb.enabledCalled = false; Messages.Call(mb, "OnDisable", null); }
		}

		static List<GameObject> Subtree(GameObject go)
		{
			var list = new List<GameObject>();
			var stack = new Stack<Transform>();
			stack.Push(go.transform);
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				list.Add(t.gameObject);
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
			return list;
		}

		internal static void ActiveChanged(GameObject go, bool wasLive)
		{
			bool live = go.Live;
			if (live == wasLive) return;
			foreach (var g in Subtree(go))
			{
				if (live && !g.Live) continue;
				foreach (var c in g.components.ToArray())
				{
					if (live) Wake(c); else Sleep(c);
				}
			}
		}

		internal static void ParentChanged(GameObject go, bool wasLive) { ActiveChanged(go, wasLive); }

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.Live) return;
			if (b.enabledFlag) Wake(b); else Sleep(b);
		}

		/// <summary>Ends the building of a loaded scene or object: from here on it lives.</summary>
		public static void Built(GameObject root)
		{
			root.building = false;
			ActiveChanged(root, false);
		}

		internal static void MarkBuilding(GameObject root) { root.building = true; }

		// ---- destroy ----
		internal static void Destroy(UnityEngine.Object obj, float t)
		{
			if (obj == null) return;
			doomed.Add(new KeyValuePair<float, UnityEngine.Object>(Time.time + t, obj));
		}

		internal static void DestroyNow(UnityEngine.Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				bool live = go.Live;
				var all = Subtree(go);
				foreach (var g in all)
					foreach (var c in g.components.ToArray())
					{
						if (live) Sleep(c);
						if (c is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnDestroy", null);
					}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform); else RemoveRoot(go);
				foreach (var g in all) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here, while Unity logs an error.
				if (c is Transform) return;
				if (c.gameObject.Live) Sleep(c);
				if (c is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnDestroy", null);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
		{
			var r = new Routine(owner, e);
			if (!owner.gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				r.done = true;
				return r.handle;
			}
			owner.routines.Add(r);
			routines.Add(r);
			r.Advance();
			return r.handle;
		}

		internal static void Schedule(MonoBehaviour owner, string method, float t) { invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + t }); }
		internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == owner && i.method == method); }

		class Invocation { public MonoBehaviour owner; public string method; public float at; }

		// ---- the frame ----
		/// <summary>One frame of the player loop.</summary>
		public static void Frame()
		{
			Time.deltaTime = Step;
			Time.time += Step;
			Time.realtimeSinceStartup += Step;
			Time.frameCount++;

			foreach (var b in LiveBehaviours())
			{
				if (b.started || !b.enabledFlag || b.destroyed || !b.gameObject.Live) continue;
				b.started = true;
				Messages.Call(b, "Start", null);
			}
			foreach (var b in LiveBehaviours())
				if (b.started && b.enabledFlag && !b.destroyed && b.gameObject.Live) Messages.Call(b, "Update", null);

			foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.owner != null && i.owner.gameObject.Live) Messages.Call(i.owner, i.method, null);
			}

			RunRoutines(false);
			foreach (var b in LiveBehaviours())
				if (b.started && b.enabledFlag && !b.destroyed && b.gameObject.Live) Messages.Call(b, "LateUpdate", null);
			RunRoutines(true);

			foreach (var d in doomed.Where(d => d.Key <= Time.time).ToList())
			{
				doomed.Remove(d);
				DestroyNow(d.Value);
			}
			Input.Clear();
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (var r in routines.ToList())
			{
				if (r.stopped || r.done || r.owner.destroyed || !r.owner.gameObject.Live) { routines.Remove(r); r.owner.routines.Remove(r); continue; }
				if (r.Ready(endOfFrame)) r.Advance();
				if (r.done) { routines.Remove(r); r.owner.routines.Remove(r); }
			}
		}

		/// <summary>Runs frames for that much simulated time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Step));
			for (int i = 0; i < frames && !Application.quitting; i++) Frame();
		}

		public static void Broadcast(string method, object value)
		{
			foreach (var b in LiveBehaviours()) Messages.Call(b, method, value);
		}
	}
}

namespace UnityEngine
{
	public class Coroutine : YieldInstruction
	{
		internal Routine routine;
		internal string methodName;
	}

	internal class Routine
	{
		public readonly MonoBehaviour owner;
		public readonly Coroutine handle;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		public IEnumerator Root;
		object waiting;
		float until;
		int frame;
		public bool stopped, done;

		public Routine(MonoBehaviour owner, IEnumerator e)
		{
			this.owner = owner;
			Root = e;
			stack.Push(e);
			handle = new Coroutine { routine = this };
		}

		public bool Ready(bool endOfFrame)
		{
			if (waiting is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (waiting is WaitForSeconds) return Time.time >= until - 0.0001f;
			if (waiting is Coroutine c) return c.routine == null || c.routine.done || c.routine.stopped;
			if (waiting is WWW w) return w.isDone;
			if (waiting is CustomYieldInstruction y) return !y.keepWaiting;
			return Time.frameCount > frame;
		}

		public void Advance()
		{
			waiting = null;
			while (stack.Count > 0)
			{
				if (stopped) return;
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				var cur = top.Current;
				if (cur is IEnumerator nested) { stack.Push(nested); continue; }
				if (cur is Coroutine co && (co.routine == null || co.routine.done || co.routine.stopped)) continue;
				waiting = cur;
				frame = Time.frameCount;
				if (cur is WaitForSeconds s) until = Time.time + s.seconds;
				return;
			}
			done = true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
}
