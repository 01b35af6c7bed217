// Stand-in for the asset-bundle server (not here): a bundle URL of BundleManager.BundleLogic,
// https://bundles.example/<path>/<bundle>, is answered with the folder stubs/bundles/<bundle>, or 404.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn.Servers
{
	public static class BundleServer
	{
		public const string Host = "bundles.example";
		/// <summary>Bundle names the server does not have (a test's missing bundle); emptied at each app start.</summary>
		public static readonly HashSet<string> Missing = new HashSet<string>();

		public static WebReply Handle(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string root = BundlesRoot();
			if (name.Length == 0 || root == null || Missing.Contains(name) || !Directory.Exists(Path.Combine(root, name)))
				return WebReply.Error("404 Not Found");
			return new WebReply { text = string.Empty, bytes = new byte[0], bundleDir = Path.Combine(root, name) };
		}

		/// <summary>stubs/bundles of the checkout, found by walking up from the running program's folder.</summary>
		static string BundlesRoot()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "stubs", "bundles");
				if (Directory.Exists(candidate)) return candidate;
			}
			return null;
		}
	}
}
