// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): a hierarchy with active state, components and the life cycle run by StandIn.World.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public string name { get { return Named(); } set { Rename(value); } }
		internal virtual string Named() { return _name; }
		internal virtual void Rename(string value) { _name = value; }
		string _name = string.Empty;

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && Dead(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { World.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { World.Destroy(obj, t); }
		/// <summary>
		/// This does nothing here, unlike Unity, which moves the object into a scene that is kept
		/// when other scenes load.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }
		/// <summary>
		/// The rotation argument is ignored, so the copy keeps the original's rotation, unlike
		/// Unity, which applies the given rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { var o = Cloner.Clone(original, null); Cloner.TransformOf(o).position = position; return o; }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return World.FindAll(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return World.FindAll(typeof(T)).Cast<T>().ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool building;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			if (!asset) World.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool Live { get { var r = transform.root.gameObject; return !r.isAsset && !r.building && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = Live;
			activeSelfFlag = value;
			World.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (Live) World.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> list)
		{
			if (!inactive && !go.activeInHierarchy && !go.isAsset) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, inactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Messages.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public void BroadcastMessage(string methodName, object value = null)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (var child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, value);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split('/');
				var root = World.Roots.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy);
				var t = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
				return parts.Length == 1 ? root : (t != null && t.gameObject.activeInHierarchy ? t.gameObject : null);
			}
			return World.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public bool CompareTag(string t) { return tag == t; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		GameObject owner;
		static long count;
		internal long serial;
		/// <summary>Creation order: a larger serial is a newer component.</summary>
		public long Serial { get { return serial; } }
		internal void Attach(GameObject go) { owner = go; serial = ++count; }
		internal override string Named() { return owner == null ? string.Empty : owner.name; }
		internal override void Rename(string value) { if (owner != null) owner.name = value; }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public bool CompareTag(string t) { return owner.tag == t; }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				World.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Routine> routines = new List<Routine>();
		internal bool awoken, started, enabledCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return World.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
			var e = (IEnumerator)m.Invoke(this, value == null ? new object[0] : new[] { value });
			var c = StartCoroutine(e);
			c.methodName = methodName;
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.routine.stopped = true; }
		public void StopCoroutine(string methodName) { foreach (var r in routines) if (r.handle.methodName == methodName) r.stopped = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var r in routines) if (r.Root == routine) r.stopped = true; }
		public void StopAllCoroutines() { foreach (var r in routines) r.stopped = true; }

		public void Invoke(string methodName, float time) { World.Schedule(this, methodName, time); }
		public void CancelInvoke() { World.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { World.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return World.IsInvoking(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// worldPositionStays is ignored and localPosition is kept, so the world position moves
		/// with the new parent, unlike Unity, which by default adjusts the local values to keep the
		/// world position.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (parentT == p) return;
			var go = gameObject;
			bool was = go.Live;
			if (parentT != null) parentT.children.Remove(this); else World.RemoveRoot(go);
			parentT = p;
			if (p != null) p.children.Add(this); else if (!go.isAsset) World.AddRoot(go);
			World.ParentChanged(go, was);
		}
		/// <summary>
		/// The world position only adds up the parents' local positions, ignoring their rotation
		/// and scale, unlike Unity. For example, a child at local (1, 0, 0) under a parent at (5,
		/// 0, 0) scaled by 2 is at (6, 0, 0) here, where Unity gives (7, 0, 0).
		/// </summary>
		public Vector3 position { get { return parentT == null ? localPosition : parentT.position + localPosition; } set { localPosition = parentT == null ? value : value - parentT.position; } }
		/// <summary>
		/// This gives the local rotation with no parent rotation combined, unlike Unity, which
		/// returns the world rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		internal void SetParentQuiet(Transform p) { parentT = p; p.children.Add(this); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	/// <summary>Finds and calls a method by name, as the engine's messages, Invoke and named coroutines do.</summary>
	internal static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static MethodInfo Find(Type type, string name, int args)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				var m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args)
					?? t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				if (m != null) return m;
			}
			return null;
		}

		public static bool Call(object target, string name, object value)
		{
			var m = Find(target.GetType(), name, value == null ? 0 : 1);
			if (m == null) return false;
			var ps = m.GetParameters();
			object result;
			// as in the engine, an exception in a script is logged and the frame goes on
			try { result = m.Invoke(target, ps.Length == 0 ? new object[0] : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator e2 && target is MonoBehaviour mb) mb.StartCoroutine(e2);
			return true;
		}
	}
}
