// Test helper: boots the game through the host's own code with the saved game kept in memory.
using System.IO;
using System.Linq;
using Host;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class Play
	{
		public readonly HostGame Game;
		public readonly StringWriter Output = new StringWriter();

		public Play(string saveFolder = null)
		{
			// a new start of the app: the game's statics from an earlier start are gone too
			AssetBundleManager.UnloadAll(false);
			typeof(BundleManager.BundleLogic).GetField("OnCompleteLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			TransLanguageManager.Instance = new TransLanguageManager.instance();
			baseManager.fadeDuration = 0.7f;
			Device.Online = true;
			Game = new HostGame(Output);
			Game.Boot(saveFolder);
		}

		public Play Do(params string[] commands)
		{
			foreach (var c in commands) Game.Command(c);
			return this;
		}

		/// <summary>Forgets what was traced so far.</summary>
		public Play Mark() { Trace.Lines.Clear(); return this; }

		public bool Saw(string line) { return Trace.Lines.Any(l => l.Contains(line)); }

		public string Text { get { return Output.ToString(); } }

		public static DataTable Data { get { return DataTable.Instance; } }
		public static string T(string key) { return TransLanguageManager.Instance.getTranslateText(key); }
		public static string Scene() { return BCSceneManager.Instance.CurrentScene().name; }
		public static string Scenes() { return HostGame.Show().Split('\n')[0]; }
		public static string Layers() { return HostGame.Show().Split('\n').First(l => l.StartsWith("layers:")); }

		/// <summary>Closes the open layers with the back key, as far as they allow it.</summary>
		public static Play Close(Play p)
		{
			for (int i = 0; i < 8 && Layers() != "layers: "; i++) p.Do("back", "wait 1");
			return p;
		}
	}
}
