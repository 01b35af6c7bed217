// Stand-in for the game's time server (not here): http://time.example/now answers the machine's clock,
// moved on by the whole days the host's `day <n>` adds, as seconds since 1970-01-01 UTC.
using System;

namespace StandIn.Servers
{
	public static class TimeServer
	{
		public const string Host = "time.example";
		public const string Path = "/now";

		public static DateTime UtcNow
		{
			get
			{
				ServerState.Load();
				return DateTime.UtcNow.AddDays(ServerState.DayOffset);
			}
		}

		/// <summary>The clock moving on n days (the host's `day <n>`).</summary>
		public static void AddDays(int days)
		{
			ServerState.Load();
			ServerState.DayOffset += days;
			ServerState.Save();
		}

		internal static WebReply Handle()
		{
			long seconds = (long)(UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			return WebReply.Text(seconds.ToString());
		}
	}
}
