/*
 * Fetches the profile through the requester on the same GameObject, wraps the reply in
 * ProfileResponse and passes it on; errors open a dialog instead.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class YouzingProfileUI : MonoBehaviour 
{
	private YouzignRequester _youzing;

	private ProfileResponse _profile;
	private UnityAction<ProfileResponse> _okAction;

	void Start () 
	{
		_youzing = GetComponent<YouzignRequester> ();
	}

	public void LoadProfile(string key, string token, UnityAction<ProfileResponse> okAction)
	{
		// Only the most recent callback is kept.
		_okAction = okAction;
		StartCoroutine (_youzing.Profile (key, token, ParseProfile, ShowError));
	}

	public void ParseProfile(string response)
	{
		_profile = new ProfileResponse (response);
		_okAction.Invoke (_profile);
	}

	public void ShowError(string msg)
	{
		DialogBoxes.CallErrorBox ("Profile Loading Error", msg);
	}
}
