/*
 * Carries one bundle load request: URL, cache version, error callback and one of two success
 * callback shapes. Type records which constructor built it, 1 for OkAction alone and 2 for
 * OkAction2 with XmlInfo, so a consumer knows which callback to call.
 */
using UnityEngine;
using UnityEngine.Events;

public class BundleInfo
{
    public string URL;
    public int Version;
    public UnityAction<AssetBundle> OkAction;
    public UnityAction<AssetBundle, AnimationXmlInfo> OkAction2;
    public AnimationXmlInfo XmlInfo;
    public UnityAction ErrorAction;
    public int Type = -1;

    public BundleInfo(string bundleUrl, int version, UnityAction<AssetBundle> okAction, UnityAction errorAction)
    {
        URL = bundleUrl;
        Version = version;
        OkAction = okAction;
        ErrorAction = errorAction;
        Type = 1;
    }

    public BundleInfo(string bundleUrl, int version, UnityAction<AssetBundle, AnimationXmlInfo> okAction, AnimationXmlInfo xmlInfo, UnityAction errorAction)
    {
        URL = bundleUrl;
        Version = version;
        OkAction2 = okAction;
        XmlInfo = xmlInfo;
        ErrorAction = errorAction;
        Type = 2;
    }
}
