// Stand-in for the rest of the Unity engine surface the game uses: math types, Time, Random, Debug,
// Application, PlayerPrefs (kept in a file by the host, in memory in tests), Screen, Input (the host's back key),
// GUI (the host's `gui <label>`), Animator (clip end events after a short simulated time), Camera, textures,
// colliders, audio listener and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
		public Vector3 eulerAngles { get { return euler; } }
		Vector3 euler;
		/// <summary>
		/// The angles are only stored for eulerAngles to return, and x, y and z stay zero with w at
		/// one, unlike Unity, which computes all four components from the angles.
		/// </summary>
		public static Quaternion Euler(Vector3 e) { return new Quaternion { w = 1, euler = e }; }
		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Abs(float v) { return Math.Abs(v); }
		public static int RoundToInt(float v) { return (int)Math.Round(v); }
		public static int FloorToInt(float v) { return (int)Math.Floor(v); }
		public static int CeilToInt(float v) { return (int)Math.Ceiling(v); }
	}

	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup;
		public static int frameCount;
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed makes every run draw the same sequence, unlike Unity, which seeds its
		/// generator with a random value at startup.
		/// </summary>
		static System.Random rng = new System.Random(7);
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static float value { get { return (float)rng.NextDouble(); } }
		/// <summary>
		/// This gives a point in a cube of half-side 0.57, whose corners lie about 0.99 from the
		/// centre, so it stays inside the unit sphere but never reaches most of it, unlike Unity,
		/// which gives a point anywhere in the whole sphere.
		/// </summary>
		public static Vector3 insideUnitSphere { get { return new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)) * 0.57f; } }
	}

	public static class Debug
	{
		public static bool Verbose;
		public static readonly List<string> Errors = new List<string>();
		/// <summary>
		/// Messages reach the console only when Verbose is set, unlike Unity, which logs every
		/// call.
		/// </summary>
		public static void Log(object message) { if (Verbose) Console.Error.WriteLine("debug: " + message); }
		public static Action<string> Sink;
		public static void LogError(object message) { Errors.Add(message + string.Empty); Log(message); if (Sink != null) Sink(message + string.Empty); }
		public static void LogException(Exception e) { LogError(e); }
	}

	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, OSXEditor }
	public enum SystemLanguage { Korean, Japanese, Chinese, ChineseSimplified, ChineseTraditional, English, Thai, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static bool quitting;
		public static bool isQuitting { get { return quitting; } }
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.ChineseSimplified;
		public static int targetFrameRate;
		public static bool isPlaying { get { return true; } }
		public static string version = "1.0";
		public static NetworkReachability internetReachability { get { return StandIn.Device.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
		public static string persistentDataPath { get { return StandIn.Storage.Folder ?? Path.GetTempPath(); } }
		public static void OpenURL(string url) { StandIn.Trace.Write("url " + url); }
		/// <summary>
		/// Quitting runs OnApplicationQuit and saves PlayerPrefs but does not end the process,
		/// unlike Unity; later calls return at once until Restart clears the flag.
		/// </summary>
		public static void Quit()
		{
			if (quitting) return;
			StandIn.Trace.Write("quit");
			StandIn.World.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			quitting = true;
		}
		internal static void Restart() { quitting = false; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null) values = StandIn.Storage.Read(StandIn.Storage.PrefsFile);
				return values;
			}
		}
		internal static void Forget() { values = null; }
		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		/// <summary>
		/// Ints and strings share one table, so a string of digits stored with SetString reads back
		/// here as that number, unlike Unity, which keeps the types apart and gives the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void Save()
		{
			if (values != null) StandIn.Storage.Write(StandIn.Storage.PrefsFile, values);
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public static class Screen
	{
		public static int width = 720, height = 1280;
		public static int sleepTimeout;
	}
	public static class QualitySettings { public static int vSyncCount; }

	public enum KeyCode { None, Escape, Return, Space, Backspace, K }

	public static class Input
	{
		static readonly HashSet<string> down = new HashSet<string>();
		/// <summary>The host presses a key for one frame.</summary>
		public static void Press(KeyCode key) { down.Add(key.ToString().ToLowerInvariant()); }
		internal static void Clear() { down.Clear(); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyDown(string key) { return down.Contains(key.ToLowerInvariant()); }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		/// <summary>The label of the OnGUI button the host presses, during the OnGUI pass it runs.</summary>
		internal static string pressed;
		/// <summary>Presses the OnGUI button with that label: every live behaviour's OnGUI runs once.</summary>
		public static bool Press(string label)
		{
			pressed = label;
			found = false;
			StandIn.World.Broadcast("OnGUI", null);
			pressed = null;
			return found;
		}
		static bool found;
		/// <summary>
		/// The button reports a click only while GUI.Press runs the OnGUI pass with this exact
		/// label, unlike Unity, which reports a pointer click, and nothing is drawn.
		/// </summary>
		public static bool Button(Rect position, string text) { return Hit(text); }
		internal static bool Hit(string text)
		{
			if (pressed == null || text != pressed) return false;
			found = true;
			return true;
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Hit(text); }
	}

	/// <summary>Animation states whose clip ends with an event calling a method on the object.</summary>
	public class Animator : MonoBehaviour
	{
		public static readonly Dictionary<string, string> EndEvents = new Dictionary<string, string>
		{
			{ "Close", "OnCloseAniEnd" },
			{ "Notice", "onAnimationEnd" },
		};
		/// <summary>The opening clip that plays when the object shows, by the component beside the Animator, and its end event.</summary>
		public static readonly Dictionary<string, string> OpenEvents = new Dictionary<string, string>
		{
			{ "MinicutPopUp", "AnimationEnd" },
			{ "IllustBtnPopUp", "AnimationEnd" },
			{ "DateMinicutBtnPopUp", "AnimationEnd" },
		};

		void OnEnable()
		{
			foreach (var c in gameObject.GetComponents<MonoBehaviour>())
			{
				string method;
				if (OpenEvents.TryGetValue(c.GetType().Name, out method)) StandIn.Clips.After(gameObject, method, ClipLength);
			}
		}
		public const float ClipLength = 0.3f;
		public string state = string.Empty;

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		/// <summary>
		/// No clip plays: the state name is recorded and traced, and a state listed in EndEvents
		/// calls its method after a fixed ClipLength, unlike Unity, which uses the clip's own
		/// length and its animation events.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			StandIn.Trace.Write("animation " + gameObject.name + ": " + stateName);
			string method;
			if (EndEvents.TryGetValue(stateName, out method)) StandIn.Clips.After(gameObject, method, ClipLength);
		}
		public void PlayInFixedTime(string stateName) { Play(stateName); }
		public void PlayInFixedTime(string stateName, int layer) { Play(stateName); }
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		/// <summary>
		/// The first Camera found is returned whatever its tag, unlike Unity, which returns the
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return UnityEngine.Object.FindObjectOfType<Camera>(); } }
		public void Render() { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public enum TextureFormat { RGB24, RGBA32, ARGB32 }

	public class Texture2D : Texture
	{
		byte[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; pixels = new byte[width * height * 3]; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>A blank image as PNG-like bytes: a header and the raw pixels.</summary>
		public byte[] EncodeToPNG()
		{
			var head = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			return head.Concat(pixels).ToArray();
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Collider : Behaviour { }
	public class BoxCollider : Collider { public Vector3 size, center; }
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { public Vector2 size, offset; }

	public class Font : Object { }

	public static class AudioListener
	{
		static float vol = 1f;
		public static float volume { get { return vol; } set { if (vol != value) StandIn.Trace.Write("volume " + value); vol = value; } }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}

namespace StandIn
{
	/// <summary>Where the host keeps the saved game (PlayerPrefs) and the bundle cache; null keeps them in memory.</summary>
	public static class Storage
	{
		public static string Folder;
		public static string PrefsFile { get { return Folder == null ? null : Path.Combine(Folder, "playerprefs.txt"); } }
		public static string CacheFile { get { return Folder == null ? null : Path.Combine(Folder, "cache.txt"); } }

		/// <summary>Key-value lines of a storage file (none when the file is null or missing).</summary>
		internal static Dictionary<string, string> Read(string file)
		{
			var values = new Dictionary<string, string>();
			if (file != null && File.Exists(file))
				foreach (var line in File.ReadAllLines(file))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
			return values;
		}

		internal static void Write(string file, Dictionary<string, string> values)
		{
			if (file != null) File.WriteAllLines(file, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		/// <summary>A new start of the app: objects gone, saved data read again from the folder.</summary>
		public static void Restart(string folder)
		{
			Folder = folder;
			World.Reset();
			UnityEngine.PlayerPrefs.Forget();
			UnityEngine.Caching.Forget();
			UnityEngine.Application.Restart();
			UnityEngine.Debug.Errors.Clear();
			Trace.Lines.Clear();
			Device.Online = true; Device.Paused = false; // a fresh start finds the network
		}
	}

	/// <summary>Clip end events: the method runs on the object a clip's length later.</summary>
	public static class Clips
	{
		public static void After(UnityEngine.GameObject go, string method, float seconds)
		{
			var host = go.GetComponent<ClipEvents>() ?? go.AddComponent<ClipEvents>();
			host.Queue(method, seconds);
		}
	}

	public class ClipEvents : UnityEngine.MonoBehaviour
	{
		public void Queue(string method, float seconds)
		{
			if (gameObject.activeInHierarchy) StartCoroutine(Fire(method, seconds));
		}
		System.Collections.IEnumerator Fire(string method, float seconds)
		{
			yield return new UnityEngine.WaitForSeconds(seconds);
			gameObject.SendMessage(method, null, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}
}
