// Part of the stand-in servers (the real ones are not here): what they remember between requests (the
// clock's day offset, the user ids given to devices, the coupons each user has used). It lives in memory,
// and also in the file FilePath when the host sets one, so a second run of the host finds it again.
using System.Collections.Generic;
using System.IO;

namespace StandIn.Servers
{
	public static class ServerState
	{
		/// <summary>The file the servers keep their state in; null keeps it in memory only (tests).</summary>
		public static string FilePath;

		internal static int DayOffset;
		internal static int NextUserId = 100001;
		/// <summary>"packageName/deviceName" to the user id given.</summary>
		internal static readonly Dictionary<string, string> UserIds = new Dictionary<string, string>();
		/// <summary>Coupon code to the user ids that have used it.</summary>
		internal static readonly Dictionary<string, List<string>> CouponUses = new Dictionary<string, List<string>>();

		private static string loadedFrom;

		/// <summary>Forgets everything (a test's fresh world) and stops using the file.</summary>
		public static void Reset()
		{
			FilePath = null;
			loadedFrom = null;
			DayOffset = 0;
			NextUserId = 100001;
			UserIds.Clear();
			CouponUses.Clear();
			BillingServer.Clear();
			BundleServer.Missing.Clear();
		}

		/// <summary>Reads the file once, the first time a server needs its state after FilePath is set.</summary>
		internal static void Load()
		{
			if (FilePath == null || loadedFrom == FilePath) return;
			loadedFrom = FilePath;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				switch (parts[0])
				{
					case "day": DayOffset = int.Parse(parts[1]); break;
					case "nextuser": NextUserId = int.Parse(parts[1]); break;
					case "user": UserIds[parts[1]] = parts[2]; break;
					case "coupon":
						if (!CouponUses.ContainsKey(parts[1])) CouponUses[parts[1]] = new List<string>();
						CouponUses[parts[1]].Add(parts[2]);
						break;
				}
			}
		}

		internal static void Save()
		{
			if (FilePath == null) return;
			var lines = new List<string>();
			lines.Add("day\t" + DayOffset);
			lines.Add("nextuser\t" + NextUserId);
			foreach (var pair in UserIds) lines.Add("user\t" + pair.Key + "\t" + pair.Value);
			foreach (var pair in CouponUses)
				foreach (string user in pair.Value) lines.Add("coupon\t" + pair.Key + "\t" + user);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
