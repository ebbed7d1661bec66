/*
 * Coroutines that download an image with WWW and hand the texture to a callback. On an error the
 * callback is skipped and only a log line is written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ImagesLoader : MonoBehaviour
{
	/// <summary>
	/// The design is passed back with the texture so the callback can tell which design each
	/// finished download belongs to.
	/// </summary>
	public IEnumerator LoadDesignImage(Design design, UnityAction<Texture2D, Design> okAction)
	{
        WWW www = new WWW(design.ImageSrc);

        yield return www;

        if (www.error == null)
        {
            okAction(www.texture, design);
        }
        else
        {
            Debug.Log("Design Image Loading Error!");
        }
    }

    public IEnumerator LoadImage(string url, UnityAction<Texture2D> okAction)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            okAction(www.texture);
        }
        else
        {
            Debug.Log("Image Loading Error!");
        }
    }
}
