using SimpleJSON;

/// <summary>
/// The coupon server's answer: code "OK" with the rewards, or a failure code and its description.
/// </summary>
public class CouponServerData
{
    public const string SuccessCode = "OK";

    /// <summary>
    /// compIdx is the reward kind CouponPopUp pays (0 to 4); compCnt the amount, used as gold by kind 1.
    /// </summary>
    public class Reward
    {
        public int compIdx;
        public int compCnt;
    }

    public string code;
    public string desc;
    public Reward[] rewards;

    public CouponServerData(string json)
    {
        JSONNode node = JSON.Parse(json);
        code = node["code"].Value;
        desc = node["desc"].Value;

        JSONNode list = node["rewards"];
        rewards = new Reward[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            rewards[i] = new Reward();
            rewards[i].compIdx = list[i]["compIdx"].AsInt;
            rewards[i].compCnt = list[i]["compCnt"].AsInt;
        }
    }

    public bool IsSuccess
    {
        get { return code == SuccessCode; }
    }
}
