/*
 * Manages one downloadable animation entry in a selection list. On start it reads the bundle
 * version stored in PlayerPrefs, fetches the server version and sets the download button to
 * Download, Update or Downloaded. Downloading or loading a cached bundle adds its GameObjects to
 * GameController.Animations and records the index in AnimNum. Selecting clears the current actions
 * and highlights the entry through the parent AnimationsSelectController. A separate XML bundle is
 * loaded into the shared AnimationXmlInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimController : MonoBehaviour {

    public string AnimXmlURL;
    public string AnimBundleURL;
    public string AnimBundleVersionURL;
    public Color AnimationSelectColor;
    public Button DownloadBtn;
    public Slider DownloadSlider;
    public bool Selected;

    public TextAsset _animXML;
    public string _animXmlName;
    /// <summary>
    /// -1 means no asset from this entry's bundle is in GameController.Animations yet; otherwise it
    /// is the index of the last asset added.
    /// </summary>
    public int AnimNum = -1;

    /// <summary>
    /// Concatenated with AnimBundleURL, so each bundle URL keeps its own stored version; a missing
    /// key reads as 0, meaning never downloaded.
    /// </summary>
    const string ANIM_BUNDLE_VERSION_NAME = "AnimationGOVersion";

    string _xmlName;
    int _localBundleVersion;
    int _serverBundleVersion;

    GameController _gameController;

    Image _selectImage;
    Button _button;
    Color _normalColor;

	void Start () {
        Initialization();
	}

    AnimationXmlInfo _animInfo;
    #region Public Methods
    /// <summary>
    /// Links the info and this controller both ways, and starts the XML bundle load only when the
    /// info has no XML yet, a URL is set and no local XML name is given.
    /// </summary>
    public void SetAnimInfo(AnimationXmlInfo animinfo)
    {
        _animInfo = animinfo;
        _animInfo.UIAnimController = this;

        if (_animInfo.AnimXml == null && AnimXmlURL != string.Empty && _animXmlName == string.Empty)
            LoadAnimXML();
    }

    public string GetAnimName()
    {
        return _animInfo.Name;
    }
    #endregion

    #region Initialization
    void Initialization()
    {
        InitializeVariables();
        SetDownloadBtnToDownloaded();

        if (AnimBundleVersionURL != string.Empty)
            StartCoroutine(LoadBundleVersion());
        // LoadBundleVersion yields on its request, so this check sees only the stored local
        // version: with nothing loaded and nothing stored, the entry cannot be clicked.
        if(AnimNum == -1 && _localBundleVersion == 0)
            _button.interactable = false;

        if (Selected)
            LoadXml();
    }

    void InitializeVariables()
    {
        _gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();       
        _selectImage = transform.GetComponent<Image>();
        _button = GetComponent<Button>();

        _localBundleVersion = PlayerPrefs.GetInt(ANIM_BUNDLE_VERSION_NAME + AnimBundleURL);
    }
    #endregion

    #region Load & Select animation
    /// <summary>
    /// With the animation already loaded, selection is refused while its XML is still pending.
    /// Otherwise the bundle is loaded at the local version, and ParseCachedAnimation adds the
    /// assets and calls LoadXml again, which then takes the first branch.
    /// </summary>
    public void LoadXml()
    {
        if (AnimNum != -1)
        {
            if (AnimXmlURL != string.Empty && _animInfo.AnimXml == null)
            {
                DialogBoxes.CallErrorBox("Connection error!", "Sory, but ´" + gameObject.name + "´ animations settings not loaded yet.");
                return;
            }

            ActionsController.Instance.ClearActions();
            SelectAnimationInUI();
        }
        else
            StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(AnimBundleURL, _localBundleVersion, ParseCachedAnimation,
                                                          () => XmlErrorLoading(AnimBundleURL, _localBundleVersion, ParseCachedAnimation)));
    }

    public void SelectAnimationInUI()
    {
        transform.parent.gameObject.GetComponent<AnimationsSelectController>().SelectNewAnimation(_selectImage, AnimationSelectColor);
    }

    /// <summary>
    /// Same flow as LoadXml, but the initializing callback is handed to the loader, and parsed
    /// assets are only added, not selected.
    /// </summary>
    public void LoadSavedAnim (UnityEngine.Events.UnityAction initializing)
    {
        if (AnimNum != -1)
        {
            if (AnimXmlURL != string.Empty && _animInfo.AnimXml == null)
            {
                DialogBoxes.CallErrorBox("Connection error!", "Sory, but ´" + gameObject.name + "´ animations settings not loaded yet.");
                return;
            }

            ActionsController.Instance.ClearActions();
            SelectAnimationInUI();
        }
        else
        {
            Debug.Log("StartLoading");
            StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(AnimBundleURL, _localBundleVersion, ParseSavedAnimBundle,
                                                          () => XmlErrorLoadingSaved(AnimBundleURL, _localBundleVersion, ParseSavedAnimBundle, initializing), initializing));
        }
    }

    /// <summary>
    /// Each failure schedules another attempt with the same URL, version and parser, with no limit
    /// on attempts.
    /// </summary>
    void XmlErrorLoading(string animBundleURL, int version, UnityEngine.Events.UnityAction<AssetBundle> parser)
    {
        StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(animBundleURL, version, parser, () => XmlErrorLoading(animBundleURL, version, parser)));
    }

    void XmlErrorLoadingSaved(string animBundleURL, int version, UnityEngine.Events.UnityAction<AssetBundle, UnityEngine.Events.UnityAction> parser, UnityEngine.Events.UnityAction initialization)
    {
        Debug.Log("In Saved XML Error");
        StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(animBundleURL, version, parser, () => XmlErrorLoadingSaved(animBundleURL, version, parser, initialization), initialization));
    }
    #endregion

    #region Bundle Methods
    public void DownloadBtnClick()
    {
        HideDownloadBtn();
        DownloadSlider.gameObject.SetActive(true);
        // Requests the higher of the local and server versions, so an outdated cache is replaced
        // by the server's bundle.
        StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(AnimBundleURL, GetBundleVersion(), ParseAnimation, () => AnimErrorLoading(AnimBundleURL, GetBundleVersion(), ParseAnimation)));
    }

    void AnimErrorLoading(string url, int version, UnityEngine.Events.UnityAction<AssetBundle> parser)
    {
        StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(url, version, parser, ()=>AnimErrorLoading(url, version, parser)));
    }

    #region Version Checking & Downloading
    IEnumerator LoadBundleVersion()
    {
        WWW www = new WWW(AnimBundleVersionURL);
        yield return www;

        // On error the fetch is retried only when nothing is stored locally and the info reports
        // Loaded; CheckVersion still runs, with the server version left at its previous value (0
        // at first).
        if (www.error != null)
        {
            if (_localBundleVersion == 0 && _animInfo != null && _animInfo.Loaded)
                StartCoroutine(LoadBundleVersion());
        }
        else
        {
            Debug.Log(name + " Version - " + www.text);
            // int.Parse throws if the response text is not an integer.
            _serverBundleVersion = int.Parse(www.text);
        }

        CheckVersion();
    }
    #endregion

    /// <summary>
    /// Examples: local 0 gives Download; local 2 with server 3 gives Update; local 3 with server 3,
    /// or with a failed fetch leaving 0, gives Downloaded.
    /// </summary>
    void CheckVersion()
    {
        if (_localBundleVersion == 0)
        {
            SetDownloadBtnToDownload();
        }
        else if (_serverBundleVersion > _localBundleVersion)
        {
            SetDownloadBtnToUpdate();
        }
        else
        {
            SetDownloadBtnToDownloaded();
        }
    }

    #region Parsing Animation
    void ParseAnimation(AssetBundle bundle)
    {
        StartCoroutine(ParseAnimBundle(bundle));
    }

    /// <summary>
    /// Loads each asset asynchronously, showing its progress on DownloadSlider; yielding a bool
    /// waits one frame per check. Each asset is cast to GameObject, and the stored version is
    /// written after each one.
    /// </summary>
    IEnumerator ParseAnimBundle(AssetBundle bundle)
    {
        string[] names = bundle.GetAllAssetNames();
        foreach (var name in names)
        {
            AssetBundleRequest loader = bundle.LoadAssetAsync(name);

            while (!loader.isDone)
            {
                DownloadSlider.value = loader.progress;
                yield return loader.isDone;
            }
            
            _gameController.Animations.Add((GameObject)loader.asset);
            AnimNum = _gameController.Animations.Count - 1;

            DownloadSlider.gameObject.SetActive(false);
            SetDownloadBtnToDownloaded();
            UpdateLocalBundleVersion();
        }
        _button.interactable = true;
    }

    void ParseCachedAnimation(AssetBundle bundle)
    {
        StartCoroutine(ParseCachedAnimBundle(bundle));
    }

    /// <summary>
    /// After every asset is added, LoadXml runs again and now finds AnimNum set, so it selects the
    /// entry.
    /// </summary>
    IEnumerator ParseCachedAnimBundle(AssetBundle bundle)
    {
        string[] names = bundle.GetAllAssetNames();
        foreach (var name in names)
        {
            AssetBundleRequest loader = bundle.LoadAssetAsync(name);

            while (!loader.isDone)
            {
                yield return loader.isDone;
            }

            _gameController.Animations.Add((GameObject)loader.asset);
            AnimNum = _gameController.Animations.Count - 1;
        }
        LoadXml();
    }

    public void ParseSavedAnimBundle(AssetBundle bundle, UnityEngine.Events.UnityAction initAction)
    {
        StartCoroutine(ParseCachedAnimBundleSavedAnim(bundle, initAction));
    }

    IEnumerator ParseCachedAnimBundleSavedAnim(AssetBundle bundle, UnityEngine.Events.UnityAction initAction)
    {
        Debug.Log("InParseCahcedAnimBundle");
        string[] names = bundle.GetAllAssetNames();
        foreach (var name in names)
        {
            AssetBundleRequest loader = bundle.LoadAssetAsync(name);

            while (!loader.isDone)
            {
                yield return loader.isDone;
            }

            GameObject asset = (GameObject)loader.asset;

            _gameController.Animations.Add(asset);
            AnimNum = _gameController.Animations.Count - 1;

            Debug.Log("AnimName " + asset.name);
        }
    }

    void UpdateLocalBundleVersion()
    {
        // Persists the version just downloaded, so the next CheckVersion compares the server
        // against it.
        PlayerPrefs.SetInt(ANIM_BUNDLE_VERSION_NAME + AnimBundleURL, GetBundleVersion());
    }

    int GetBundleVersion()
    {
        // E.g. local 2 with a failed server fetch (0) yields 2.
        return Mathf.Max(_localBundleVersion, _serverBundleVersion);
    }

    void CloseApplicationOnError()
    {
        Application.Quit();
    }

    #endregion

    #region DownloadBtn Methods
    /// <summary>
    /// The Download and Update states look the same here; Downloaded keeps the object active but
    /// hides its image and blocks clicks.
    /// </summary>
    void SetDownloadBtnToDownload()
    {
        DownloadBtn.gameObject.SetActive(true);
        DownloadBtn.GetComponent<Image>().enabled = true;
        DownloadBtn.interactable = true;
    }

    void SetDownloadBtnToUpdate()
    {
        DownloadBtn.gameObject.SetActive(true);
        DownloadBtn.GetComponent<Image>().enabled = true;
        DownloadBtn.interactable = true;
    }

    void SetDownloadBtnToDownloaded()
    {
        DownloadBtn.gameObject.SetActive(true);
        DownloadBtn.GetComponent<Image>().enabled = false;
        DownloadBtn.interactable = false;
    }

    void HideDownloadBtn()
    {
        DownloadBtn.gameObject.SetActive(false);
    }

    #endregion
    #endregion

    #region XML Bundle
    void LoadAnimXML()
    {
        StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(AnimXmlURL, GetBundleVersion(), ParseXml, () => LoadAnimXmlError(AnimXmlURL, GetBundleVersion(), ParseXml)));
    }

    void LoadAnimXmlError(string url, int version, UnityEngine.Events.UnityAction<AssetBundle> okAction)
    {
        StartCoroutine(BundleLoader.LoadFromCacheOrDownloadBundle(url, version, okAction, ()=>LoadAnimXmlError(url, version, okAction)));
    }

    void ParseXml(AssetBundle bundle)
    {
        StartCoroutine(ParseXmlBundle(bundle));
    }

    /// <summary>
    /// Each asset is cast to TextAsset and added to GameController.XMLs; with several assets,
    /// _animInfo keeps the last one.
    /// </summary>
    IEnumerator ParseXmlBundle(AssetBundle bundle)
    {
        string[] names = bundle.GetAllAssetNames();
        foreach (var name in names)
        {
            AssetBundleRequest loader = bundle.LoadAssetAsync(name);

            while (!loader.isDone)
            {
                yield return loader.isDone;
            }

            _animXML = (TextAsset)loader.asset;
            _gameController.XMLs.Add(_animXML);

            _animInfo.AnimXml = _animXML;
            _animInfo.AnimXmlName = _animXML.name;
        }
    }
    #endregion
}
