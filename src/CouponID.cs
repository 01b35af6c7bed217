/*
 * Requests a user ID from the web API for the configured package name and device name, and stores
 * it in PlayerPrefs. Awake starts one request with no callbacks when the network is reachable and
 * no ID is stored yet. getUserID resets the success flag and retry counter before starting a
 * request with callbacks. The coroutine's finally block reads that shared state to decide between
 * another attempt and the fail callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Events;

public class CouponID : Singleton<CouponID>
{
    private const string BecomeUserIDKey = "BecomeUserID";
    private bool getUserIDSuccess;
    /// <summary>
    /// Attempts made after the first. With retryTime 3, a request that keeps failing runs four
    /// times: the counter goes 0→1→2→3, and at 3 FailCallback fires.
    /// </summary>
    private int getUserIDRetry;
    public int retryTime = 3;
    public string packageName = string.Empty;

    public string UserID
    {
        get
        {
            // Callers get an empty string until an ID has been cached.
            if (PlayerPrefs.HasKey(BecomeUserIDKey))
            { return PlayerPrefs.GetString(BecomeUserIDKey); }
            return string.Empty;
        }
    }

    public void DeleteBecomeUserID()
    {
        PlayerPrefs.DeleteKey(BecomeUserIDKey);
    }


    private void Awake()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        if (!PlayerPrefs.HasKey(BecomeUserIDKey))
        {
            StartCoroutine(getUserID_process());
        }
    }


    public void getUserID(UnityAction successCallback, UnityAction failCallback = null)
    {
        this.getUserIDSuccess = false;
        this.getUserIDRetry = 0;

        // Stops every coroutine on this component, including a request started by Awake, before
        // restarting with fresh counters.
        StopAllCoroutines();
        StartCoroutine(getUserID_process(successCallback, failCallback));
    }

    IEnumerator getUserID_process(UnityAction SuccessCallback = null, UnityAction FailCallback = null)
    {
        string url = Utility.ApiUrl + "getUserID?packageName=" + WWW.EscapeURL(packageName) + "&deviceName=" + WWW.EscapeURL(Utility.DeviceName);
        //當使用WWW的Constructor時，通常是送Post或Get，也就是DoHttp_WWW
        WWW www = new WWW(url);
        try
        {
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                JSONObject json = new JSONObject();
                string id;
                string becomeid;
                json = JSONObject.Parse(www.text);
                if (json["errmsg"] == null)
                {
                    id = json["result"]["id"];
                    becomeid = json["result"]["becomeid"];
                    this.getUserIDSuccess = true;
                    // The ID is cached only when becomeid is null or empty. Otherwise success is
                    // still reported, but nothing is stored.
                    if (becomeid == null || becomeid == string.Empty)
                    {
                        PlayerPrefs.SetString(BecomeUserIDKey, id);
                        PlayerPrefs.Save();
                    }
                    if (SuccessCallback != null)
                    {
                        SuccessCallback();
                    }
                    yield break;
                }
            }
        }
        finally
        {
            // This runs on every exit. After the yield break on success the flag is true, so no
            // retry starts. A retry is a new coroutine that keeps the same callbacks and the
            // shared counter.
            if (!this.getUserIDSuccess)
            {
                if (this.getUserIDRetry < this.retryTime)
                {
                    this.getUserIDRetry++;
                    StartCoroutine(getUserID_process(SuccessCallback, FailCallback));
                }
                else
                {
                    if (FailCallback != null)
                    {
                        FailCallback();
                    }
                }
            }
        }
    }
}
