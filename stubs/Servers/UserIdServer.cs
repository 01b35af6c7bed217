// Stand-in for the ad plug-in's user-id API (not here): Utility.ApiUrl + "getUserID?packageName=..&deviceName=.."
// gives each device (per app package) one user id, the same one every time it asks, in the JSON CouponID
// reads: {"result":{"id":"100001","becomeid":""}}, or {"errmsg":...} without a device name.
using System.Collections.Generic;

namespace StandIn.Servers
{
	public static class UserIdServer
	{
		public const string Method = "getUserID";

		internal static WebReply Handle(Dictionary<string, string> fields)
		{
			string packageName, deviceName;
			fields.TryGetValue("packageName", out packageName);
			fields.TryGetValue("deviceName", out deviceName);
			if (string.IsNullOrEmpty(deviceName))
				return WebReply.Text(MiniJson.Write(new Dictionary<string, object> { { "errmsg", "deviceName is required" } }));

			ServerState.Load();
			string key = (packageName ?? string.Empty) + "/" + deviceName;
			string id;
			if (!ServerState.UserIds.TryGetValue(key, out id))
			{
				id = (ServerState.NextUserId++).ToString();
				ServerState.UserIds[key] = id;
				ServerState.Save();
			}
			var result = new Dictionary<string, object> { { "id", id }, { "becomeid", string.Empty } };
			return WebReply.Text(MiniJson.Write(new Dictionary<string, object> { { "result", result } }));
		}
	}
}
