// Stand-in for the web servers the game talks to (none is here): the engine's WWW hands every request to
// Web.Handle, which routes it by URL to the in-process servers of this folder.
using System;
using System.Collections.Generic;
using System.Text;
using StandIn.Servers;

namespace StandIn
{
	public class WebReply
	{
		public string text;
		public byte[] bytes;
		public string error;
		public string bundleDir;

		public static WebReply Text(string text)
		{
			return new WebReply { text = text, bytes = Encoding.UTF8.GetBytes(text) };
		}

		public static WebReply Error(string error)
		{
			return new WebReply { text = string.Empty, bytes = new byte[0], error = error };
		}
	}

	public static class Web
	{
		public static WebReply Handle(string url, UnityEngine.WWWForm form)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return WebReply.Error("Malformed URL");

			Dictionary<string, string> fields = ReadQuery(uri.Query.TrimStart('?'));
			if (form != null)
			{
				foreach (var pair in ReadQuery(Encoding.UTF8.GetString(form.data))) fields[pair.Key] = pair.Value;
			}

			string path = uri.AbsolutePath;
			switch (uri.Host)
			{
				case BundleServer.Host:
					return BundleServer.Handle(path);
				case TimeServer.Host:
					if (path == TimeServer.Path) return TimeServer.Handle();
					break;
				case CouponServer.Host:
					if (path == CouponServer.Path) return CouponServer.Handle(fields);
					break;
				case BillingServer.Host:
					return BillingServer.Handle(path.TrimStart('/'), fields);
			}
			if (url.StartsWith(Utility.ApiUrl + UserIdServer.Method + "?"))
				return UserIdServer.Handle(fields);
			if (uri.Host.EndsWith(".example") || uri.Host == new Uri(Utility.ApiUrl).Host)
				return WebReply.Error("404 Not Found");
			return WebReply.Error("Cannot resolve destination host");
		}

		/// <summary>Fields of a query string or a url-encoded form body.</summary>
		static Dictionary<string, string> ReadQuery(string query)
		{
			var fields = new Dictionary<string, string>();
			foreach (string part in query.Split('&'))
			{
				if (part.Length == 0) continue;
				int eq = part.IndexOf('=');
				string key = eq < 0 ? part : part.Substring(0, eq);
				string value = eq < 0 ? string.Empty : part.Substring(eq + 1);
				fields[Unescape(key)] = Unescape(value);
			}
			return fields;
		}

		static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
