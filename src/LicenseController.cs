/*
 * Activates and re-checks a license key against a remote licensing service and records the result.
 * Start re-checks any stored key with callbacks that only log, while ActivateClick sends the key
 * typed into the window's field together with a hardware id. Both coroutines post a form, wait for
 * the reply and parse it into a Response. A reply is accepted only when code and message are "ok"
 * and the scheme id is one of the two known ones, and acceptance stores the key and response
 * through LicenseInfo. LicenseData holds the stored license fields.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LicenseController : MonoBehaviour
{
	public delegate void Action();

	public delegate void MessageAction( string message );

	private const string ACTIVATE_URL = "https://account.licensing.example/in/softsale/api/activate";

	private const string CHECK_URL = "https://account.licensing.example/in/softsale/api/check-license";

	private const string SCHEME_TITLE = "FlickDramatizer";

	public const string SCHEME_ID_STD = "1";
	public const string SCHEME_ID_PRO = "2";

	private const string LICENSE_KEY = "YOUR_LICENSE_KEY";

	public GameObject LicenseWindow;
	public InputField LicenseKeyField;

	/// <summary>
	/// A check runs only when a stored record exists with a non-empty key, so a record without a
	/// key sends no request.
	/// </summary>
	private void Start()
	{
		GameController.RestoreApplicationFramerate( ); 

		LicenseData data = LicenseInfo.GetLicenseData( );
		if ( data != null && !string.IsNullOrEmpty( data.LicenseKey ) )
			StartCoroutine( CheckRequest( data.LicenseKey, ( ) => Debug.Log( "License check OK" ),
				message => Debug.Log( "License check refused: " + message ),
				error => Debug.Log( "License check connection error: " + error ) ) );
	}

	/// <summary>
	/// On success the license window is hidden, and a refusal message is shown in an error dialog.
	/// </summary>
	public void ActivateClick( )
	{
		StartCoroutine( ActivateRequest( LicenseKeyField.text, ( ) => LicenseWindow.SetActive( false ),
			message => DialogBoxes.CallErrorBox( "License activation error", message ) ) );
	}

	public IEnumerator ActivateRequest( string licenseKey,
		Action okAction,
	    MessageAction errAction )
	{
		WWWForm form = new WWWForm( );


		form.AddField( "key", licenseKey );
		form.AddField( "request[hardware-id]", LicenseInfo.GetUniqueId( ) );

		WWW www = new WWW( ACTIVATE_URL, form );

		// Yielding the WWW object suspends the coroutine until the request finishes, so error and
		// text are ready below.
		yield return www;

		if ( string.IsNullOrEmpty( www.error ) )
		{
			Debug.Log( "WWW OK!" );

			Debug.Log( "Response - " + www.text );


			try
			{
				Response response = new Response( www.text );

				// The lowercase comparison accepts "OK" as well as "ok". A null Code, Message or
				// SchemeId makes ToLower or Equals throw NullReferenceException, which the catch
				// handles without calling either callback.
				if ( response.Code.ToLower( ).Equals( "ok" )
					&& response.Message.ToLower( ).Equals( "ok" )
					&& ( response.SchemeId.Equals( SCHEME_ID_STD ) || response.SchemeId.Equals( SCHEME_ID_PRO ) ) )
				{

					LicenseInfo.SetLicense( licenseKey, response );
					okAction( );
				}
				else
				{
					Debug.Log( "Error on activation " + response.Message );
					errAction( response.Message );
				}

			}
			catch ( NullReferenceException nre )
			{
				DialogBoxes.CallErrorBox( "Wrong response data!", "Try activate license again. \n" + nre.Message );

				Debug.Log( "Activation response error " + nre.Message );
			}

		}
		else
		{
			// A transport failure shows a dialog here and also passes the error to errAction.
			Debug.Log( "WWW license Error " + www.error );

			DialogBoxes.CallErrorBox( "Conection error!", www.error );

			errAction( www.error );
		}
	}

	public IEnumerator CheckRequest( string licenseKey,
	                                 Action okAction,
	                                 MessageAction errAction, 
	                                 MessageAction connectionError
	                                 )
	{
		WWWForm form = new WWWForm( );


		form.AddField( "key", licenseKey );

		WWW www = new WWW( CHECK_URL, form );

		yield return www;

		if ( string.IsNullOrEmpty( www.error ) )
		{
			Debug.Log( "WWW OK!" );

			Debug.Log( "Response - " + www.text );


			try
			{
				Response response = new Response( www.text );

				if ( response.Code.ToLower( ).Equals( "ok" )
					&& response.Message.ToLower( ).Equals( "ok" )
					&& ( response.SchemeId.Equals( SCHEME_ID_STD ) || response.SchemeId.Equals( SCHEME_ID_PRO ) ) )
				{

					LicenseInfo.SetLicense( licenseKey, response );
					okAction( );
				}
				else
				{
					Debug.Log( "Error on license check " + response.Message );

					// A refused check clears the stored license info, a step activation does not
					// take on refusal.
					LicenseInfo.ClearLicenseInfo( );

					errAction( response.Message );
				}

			}
			catch ( NullReferenceException nre )
			{
				DialogBoxes.CallErrorBox( "Wrong response data!", "Try activate license again.\n" + nre.Message );

				Debug.Log( "Activation response error " + nre.Message );
			}

		}
		else
		{
			Debug.Log( "WWW license Error " + www.error );

			// Connection failures go to their own callback and leave stored license info
			// untouched, so an offline check does not clear it.
			connectionError( www.error );
		}
	}
}

public class LicenseData
{
	public string ActivationCode;
	public int AgreeLicense;
	public string HardwareId;
	public string LastCheck;
	public string License;
	public string LicenseKey;
	public string NextCheck;
	public string SchemeId;

	public LicenseData(string activationCode, int agreeLicense, string hardwareId, string lastCheck, string license,
		string licenseKey, string nextCheck, string schemeId)
	{
		ActivationCode = activationCode;
		AgreeLicense = agreeLicense;
		HardwareId = hardwareId;
		LastCheck = lastCheck;
		License = license;
		LicenseKey = licenseKey;
		NextCheck = nextCheck;
		SchemeId = schemeId;
	}

	/// <summary>
	/// Every string starts empty rather than null, so fields can be read without null checks, and
	/// AgreeLicense starts at -1.
	/// </summary>
	public LicenseData()
	{
		ActivationCode = string.Empty;
		AgreeLicense = -1;
		HardwareId = string.Empty;
		LastCheck = string.Empty;
		License = string.Empty;
		LicenseKey = string.Empty;
		NextCheck = string.Empty;
		SchemeId = string.Empty;
	}
}
