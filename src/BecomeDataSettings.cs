/*
 * Stores ad settings as a ScriptableObject asset. Offerwall, video and banner each have a master
 * switch, plus a toggle and key strings for each provider. The key defaults are placeholder
 * prompts, not usable keys, and nothing in the shown code reads these fields.
 */
using UnityEngine;

public class BecomeDataSettings : ScriptableObject
{
    #region Define
    /// <summary>
    /// These are static and not readonly, so they belong to the type rather than to any asset, are
    /// not per-asset inspector fields, and can be reassigned at runtime.
    /// </summary>
    public static string DEFINE_TNK = "Tnk";
    public static string DEFINE_ADPOPCORN = "Adpopcorn";
    public static string DEFINE_NAS = "Nas";
    public static string DEFINE_TAPJOY = "Tapjoy";
    public static string DEFINE_UNITYADS = "UnityAds";
    public static string DEFINE_VUNGLE = "Vungle";
    public static string DEFINE_YOMOB = "YoMob";
    #endregion   

    #region Offerwall
    /// <summary>
    /// Defaults to true, while every offerwall provider toggle below defaults to false.
    /// </summary>
    public bool OfferwallsAPI = true;

    public bool OfferwallTnkAPI;
    public string OfferwallTnkKey = "Tnk App ID를 입력하세요.";

    public bool OfferwallAdpopcornAPI;

    public bool OfferwallAdpopcornLiveOps;
    public string OfferwallAdpopcornAppKey = "Igaworks App Key를 입력하세요.";
    public string OfferwallAdpopcornHashKey = "Igaworks Hash Key를 입력하세요.";

    public bool OfferwallNasAPI;
    public string OfferwallNasAppKey = "Nas App Key를 입력하세요.";
    public string OfferwallNasItemId = "Nas ItemId를 입력하세요.";

    public bool OfferwallTapjoyAPI;
    public string OfferwallTapjoyPlacementName = "offerwall_unit"; 
    #endregion

    #region Video
    public bool VideoAPI = true;

    public bool VideoUnityAdsAPI;
    public string VideoUnityAdsKey = "App Key를 입력하세요.";

    public bool VideoVungleAPI;
    public string VideoVungleAppID = "App ID를 입력하세요.";

    /// <summary>
    /// This provider toggle starts enabled, unlike the other providers' toggles.
    /// </summary>
    public bool VideoYoMobAPI = true;
    public string VideoYoMobAppID = "App ID를 입력하세요.";
    public string VideoYoMobChannelID = "ChannelId를 입력하세요.";
    #endregion

    #region Banner
    public bool BannerAPI = true;

    public bool BannerAdmobAPI;
    public string BannerAdmobKey = "Banner Key를 입력하세요.";

    public bool BannerCaulyAPI;
    public string BannerCaulyKey = "Banner Key를 입력하세요.";
    #endregion
}
