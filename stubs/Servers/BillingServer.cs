// Stand-in for the billing consume server (not here): https://billing.pelrara.example/ with the methods
// consume, consumeConfirm and getBillingList (form field "userId", and "refs" a JSON array for the confirm)
// answers the JSON PaymentWallManager reads: {"code":"31000000","desc":..,"data":[{"ref":..,"product_id":..,
// "flag":1}]}, codes as its MSGCODE (31000000 done, 30000001 bad value, 30000002 nothing found). No payment
// is ever made here: a purchase exists only when a test records one with RecordPaidPurchase. Flag 1 is a
// paid purchase not yet confirmed as delivered, 2 one confirmed.
using System.Collections.Generic;

namespace StandIn.Servers
{
	public static class BillingServer
	{
		public const string Host = "billing.pelrara.example";

		const string Successed = "31000000";
		const string InvalidValue = "30000001";
		const string Nothing = "30000002";

		class Purchase
		{
			public string refId;
			public string userId;
			public string productId;
			public int flag;
		}

		static readonly List<Purchase> purchases = new List<Purchase>();
		static int nextRef = 1;

		/// <summary>
		/// For tests only: records that the user paid for the product on the payment page, for the consume
		/// server to report. Returns the purchase's ref.
		/// </summary>
		public static string RecordPaidPurchase(string userId, string productId)
		{
			var purchase = new Purchase { refId = "ref" + (nextRef++), userId = userId, productId = productId, flag = 1 };
			purchases.Add(purchase);
			Trace.Write("billing paid " + productId + " by " + userId + " (" + purchase.refId + ")");
			return purchase.refId;
		}

		internal static void Clear()
		{
			purchases.Clear();
			nextRef = 1;
		}

		internal static WebReply Handle(string method, Dictionary<string, string> fields)
		{
			string userId;
			fields.TryGetValue("userId", out userId);
			if (method != "consume" && method != "consumeConfirm" && method != "getBillingList")
				return WebReply.Error("404 Not Found");
			if (string.IsNullOrEmpty(userId)) return Reply(InvalidValue, "userId is required", null);

			var data = new List<object>();
			if (method == "consume")
			{
				foreach (Purchase p in purchases)
					if (p.userId == userId && p.flag == 1) data.Add(Item(p, false));
				return data.Count == 0 ? Reply(Nothing, "no purchase", null) : Reply(Successed, "ok", data);
			}
			if (method == "getBillingList")
			{
				foreach (Purchase p in purchases)
					if (p.userId == userId) data.Add(Item(p, true));
				return data.Count == 0 ? Reply(Nothing, "no purchase", null) : Reply(Successed, "ok", data);
			}

			string refs;
			fields.TryGetValue("refs", out refs);
			object list;
			try { list = MiniJson.Parse(refs ?? string.Empty); }
			catch (System.FormatException) { return Reply(InvalidValue, "refs is not a JSON array", null); }
			if (!(list is List<object>)) return Reply(InvalidValue, "refs is not a JSON array", null);
			foreach (object r in (List<object>)list)
			{
				foreach (Purchase p in purchases)
				{
					if (p.userId == userId && p.refId == r as string && p.flag == 1)
					{
						p.flag = 2;
						data.Add(p.refId);
						Trace.Write("billing consumed " + p.refId);
					}
				}
			}
			return data.Count == 0 ? Reply(Nothing, "nothing to confirm", null) : Reply(Successed, "ok", data);
		}

		static Dictionary<string, object> Item(Purchase p, bool withFlag)
		{
			var item = new Dictionary<string, object> { { "ref", p.refId }, { "product_id", p.productId } };
			if (withFlag) item["flag"] = p.flag;
			return item;
		}

		static WebReply Reply(string code, string desc, List<object> data)
		{
			var reply = new Dictionary<string, object> { { "code", code }, { "desc", desc } };
			if (data != null) reply["data"] = data;
			return WebReply.Text(MiniJson.Write(reply));
		}
	}
}
