// Stand-in for the Unity engine's WWW, WWWForm and Caching: every request goes to the in-process stand-in
// servers (StandIn.Web), never to the network; an answer arrives a short simulated time later, and none
// while the host is offline. The bundle cache is kept beside the host's PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(p => WWW.EscapeURL(p.Key) + "=" + WWW.EscapeURL(p.Value)))); } }
	}

	public class WWW
	{
		public const float Latency = 0.2f;
		readonly float startTime;
		readonly StandIn.WebReply reply;
		readonly int version = -1;
		public readonly string url;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) : this(url, form, -1) { }
		WWW(string url, WWWForm form, int version)
		{
			this.url = url;
			this.version = version;
			startTime = Time.time;
			if (version >= 0 && Caching.IsVersionCached(url, version))
			{
				reply = new StandIn.WebReply { bundleDir = Caching.CachedDir(url, version) };
				startTime = Time.time - Latency;
				return;
			}
			StandIn.Trace.Write("request " + url);
			reply = StandIn.Device.Online ? StandIn.Web.Handle(url, form) : new StandIn.WebReply { error = "Cannot resolve destination host" };
			if (reply == null) reply = new StandIn.WebReply { error = "404 Not Found" };
			if (version >= 0 && string.IsNullOrEmpty(reply.error) && reply.bundleDir != null) Caching.Add(url, version, reply.bundleDir);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, version); }
		/// <summary>
		/// The crc is ignored here. Unity checks it and fails the download on a mismatch.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, null, version); }

		public bool isDone { get { return Time.time - startTime >= Latency - 0.0001f; } }
		public float progress { get { return Mathf.Clamp01((Time.time - startTime) / Latency); } }
		public string error { get { return isDone ? (string.IsNullOrEmpty(reply.error) ? null : reply.error) : null; } }
		public string text { get { return isDone ? (reply.text ?? (reply.bytes != null ? Encoding.UTF8.GetString(reply.bytes) : string.Empty)) : string.Empty; } }
		public byte[] bytes { get { return isDone ? (reply.bytes ?? Encoding.UTF8.GetBytes(reply.text ?? string.Empty)) : new byte[0]; } }
		AssetBundle bundle;
		public AssetBundle assetBundle { get { if (bundle == null && isDone && reply.bundleDir != null) bundle = AssetBundle.LoadFromFile(reply.bundleDir); return bundle; } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty); }
	}

	public static class Caching
	{
		static Dictionary<string, string> entries;
		static Dictionary<string, string> Entries
		{
			get
			{
				if (entries == null) entries = StandIn.Storage.Read(StandIn.Storage.CacheFile);
				return entries;
			}
		}
		internal static void Forget() { entries = null; }
		static void Save()
		{
			StandIn.Storage.Write(StandIn.Storage.CacheFile, Entries);
		}
		internal static void Add(string url, int version, string dir) { Entries[url + "#" + version] = dir; Save(); }
		internal static string CachedDir(string url, int version) { string d; return Entries.TryGetValue(url + "#" + version, out d) ? d : null; }
		public static bool IsVersionCached(string url, int version) { return Entries.ContainsKey(url + "#" + version); }
		public static bool CleanCache() { Entries.Clear(); Save(); return true; }
	}
}
