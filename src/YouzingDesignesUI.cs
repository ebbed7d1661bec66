/*
 * Requests a page of six designs through the requester on the same GameObject, stopping any
 * request still running, and parses the reply into DesignResponse. Errors open a dialog and the
 * callback is not called.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class YouzingDesignesUI : MonoBehaviour {

	private YouzignRequester _youzing;

	private const int DESIGNES_ON_PAGE = 6;
	private Coroutine _loading;

	private DesignResponse _designsPage;
	private UnityAction<DesignResponse> _okAction;
	private int _page;

	void Start () 
	{
		_youzing = GetComponent<YouzignRequester> ();
	}

	public void LoadPage(int pageNum, string key, string token, UnityAction<DesignResponse> okAction)
	{
		_page = pageNum;
		_okAction = okAction;
		if (_loading != null) 
		{
			StopCoroutine (_loading);
		}
		_loading = StartCoroutine (_youzing.Designs (pageNum, DESIGNES_ON_PAGE, key, token , ParsePage, ErrorOnLoad));
	}

	public void ParsePage (string response, int pageNum)
	{
		_designsPage = new DesignResponse (response);
		// A reply for an older page number is parsed but not forwarded.
		if (pageNum == _page)
		{
			_okAction.Invoke (_designsPage);
		}
	}

	public void ErrorOnLoad (string msg)
	{
		DialogBoxes.CallErrorBox ("Designes Loading Error", msg);
	}
}
