// Stand-in for the coupon server (not here): http://coupon.example/use with the form fields "coupon" and
// "userId" checks the code against a small table and answers JSON that CouponManager reads:
// {"code":"OK","desc":..,"rewards":[{"compIdx":k,"compCnt":n},..]} (kinds 0..4 of CouponPopUp.getReward)
// or {"code":c,"desc":..} with one of the failure codes CouponPopUp.Onfailed knows: IC unknown code,
// CEA expired, CUBU already used by this user, CUA a one-user code already used by another user, NEU no
// user id. Each user's uses are remembered.
using System;
using System.Collections.Generic;

namespace StandIn.Servers
{
	public static class CouponServer
	{
		public const string Host = "coupon.example";
		public const string Path = "/use";
		public const string Success = "OK";

		class Coupon
		{
			public int[][] rewards;      // {compIdx, compCnt} each
			public bool oneUser;         // only the first user to enter it gets it
			public DateTime expires = DateTime.MaxValue;
		}

		static readonly Dictionary<string, Coupon> Table = new Dictionary<string, Coupon>
		{
			{ "RESV-GIFT-0000", new Coupon { rewards = new[] { new[] { 0, 1 } } } },
			{ "EVNT-GOLD-0060", new Coupon { rewards = new[] { new[] { 1, 60 } } } },
			{ "INST-GIFT-0002", new Coupon { rewards = new[] { new[] { 2, 1 } } } },
			{ "FANC-PACK-0003", new Coupon { rewards = new[] { new[] { 3, 1 } } } },
			{ "GOLD-PACK-0004", new Coupon { rewards = new[] { new[] { 4, 1 } } } },
			{ "LUCK-GOLD-0500", new Coupon { rewards = new[] { new[] { 1, 500 } }, oneUser = true } },
			{ "OPEN-GOLD-2016", new Coupon { rewards = new[] { new[] { 1, 100 } }, expires = new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Utc) } },
		};

		internal static WebReply Handle(Dictionary<string, string> fields)
		{
			string code, userId;
			fields.TryGetValue("coupon", out code);
			fields.TryGetValue("userId", out userId);
			code = (code ?? string.Empty).Trim().ToUpperInvariant();

			ServerState.Load();
			Coupon coupon;
			List<string> users;
			if (!ServerState.CouponUses.TryGetValue(code, out users)) users = new List<string>();

			if (string.IsNullOrEmpty(userId)) return Failure("NEU", "no such user");
			if (!Table.TryGetValue(code, out coupon)) return Failure("IC", "invalid coupon code");
			if (TimeServer.UtcNow >= coupon.expires) return Failure("CEA", "coupon expired");
			if (users.Contains(userId)) return Failure("CUBU", "coupon already used");
			if (coupon.oneUser && users.Count > 0) return Failure("CUA", "coupon already used by another user");

			users.Add(userId);
			ServerState.CouponUses[code] = users;
			ServerState.Save();

			var rewards = new List<object>();
			foreach (int[] reward in coupon.rewards)
				rewards.Add(new Dictionary<string, object> { { "compIdx", reward[0] }, { "compCnt", reward[1] } });
			return WebReply.Text(MiniJson.Write(new Dictionary<string, object> { { "code", Success }, { "desc", "ok" }, { "rewards", rewards } }));
		}

		static WebReply Failure(string code, string desc)
		{
			return WebReply.Text(MiniJson.Write(new Dictionary<string, object> { { "code", code }, { "desc", desc } }));
		}
	}
}
