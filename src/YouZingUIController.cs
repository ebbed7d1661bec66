/*
 * Drives the design browser: login, a paged grid of design thumbnails and the user's profile.
 * OpenYouzing reads saved credentials and shows either the login or the designs panel; a
 * successful login saves them and loads the next page and the profile. A page change stops pending
 * thumbnail coroutines and clears the grid before requesting; thumbnails are added as they arrive,
 * and the spinner hides when their count reaches the number of coroutines started. Logout hides
 * every panel and blanks the saved credentials.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class YouZingUIController : MonoBehaviour
{
	#region Inspector

	[Header("Panels")]
	public GameObject				LoginPanel;
	public GameObject				DesignesPanel;
	public GameObject				UseAsPanel;

	[Header("Controllers")]
	public YouzingDesignesUI 		Design;
	public YouzingLoginUI 			Login;
	public YouzingProfileUI 		Profile;

	[Header("Links Designes")]
	public Image					UserLogo;
	public Text						UserName;
	public Transform				DesignesParent;
	public GameObject				Loading;

	[Header("Links Login")]
	public InputField		KeyInput;
	public InputField		TokenInput;

	[Header("Prefabs")]
	public GameObject				DesignPrefab;

	[Header("Links")]
	public GameController	GameController;
	#endregion

	private ImagesLoader 				_imagesLoader;

	/// <summary>
	/// Thumbnails delivered for the current page; reset on each page change and compared with
	/// _imagesCoroutines.Count.
	/// </summary>
	private int 						_loadedImages;
	/// <summary>
	/// Starts at 0 and is reset to 0 on logout, so the next LoadNextDesignes asks for page 1.
	/// </summary>
	private int 						_currentDesignsPage;

	/// <summary>
	/// Once set, later OpenYouzing calls only show the panel instead of reloading.
	/// </summary>
	private bool						_pageLoaded;
	private AuthentificationResponse 	_authentification;
	private ProfileResponse 			_profile;
	private DesignResponse 				_designPage;

	private bool 					_authentificated;

	private string	_key;
	private string _token;

	private const string PP_YOUZING_KEY = "Youzing_Key";
	private const string PP_YOUZING_TOKEN = "Youzing_Token";
	/// <summary>
	/// One coroutine per thumbnail of the current page, kept so a page change can stop them before
	/// late images land in the new grid.
	/// </summary>
	private List<Coroutine> _imagesCoroutines = new List<Coroutine>();

	void Start()
	{
		_imagesLoader = GetComponent<ImagesLoader>();
	}

	#region Open Youzing

	/// <summary>
	/// Credentials are re-read on every call; only the first authenticated call loads the profile
	/// and a page.
	/// </summary>
	public void OpenYouzing()
	{
		_authentificated = CheckAuthentification();
		if (_authentificated)
		{
			if(!_pageLoaded)
			{
				_pageLoaded = true;
				LoadProfile();
				LoadNextDesignes();
			}
			else
			{
				DesignesPanel.SetActive (true);
			}
		}

		if (_authentificated)
		{
			DesignesPanel.SetActive(true);
		}
		else
		{
			LoginPanel.SetActive(true);
		} 
	}

	public void SetLogo(Texture2D texture2D)
	{
		UseAsPanel.SetActive (true);
	}

	public void SetLogoFromUseAsPanel()
	{ 
		UseAsPanel.SetActive(false);
	}

	public void YouzingLogout()
	{
		UseAsPanel.SetActive(false);
		DesignesPanel.SetActive (false);
		LoginPanel.SetActive (false);

		_authentificated = false;

		_key = string.Empty;
		_token = string.Empty;

		_currentDesignsPage = 0;
		UserName.text = "User Name";

		UserLogo.sprite = null;
		PlayerPrefs.SetString (PP_YOUZING_KEY, string.Empty);
		PlayerPrefs.SetString (PP_YOUZING_TOKEN, string.Empty);
	}
	#endregion


	#region Authentification

	public void SendAuthentificationRequest()
	{
		_key = KeyInput.text;
		_token = TokenInput.text;
		Login.CheckAuthentification (_key, _token, AuthentificationResponse);
	}

	/// <summary>
	/// Only the exact status "Ok" counts as success; credentials are saved before loading so the
	/// next OpenYouzing finds them.
	/// </summary>
	public void AuthentificationResponse (AuthentificationResponse response)
	{
		if (response.Status == "Ok") 
		{
			LoginPanel.SetActive (false);
			SaveKeyAndToken ();
			LoadNextDesignes ();
			DesignesPanel.SetActive (true);
			LoadProfile ();
		}
		else
		{
			DialogBoxes.CallErrorBox ("Authentification Error", response.Status);
		}
	}
	#endregion

	#region Desginesw

	public void LoadNextDesignes () 
	{ 
		DestroyDesignImages ();
		_loadedImages = 0;
		Loading.SetActive (true);
		// The field is advanced before the request, so the stored and requested page numbers
		// agree.
		Design.LoadPage (++_currentDesignsPage, _key, _token, DesignsResponse);
	}

	public void LoadPrevDesignes () 
	{ 
		DestroyDesignImages ();
		_loadedImages = 0;
		Loading.SetActive (true);
		Design.LoadPage (--_currentDesignsPage, _key, _token, DesignsResponse);
	}

	public void DesignsResponse(DesignResponse designesPage)
	{
		_designPage = designesPage;
		_pageLoaded = true;
		UpdateDesignesImages ();
	}

	private void UpdateDesignesImages ()
	{
		foreach (var design in _designPage.Designes) 
		{
			_imagesCoroutines.Add (StartCoroutine (_imagesLoader.LoadDesignImage (design, AddDesingToUI)));
		}
		CheckImagesLoading ();
	}

	private void DestroyDesignImages ()
	{
		foreach (var coroutine in _imagesCoroutines) 
		{
			StopCoroutine (coroutine);
		}
		_imagesCoroutines.Clear ();

		for (int i = DesignesParent.childCount - 1; i >= 0; i--)
		{
			Destroy (DesignesParent.GetChild (i).gameObject);
		}
	}

	private void AddDesingToUI(Texture2D image, Design design)
	{
		++_loadedImages;
		CheckImagesLoading ();
		// Counting before instantiating hides the spinner as soon as the last thumbnail arrives.
		var designGO = GameObject.Instantiate (DesignPrefab);
		designGO.transform.SetParent (DesignesParent);
		designGO.transform.localScale = Vector3.one;
		designGO.GetComponent<DesignUI> ().SetDesign (image, this);
	}

	private void CheckImagesLoading()
	{
		// Hides the spinner once every started image has arrived, or at once for an empty page; a
		// failed image that never calls back leaves it showing.
		if (_loadedImages == _imagesCoroutines.Count) 
		{
			Loading.SetActive (false);
		}
	}
	#endregion

	#region Profile

	public void LoadProfile () 
	{ 
		Profile.LoadProfile (_key, _token, ProfileResponse);
	}

	private void ProfileResponse (ProfileResponse profile)
	{
		_profile = profile;
		UserName.text = _profile.DisplayName;
		StartCoroutine(_imagesLoader.LoadImage (_profile.AvatarUrl, SetProfilePicture));
	}

	private void SetProfilePicture(Texture2D texture)
	{
		// The sprite covers the whole texture with a centred pivot.
		UserLogo.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
	}
	#endregion

	#region Cach Settings

	private bool CheckAuthentification()
	{
		_key = Encoder.Decode (PlayerPrefs.GetString (PP_YOUZING_KEY));
		_token = Encoder.Decode (PlayerPrefs.GetString (PP_YOUZING_TOKEN));
		// Both decoded values must be non-null and non-empty; otherwise OpenYouzing shows the
		// login panel.
		if (_key != null && _key != string.Empty && _token != null && _token != string.Empty)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private void SaveKeyAndToken()
	{
		// Written through Encoder.Encode and read back through Encoder.Decode, so the two must
		// stay paired.
		PlayerPrefs.SetString (PP_YOUZING_KEY, Encoder.Encode (_key));
		PlayerPrefs.SetString (PP_YOUZING_TOKEN, Encoder.Encode (_token));
	}
	#endregion
}
