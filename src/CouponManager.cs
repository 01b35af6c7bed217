using UnityEngine;
using System.Collections;

/// <summary>
/// Sends a coupon code with the player's user id to the coupon server and raises OnReward with its
/// rewards or OnFailed with its failure code and description (a transport error gives the error as the
/// code, a failed user id request the code "USERID").
/// </summary>
public class CouponManager : Singleton<CouponManager>
{
    private const string CouponServerURL = "http://coupon.example/use";

    public event System.Action<CouponServerData.Reward[]> OnReward;
    public event System.Action<string, string> OnFailed;

    public void CouponCheck(string code)
    {
        // Without a user id yet, one is asked for first, as a purchase does.
        if (string.IsNullOrEmpty(Singleton<CouponID>.Instance.UserID))
        {
            Singleton<CouponID>.Instance.getUserID(
                delegate { StartCoroutine(CouponCheck_process(code)); },
                delegate { Failed("USERID", "no user id"); });
            return;
        }

        StartCoroutine(CouponCheck_process(code));
    }

    IEnumerator CouponCheck_process(string code)
    {
        WWWForm form = new WWWForm();
        form.AddField("coupon", code);
        form.AddField("userId", Singleton<CouponID>.Instance.UserID);

        WWW www = new WWW(CouponServerURL, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Failed(www.error, www.error);
            yield break;
        }

        CouponServerData data = new CouponServerData(www.text);
        if (data.IsSuccess)
        {
            if (OnReward != null)
            {
                OnReward(data.rewards);
            }
        }
        else
        {
            Failed(data.code, data.desc);
        }
    }

    void Failed(string code, string desc)
    {
        if (OnFailed != null)
        {
            OnFailed(code, desc);
        }
    }
}
