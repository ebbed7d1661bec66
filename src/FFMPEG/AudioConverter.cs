using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;

namespace FFMPEG
{
	/// <summary>
	/// Runs the encoder to turn an mp3 into Ogg Vorbis at quality 4.
	/// </summary>
	public class AudioConverter : MonoBehaviour 
	{
		private static AudioConverter instance;
		public static AudioConverter Instance
		{
			get { return instance; }
		}

		private string _ffmpegPath;
		private Process ffmpeg;

		private void Awake()
		{
			// The first instance wins; later ones stay usable but are not reachable through
			// Instance.
			if(instance == null)
			{
				instance = this;
			}
		}

		public void ConvertMp3ToOgg(string mp3Path, string oggPath , UnityAction<string> okAction, UnityAction<string> errorAction)
		{
			string ffmpeg_params =	"-i \"" + FfmpegMain.EscapeArgument (mp3Path) + "\" -c:a libvorbis -q:a 4 \"" + FfmpegMain.EscapeArgument (oggPath) + "\"";
			try 
			{
				_ffmpegPath = FfmpegMain.InitializeFfmpegPath ();
				UnityEngine.Debug.Log ("Audio Convert Parameters - " + _ffmpegPath + " " + ffmpeg_params);

				// The coroutine gets this conversion's own process, so a second conversion before the
				// first finishes does not replace it.
				ffmpeg = new Process ();
				ffmpeg.StartInfo.FileName = _ffmpegPath;
				ffmpeg.StartInfo.Arguments = ffmpeg_params;
				ffmpeg.StartInfo.UseShellExecute = false;
				ffmpeg.StartInfo.CreateNoWindow = true;
				ffmpeg.StartInfo.Verb = "runas";

				// Started here, so start errors reach errorAction.
				ffmpeg.Start();
				StartCoroutine (HandleConvertingProcess (ffmpeg, okAction, errorAction, mp3Path));
			}
			catch (System.Exception ex)
			{
				errorAction.Invoke (ex.Message);
			}
		}

		private IEnumerator HandleConvertingProcess (Process ffmpeg, UnityAction<string> okAction, UnityAction<string> errorAction, string filePath)
		{
			while (!ffmpeg.HasExited)
			{
				yield return new WaitForSeconds (0.1f);
				ffmpeg.Refresh ();
			}
			// Reports the source mp3 path, which the caller keeps as the chosen file, and only when
			// the encoder succeeded.
			if (ffmpeg.ExitCode == 0)
				okAction.Invoke (filePath);
			else
				errorAction.Invoke ("ffmpeg exit code " + ffmpeg.ExitCode);
		}
	}
}
