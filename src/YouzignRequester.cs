/*
 * Posts the key and token as form fields to three endpoints of the remote design service
 * (authentication, a page of designs, the profile) and waits on each with WWW inside a coroutine.
 * A non-null error goes to errorLoading; otherwise the raw response text goes to requestReturn,
 * and Designs also passes back the page it asked for so the caller can drop stale replies.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class YouzignRequester : MonoBehaviour
{
	private const string AUTHENTIFICATE_URL = "https://www.youzign.com/api/";
	private const string DESIGNS_URL = "https://www.youzign.com/api/designs/";
	private const string PROFILE_URL = "https://www.youzign.com/api/profile/";

	public IEnumerator Authentificate (string key, string token, UnityAction<string> requestReturn, UnityAction<string> errorLoading)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("key", key);
		form.AddField ("token", token);

		WWW www = new WWW (AUTHENTIFICATE_URL, form);
		yield return www;

		// A failure reported only in the response body still arrives as text and is judged by the
		// parser.
		if (www.error != null)
		{
			errorLoading.Invoke(www.error);
		}
		else
		{
			requestReturn.Invoke(www.text);
		}
	}

	public IEnumerator Designs(int page, int perPage, string key, string token, UnityAction<string, int> requestReturn, UnityAction<string> errorLoading)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("page", page);
		form.AddField ("per_page", perPage);
		form.AddField ("key", key);
		form.AddField ("token", token);

		WWW www = new WWW (DESIGNS_URL, form);
		yield return www;
		if (www.error != null)
		{
			errorLoading.Invoke(www.error);
		}
		else
		{
			requestReturn.Invoke(www.text, page);
		}
	}

	public IEnumerator Profile (string key, string token, UnityAction<string> requestReturn, UnityAction<string> errorLoading)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("key", key);
		form.AddField ("token", token);

		WWW www = new WWW (PROFILE_URL, form);
		yield return www;		
		if (www.error != null)
		{
			errorLoading.Invoke(www.error);
		}
		else
		{
			requestReturn.Invoke(www.text);
		}
	}
}
