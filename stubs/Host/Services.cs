// The host's reach into the stand-in services for the commands that stand for the outside world.
using StandIn.Servers;

namespace Host
{
	public static class Services
	{
		/// <summary>Keeps the stand-in servers' state beside the saved game, or in memory for tests.</summary>
		public static void Start(string saveFolder)
		{
			ServerState.Reset();
			ServerState.FilePath = saveFolder == null ? null : System.IO.Path.Combine(saveFolder, "servers.txt");
		}

		public static void MoveDays(int days)
		{
			TimeServer.AddDays(days);
			StandIn.Trace.Write("clock +" + days + " days");
		}

		public static void Offerwall(int points) { BecomeAdPlugin.PayOfferwall(points); }
	}
}
