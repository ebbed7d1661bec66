/*
 * Runs ffprobe and ffmpeg as child processes to inspect a video and transcode it to Theora/Vorbis
 * files. RequestVideoProbe runs ffprobe to completion on the calling thread, parses its JSON into
 * ProbeInfo and writes the probed path into it. ConvertVideo reads its input path from that
 * ProbeInfo, starts the main encode and hands it to a coroutine that polls every 0.1 s, optionally
 * runs an alpha-matte pass, then fires the callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using UnityEngine.Events;

namespace FFMPEG
{
	public class VideoConverter : MonoBehaviour
	{
		private string 		_ffmpegPath;

		private string 		_ffprobePath;

		/// <summary>
		/// Stopped before each new conversion, so only one coroutine polls the shared ffmpeg and
		/// alpha fields.
		/// </summary>
		private Coroutine	convertingHandle;
		private Coroutine	probeRequestingHandle;

		private Process		ffmpeg;
		private Process		alpha;
		private Process		streamsProbe;

		/// <summary>
		/// Main encode's stdout and stderr lines, joined without separators; it is logged and
		/// becomes the error text on failure.
		/// </summary>
		private string		ffmpeg_output = string.Empty;
		/// <summary>
		/// Any stderr text at all makes the probe count as failed.
		/// </summary>
		private string		streamsProbeOutput = string.Empty;
		private string		streamsProbeErrorOutput = string.Empty;
		/// <summary>
		/// When true, a second ffmpeg run writing the alpha matte follows the main encode before
		/// the callbacks fire.
		/// </summary>
		public bool			UsesAlpha = false;

		public void RequestVideoProbe(string videoPath, UnityAction<ProbeInfo> okAction, UnityAction<string> errorAction)
		{
			if (probeRequestingHandle != null)
				StopCoroutine (probeRequestingHandle);
			
			_ffprobePath = FfmpegMain.InitializeFfprobePath ();
			// With -loglevel error, stderr stays empty unless ffprobe reports an error, and stdout
			// carries format and streams as JSON.
			string args = string.Format (" -i \"{0}\" -show_format " +
						"-show_streams -loglevel error -print_format json",
						FfmpegMain.EscapeArgument (videoPath));
			

			streamsProbe = new Process ();
			streamsProbe.StartInfo.FileName = _ffprobePath;
			streamsProbe.StartInfo.Arguments = args;
			streamsProbe.StartInfo.UseShellExecute = false;
			streamsProbe.StartInfo.CreateNoWindow = true;
			streamsProbe.StartInfo.Verb = "runas";
			streamsProbe.StartInfo.RedirectStandardOutput = true;
			streamsProbe.StartInfo.RedirectStandardError = true;
			streamsProbe.OutputDataReceived += OnProbeOutDataRecived;
			streamsProbe.ErrorDataReceived += OnProbeOutErrorRecived;

			HandleProbeRequestingProcess (videoPath, okAction, errorAction);
		}

		private void OnProbeOutDataRecived (object sender, DataReceivedEventArgs args)
		{
			streamsProbeOutput += args.Data;
		}

		private void OnProbeOutErrorRecived (object sender, DataReceivedEventArgs args)
		{
			streamsProbeErrorOutput += args.Data;
		}

		/// <summary>
		/// Blocks the caller until ffprobe exits; WaitForExit with redirected streams returns only
		/// after the last lines are delivered, so the buffers are complete before parsing.
		/// </summary>
		private void HandleProbeRequestingProcess (string videoPath, UnityAction<ProbeInfo> okAction, UnityAction<string> errorAction)
		{
			streamsProbeOutput = string.Empty;
			streamsProbeErrorOutput = string.Empty;

			streamsProbe.Start ();
			streamsProbe.BeginOutputReadLine ();
			streamsProbe.BeginErrorReadLine ();
			streamsProbe.WaitForExit ();

			streamsProbe.CancelOutputRead ();
			streamsProbe.CancelErrorRead ();
			streamsProbe.Dispose ();

			// Success depends on empty stderr, not the exit code. Storing the path in
			// format.filename lets ConvertVideo take its input from the same ProbeInfo.
			if(string.IsNullOrEmpty(streamsProbeErrorOutput))
			{
				UnityEngine.Debug.Log(streamsProbeOutput);
				ProbeInfo probe = JsonUtility.FromJson<ProbeInfo> (streamsProbeOutput);
				probe.format.filename = videoPath;
				okAction.Invoke (probe);
			}
			else
			{
				errorAction.Invoke (streamsProbeErrorOutput);
			} 
		}

		public void ConvertVideo(ConvertVideoData data, UnityAction<string, ProbeInfo> okAction, UnityAction<string> errorAction)
		{
			if (convertingHandle != null)
				StopCoroutine (convertingHandle);
			
			_ffmpegPath = FfmpegMain.InitializeFfmpegPath ();
			string inputPath = data.info.format.filename;

			string ffmpeg_params =	string.Format (" -y -i \"{0}\" -an -codec:v libtheora -pix_fmt yuv420p " +
													"-qscale:v 10 -qscale:a 0 \"{1}\"",
													FfmpegMain.EscapeArgument (inputPath), FfmpegMain.EscapeArgument (data.resVideoPath));
			// Audio goes to a separate output: the first drops audio with -an, the appended one
			// keeps only audio with -vn. Streams [video, audio] give index 1, so both files are
			// written; a video-only probe gives -1 and one file.
			int audioStreamIndex = data.info.streams.FindIndex (stream => stream.codec_type.Equals ("audio"));
			if(audioStreamIndex>-1)
			{
				ffmpeg_params += string.Format (" -vn -codec:a libvorbis \"{0}\"", FfmpegMain.EscapeArgument (data.resAudioPath));
			}

			// One RGBA copy gets minimum RGB, a second gets maximum RGB and is overlaid on it, so
			// output brightness follows the source alpha. The quotes keep the filter's spaces and
			// semicolon in one argument.
			string alpha_params =	string.Format (" -y -i \"{0}\" -codec:v libtheora -qscale:v 10 " +
													"-b 9000k -vf \"" +
													"[in] format=rgba, " +
													"split [T1], fifo, lutrgb=r=minval:g=minval:b=minval, [T2] " +
													"overlay [out]; " +
													"[T1] fifo, lutrgb=r=maxval:g=maxval:b=maxval [T2]\" " +
													"\"{1}\"", 
													FfmpegMain.EscapeArgument (inputPath), FfmpegMain.EscapeArgument (data.resAlphaVideoPath));
			try {
				ffmpeg = new Process ();
				ffmpeg.StartInfo.FileName = _ffmpegPath;
				ffmpeg.StartInfo.Arguments = ffmpeg_params;
				ffmpeg.StartInfo.UseShellExecute = false;
				ffmpeg.StartInfo.CreateNoWindow = true;
				ffmpeg.StartInfo.Verb = "runas";
				ffmpeg.StartInfo.RedirectStandardOutput = true;
				ffmpeg.StartInfo.RedirectStandardError = true;
				ffmpeg.OutputDataReceived += OnFFMPEGOutDataRecived;
				// Both streams feed the same buffer, which is cleared for each conversion.
				ffmpeg.ErrorDataReceived += OnFFMPEGOutDataRecived;
				ffmpeg_output = string.Empty;

				// Configured now but started only by the coroutine when UsesAlpha is true; it is
				// disposed either way.
				alpha = new Process ();
				alpha.StartInfo.FileName = _ffmpegPath;
				alpha.StartInfo.Arguments = alpha_params;
				alpha.StartInfo.UseShellExecute = false;
				alpha.StartInfo.CreateNoWindow = true;
				alpha.StartInfo.Verb = "runas";

				// Started here, so start failures reach the catch below.
				ffmpeg.Start();
				ffmpeg.BeginOutputReadLine ();
				ffmpeg.BeginErrorReadLine ();
				// The coroutine reads the ffmpeg and alpha fields, not copies, so they must stay
				// unchanged until it ends.
				convertingHandle = StartCoroutine (HandleConvertingProcess(okAction, errorAction, data));
			}
			catch (System.Exception ex)
			{
				errorAction.Invoke (ex.Message);
			}
		}

		private void OnFFMPEGOutDataRecived (object sender, DataReceivedEventArgs args)
		{
			// The two streams call back on different threads.
			lock (this)
				ffmpeg_output += args.Data;
		}

		private IEnumerator HandleConvertingProcess(UnityAction<string, ProbeInfo> okAction, UnityAction<string> errorAction, ConvertVideoData data)
		{
			while (!ffmpeg.HasExited)
			{
				yield return new WaitForSeconds (0.1f);
				ffmpeg.Refresh ();
			}
			// Returns once the last output lines have reached the buffer.
			ffmpeg.WaitForExit ();
			ffmpeg.CancelOutputRead ();
			ffmpeg.CancelErrorRead ();
			if (UsesAlpha)
			{
				// Starts only after the main encode has exited, so the two passes run one after
				// the other.
				alpha.Start();
				while (!alpha.HasExited)
				{
					yield return new WaitForSeconds (0.1f);
					alpha.Refresh ();
				}
			}

			UnityEngine.Debug.Log (ffmpeg_output);
			// Reports success only when the video encode exited without an error.
			bool converted = ffmpeg.ExitCode == 0;
			ffmpeg.Dispose ();
			alpha.Dispose ();
			if (converted)
				okAction.Invoke (data.resVideoPath, data.info);
			else
				errorAction.Invoke (ffmpeg_output);
		}
	}
}
