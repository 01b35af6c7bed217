using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the asset bundles loaded in this run, one per url and version, and downloads the missing
/// ones through the engine's cache, reporting each step to the download scene.
/// </summary>
public static class AssetBundleManager
{
    /// <summary>
    /// Progress of the current download, 0 to 1; called each frame while it runs and once more at
    /// its end.
    /// </summary>
    public static System.Action<float> OnDLProgress;
    /// <summary>
    /// Called as each download starts.
    /// </summary>
    public static System.Action OnStartStep;
    /// <summary>
    /// Called with the request's error when a download fails; the bundle is not kept.
    /// </summary>
    public static System.Action<string> OnDLFailed;

    private static Dictionary<string, AssetBundle> dictAssetBundles = new Dictionary<string, AssetBundle>();

    private static string keyName(string url, int version)
    {
        return url + version.ToString();
    }

    /// <summary>
    /// The bundle loaded for this url and version, or null. A version already in the cache from an
    /// earlier run is loaded from it here, since the cache answers at once.
    /// </summary>
    public static AssetBundle getAssetBundle(string url, int version)
    {
        AssetBundle bundle;

        if (dictAssetBundles.TryGetValue(keyName(url, version), out bundle))
        {
            return bundle;
        }

        if (Caching.IsVersionCached(url, version))
        {
            WWW www = WWW.LoadFromCacheOrDownload(url, version, 0);

            if (www.isDone && string.IsNullOrEmpty(www.error) && www.assetBundle != null)
            {
                dictAssetBundles.Add(keyName(url, version), www.assetBundle);
                return www.assetBundle;
            }
        }

        return null;
    }

    /// <summary>
    /// Loads the bundle from the cache, or downloads it into the cache, and keeps it. Does nothing
    /// when this url and version are already loaded; a failed download never ends.
    /// </summary>
    public static IEnumerator downloadAssetBundle(string url, int version, uint crc)
    {
        string key = keyName(url, version);

        if (dictAssetBundles.ContainsKey(key))
        {
            yield break;
        }

        if (OnStartStep != null)
        {
            OnStartStep();
        }

        WWW www = WWW.LoadFromCacheOrDownload(url, version, crc);

        while (!www.isDone)
        {
            if (OnDLProgress != null)
            {
                OnDLProgress(www.progress);
            }
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            if (OnDLFailed != null)
            {
                OnDLFailed(www.error);
            }
            // The load goes no further: the failure's popup quits the app.
            while (true)
            {
                yield return null;
            }
        }

        if (OnDLProgress != null)
        {
            OnDLProgress(www.progress);
        }

        if (!dictAssetBundles.ContainsKey(key))
        {
            dictAssetBundles.Add(key, www.assetBundle);
        }
    }

    public static int bundleCount()
    {
        return dictAssetBundles.Count;
    }

    /// <summary>
    /// Unloads every kept bundle; with true the objects loaded from them are destroyed too.
    /// </summary>
    public static void UnloadAll(bool allObjects)
    {
        foreach (AssetBundle bundle in dictAssetBundles.Values)
        {
            if (bundle != null)
            {
                bundle.Unload(allObjects);
            }
        }
        dictAssetBundles.Clear();
    }
}
