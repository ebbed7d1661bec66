/*
 * Build runs once after the first scene loads. It makes an inactive holder for templates, then the
 * cameras and layer planes, the controller object, and the canvas with its top bar, panels, menus
 * and dialogs, and last the three category and design panels. Small helpers each create one named
 * child object and return its component. AddComponent on an active object runs Awake at once, so
 * fields assigned after an AddComponent are in place by Start but not during Awake. Set writes
 * fields the scripts do not expose, using reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using FFMPEG;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds the main scene in code, as the scene file would hold it (objects, components,
/// references, values, persistent listeners), and the prefabs the scripts instantiate, as templates
/// under an inactive holder. Missing art is a blank placeholder.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Parent of every template. It must exist before any helper builds a template, so Build
    /// creates it first.
    /// </summary>
    static Transform prefabs;

    [RuntimeInitializeOnLoadMethod]
    static void Build()
    {
        prefabs = Go("Prefabs", null).transform;
        // The holder is inactive, so its templates never run Awake or Start themselves. A
        // template's own active flag stays on, so a clone placed under an active parent is active.
        prefabs.gameObject.SetActive(false);
        // The event system that delivers clicks, selection and pointer events to the UI built
        // below.
        new GameObject("EventSystem", typeof(EventSystem));
        GameObject xml = new GameObject("XmlFileLoader", typeof(XmlFileLoader));
        // Tags must be defined in the project's tag list; otherwise assigning one throws.
        xml.tag = "XmlFileLoader";

        // Cameras and layer planes
        GameObject pivot = Go("CameraPivot", null);
        pivot.tag = "CameraPivot";
        Camera mainCamera = Add<Camera>("MainCamera", pivot.transform);
        mainCamera.tag = "MainCamera";
        mainCamera.gameObject.AddComponent<CameraScreener>();
        Camera recorder = Add<Camera>("Recorder", pivot.transform);
        // A clear background keeps the pixels that nothing covers transparent in what the recorder
        // camera renders.
        recorder.backgroundColor = Color.clear;
        recorder.gameObject.AddComponent<VideoRecorderController>();
        recorder.gameObject.AddComponent<CaptureControl>();
        AnimatedBlur allBlur = recorder.gameObject.AddComponent<AnimatedBlur>();
        Camera backgroundCamera = Add<Camera>("BackgroundCamera", pivot.transform);
        backgroundCamera.backgroundColor = Color.black;
        AnimatedBlur mainBlur = backgroundCamera.gameObject.AddComponent<AnimatedBlur>();
        // Both blurs start disabled. Enabling one later runs its OnEnable, which restarts its
        // timer, so each blur's cycle counts from the moment it is switched on: for example, a
        // blurBeginTime of 2 means two seconds after enabling.
        mainBlur.enabled = allBlur.enabled = false;
        Camera blendCamera = Add<Camera>("BlendCamera", pivot.transform);
        // The blend camera is built but stays inactive until something activates it.
        blendCamera.gameObject.SetActive(false);
        Camera frontVideoCamera = Add<Camera>("ForegroundVideoCamera", pivot.transform);
        frontVideoCamera.gameObject.AddComponent<FrontVideoMasking>();
        Camera frontImageCamera = Add<Camera>("ForegroundImageCamera", pivot.transform);
        MovieBackgroundHolder backgroundPlane = Plane("BackgroundPlane", pivot.transform, "background");
        MovieBackgroundHolder frontVideoPlane = Plane("ForegroundVideoPlane", pivot.transform, "foregroundVideo");
        // Only the foreground video plane's converter is set to use alpha.
        frontVideoPlane.Converter.UsesAlpha = true;
        MovieBackgroundHolder frontImagePlane = Plane("ForegroundImagePlane", pivot.transform, "foregroundImage");
        GameObject forAnimations = Go("ForAnimationsUse", null);

        // Scene controllers
        GameObject main = Go("GameController", null);
        main.tag = "GameController";
        // A blank 100 by 100 texture serves as the starting logo. Cut whole into a sprite with a
        // centred pivot, it also serves as the not-selected image.
        Texture2D logo = new Texture2D(100, 100);
        GameController game = main.AddComponent<GameController>();
        game._currentLogoTexture = logo;
        game.NotSelectedSprite = Sprite.Create(logo, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        game.Animations = new List<GameObject>();
        game.XMLs = new List<TextAsset>();
        game.ForAnimationsUse = forAnimations.transform;
        // AddComponent returns the new component, so the mesh filter is created and handed to
        // ZDimCreator in one statement.
        main.AddComponent<ZDimCreator>().LogoMesh = main.AddComponent<MeshFilter>();
        UiController ui = game.UiController = main.AddComponent<UiController>();
        main.AddComponent<ActionsController>();
        AnimationSettingsController animationSettings = game._animationSettings = main.AddComponent<AnimationSettingsController>();
        // The animation settings get the background plane's renderer, which is the MeshRenderer
        // added in Plane.
        animationSettings.BackgroundPanel = backgroundPlane.GetComponent<Renderer>();
        RecordingSettingsController recordingSettings = main.AddComponent<RecordingSettingsController>();
        RecordingPanelController recordingPanel = main.AddComponent<RecordingPanelController>();
        VideoExportController videoExport = main.AddComponent<VideoExportController>();
        videoExport.AnimationSettings = animationSettings;
        ProjectSettingsController projectSettings = main.AddComponent<ProjectSettingsController>();
        LicenseController license = main.AddComponent<LicenseController>();
        CrashReporter crashReporter = main.AddComponent<CrashReporter>();
        crashReporter.GController = game;
        crashReporter.DefaultBackground = backgroundPlane;
        crashReporter.TransparentImageBackground = frontImagePlane;
        crashReporter.TransparentVideoBackground = frontVideoPlane;
        main.AddComponent<LogoutController>();
        main.AddComponent<AudioConverter>();
        main.AddComponent<CategoriesControllerNew>();
        TakeSnapshot snapshot = main.AddComponent<TakeSnapshot>();
        // Snapshots are taken from the recorder camera.
        snapshot.camera = recorder;
        WindowsFullScreen fullScreen = main.AddComponent<WindowsFullScreen>();
        // FilterSettingsContainer wakes inside this AddComponent and reads filters.json here.
        // FilterDataContainer, added next, only wraps that list, and FilterPanelController reads
        // it later in its Start.
        main.AddComponent<FilterSettingsContainer>();
        main.AddComponent<FilterDataContainer>();
        main.AddComponent<LutTextureContainer>();
        main.AddComponent<CameraFilterController>();

        GameObject cameras = Go("Cameras", pivot.transform);
        CameraController cameraController = cameras.AddComponent<CameraController>();
        // The audio source sits on the same object as the camera controller, which receives it
        // through Set below.
        AudioSource audioSource = cameras.AddComponent<AudioSource>();

        GameObject canvas = Go("Canvas", null);
        Transform ct = canvas.transform;

        // Top bar
        Transform bar = Go("TopBar", ct).transform;
        // Only Play's slot starts active. Pause, Continue and Stop sit in inactive slots, so those
        // buttons stay hidden until their slot is shown.
        Button play = Btn("Play", Go("PlaySlot", bar).transform, ui.PlayBtnClick);
        Button pause = Btn("Pause", Go("PauseSlot", bar, false).transform, ui.PauseBtnClick);
        Button resume = Btn("Continue", Go("ContinueSlot", bar, false).transform, ui.ContinueBtnClick);
        Button stop = Btn("Stop", Go("StopSlot", bar, false).transform, ui.StopBtnClick);
        Button record = Btn("Record", Go("RecordSlot", bar).transform, ui.RecordBtnClick);
        Button snap = Btn("Snapshot", Go("SnapshotSlot", bar).transform, snapshot.MakeSnapshot);
        Toggle loop = Tgl("Loop", bar, true);
        // isOn was set before this listener existed, so the initial true is not delivered.
        // LoopPreview follows the toggle only from the first change after the build.
        loop.onValueChanged.AddPersistentListener(value => cameraController.LoopPreview = value);
        loop.gameObject.AddComponent<ToggleActionController>();
        Button settings = Btn("Settings", bar, null);
        // This overload binds an argument, so each click calls SetTakeScreenshot with true.
        Btn("Screenshot", bar, mainCamera.GetComponent<CameraScreener>().SetTakeScreenshot, true);
        Btn("FullScreen", bar, fullScreen.SetFullScreen);
        Button youzign = Btn("Youzign", bar, null);
        Button licenseButton = Btn("License", bar, null);
        Btn("VideosFolder", bar, ui.OpenVideosFolder);
        GameObject converting = Label("Converting", bar, "Converting...").gameObject;
        // The Converting label starts hidden; VideoControlButtons receives it as its indicator.
        converting.SetActive(false);
        VideoControlButtons controls = bar.gameObject.AddComponent<VideoControlButtons>();
        // Set takes name and value pairs. Each name must be a field of VideoControlButtons spelled
        // exactly; otherwise GetField returns null and the assignment throws.
        Set(controls, "PlayBnt", play, "PauseBnt", pause, "ContinueBnt", resume, "StopBnt", stop, "RenderBnt", record, "SnapshotBnt", snap, "ConvertingIndicator", converting);
        // The game controller gets five of the top-bar buttons as a group: record, snapshot,
        // settings, the design button and licence.
        game.TopAppButtonsList = new List<Button> { record, snap, settings, youzign, licenseButton };
        foreach (Button b in new[] { play, pause, resume, stop, record, snap, settings, youzign, licenseButton })
        {
            // Each of the nine buttons gets a hidden tooltip labelled with the button's own name.
            Tip(b);
        }

        // Preview, logo, wizard, lights
        RawImage preview = Add<RawImage>("Preview", ct);
        Image currentLogo = Add<Image>("CurrentLogo", ct);
        currentLogo.gameObject.AddComponent<UILogoResizer>();
        // The current-logo image gets a resizer and is handed to the game controller.
        game.CurrentLogoUI = currentLogo;
        LightCubeMovement lights = Add<LightCubeMovement>("Lights", ct);
        // Three bulbs, Bulb1 to Bulb3, are added to the cube's list now. The cube's Start runs
        // later and, with no active light preset, selects Bulb1 without recording an action.
        for (int i = 1; i <= 3; i++)
        {
            BulbController bulb = Add<BulbController>("Bulb" + i, lights.transform);
            bulb.LightCube = lights;
            lights.Bulbs.Add(bulb);
        }

        // Settings panel: general video settings, background colour, soundtrack, layers
        Transform settingsPanel = Go("SettingsPanel", ct).transform;
        settingsPanel.gameObject.AddComponent<Animator>();
        // The settings button was made without a listener; opening the panel is wired here, once
        // the panel's controller exists.
        settings.onClick.AddPersistentListener(settingsPanel.gameObject.AddComponent<SettingsPanelController>().OpenBtnClick);
        GeneralVideoSettingsController general = Add<GeneralVideoSettingsController>("General", settingsPanel);
        // The field starts at 5, but the controller's Start overwrites it with the duration stored
        // in the project settings.
        general.DurationField = Field("Duration", general.transform, "5");
        general.DurationField.onEndEdit.AddPersistentListener(general.OnDurationEndEdit);
        projectSettings.generalVideoSettingsController = general;
        BackgroundColorController backgroundColor = Add<BackgroundColorController>("Background", settingsPanel);
        // The field text 000000, the preview colour and the background camera colour all start as
        // black.
        backgroundColor.ColorField = Field("BackgroundColor", backgroundColor.transform, "000000");
        backgroundColor.ColorField.onEndEdit.AddPersistentListener(backgroundColor.OnColorEndEdit);
        backgroundColor.Preview = Add<Image>("BackgroundColorPreview", backgroundColor.transform);
        backgroundColor.Preview.color = Color.black;
        game.BackgroundColorSetting = backgroundColor;
        AudioSettingsController audioSettings = Add<AudioSettingsController>("Audio", settingsPanel);
        // loadedAudioFileField is set through Set, using reflection, because the controller does
        // not expose it.
        Set(audioSettings, "loadedAudioFileField", Label("AudioFile", audioSettings.transform, string.Empty));
        Btn("SelectAudio", audioSettings.transform, animationSettings.SelectAudioFile);
        Btn("ClearAudio", audioSettings.transform, animationSettings.ClearAudioFile);
        // Each call builds a settings row and stores it in the plane's holder as that holder's
        // Settings.
        Layer("BackgroundLayer", settingsPanel, backgroundPlane);
        Layer("FrontVideoLayer", settingsPanel, frontVideoPlane);
        Layer("FrontImageLayer", settingsPanel, frontImagePlane);
        ForegroundVideoPlaySettings frontPlay = Add<ForegroundVideoPlaySettings>("FrontVideoPlay", settingsPanel);
        frontPlay.Holder = frontVideoPlane;
        frontPlay.TimeLine = Add<TimeLine>("PlayTime", frontPlay.transform);
        // The row's slider starts with a range of 0 to 1. The foreground play settings
        // re-initialise the timeline from the movie's duration whenever the movie changes, as
        // wired in their Start.
        frontPlay.TimeLine.slider = SliderRow(frontPlay.TimeLine.gameObject);
        frontPlay.TimeLine.slider.slider.onValueChanged.AddPersistentListener(frontPlay.TimeLine.onChangeValue);
        frontPlay.LoopCount = Add<VideoLoopCountController>("Loops", frontPlay.transform);
        frontPlay.LoopCount.slider = SliderRow(frontPlay.LoopCount.gameObject);
        frontPlay.LoopCount.slider.slider.onValueChanged.AddPersistentListener(frontPlay.LoopCount.onChangeValue);

        // Effects panel: filters and their settings, time ranges, animated blur
        Transform effectsPanel = Go("EffectsPanel", ct).transform;
        FilterPanelController filters = Add<FilterPanelController>("Filters", effectsPanel);
        filters.CellsParent = Go("FilterList", filters.transform).transform;
        // The filter cell template lives under the inactive holder. Instantiate copies it with
        // NameText and installedToggle pointing at the clone's own children.
        FilterCell cell = Add<FilterCell>("FilterCell", prefabs);
        cell.NameText = Label("Name", cell.transform, string.Empty);
        // The toggle starts off, and FilterCell.Init adds its listener only after cloning, so no
        // filter is installed at build time.
        cell.installedToggle = Tgl("Installed", cell.transform, false);
        cell.gameObject.AddComponent<Button>().onClick.AddPersistentListener(cell.Select);
        filters.CellPrefab = cell.gameObject;
        FilterSettingsController filterSettings = filters.settingsController = Add<FilterSettingsController>("FilterSettings", effectsPanel);
        filterSettings.FilterNameText = Label("FilterName", filterSettings.transform, string.Empty);
        filterSettings.FieldsParent = Go("FilterFields", filterSettings.transform).transform;
        // The field row template has its InputField on the root and a child named Label, which are
        // the two things FilterSettingsController.Show looks up in every clone.
        InputField fieldPrefab = Field("FilterField", prefabs);
        Label("Label", fieldPrefab.transform, string.Empty);
        filterSettings.FieldPrefab = fieldPrefab.gameObject;
        TimeLineListController timeLines = projectSettings.timeLineListController = Add<TimeLineListController>("TimeLines", effectsPanel);
        GameObject timeLineList = Go("TimeLineList", timeLines.transform);
        ScrollRect ranges = Add<ScrollRect>("Ranges", timeLineList.transform);
        ranges.content = (RectTransform)Go("RangeRows", ranges.transform).transform;
        // The range row template holds a caption, a two-handle slider, and From and To fields.
        SliderWithTwoHandleAndInputFields rangeRow = Add<SliderWithTwoHandleAndInputFields>("RangeRow", prefabs);
        rangeRow.caption = Label("Caption", rangeRow.transform, string.Empty);
        rangeRow.slider = Add<RangeSlider>("Range", rangeRow.transform);
        rangeRow.minInput = Field("From", rangeRow.transform);
        rangeRow.maxInput = Field("To", rangeRow.transform);
        // The list controller's cell template, scroll view and No effects label go into fields it
        // does not expose.
        Set(timeLines, "cellPrefab", rangeRow.gameObject, "scrollRect", ranges, "emptyListTextHolder", Label("NoEffects", timeLineList.transform, "No effects").gameObject);
        TimeLinePanelController timeLinePanel = timeLines.gameObject.AddComponent<TimeLinePanelController>();
        Set(timeLinePanel, "panel", timeLineList, "listController", timeLines);
        Btn("ShowTimeLines", timeLines.transform, timeLinePanel.Show);
        Btn("HideTimeLines", timeLineList.transform, timeLinePanel.Hide);
        AnimatedBlurPanelController mainBlurPanel = BlurPanel("MainLayerBlur", effectsPanel);
        // Two identical blur panels; the camera controller receives them below as the main-layer
        // and all-layer blur settings.
        AnimatedBlurPanelController allBlurPanel = BlurPanel("AllLayersBlur", effectsPanel);

        // Animations panel: the category panels' buttons; the library of packs beside the panels
        Transform animationsPanel = Go("AnimationsPanel", ct).transform;
        Button categoriesButton = Btn("Categories", animationsPanel, null);
        Button bundlesButton = Btn("Bundles", animationsPanel, null);
        Transform library = Go("Library", ct).transform;
        GridLayoutGroup grid = Add<GridLayoutGroup>("AnimationsGrid", library);
        grid.cellSize = new Vector2(100, 100);
        // With 100 by 100 cells and 10 spacing in a grid 440 wide, four tiles fit per row (4 × 100
        // + 3 × 10 = 430), while five would need 540.
        grid.spacing = new Vector2(10, 10);
        ((RectTransform)grid.transform).sizeDelta = new Vector2(440, 110);
        UIAnimSpawner spawner = grid.gameObject.AddComponent<UIAnimSpawner>();
        // The grid also carries the layout scaler given to the UI controller and the selection
        // highlighter for its tiles.
        ui.AnimationLayoutScaler = grid.gameObject.AddComponent<UIAnimationsLayoutScaler>();
        grid.gameObject.AddComponent<AnimationsSelectController>();
        AnimationButtonController builtIn = Add<AnimationButtonController>("Logo", grid.transform);
        // The built-in tile names its XML file directly instead of taking it from a catalogue
        // entry, and a click calls its LoadXml.
        builtIn.XmlFileName = "Logo";
        builtIn.AnimationSelectColor = Color.yellow;
        Label("Name", builtIn.transform, "Logo");
        Add<Image>("Select", builtIn.transform);
        builtIn.gameObject.AddComponent<Button>().onClick.AddPersistentListener(builtIn.LoadXml);
        PacksController packs = Add<PacksController>("Packs", library);
        packs.Spawner = spawner;
        packs.AnimationPrefab = AnimationTile();

        // Tab bar over the three panels
        NavBarController navBar = Add<NavBarController>("NavBar", ct);
        foreach (Transform panel in new[] { settingsPanel, effectsPanel, animationsPanel })
        {
            // Tab names come from the panel names: SettingsPanel becomes SettingsTab, and
            // EffectsPanel becomes EffectsTab.
            NavBarButton tab = Add<NavBarButton>(panel.name.Replace("Panel", "Tab"), navBar.transform);
            tab.NavBar = navBar;
            tab.Panel = panel.gameObject;
            // Each tab knows its nav bar and its panel. The tabs join the bar's Buttons in the
            // order settings, effects, animations.
            tab.gameObject.AddComponent<Button>().onClick.AddPersistentListener(tab.Click);
            navBar.Buttons.Add(tab);
        }

        GameObject finalPreview = Add<RawImage>("FinalPreview", ct).gameObject;
        WizardSwitchController wizard = Add<WizardSwitchController>("Wizard", ct);
        // The wizard's three steps are empty objects, Step1 to Step3, under it in order.
        wizard.Canvases = new List<GameObject> { Go("Step1", wizard.transform), Go("Step2", wizard.transform), Go("Step3", wizard.transform) };
        wizard.Next = Btn("Next", wizard.transform, wizard.NextEvent);
        wizard.Previous = Btn("Previous", wizard.transform, wizard.PreviousEvent);
        wizard.FinalePreview = finalPreview;
        // The wizard also gets the filter settings view and the final preview built earlier.
        wizard.FilterSettingsRect = filterSettings.gameObject;

        // All camera, plane, preview, audio and blur wiring goes into the camera controller's
        // fields in one Set. The list must stay in name and value pairs, since an odd count makes
        // pairs[i + 1] run past the array.
        Set(cameraController, "recorder", recorder, "backgroundCamera", backgroundCamera, "blendCamera", blendCamera,
            "foregroundVideoCamera", frontVideoCamera, "foregroundImageCamera", frontImageCamera,
            "backgroundPlane", backgroundPlane, "foregroundVideoPlane", frontVideoPlane, "foregroundImagePlane", frontImagePlane,
            "renderImage", preview, "secondRenderImage", finalPreview.GetComponent<RawImage>(), "audioSource", audioSource,
            "mainLayerBlur", mainBlur, "allLayerBlur", allBlur,
            "blurMainLayerSettingsController", mainBlurPanel, "blurAllLayerSettingsController", allBlurPanel);

        // Recording menu, progress, popup, notifications, dialogs
        GameObject menu = Go("RecordingMenu", ct, false);
        // The recording menu starts hidden and is handed to the recording settings as their panel.
        recordingSettings.MenuPanel = menu;
        // One dropdown serves both controllers. Starting index 2 selects 30 from 24, 25, 30 and
        // 60.
        Dropdown framerate = recordingSettings.FramerateDropdown = animationSettings.VideoFramerate = Drop("Framerate", menu.transform, 2, "24", "25", "30", "60");
        framerate.onValueChanged.AddPersistentListener(framerate.gameObject.AddComponent<DropdownChangeActionController>().DropdownOnChange);
        VideoResolutionController resolution = recordingSettings.ResolutionController = menu.AddComponent<VideoResolutionController>();
        // The options are the keys of RecordingSettingsController.videoResolutionList in the
        // dictionary's enumeration order, with the first one selected.
        Dropdown presets = animationSettings.VideoResolution = Drop("Resolution", menu.transform, 0, new List<string>(RecordingSettingsController.videoResolutionList.Keys).ToArray());
        presets.onValueChanged.AddPersistentListener(resolution.OnPresetChanged);
        presets.onValueChanged.AddPersistentListener(presets.gameObject.AddComponent<DropdownChangeActionController>().DropdownOnChange);
        InputField width = Field("Width", menu.transform, "1920");
        InputField height = Field("Height", menu.transform, "1080");
        // Width and height start at 1920 by 1080 and are not editable; only width has an end-edit
        // listener.
        width.interactable = height.interactable = false;
        width.onEndEdit.AddPersistentListener(resolution.OnEndChangeWidth);
        Set(resolution, "resolutionPresets", presets, "resolutionWidth", width, "resolutionHeight", height);
        TransparentVideoSwitchController transparent = Add<TransparentVideoSwitchController>("Transparent", menu.transform);
        transparent.gameObject.AddComponent<Animator>();
        transparent.gameObject.AddComponent<Button>().onClick.AddPersistentListener(transparent.SwitchClick);
        // The switch's event is created here, before a listener is added to it.
        transparent.onValueChangedListener = new TransparentVideoSwitchController.OnValueChanged();
        // The listener writes UiController.TransparentVideo, a static member, so no controller
        // instance is needed.
        transparent.onValueChangedListener.AddPersistentListener(value => UiController.TransparentVideo = value);
        animationSettings.VideoNameField = Field("VideoName", menu.transform);
        animationSettings.VideoNameField.gameObject.AddComponent<InputFieldActionController>();
        Btn("Render", menu.transform, videoExport.Render);
        Btn("Cancel", menu.transform, ui.CancelRecord);

        recordingPanel.Panel = Go("RecordingPanel", ct, false);
        // The progress slider runs from 0 to 1 and starts empty.
        recordingPanel.Progress = Sld("RecordProgress", recordingPanel.Panel.transform, 0, 1, 0);
        recordingPanel.ProgressText = Label("RecordProgressText", recordingPanel.Panel.transform, string.Empty);
        game.RenderingVideoPopUp = Go("RenderingVideoPopUp", ct, false);
        game.RenderingVideoPopUp.AddComponent<PopUp>();
        Label("Text", game.RenderingVideoPopUp.transform, "Your video is ready.");
        PushNotificationsController notifications = game.PushController = Add<PushNotificationsController>("Notifications", ct);
        notifications.List = notifications.transform;
        // The notification template carries Title and Text labels.
        notifications.NotificationPrefab = Go("Notification", prefabs);
        Label("Title", notifications.NotificationPrefab.transform, string.Empty);
        Label("Text", notifications.NotificationPrefab.transform, string.Empty);
        DialogBoxes dialogs = Add<DialogBoxes>("Dialogs", ct);
        dialogs.ErrorBox = Box("ErrorBox", dialogs.transform);
        // Both boxes come from Box. Their children Title and Message match the names
        // DialogBoxes.Show looks up, and each box has an Ok button that hides it.
        dialogs.InfoBox = Box("InfoBox", dialogs.transform);

        // Licence window
        GameObject licenseWindow = license.LicenseWindow = Go("LicenseWindow", ct, false);
        // Clicking the licence button calls SetActive with true on the window, and CloseLicense
        // below calls it with false.
        licenseButton.onClick.AddPersistentListener(licenseWindow.SetActive, true);
        license.LicenseKeyField = Field("LicenseKey", licenseWindow.transform);
        Btn("Activate", licenseWindow.transform, license.ActivateClick);
        Btn("CloseLicense", licenseWindow.transform, licenseWindow.SetActive, false);

        // The category panels are built last because they take buttons made in the animations
        // panel and the pack controller.
        BuildCategories(ct, categoriesButton, packs);
        BuildBundleCategories(ct, bundlesButton, packs);
        BuildYouzign(ct, youzign, game);
    }

    static void BuildCategories(Transform ct, Button open, PacksController packs)
    {
        // The category panels hang under one object on the canvas. The overview, the new-category
        // form and the category view all start hidden.
        UICategoriesController categories = Add<UICategoriesController>("CategoryPanels", ct);
        categories.OpenCategoriesBtn = open;
        categories.PacksController = packs;
        // Ten fixed colours offered when a category is made.
        categories.CategiriesColors = new List<Color> { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan,
            Color.magenta, Color.gray, new Color(1, 0.5f, 0), new Color(0.5f, 0, 1), new Color(0, 0.5f, 0.5f) };
        categories.CategoriesPanel = Go("CategoriesPanel", categories.transform, false);
        categories.CategoriesPanelLayout = Go("CategoriesLayout", categories.CategoriesPanel.transform);
        categories.CreateCategoryBtn = Btn("CreateCategory", categories.CategoriesPanel.transform, categories.OpenNewCategoryPanel);
        Btn("CloseCategories", categories.CategoriesPanel.transform, categories.CloseCategories);
        categories.NewCategoryPanel = Go("NewCategoryPanel", categories.transform, false);
        Transform form = categories.NewCategoryPanel.transform;
        categories.NewCategoryNameInput = Field("NewCategoryName", form);
        // The placeholder label shows Category name while the field is empty.
        categories.NewCategoryNameInput.placeholder = Label("Placeholder", categories.NewCategoryNameInput.transform, "Category name");
        categories.NewCategoryNameInput.onValueChanged.AddPersistentListener(categories.NewCategoryNameChange);
        categories.NewCategoryNameInput.gameObject.AddComponent<InputFieldActionController>();
        categories.NewCategoryInfoInput = Field("NewCategoryInfo", form);
        categories.NewCategoryInfoInput.gameObject.AddComponent<InputFieldActionController>();
        categories.NewCategoryColorsLayout = Go("NewCategoryColors", form).transform;
        categories.NewCategoryExampleImage = Add<Image>("NewCategoryExample", form);
        categories.NewCategoryExampleText = Label("NewCategoryExampleText", form, "Category name");
        categories.NewCategoriesAnimationsLayout = Go("NewCategoryAnimations", form);
        Btn("CreateNewCategory", form, categories.AddNewCategory);
        Btn("CloseNewCategory", form, categories.CloseCategories);
        categories.DisplayCategoryPanel = Go("DisplayCategoryPanel", categories.transform, false);
        categories.DisplayCategoryName = Label("DisplayCategoryName", categories.DisplayCategoryPanel.transform, string.Empty);
        categories.DisplayCategoryAnimationsLayout = Go("DisplayCategoryAnimations", categories.DisplayCategoryPanel.transform);
        // The delete button is built without a listener.
        categories.DisplayCategoryDeleteCategoryBtn = Btn("DeleteCategory", categories.DisplayCategoryPanel.transform, null);
        Btn("CloseCategory", categories.DisplayCategoryPanel.transform, categories.CloseCategories);

        UICategoryController tile = Add<UICategoryController>("CategoryTile", prefabs);
        tile.CategoryImage = Add<Image>("Image", tile.transform);
        tile.CategoryNameText = Label("Name", tile.transform, string.Empty);
        tile.gameObject.AddComponent<Animator>();
        tile.gameObject.AddComponent<Button>().onClick.AddPersistentListener(tile.CategoryOnClick);
        // The hover entries go through an EventTrigger on the tile; both entries share the one
        // trigger that Entry finds or adds.
        Entry(tile.gameObject, EventTriggerType.PointerEnter, tile.OnPointerEnter);
        Entry(tile.gameObject, EventTriggerType.PointerExit, tile.OnPointerExit);
        categories.CategoryPrefab = tile.gameObject;
        UINewCategoryAnimationSelectController choice = Add<UINewCategoryAnimationSelectController>("AnimationChoice", prefabs);
        choice.AnimationSelectImage = choice.gameObject.AddComponent<Image>();
        choice.AnimationSelectName = Label("Name", choice.transform, string.Empty);
        choice.SelectedColor = Color.yellow;
        choice.gameObject.AddComponent<Button>().onClick.AddPersistentListener(choice.AnimationSelectClick);
        categories.NewCategoryAnimationPrefab = choice.gameObject;
        UINewCategoryColorSelectController colour = Add<UINewCategoryColorSelectController>("ColorChoice", prefabs);
        colour.MainImage = colour.gameObject.AddComponent<Image>();
        colour.gameObject.AddComponent<Button>().onClick.AddPersistentListener(colour.ColorSelectOnClick);
        categories.NewCategoryColorSelectPrefab = colour.gameObject;
        UIDisplayCategoryAnimation shown = Add<UIDisplayCategoryAnimation>("CategoryAnimation", prefabs);
        shown.AnimationName = Label("Name", shown.transform, string.Empty);
        shown.gameObject.AddComponent<Button>().onClick.AddPersistentListener(shown.AnimationOnClick);
        categories.DisplayCategoryAnimationPrefab = shown.gameObject;

        // The tree view lives inside the categories overview and uses three row templates: one for
        // the root, one for a category and one for an animation.
        TreeCategoriesController tree = Add<TreeCategoriesController>("Tree", categories.CategoriesPanel.transform);
        tree.UICategoriesController = categories;
        tree.Parent = Add<VerticalLayoutGroup>("TreeRows", tree.transform).transform;
        tree.CategoriesPrefab = TreeRow("TreeRoot");
        tree.CategoryPrefab = TreeRow("TreeCategory");
        tree.CategoryAnimationPrefab = TreeRow("TreeAnimation");
        categories.TreeCategoriesController = tree;
    }

    static void BuildBundleCategories(Transform ct, Button open, PacksController packs)
    {
        // This second category system sits in its own hidden panel, opened by the animations
        // panel's Bundles button.
        GameObject panel = Go("BundleCategories", ct, false);
        open.onClick.AddPersistentListener(panel.SetActive, true);
        // Its controllers sit on a root object outside the canvas.
        GameObject logic = Go("BundleCategoriesController", null);
        CategoriesController categories = logic.AddComponent<CategoriesController>();
        CategoriesHolder holder = logic.AddComponent<CategoriesHolder>();
        categories.AnimationsController = packs;
        categories.CategoriesUIPanel = panel;
        // Four palette colours, parsed from hex strings by HEXConverter.
        categories.Palette = new List<Color> { HEXConverter.hexToColor("E63946"), HEXConverter.hexToColor("2A9D8F"), HEXConverter.hexToColor("E9C46A"), HEXConverter.hexToColor("457B9D") };
        holder.CategoriesPanel = Go("BundleCategoryList", panel.transform);
        holder.CategoriesPanel.AddComponent<Animator>();
        // The chained assignment gives CategoryParent and CategoryScrollRect the same transform.
        categories.CategoryParent = categories.CategoryScrollRect = Go("BundleCategoryTiles", holder.CategoriesPanel.transform).transform;
        Btn("NewBundleCategory", holder.CategoriesPanel.transform, holder.GotoCreationPanel);
        Btn("CloseBundles", holder.CategoriesPanel.transform, panel.SetActive, false);
        holder.CategoryBundlesPanel = Go("BundleCategoryView", panel.transform, false);
        categories.BundlesPanel = Go("BundleList", holder.CategoryBundlesPanel.transform).transform;
        holder.DeleteCategory = Btn("DeleteBundleCategory", holder.CategoryBundlesPanel.transform, null);

        CategoryPanelEvents tile = Add<CategoryPanelEvents>("BundleCategoryTile", prefabs);
        Label("Text", tile.transform, string.Empty);
        Add<Image>("Image", tile.transform);
        tile.gameObject.AddComponent<Animator>();
        tile.gameObject.AddComponent<Button>().onClick.AddPersistentListener(tile.OnClick);
        Entry(tile.gameObject, EventTriggerType.PointerEnter, tile.OnHover);
        Entry(tile.gameObject, EventTriggerType.PointerExit, tile.OnLeave);
        categories.CategoryPanel = tile.gameObject;
        // One bundle template, made of a button, an image and a text label, is shared with the
        // creation form below.
        GameObject bundle = Go("Bundle", prefabs);
        bundle.AddComponent<Button>();
        bundle.AddComponent<Image>();
        bundle.AddComponent<CategoryBundleInfo>();
        Label("Text", bundle.transform, string.Empty);
        categories.BundlePrefab = bundle;

        // The creation form starts hidden; the NewBundleCategory button calls the holder's
        // GotoCreationPanel.
        GameObject create = holder.CreateNewPanel = Go("BundleCategoryCreate", panel.transform, false);
        CategoryCreateController creator = categories.creator = create.AddComponent<CategoryCreateController>();
        creator.CategoriesController = categories;
        creator.AnimationsController = packs;
        creator.CategoriesHolder = holder;
        creator.NameField = Field("BundleCategoryName", create.transform);
        // Name and info reach the creator only when an edit ends.
        creator.NameField.onEndEdit.AddPersistentListener(creator.NameChanged);
        creator.InfoField = Field("BundleCategoryInfo", create.transform);
        creator.InfoField.onEndEdit.AddPersistentListener(creator.InfoChanged);
        creator.ColorsPanel = Go("BundleCategoryColors", create.transform).transform;
        creator.ColorsPrefab = Go("BundleColor", prefabs);
        creator.ColorsPrefab.AddComponent<Image>();
        creator.ColorsPrefab.AddComponent<Button>();
        creator.BundlesPanel = Go("BundleChoices", create.transform).transform;
        creator.BundlePrefab = bundle;
        creator.CategoryPreview = Go("BundleCategoryPreview", create.transform);
        creator.CategoryPreview_image = creator.CategoryPreview.AddComponent<Image>();
        creator.CategoryPreview_text = Label("Text", creator.CategoryPreview.transform, "Category");
        creator.SaveButton = Btn("SaveBundleCategory", create.transform, creator.Save);
    }

    static void BuildYouzign(Transform ct, Button open, GameController game)
    {
        // The design controller sits on a root object outside the canvas, together with its image
        // loader.
        YouZingUIController youzign = Add<YouZingUIController>("Youzign", null);
        youzign.gameObject.AddComponent<ImagesLoader>();
        youzign.GameController = game;
        youzign.Login = Add<YouzingLoginUI>("LoginRequests", youzign.transform);
        youzign.Design = Add<YouzingDesignesUI>("DesignRequests", youzign.transform);
        youzign.Profile = Add<YouzingProfileUI>("ProfileRequests", youzign.transform);
        // The login, design and profile request components each get their own requester on their
        // own object.
        foreach (Component requests in new Component[] { youzign.Login, youzign.Design, youzign.Profile })
        {
            requests.gameObject.AddComponent<YouzignRequester>();
        }
        // The top bar's design button calls OpenYouzing on this controller.
        open.onClick.AddPersistentListener(youzign.OpenYouzing);

        youzign.LoginPanel = Go("YouzignLogin", ct, false);
        youzign.KeyInput = Field("Key", youzign.LoginPanel.transform);
        youzign.TokenInput = Field("Token", youzign.LoginPanel.transform);
        Btn("Login", youzign.LoginPanel.transform, youzign.SendAuthentificationRequest);
        Btn("CloseLogin", youzign.LoginPanel.transform, youzign.LoginPanel.SetActive, false);

        // The parenthesised assignment stores the panel and yields it, so its transform can be
        // taken in the same statement.
        Transform designs = (youzign.DesignesPanel = Go("YouzignDesigns", ct, false)).transform;
        youzign.UserName = Label("UserName", designs, "User Name");
        youzign.UserLogo = Add<Image>("Avatar", designs);
        GridLayoutGroup grid = Add<GridLayoutGroup>("Designs", designs);
        grid.cellSize = new Vector2(100, 100);
        youzign.DesignesParent = grid.transform;
        youzign.Loading = Label("Loading", designs, "Loading...").gameObject;
        Btn("Previous", designs, youzign.LoadPrevDesignes);
        Btn("Next", designs, youzign.LoadNextDesignes);
        Btn("Logout", designs, youzign.YouzingLogout);
        Btn("CloseDesigns", designs, youzign.DesignesPanel.SetActive, false);
        youzign.UseAsPanel = Go("UseAsLogo", ct, false);
        Btn("UseAsLogoButton", youzign.UseAsPanel.transform, youzign.SetLogoFromUseAsPanel);

        // Design tiles are cloned from this template, which has an image child and a button on the
        // root.
        DesignUI design = Add<DesignUI>("Design", prefabs);
        design.DesignImage = Add<Image>("Image", design.transform);
        design.DesignBtn = design.gameObject.AddComponent<Button>();
        youzign.DesignPrefab = design.gameObject;
    }

    /// <summary>
    /// Makes a layer plane: a renderer with a black material, plus a holder with the given file
    /// prefix and a converter on the same object. The holder is returned.
    /// </summary>
    static MovieBackgroundHolder Plane(string name, Transform parent, string prefix)
    {
        GameObject plane = Go(name, parent);
        plane.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.black };
        MovieBackgroundHolder holder = plane.AddComponent<MovieBackgroundHolder>();
        holder.FilePrefix = prefix;
        holder.Converter = plane.AddComponent<VideoConverter>();
        return holder;
    }

    static void Layer(string name, Transform parent, MovieBackgroundHolder holder)
    {
        VideoPlaneSettingsController layer = holder.Settings = Add<VideoPlaneSettingsController>(name, parent);
        layer.videoButton = Btn("Video", layer.transform, null);
        layer.imageButton = Btn("Image", layer.transform, null);
        layer.clearButton = Btn("Clear", layer.transform, null);
        // Offsets range from -10 to 10 and start at 0; scales range from 0.1 to 10 and start at 1.
        // A new layer is therefore unmoved and unscaled.
        layer.planeOffsetX = Sld("OffsetX", layer.transform, -10, 10, 0);
        layer.planeOffsetY = Sld("OffsetY", layer.transform, -10, 10, 0);
        layer.planeScaleX = Sld("ScaleX", layer.transform, 0.1f, 10, 1);
        layer.planeScaleY = Sld("ScaleY", layer.transform, 0.1f, 10, 1);
    }

    /// <summary>
    /// Adds a caption, a 0 to 1 slider and a value field to an existing row object, then returns
    /// the new SliderWithInput.
    /// </summary>
    static SliderWithInput SliderRow(GameObject row)
    {
        SliderWithInput slider = row.AddComponent<SliderWithInput>();
        slider.caption = Label("Caption", row.transform, string.Empty);
        slider.slider = Sld("Slider", row.transform, 0, 1, 0);
        slider.text = Field("Value", row.transform);
        return slider;
    }

    /// <summary>
    /// Builds the five fields the blur panel exposes: begin, rise, hold, clear and count.
    /// </summary>
    static AnimatedBlurPanelController BlurPanel(string name, Transform parent)
    {
        AnimatedBlurPanelController panel = Add<AnimatedBlurPanelController>(name, parent);
        panel.BeginTimeField = Field("BlurBegin", panel.transform);
        panel.BlurTimeField = Field("BlurTime", panel.transform);
        panel.DurationField = Field("BlurHold", panel.transform);
        panel.ClearTimeField = Field("BlurClear", panel.transform);
        panel.CountField = Field("BlurCount", panel.transform);
        return panel;
    }

    /// <summary>
    /// Builds the animation tile template under the holder. Clicking the tile loads its XML, and
    /// the download progress slider starts hidden.
    /// </summary>
    static GameObject AnimationTile()
    {
        UIAnimController tile = Add<UIAnimController>("AnimationTile", prefabs);
        tile.gameObject.AddComponent<Image>();
        tile.gameObject.AddComponent<Button>().onClick.AddPersistentListener(tile.LoadXml);
        tile.gameObject.AddComponent<Animator>();
        tile.gameObject.AddComponent<UIAnimShowInfo>();
        tile.AnimationSelectColor = Color.yellow;
        Label("Name", tile.transform, string.Empty);
        tile.DownloadBtn = Btn("Download", tile.transform, tile.DownloadBtnClick);
        tile.DownloadBtn.gameObject.AddComponent<Image>();
        tile.DownloadSlider = Sld("Progress", tile.transform, 0, 1, 0);
        tile.DownloadSlider.gameObject.SetActive(false);
        return tile.gameObject;
    }

    static GameObject TreeRow(string name)
    {
        TreeElemnt row = Add<TreeElemnt>(name, prefabs);
        row.NameText = Label("Name", row.transform, string.Empty);
        // A minimum height of 30 gives each row room in the tree's vertical layout.
        row.gameObject.AddComponent<LayoutElement>().minHeight = 30;
        row.gameObject.AddComponent<Button>().onClick.AddPersistentListener(row.OnClick);
        return row.gameObject;
    }

    static GameObject Box(string name, Transform parent)
    {
        // Boxes start hidden, and the Ok button hides the box again by calling SetActive with
        // false.
        GameObject box = Go(name, parent, false);
        Label("Title", box.transform, string.Empty);
        Label("Message", box.transform, string.Empty);
        Btn("Ok", box.transform, box.SetActive, false);
        return box;
    }

    static void Tip(Button button)
    {
        // The tooltip is a child of the button and starts hidden; Hover and Unhover are called on
        // pointer enter and exit.
        Tooltop tip = Add<Tooltop>("Tooltip", button.transform);
        Label("Text", tip.transform, button.name);
        tip.gameObject.SetActive(false);
        Entry(button.gameObject, EventTriggerType.PointerEnter, tip.Hover);
        Entry(button.gameObject, EventTriggerType.PointerExit, tip.Unhover);
    }

    /// <summary>
    /// Two overloads let a handler be attached either with or without the event data.
    /// </summary>
    static void Entry(GameObject go, EventTriggerType type, UnityAction call)
    {
        EventTrigger.Entry entry = Entry(go, type);
        entry.callback.AddPersistentListener(call);
    }

    static void Entry(GameObject go, EventTriggerType type, UnityAction<BaseEventData> call)
    {
        EventTrigger.Entry entry = Entry(go, type);
        entry.callback.AddPersistentListener(call);
    }

    static EventTrigger.Entry Entry(GameObject go, EventTriggerType type)
    {
        // An existing EventTrigger is reused, so the enter and exit entries on one object share a
        // trigger.
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        // Each call adds a new entry, even for an event type already present, so both handlers
        // would run.
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        trigger.triggers.Add(entry);
        return entry;
    }

    static GameObject Go(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local position, rotation and scale instead of compensating for
        // the parent; a null parent makes a root object.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        // Each call makes a new object, so every component built this way sits on its own child.
        return Go(name, parent).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction call)
    {
        Button button = Add<Button>(name, parent);
        // A null call leaves the button without a listener, for buttons that are wired later or
        // elsewhere.
        if (call != null)
        {
            button.onClick.AddPersistentListener(call);
        }
        return button;
    }

    static Button Btn<A>(string name, Transform parent, UnityAction<A> call, A argument)
    {
        Button button = Add<Button>(name, parent);
        button.onClick.AddPersistentListener(call, argument);
        return button;
    }

    static InputField Field(string name, Transform parent, string text = "")
    {
        InputField field = Add<InputField>(name, parent);
        field.text = text;
        return field;
    }

    static Dropdown Drop(string name, Transform parent, int value, params string[] options)
    {
        Dropdown dropdown = Add<Dropdown>(name, parent);
        dropdown.captionText = Label("Caption", dropdown.transform, string.Empty);
        dropdown.AddOptions(new List<string>(options));
        // AddOptions comes first so that the index refers to options already present.
        // RefreshShownValue then writes the chosen option into the caption label.
        dropdown.value = value;
        dropdown.RefreshShownValue();
        return dropdown;
    }

    static Slider Sld(string name, Transform parent, float min, float max, float value)
    {
        Slider slider = Add<Slider>(name, parent);
        // The range is set before the value because a value outside the current range is clamped:
        // setting 5 first, under the default range of 0 to 1, would leave 1.
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }

    static Toggle Tgl(string name, Transform parent, bool on)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        // isOn is set before any listener exists, so no change event reaches callers.
        toggle.isOn = on;
        return toggle;
    }

    /// <summary>
    /// Sets serialized private fields by name, as the scene file does.
    /// </summary>
    static void Set(object target, params object[] pairs)
    {
        // The pairs alternate field name and value, so the loop steps by two.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            // GetField with these flags finds public and non-public instance fields declared on
            // the target's own type, but not private fields of its base classes. A misspelt name
            // yields null and throws here.
            target.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, pairs[i + 1]);
        }
    }
}
