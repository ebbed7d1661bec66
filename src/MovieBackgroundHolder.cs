/*
 * Start connects the settings panel's buttons and sliders to import, clear and transform edits on
 * this object. A video import runs through a chain of callbacks: ImportVideo probes the file,
 * OnProbed asks the converter for video, audio and alpha files under the persistent data folder,
 * OnConverted records the audio path and duration, and LoadMovie loads the result as the
 * material's texture. Import controls stay disabled from the probe request until LoadMovie
 * finishes or OnError runs. Update counts play time and restarts the movie until LoopCount is
 * reached.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using FFMPEG;
using UnityEngine;

/// <summary>
/// A media layer plane: imports a video (converted by ffmpeg) or an image as its texture, places it
/// from its settings panel and plays the movie with its play time and loop count.
/// </summary>
public class MovieBackgroundHolder : MonoBehaviour
{
    public VideoPlaneSettingsController Settings;
    public VideoConverter Converter;
    public string FilePrefix = "background";
    public MovieTextureChangedEvent onMovieTextureChanged = new MovieTextureChangedEvent();
    public float MovieDuration;
    public float PlayTime;
    public int LoopCount;
    [SerializeField] string movieAudioPath = "";

    MovieTexture movie;
    float playedTime;
    int loops;

    public string MovieAudioPath { get { return movieAudioPath; } }

    void Start()
    {
        Settings.SetVideoButtonAction(ImportVideo);
        Settings.SetImageButtonAction(ImportImage);
        Settings.SetRestoreButtonAction(ClearMedia);
        // Vector3 is a struct, so each lambda copies the position or scale, changes one axis and
        // assigns it back.
        Settings.SetOffsetXChangingAction(v => { Vector3 p = transform.localPosition; p.x = v; transform.localPosition = p; });
        Settings.SetOffsetYChangingAction(v => { Vector3 p = transform.localPosition; p.y = v; transform.localPosition = p; });
        Settings.SetScaleXChangingAction(v => { Vector3 s = transform.localScale; s.x = v; transform.localScale = s; });
        Settings.SetScaleYChangingAction(v => { Vector3 s = transform.localScale; s.y = v; transform.localScale = s; });
    }

    void Update()
    {
        if (movie == null || !movie.isPlaying)
        {
            return;
        }

        playedTime += Time.deltaTime;
        // A positive PlayTime overrides the movie length; with PlayTime 0 and MovieDuration 12.5
        // the movie restarts after 12.5 seconds.
        if (playedTime < (PlayTime > 0 ? PlayTime : MovieDuration))
        {
            return;
        }

        loops++;
        playedTime = 0;
        movie.Stop();
        // LoopCount 0 repeats forever; with LoopCount 3 the third pass makes loops 3, so the movie
        // stays stopped and Update returns early from then on.
        if (LoopCount == 0 || loops < LoopCount)
        {
            movie.Play();
        }
    }

    public void ImportVideo()
    {
        string path = FileOperations.Open("Select video", GameController.GetLastMediaFolderPath(KnownFolder.Documents), FileType.Video);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        GameController.LastMediaPath = path;
        // OnError or a finished LoadMovie turns these controls back on.
        GameController.Instance.EnableImportVideoAndPreviewControls(false);
        Converter.RequestVideoProbe(path, OnProbed, OnError);
    }

    public void ImportImage()
    {
        string path = FileOperations.Open("Select image", GameController.GetLastMediaFolderPath(KnownFolder.Pictures), FileType.Images);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        GameController.LastMediaPath = path;
        // Clearing first drops any loaded movie and its audio path, so an image never keeps a
        // previous video's sound.
        ClearMedia();
        // LoadImage resizes this small placeholder texture to the image's real dimensions.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        GetComponent<Renderer>().material.mainTexture = texture;
    }

    public void ClearMedia()
    {
        GetComponent<Renderer>().material.mainTexture = null;
        StopTexture();
        movie = null;
        movieAudioPath = "";
    }

    public void PlayTexture(bool recording)
    {
        if (movie == null)
        {
            return;
        }

        // Recording stops the movie and resets the play counters first, so timing and loop
        // counting start from zero.
        if (recording)
        {
            StopTexture();
        }
        movie.Play();
    }

    public void PauseTexture()
    {
        if (movie != null)
        {
            movie.Pause();
        }
    }

    public void StopTexture()
    {
        if (movie != null)
        {
            movie.Stop();
        }
        // Counters reset even when no movie is loaded.
        playedTime = 0;
        loops = 0;
    }

    public void EnableSettingsControls(bool v)
    {
        Settings.EnableControls(v);
    }

    string DataPath(string suffix)
    {
        // With FilePrefix "background", the suffix ".ogv" gives persistentDataPath/background.ogv;
        // holders sharing a prefix write to the same files.
        return Application.persistentDataPath + "/" + FilePrefix + suffix;
    }

    void OnProbed(ProbeInfo info)
    {
        ConvertVideoData data = new ConvertVideoData { info = info, resVideoPath = DataPath(".ogv"), resAudioPath = DataPath(".ogg"), resAlphaVideoPath = DataPath("_alpha.ogv") };
        Converter.ConvertVideo(data, OnConverted, OnError);
    }

    void OnConverted(string videoPath, ProbeInfo info)
    {
        // An audio path is kept only when the probe lists an audio stream; it matches the
        // resAudioPath requested in OnProbed.
        movieAudioPath = info.streams.Exists(s => s.codec_type == "audio") ? DataPath(".ogg") : "";
        // Invariant culture parses a value such as "12.5" the same way under any locale; a failed
        // parse sets MovieDuration to 0.
        float.TryParse(info.format.duration, NumberStyles.Float, CultureInfo.InvariantCulture, out MovieDuration);
        StartCoroutine(LoadMovie(videoPath));
    }

    IEnumerator LoadMovie(string videoPath)
    {
        WWW www = new WWW("file://" + videoPath);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            OnError(www.error);
            yield break;
        }

        // The old movie is stopped and the counters reset before the new texture replaces it.
        StopTexture();
        movie = www.GetMovieTexture();
        GetComponent<Renderer>().material.mainTexture = movie;
        onMovieTextureChanged.Invoke(movie);
        GameController.Instance.EnableImportVideoAndPreviewControls(true);
    }

    void OnError(string msg)
    {
        // Controls are re-enabled here too, so a failed probe, conversion or load still lets the
        // user try again.
        DialogBoxes.CallErrorBox("Video import error", msg);
        GameController.Instance.EnableImportVideoAndPreviewControls(true);
    }
}
