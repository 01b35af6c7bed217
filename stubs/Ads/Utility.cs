// Stand-in for the ad plug-in's Utility (the plug-in is not here): the address of its user-id API and the
// name this device goes by.
public static class Utility
{
	public static string ApiUrl = "http://api.adplugin.example/";

	public static string DeviceName
	{
		get { return System.Environment.MachineName; }
	}
}
