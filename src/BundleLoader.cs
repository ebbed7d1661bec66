using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class BundleLoader
{
    /// <summary>
    /// Shared by all overloads and never emptied in this class, so once added a bundle stays
    /// referenced for the life of the program.
    /// </summary>
    private static Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

    public static IEnumerator LoadFromCacheOrDownloadBundle(string bundleUrl, int version, UnityAction<AssetBundle> okAction, UnityAction errorAction)
    {
        // A hit calls okAction on the coroutine's first step, with no frame of waiting and no
        // download.
        if (_bundles.ContainsKey(bundleUrl))
        {
            okAction(_bundles[bundleUrl]);
            yield break;
        }

        // Two loads of the same URL started before either finishes both miss the cache; the first
        // to finish is kept.
        var www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
        yield return www;

        // A non-null error means failure; nothing is stored, so the next call for this URL tries
        // the download again.
        if (www.error != null)
        {
            Debug.Log("WWW download had an error:" + www.error + " - " + bundleUrl+ "; version "+ version);
            errorAction();
        }
        else
        {
            // Add throws on a duplicate key, so a URL already stored while this download was
            // waiting is left as it is.
            if (!_bundles.ContainsKey(bundleUrl))
                _bundles.Add(bundleUrl, www.assetBundle);
            okAction(www.assetBundle);
        }
    }

    /// <summary>
    /// Same flow as the first overload; animInitAction is not called here but handed to okAction
    /// with the bundle.
    /// </summary>
    public static IEnumerator LoadFromCacheOrDownloadBundle(string bundleUrl, int version, UnityAction<AssetBundle, UnityAction> okAction, UnityAction errorAction,UnityAction animInitAction)
    {
        if (_bundles.ContainsKey(bundleUrl))
        {
            okAction(_bundles[bundleUrl], animInitAction);
            yield break;
        }

        var www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("WWW download had an error:" + www.error + " - " + bundleUrl + "; version " + version);
            errorAction();
        }
        else
        {
            if (!_bundles.ContainsKey(bundleUrl))
                _bundles.Add(bundleUrl, www.assetBundle);
            okAction(www.assetBundle, animInitAction);
        }
    }

    /// <summary>
    /// Same flow, with xmlInfo passed through to okAction; unlike the first two overloads, a
    /// failure is not logged.
    /// </summary>
    public static IEnumerator LoadFromCacheOrDownloadBundle(string bundleUrl, int version, UnityAction<AssetBundle, AnimationXmlInfo> okAction, AnimationXmlInfo xmlInfo, UnityAction errorAction)
    {
        if (_bundles.ContainsKey(bundleUrl))
        {
            okAction(_bundles[bundleUrl], xmlInfo);
            yield break;
        }

        var www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
        yield return www;

        if (www.error != null)
        {
            errorAction();
        }
        else
        {
            if (!_bundles.ContainsKey(bundleUrl))
                _bundles.Add(bundleUrl, www.assetBundle);
            okAction(www.assetBundle, xmlInfo);
        }
    }

    /// <summary>
    /// Same flow; animId is passed through to okAction unchanged.
    /// </summary>
    public static IEnumerator LoadFromCacheOrDownloadBundle(string bundleUrl, int version, UnityAction<AssetBundle, string> okAction, string animId, UnityAction errorAction)
    {
        if (_bundles.ContainsKey(bundleUrl))
        {
            okAction(_bundles[bundleUrl], animId);
            yield break;
        }

        var www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
        yield return www;

        if (www.error != null)
        {
            errorAction();
        }
        else
        {
            if (!_bundles.ContainsKey(bundleUrl))
                _bundles.Add(bundleUrl, www.assetBundle);
            okAction(www.assetBundle, animId);
        }
    }

    /// <summary>
    /// Adds progress reporting: loadedAction goes to okAction alongside animId, and loadingAction
    /// is called only while a download is in flight, never on a cache hit.
    /// </summary>
    public static IEnumerator LoadFromCacheOrDownloadBundle(string bundleUrl, int version, UnityAction<AssetBundle, string, UnityAction<GameObject>> okAction, string animId, UnityAction errorAction, UnityAction<float> loadingAction, UnityAction<GameObject> loadedAction)
    {
        if (_bundles.ContainsKey(bundleUrl))
        {
            okAction(_bundles[bundleUrl], animId, loadedAction);
            yield break;
        }

        var www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
        while (!www.isDone)
        {
            // Progress is the WWW's completion fraction, from 0 to 1.
            loadingAction(www.progress);
            yield return www;
        }

        if (www.error != null)
        {
            errorAction();
        }
        else
        {
            if (!_bundles.ContainsKey(bundleUrl))
                _bundles.Add(bundleUrl, www.assetBundle);
            okAction(www.assetBundle, animId, loadedAction);
        }
    }

    /// <summary>
    /// Same as the previous overload, except that okAction's callback takes a TextAsset instead of
    /// a GameObject.
    /// </summary>
    public static IEnumerator LoadFromCacheOrDownloadBundle(string bundleUrl, int version, UnityAction<AssetBundle, string, UnityAction<TextAsset>> okAction, string animId, UnityAction errorAction, UnityAction<float> loadingAction, UnityAction<TextAsset> loadedAction)
    {
        if (_bundles.ContainsKey(bundleUrl))
        {
            okAction(_bundles[bundleUrl], animId, loadedAction);
            yield break;
        }

        var www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
        while (!www.isDone)
        {
            loadingAction(www.progress);
            yield return www;
        }

        if (www.error != null)
        {
            errorAction();
        }
        else
        {
            if (!_bundles.ContainsKey(bundleUrl))
                _bundles.Add(bundleUrl, www.assetBundle);
            okAction(www.assetBundle, animId, loadedAction);
        }
    }
}
