/*
 * Sends the key and token through the requester on the same GameObject, wraps the reply in
 * AuthentificationResponse and passes it on; transport errors open a dialog instead.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class YouzingLoginUI : MonoBehaviour 
{
	private YouzignRequester _youzing;

	private AuthentificationResponse _authentification;

	private UnityAction<AuthentificationResponse> _okAction;

	void Start () 
	{
		_youzing = GetComponent<YouzignRequester> ();
	}

	public void CheckAuthentification (string key, string token,  UnityAction<AuthentificationResponse> ok)
	{
		// Overwritten per call, so a pending earlier reply reaches the newest callback.
		_okAction = ok;
		StartCoroutine (_youzing.Authentificate (key, token, ParseAuthentification, ShowError));
	}

	private void ParseAuthentification (string response)
	{
		_authentification = new AuthentificationResponse (response);
		_okAction.Invoke (_authentification);
	}

	private void ShowError (string str)
	{
		DialogBoxes.CallErrorBox ("Authentication Error", str);
	}
}
