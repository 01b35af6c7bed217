using UnityEngine;
using System.Collections;

/// <summary>
/// Server time. startGetServerTime asks the time server once; Now is its answer moved on by the time
/// passed since. Coming back to the app asks again, so a day passed outside the app is seen.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
    private const string TimeServerURL = "http://time.example/now";

    public bool isSuccess = false;

    private System.DateTime serverTime;
    private float receivedAt;

    /// <summary>
    /// Local time by the server clock; only meaningful once isSuccess is true.
    /// </summary>
    public System.DateTime Now
    {
        get { return serverTime.AddSeconds(Time.realtimeSinceStartup - receivedAt); }
    }

    public void startGetServerTime()
    {
        StartCoroutine(getServerTime_process());
    }

    IEnumerator getServerTime_process()
    {
        WWW www = new WWW(TimeServerURL);
        yield return www;

        long seconds;
        // A failed request keeps the last good time, if any.
        if (string.IsNullOrEmpty(www.error) && long.TryParse(www.text, out seconds))
        {
            System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            serverTime = epoch.AddSeconds(seconds).ToLocalTime();
            receivedAt = Time.realtimeSinceStartup;
            isSuccess = true;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            startGetServerTime();
        }
    }
}
