/*
 * Downloads an asset bundle through the WWW cache and hands it to a callback. A failed download
 * shows an error box and quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIAnimationsLoader : MonoBehaviour
{
    private IEnumerator LoadUIAnimation(string bundleUrl, int version, UnityAction<AssetBundle> bundleAction)
    {
        var www = WWW.LoadFromCacheOrDownload(bundleUrl, version);
        while (!www.isDone)
        {
            // Yielding a plain bool waits one frame, so this polls isDone once per frame.
            yield return www.isDone;
        }

        if (www.error != null)
        {
            Debug.Log("WWW download had an error:" + www.error + " - " + bundleUrl);
            DialogBoxes.CallErrorBox("Connection error!", "Application need internet connection to load data. Try again later.");

            CloseApplacationOnError();
        }
        else
        {
            bundleAction(www.assetBundle);
        }
    }

    private void CloseApplacationOnError()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }
}
