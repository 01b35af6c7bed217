// Stand-in for the Unity engine's assets: Resources (src/Resources), asset bundles (stubs/bundles/<name>),
// scenes and prefabs built from their root component and the host's shape table, blank placeholder art
// under the listed names only, and Instantiate's copy of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Files
	{
		static string top;
		/// <summary>The checkout's top folder, found upwards from the program.</summary>
		public static string Top
		{
			get
			{
				if (top != null) return top;
				for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) return top = d.FullName;
				throw new DirectoryNotFoundException("src/Resources not found above " + AppContext.BaseDirectory);
			}
		}
		public static string Resources { get { return Path.Combine(Top, "src", "Resources"); } }

		static readonly Dictionary<string, HashSet<string>> lists = new Dictionary<string, HashSet<string>>();
		/// <summary>The names listed in a folder's placeholders.txt.</summary>
		public static bool Listed(string folder, string name)
		{
			HashSet<string> set;
			if (!lists.TryGetValue(folder, out set))
			{
				var f = Path.Combine(folder, "placeholders.txt");
				set = new HashSet<string>(File.Exists(f) ? File.ReadAllLines(f).Select(l => l.Trim()).Where(l => l.Length > 0) : new string[0]);
				lists[folder] = set;
			}
			return set.Contains(name);
		}
	}

	/// <summary>Builds the objects that scene and prefab files would hold.</summary>
	public static class Builder
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		const int MaxDepth = 6;

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		public static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToList();
			found = all.Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null)
				?? all.Select(a => a.GetType("UnityEngine." + name, false)).FirstOrDefault(t => t != null);
			if (found != null) types[name] = found;
			return found;
		}

		/// <summary>The component type a scene or prefab name gives, or null.</summary>
		public static Type RootType(string name)
		{
			string typeName;
			if (!Shapes.Components.TryGetValue(name, out typeName))
			{
				var stem = Path.GetFileNameWithoutExtension(name.Replace('\\', '/').Split('/').Last());
				if (!Shapes.Components.TryGetValue(stem, out typeName)) typeName = stem;
			}
			var t = FindType(typeName);
			return t != null && typeof(Component).IsAssignableFrom(t) ? t : null;
		}

		/// <summary>A scene: a live root object carrying the scene's component, filled as the scene file would be.</summary>
		public static GameObject Scene(string name)
		{
			var type = RootType(name) ?? RootType(name + "Manager");
			if (type == null) throw new ArgumentException("no scene named " + name);
			var go = new GameObject(name);
			World.MarkBuilding(go);
			Fill(go, type, name);
			World.Built(go);
			return go;
		}

		/// <summary>A live object carrying that component, filled as a scene file would; it lives once Built is called.</summary>
		public static GameObject Unbuilt(string name, Type type)
		{
			var go = new GameObject(name);
			World.MarkBuilding(go);
			Fill(go, type, name);
			return go;
		}

		/// <summary>A prefab asset (no life cycle until instantiated).</summary>
		public static GameObject Prefab(string assetName, Type type)
		{
			var go = new GameObject(Path.GetFileNameWithoutExtension(assetName), true);
			if (type != null) Fill(go, type, assetName);
			return go;
		}

		static void Fill(GameObject go, Type type, string asset)
		{
			var c = go.GetComponent(type) ?? go.AddComponent(type);
			AddWith(go, type.Name);
			FillFields(c, asset, 0);
			Action<Component> wire;
			if (Shapes.Wiring.TryGetValue(type.Name, out wire)) wire(c);
		}

		static void AddWith(GameObject go, string key)
		{
			string[] with;
			if (!Shapes.With.TryGetValue(key, out with)) return;
			foreach (var n in with)
			{
				var t = FindType(n);
				if (t != null && go.GetComponent(t) == null) go.AddComponent(t);
			}
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (f.Name.Contains("<")) return false;
			return f.IsPublic || f.GetCustomAttribute<UnityEngine.SerializeField>() != null;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			var list = new List<FieldInfo>();
			for (; t != null && t != typeof(UnityEngine.MonoBehaviour) && t != typeof(UnityEngine.Component) && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetFields(Fields | BindingFlags.DeclaredOnly).Where(Serialized));
			return list;
		}

		static bool Lookup<T>(Dictionary<string, T> table, string asset, Component c, FieldInfo f, out T value)
		{
			var keys = new[] { asset + ":" + c.GetType().Name + "." + f.Name, c.GetType().Name + "." + f.Name, f.DeclaringType.Name + "." + f.Name };
			foreach (var k in keys) if (table.TryGetValue(k, out value)) return true;
			value = default(T);
			return false;
		}

		static bool IsRef(Type t) { return typeof(UnityEngine.GameObject) == t || typeof(UnityEngine.Component).IsAssignableFrom(t); }

		static void FillFields(Component c, string asset, int depth)
		{
			foreach (var f in SerializedFields(c.GetType()))
			{
				object value;
				if (Lookup(Shapes.Values, asset, c, f, out value)) { f.SetValue(c, Convert(value, f.FieldType)); continue; }
				var ft = f.FieldType;
				var current = f.GetValue(c);
				int length;
				bool hasLength = Lookup(Shapes.Lengths, asset, c, f, out length);
				string[] children;
				Lookup(Shapes.Children, asset, c, f, out children);
				string[] with;
				Lookup(Shapes.With, asset, c, f, out with);
				if (IsRef(ft))
				{
					if (current == null && depth < MaxDepth) f.SetValue(c, Make(c, ft, f.Name, children, with, asset, depth));
				}
				else if (ft.IsArray)
				{
					var et = ft.GetElementType();
					var arr = current as Array;
					if (hasLength && (arr == null || arr.Length == 0))
					{
						arr = Array.CreateInstance(et, length);
						if (IsRef(et) && depth < MaxDepth)
							for (int i = 0; i < length; i++)
							{
								var element = Make(c, et, f.Name + i, children, with, asset, depth);
								arr.SetValue(element, i);
								SetMembers(element, asset, c, f, i);
							}
						f.SetValue(c, arr);
					}
					else if (arr == null) f.SetValue(c, Array.CreateInstance(et, 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					var et = ft.GetGenericArguments()[0];
					var list = current as IList;
					if (list == null) { list = (IList)Activator.CreateInstance(ft); f.SetValue(c, list); }
					if (hasLength && list.Count == 0)
						for (int i = 0; i < length; i++) list.Add(IsRef(et) && depth < MaxDepth ? Make(c, et, f.Name + i, children, with, asset, depth) : (et.IsValueType ? Activator.CreateInstance(et) : null));
				}
				else if (ft == typeof(string) && current == null) f.SetValue(c, string.Empty);
				else if (current == null && ft.IsClass && ft.GetCustomAttribute<SerializableAttribute>() != null && ft.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
		}

		/// <summary>Values the file gives the members of array element i: "asset:Type.field[i].member".</summary>
		static void SetMembers(object element, string asset, Component c, FieldInfo f, int i)
		{
			if (element == null) return;
			foreach (var prefix in new[] { asset + ":" + c.GetType().Name + "." + f.Name + "[" + i + "].", c.GetType().Name + "." + f.Name + "[" + i + "]." })
				foreach (var pair in Shapes.Values.Where(p => p.Key.StartsWith(prefix)))
				{
					var member = pair.Key.Substring(prefix.Length);
					var mf = element.GetType().GetField(member, Fields);
					var mp = mf == null ? element.GetType().GetProperty(member, Fields) : null;
					var type = mf != null ? mf.FieldType : mp.PropertyType;
					var value = type == typeof(Sprite) && pair.Value is string name ? Sprite.Blank(name) : Convert(pair.Value, type);
					if (mf != null) mf.SetValue(element, value); else mp.SetValue(element, value);
				}
		}

		/// <summary>A child of owner carrying that component, filled as the owner's file would (an object no field names).</summary>
		public static Component Child(Component owner, Type type, string asset) { return (Component)Make(owner, type, type.Name, null, null, asset, 0); }

		static object Make(Component owner, Type t, string name, string[] children, string[] with, string asset, int depth)
		{
			if (t != typeof(UnityEngine.GameObject) && t != typeof(UnityEngine.Transform)) // every object has a Transform: a field of it is a child
			{
				// a reference back to a component of the object or its parents, as inside one scene file
				for (var tr = owner.transform; tr != null; tr = tr.parent)
				{
					var existing = tr.gameObject.GetComponent(t);
					if (existing != null) return existing;
				}
				if (t.IsAbstract) return null;
			}
			var go = new GameObject(name, owner.gameObject.isAsset);
			go.transform.parent = owner.transform;
			if (children != null)
				foreach (var n in children)
				{
					var ct = FindType(n);
					var child = new GameObject(n, owner.gameObject.isAsset);
					child.transform.parent = go.transform;
					if (ct != null) child.AddComponent(ct);
				}
			if (with != null)
				foreach (var n in with) { var wt = FindType(n); if (wt != null) go.AddComponent(wt); }
			if (t == typeof(UnityEngine.GameObject)) return go;
			if (t == typeof(UnityEngine.Transform)) return go.transform;
			var c = go.AddComponent(t);
			AddWith(go, t.Name);
			FillFields(c, asset, depth + 1);
			return c;
		}

		public static object Convert(object value, Type t)
		{
			if (value == null || t.IsInstanceOfType(value)) return value;
			if (t.IsEnum) return value is string s ? Enum.Parse(t, s) : Enum.ToObject(t, value);
			if (t.IsArray && value is Array a)
			{
				var et = t.GetElementType();
				var arr = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) arr.SetValue(Convert(a.GetValue(i), et), i);
				return arr;
			}
			return System.Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Instantiate: a new object of each component type with the serialized fields copied and
	/// references inside the copied hierarchy pointed at the copy.</summary>
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static UnityEngine.Transform TransformOf(UnityEngine.Object o)
		{
			return o is UnityEngine.GameObject g ? g.transform : ((UnityEngine.Component)o).transform;
		}

		public static UnityEngine.Object Clone(UnityEngine.Object original, UnityEngine.Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original is UnityEngine.GameObject g ? g : ((UnityEngine.Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = Copy(srcGo, map);
			copy.name = srcGo.name + "(Clone)";
			World.MarkBuilding(copy);
			foreach (var pair in map.ToList())
				if (pair.Key is UnityEngine.Component src && !(src is UnityEngine.Transform)) CopyFields(src, (UnityEngine.Component)pair.Value, map);
			var t = copy.transform;
			t.localPosition = srcGo.transform.localPosition; t.localScale = srcGo.transform.localScale; t.localRotation = srcGo.transform.localRotation;
			if (parent != null) t.SetParent(parent, false);
			World.Built(copy);
			if (original is UnityEngine.GameObject) return copy;
			return (UnityEngine.Object)map[original];
		}

		static UnityEngine.GameObject Copy(UnityEngine.GameObject src, Dictionary<object, object> map)
		{
			var go = new UnityEngine.GameObject(src.name);
			go.activeSelfFlag = src.activeSelfFlag;
			go.tag = src.tag; go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is UnityEngine.Transform || c.destroyed) continue;
				var nc = (UnityEngine.Component)Activator.CreateInstance(c.GetType(), true);
				nc.Attach(go);
				if (c is UnityEngine.Behaviour b) ((UnityEngine.Behaviour)nc).enabledFlag = b.enabledFlag;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (var child in src.transform.children)
			{
				var cc = Copy(child.gameObject, map);
				cc.transform.localPosition = child.localPosition; cc.transform.localScale = child.localScale; cc.transform.localRotation = child.localRotation;
				World.RemoveRoot(cc);
				cc.transform.SetParentQuiet(go.transform);
			}
			return go;
		}

		static void CopyFields(UnityEngine.Component src, UnityEngine.Component dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour) && t != typeof(UnityEngine.Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
					if (Builder.Serialized(f) || IsStandInState(t)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		/// <summary>The stand-ins' own widgets (NGUI, engine components) keep their whole state, as their serialized data would.</summary>
		static bool IsStandInState(Type t) { return t.Assembly == typeof(Cloner).Assembly; }

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object mapped;
			if (v is UnityEngine.Object && map.TryGetValue(v, out mapped)) return mapped;
			if (v is UnityEngine.Object || v is string || v.GetType().IsValueType || v is Delegate || depth > 4) return v;
			if (v is Array a)
			{
				var arr = (Array)a.Clone();
				for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return arr;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in list) nl.Add(CopyValue(x, map, depth + 1));
				return nl;
			}
			var type = v.GetType();
			if (type.GetCustomAttribute<SerializableAttribute>() != null && type.GetConstructor(Type.EmptyTypes) != null && !(v is IEnumerable))
			{
				var n = Activator.CreateInstance(type);
				foreach (var f in type.GetFields(Fields)) if (!f.IsStatic && !f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
		/// <summary>
		/// Here bytes are the UTF-8 encoding of the text read from the file, so a binary .bytes
		/// file does not come back byte for byte, unlike Unity, which returns the file's raw bytes.
		/// </summary>
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture == null ? string.Empty : texture.name };
		}
		internal static Sprite Blank(string name) { return new Sprite { name = name, texture = new Texture2D(1, 1) { name = name } }; }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs in this stub, unlike Unity's CreateInstance, which also calls
		/// Awake and OnEnable on the new instance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			var dir = StandIn.Files.Resources;
			var file = Path.Combine(dir, path);
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				// Only these four extensions are read as text here, so a Resources file that Unity
				// would also load as a TextAsset, such as a .csv, gives null in this stub.
				foreach (var ext in new[] { ".xml", ".txt", ".json", ".bytes" })
					if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
			}
			bool listed = StandIn.Files.Listed(dir, path) || File.Exists(file + ".png");
			// An image gives a blank 1×1 placeholder named after the path, not the picture. A name
			// listed in placeholders.txt loads even with no file behind it, unlike Unity, which
			// gives null for a missing asset.
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
			{
				if (!listed) return null;
				var s = Sprite.Blank(Path.GetFileName(path));
				return type == typeof(Sprite) ? s : (Object)s.texture;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
			{
				GameObject go;
				if (!prefabs.TryGetValue(path, out go))
				{
					var rootType = StandIn.Builder.RootType(path);
					if (rootType == null && !listed) return null;
					go = StandIn.Builder.Prefab(path, rootType);
					prefabs[path] = go;
				}
				if (type == typeof(GameObject) || type == typeof(Object)) return go;
				return go.GetComponent(type);
			}
			return null;
		}
	}

	public class AssetBundle : Object
	{
		readonly string dir;
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		internal AssetBundle(string dir) { this.dir = dir; name = Path.GetFileName(dir); }

		public T LoadAsset<T>(string assetName) where T : Object { return LoadAsset(assetName, typeof(T)) as T; }
		public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
		public Object LoadAsset(string assetName, Type type)
		{
			Object o;
			if (loaded.TryGetValue(assetName, out o)) return o;
			var file = Path.Combine(dir, assetName);
			var ext = Path.GetExtension(assetName).ToLowerInvariant();
			if (ext == ".prefab")
			{
				if (!File.Exists(file)) return null;
				var first = File.ReadLines(file).Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
				var rootType = first != null ? StandIn.Builder.FindType(first) : StandIn.Builder.RootType(assetName);
				o = StandIn.Builder.Prefab(assetName, rootType);
			}
			else if (ext == ".png" || ext == ".jpg")
			{
				if (!File.Exists(file) && !StandIn.Files.Listed(dir, assetName)) return null;
				o = Sprite.Blank(Path.GetFileNameWithoutExtension(assetName));
				if (type == typeof(Texture2D)) o = ((Sprite)o).texture;
			}
			else if (File.Exists(file)) o = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(assetName) };
			if (o != null) loaded[assetName] = o;
			return o;
		}

		/// <summary>
		/// The argument is ignored: objects already taken from the bundle stay as they are even
		/// with true, unlike Unity, where Unload(true) destroys them.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { loaded.Clear(); destroyed = true; }

		/// <summary>
		/// Here the path names a folder, not a bundle file, and a missing folder gives null.
		/// </summary>
		public static AssetBundle LoadFromFile(string path) { return Directory.Exists(path) ? new AssetBundle(path) : null; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		/// <summary>Creates the scene's root object (named after the scene) with its root component.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			// The mode is ignored, and the root object is built at once while every object already
			// loaded stays, unlike Unity, where a Single load replaces the loaded scenes and the
			// new scene is in place only from the next frame.
			StandIn.Trace.Write("scene load " + sceneName);
			StandIn.Builder.Scene(sceneName);
		}
	}
}
