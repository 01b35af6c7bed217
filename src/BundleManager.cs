/*
 * Runs the resource download screen. BundleLogic reads the bundle list, picks a server URL by
 * language and downloads, one at a time, each bundle that AssetBundleManager doesn't already
 * return. BundleManager meanwhile shows progress, a random tip at each step and a rotating
 * background. Start wires AssetBundleManager's progress and step callbacks to the UI and
 * subscribes LoadEnd before loading begins. The static bundleData map, built by the first
 * BundleLogic constructed, backs the static getAssetBundle lookups used elsewhere.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BundleManager : MonoBehaviour
{
    /// <summary>
    /// BundleData entries map to these values by position, so this order must match the order of
    /// the XML entries.
    /// </summary>
    public enum BundleName
    {
        bg,
        minicut,
        insertimg,

        character,
        prologue,
        ending,
        record,

        illust,
        share_illust
    }

    /// <summary>
    /// Translation keys; one is picked at random each time a download step starts.
    /// </summary>
    private string[] ments = {
        "RESOURCE_DOWN-MENT_1",
        "RESOURCE_DOWN-MENT_2",
        "RESOURCE_DOWN-MENT_3",
        "RESOURCE_DOWN-MENT_4",
        "RESOURCE_DOWN-MENT_5",
        "RESOURCE_DOWN-MENT_6"
    };

    /// <summary>
    /// Background image names under ResourceScene/png, shown in turn.
    /// </summary>
    private string[] bgs = {
        "1",
        "2",
        "3",
    };

    public UILabel message;
    public UILabel progressLabel;
    public UIProgressBar progress;
    public UI2DSprite bg;

    private BundleLogic logic;

    void Awake()
    {
        logic = new BundleLogic();

        // Background rotation starts here with a 5-second interval and keeps going for as long as
        // this object runs coroutines.
        StartCoroutine(BgChange(5f));
    }

    private int bgIdx = 0;

    IEnumerator Start()
    {
        baseManager.ActiveBanner(false);

        AssetBundleManager.OnDLProgress = updateProgress;
        AssetBundleManager.OnStartStep = RandomMessage;

        // Subscribes to a static event, which LoadBundles clears after firing it once.
        BundleLogic.OnCompleteLoad += LoadEnd;

        yield return StartCoroutine(logic.LoadBundles());
    }

    IEnumerator BgChange(float nextTime)
    {
        // bgIdx only increases, and the modulo wraps it: 0, 1, 2, 3 pick "1", "2", "3", "1".
        bg.sprite2D = Resources.Load<Sprite>("ResourceScene/png/" + bgs[bgIdx++ % bgs.Length]);
        yield return new WaitForSeconds(nextTime);
        // Each run starts the next run instead of looping.
        StartCoroutine(BgChange(nextTime));
    }

    public void RandomMessage()
    {
        int idx = Random.Range(0, ments.Length);
        message.text = TransLanguageManager.Instance.getTranslateText(ments[idx]);
    }

    public void updateProgress(float p)
    {
        progress.value = p;

        // Below 1, the label shows the percentage and the bundle counter; p 0.456 with bIdx 3 of 9
        // gives "45% (3/9)".
        if(p < 1f)
        {
            progressLabel.text = ((int)(p*100f)).ToString()+ "%";
            progressLabel.text = string.Format("{0}% ({1}/{2})", ((int)(p * 100f)).ToString(), logic.bIdx, logic.bundleCount);
        } 
        else
        {
            // At 1 or above, the label switches to the apply message.
            patching();
        }
    }

    public void patching()
    {
        progressLabel.text = TransLanguageManager.Instance.getTranslateText("RESOURCE_APPLY");
    }

    public void LoadEnd()
    {
        message.text = TransLanguageManager.Instance.getTranslateText("RESOURCE_COMPLETE");
    }

    public class BundleLogic
    {
        public class bundleInfo
        {
            public string bundleName = string.Empty;
            public int version = 0;
			public uint crc = 0;
        }

        /// <summary>
        /// Server base URL; each bundle name is appended to it.
        /// </summary>
        public string CommonUrl = string.Empty;

        private List<bundleInfo> bundleList = null;
        /// <summary>
        /// Static and shared by every instance, keyed by BundleName in list order.
        /// </summary>
        private static Dictionary<BundleName, bundleInfo> bundleData = null;
        
        public int bundleCount { get { return bundleData.Count; } }
        /// <summary>
        /// Advanced before each bundle is checked, so it counts from 1 during the load.
        /// </summary>
        public int bIdx = 0;

        public Dictionary<BundleName, bundleInfo> getBundleInfo() { return bundleData; }

        public BundleLogic()
        {
            // Indexed by the integer value of GlobalLanguage; with five entries, that value must
            // be below 5.
            string[] bundleUrl = new string[] { // 서버 주소
                "https://bundles.example/game/Android/",  // Kor
                "https://bundles.example/game_global/Android/JPN/", // JPN
                "https://bundles.example/game_global/Android/THA/",  // THA
                "https://bundles.example/game_global/Android/CHN/", // CHN
                "https://bundles.example/game/Android/",  // Kor
            };

            CommonUrl = bundleUrl[(int)TransLanguageManager.Instance.GlobalLanguage];

            // Each instance reads the list again, while the shared map is built only from the
            // first read.
            bundleList = XmlParser.Read<bundleInfo>("ResourceScene/Android/BundleData", false, false, false);
            if (bundleData == null)
            {
                bundleData = new Dictionary<BundleName, bundleInfo>();
                for(int i=0; i < bundleList.Count; i++)
                {
                    // Entry i becomes BundleName i; with fewer entries than enum values, later
                    // names are absent and lookups by them throw.
                    bundleData.Add((BundleName)i, bundleList[i]);
                }
            }
        }

        /// <summary>
        /// Static, so handlers persist across instances until LoadBundles fires and clears them.
        /// </summary>
        public static event EventDelegate.Callback OnCompleteLoad;

        /// <summary>
        /// Returns true only if every listed bundle version is in Unity's cache. On the first miss
        /// it opens a popup whose OK pushes the Resource scene, and returns false.
        /// </summary>
        public bool CacheCheck()
        {
            for (int i = 0; i < bundleList.Count; i++)
            {
                string url = CommonUrl + bundleList[i].bundleName;
                int version = bundleList[i].version;
                if (!Caching.IsVersionCached(url, version))
                {
                    Singleton<MasterPopUpManager>.Instance.OkPopUpOpen(TransLanguageManager.Instance.getTranslateText("RESOURCE_ALERT_1"), delegate
                    {
                        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.Resource.ToString(), null);
                        BC21ADLib.HideADIcon();
                    });

                    return false;
                }
            }

            return true;
        }
        
        public IEnumerator LoadBundles()
        {
            // Set for this load only and cleared at the end.
            AssetBundleManager.OnDLFailed = LoadFail;

            // BundleLogic is not a MonoBehaviour, so this temporary object hosts the download
            // coroutines and is destroyed after the loop.
            GameObject BDLoadObj = new GameObject();
            BDLoadObj.AddComponent<emptyScript>();

            for (int i = 0; i < bundleList.Count; i++)
            {
                bIdx++;
                // Downloads only the bundles AssetBundleManager doesn't already return, waiting
                // for each download before moving on.
                if (AssetBundleManager.getAssetBundle(CommonUrl + bundleList[i].bundleName, bundleList[i].version)==null)
                {
                    yield return BDLoadObj.GetComponent<emptyScript>().StartCoroutine(AssetBundleManager.downloadAssetBundle(CommonUrl + bundleList[i].bundleName, bundleList[i].version, bundleList[i].crc));
                }
            }

            if (BDLoadObj != null) Destroy(BDLoadObj);

            // Fires once, then drops all handlers so that a later load doesn't call them again.
            if (OnCompleteLoad != null) { OnCompleteLoad(); OnCompleteLoad = null; }

            AssetBundleManager.OnDLFailed = null;
        }

        public void LoadFail(string error)
        {
            // A download failure ends with the app quitting once OK is pressed.
            Singleton<MasterPopUpManager>.Instance.OkPopUpOpen(TransLanguageManager.Instance.getTranslateText("RESOURCE_ALERT_2"), delegate
            {
                Application.Quit();
            });
        }

        public static AssetBundle getAssetBundle(BundleName name)
        {
            // A fresh BundleLogic re-reads the XML on each call; the indexer on the shared map
            // throws for a name that isn't in it.
            BundleLogic logic = new BundleLogic();
            bundleInfo bundle = logic.getBundleInfo()[name];
            return AssetBundleManager.getAssetBundle(logic.CommonUrl + bundle.bundleName, bundle.version);
        }

        public static AssetBundle getAssetBundle(string name)
        {
            BundleLogic logic = new BundleLogic();
            bundleInfo bundle = logic.getBundleInfo(name);
            return AssetBundleManager.getAssetBundle(logic.CommonUrl + bundle.bundleName, bundle.version);
        }

        /// <summary>
        /// Linear search by exact bundle name; the first match wins, and null is returned if there
        /// is none.
        /// </summary>
        public bundleInfo getBundleInfo(string name)
        {
            for(int i=0; i < bundleList.Count; i++)
            {
                if(bundleList[i].bundleName == name)
                {
                    return bundleList[i];
                }
            }

            return null;
        }
    }
}
