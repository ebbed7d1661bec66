/*
 * Records a camera's view to a video. StartRecord sends the camera into an off-screen render
 * texture, sets the application frame rate to the capture rate and runs a coroutine that saves one
 * numbered PNG per frame into a temporary directory. StopRecord ends capture and passes the frames
 * and audio paths to VideoCreator, while ExitRecord discards them. The _recording flag, frame
 * index and directory are shared, so StopRecord only builds a video after a successful
 * StartRecord.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using FFMPEG;


public class VideoRecorderController : MonoBehaviour {
	
	void Start () {

	}

	/// <summary>
	/// Returns false with no side effects if a recording is already running or the directory does
	/// not exist; otherwise a render texture of the requested size becomes the camera controller's
	/// target.
	/// </summary>
	public bool StartRecord(Camera recordCamera, float time, float framerate, string temporaryImagesDirectory, int videoWidth, int videoHeight, GameController gc) {
		if (_recording || !System.IO.Directory.Exists(temporaryImagesDirectory)) {
			return false;
		}
		_rt = new RenderTexture(videoWidth, videoHeight, 24, RenderTextureFormat.ARGB32);
		CameraController.Instance.TextureToRender = _rt;
		_gameController = gc;
		SetInitialValues (recordCamera, time, framerate, temporaryImagesDirectory, videoWidth, videoHeight);
		return true;
	}

	/// <summary>
	/// Deletes the frames after VideoCreator returns, whatever its result; true means it returned
	/// exactly "Ok".
	/// </summary>
	public bool StopRecord(string outVideoFolder, string outVideoName, VideoType type, string audioPath) {
		if (_recording) {
			_recording = false;
			CameraController.Instance.RevertTextureToRender();
			_rt.Release();
			if(_videoRenderCoroutine != null) {	
				StopCoroutine(_videoRenderCoroutine);
				_videoRenderCoroutine = null;
			}
			CreateVideoParams videoParams = new CreateVideoParams();
			videoParams.imagesPath = _temporaryImagesDirectory;
			videoParams.imagesFormat = IMAGES_FORMAT;
			videoParams.framerate = _framerate;
			videoParams.outVideoFolder = outVideoFolder;
			videoParams.outVideoName = outVideoName;
			videoParams.videoType = type;
			videoParams.backAudioPath = CameraController.Instance.BackgroundHolder.MovieAudioPath;
			videoParams.frontAudioPath = CameraController.Instance.ForegroundVideoHolder.MovieAudioPath;
            videoParams.audioPath = audioPath;
            videoParams.duration = ProjectSettingsController.Instance.data.generalVideoSettings.duration;
			String result = VideoCreator.CreateVideoFromImages(videoParams);
            DeleteAllImagesFromTemporaryDirectory();
            if (result == "Ok") {
				return true;
			}
        }
		_recording = false;
		return false;
	}

	/// <summary>
	/// Abandons a recording without building a video, discarding captured frames and restoring the
	/// normal frame rate and, for a running recording, the camera's normal target.
	/// </summary>
	public void ExitRecord() { 
		if (_recording) {
			CameraController.Instance.RevertTextureToRender();
			_rt.Release();
		}
		_recording = false;
		if(_videoRenderCoroutine != null) {	
			StopCoroutine(_videoRenderCoroutine);
			_videoRenderCoroutine = null;
		}
		DeleteAllImagesFromTemporaryDirectory();
		GameController.RestoreApplicationFramerate();
	}

	/// <summary>
	/// The first pass only sets filter visibility for time zero and waits a frame, so capture
	/// begins at the next end of frame.
	/// </summary>
	IEnumerator FrameAddingLoop(Camera camera) {
		// Maps a frame index to project time; with a 10 second duration and 300 frames, frame 30
		// falls at 1.0 seconds.
		float elapsedTime = _frameNum * (ProjectSettingsController.Instance.data.generalVideoSettings.duration / _frameCount);
		CameraFilterController.sharedInstance.CheckFilterVisibility(elapsedTime);
		yield return new WaitForEndOfFrame();

		// Runs for indices 0 through _frameCount inclusive, so 2 seconds at 30 fps writes 61
		// images; clearing _recording ends it early.
		while (_frameNum <= _frameCount) {
			elapsedTime = _frameNum * (ProjectSettingsController.Instance.data.generalVideoSettings.duration / _frameCount);
			CameraFilterController.sharedInstance.CheckFilterVisibility(elapsedTime);
			yield return new WaitForEndOfFrame();
			if(_recording) {				
				// The index is used and then advanced; six-digit padding gives img000000.png,
				// img000001.png, matching IMAGES_FORMAT and the delete filter.
				string path = _temporaryImagesDirectory + "/" + string.Format("img{0,6:000000}.png", _frameNum++);
				AddFrame(camera, path);
				_gameController.IncrementRecordingProgress();
			}
			else {
				break;
			}
		}
		// Reached after the last frame or an early stop, asking GameController to stop the
		// recording.
		StartCoroutine(GameController.Instance.StopRecordAfterDelay(0));
	}

	/// <summary>
	/// Renders into the camera's target texture and copies the lower-left _width by _height pixels
	/// into _tex, so both sizes must match the render texture made in StartRecord.
	/// </summary>
	void AddFrame(Camera camera, string path) {
		camera.Render();
		RenderTexture.active = camera.targetTexture;
		_tex.ReadPixels(new Rect(0, 0, _width, _height), 0, 0, false);
		_tex.Apply();
		File.WriteAllBytes(path, _tex.EncodeToPNG());
	}

	void SetInitialValues(Camera recordCamera, float time, float framerate, string temporaryImagesDirectory, int videoWidth, int videoHeight) {
		_recordCamera = recordCamera;
		_framerate = framerate;
		_temporaryImagesDirectory = temporaryImagesDirectory;
		_width = videoWidth;
		_height = videoHeight;
		_recording = true;
		_frameNum = 0;
		// For example, 5 seconds at 24 fps gives 120.
		_frameCount = Mathf.RoundToInt(time*framerate);
		_tex = new Texture2D(_width, _height, TextureFormat.ARGB32, false);
		DeleteAllImagesFromTemporaryDirectory();
		GameController.ChangeApplicationFramerate(Mathf.RoundToInt(_framerate));
		_videoRenderCoroutine = StartCoroutine(FrameAddingLoop(_recordCamera));
	}

	/// <summary>
	/// Removes only files matching img*.png, leaving other files in the directory.
	/// </summary>
	void DeleteAllImagesFromTemporaryDirectory() {
		string[] files = Directory.GetFiles (_temporaryImagesDirectory, "img*.png");
		foreach (string file in files) {
			File.Delete (file);
		}
	}

	/// <summary>
	/// Launches the bundled macOS ffmpeg with the frames as an image-sequence input and does not
	/// wait for it to finish.
	/// </summary>
	private void RecordVideo (string imagesPath, string imagesFormat, float framerate, string outVideoFolder, string outVideoName, VideoType videoType) 
	{
		string outVideoPath = VideoCreator.GetVideoName(outVideoFolder, outVideoName, videoType);
		string conversionParameters = " -framerate " + framerate + " -i \"" + imagesPath + "/" + imagesFormat + "\" \"" + outVideoPath + "\"";
		UnityEngine.Debug.Log ("Parameters " + conversionParameters);
		try
		{
			string ffmpegPath = Application.dataPath + "/ffmpegVideoCreator/Plugins/OSX/ffmpeg";
			Process ffmpeg = new Process();
			ffmpeg.StartInfo.FileName = ffmpegPath;
			ffmpeg.StartInfo.Arguments = conversionParameters;
			ffmpeg.StartInfo.CreateNoWindow = true;
			ffmpeg.StartInfo.Verb = "runas";
			ffmpeg.Start();
			StartCoroutine(WaitForExit(ffmpeg));
			UnityEngine.Debug.Log ("Exit Rendering!!!!!!!!");
		}
		catch(Exception e)
		{
			UnityEngine.Debug.Log ("ERROR " + e.Message);
		}
	}

	/// <summary>
	/// Logs whether the process has exited, yields once so Unity resumes it on the next frame, then
	/// logs again.
	/// </summary>
	IEnumerator WaitForExit(Process process)
	{
		UnityEngine.Debug.Log ("In Exit " + process.HasExited);
		yield return !process.HasExited;
		UnityEngine.Debug.Log("EXIT RENDERING!!!!!!!");
	}
		
	bool GenerateVideoAfterRecord(string outVideoFolder, string outVideoName) {
		GameController.RestoreApplicationFramerate();
		string videoCreateResult = "Ok";
		RecordVideo (_temporaryImagesDirectory, IMAGES_FORMAT, _framerate, outVideoFolder, outVideoName, VideoType.Webm);
		DeleteAllImagesFromTemporaryDirectory();
		if (videoCreateResult != "Ok") {
			print ("Error On Video Create - " + videoCreateResult);
			return false;
		}
		return true;
	}

	private Camera _recordCamera;
	private float _framerate;
	private string _temporaryImagesDirectory;
	private int _width;
	private int _height;
	private bool _recording = false;
	private int _frameNum = 0;
	private int _frameCount = 0;
	private RenderTexture _rt;
	private Texture2D _tex;
	private GameController _gameController;

	private Coroutine _videoRenderCoroutine;
	/// <summary>
	/// ffmpeg printf-style pattern for the same six-digit names the capture loop writes.
	/// </summary>
	private const string IMAGES_FORMAT = "img%06d.png";

}
