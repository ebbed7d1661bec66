/*
 * Builds one ffmpeg command that turns an image sequence plus up to three optional audio files
 * into a video, and runs it synchronously. CreateVideoFromImages joins the image input, the audio
 * inputs and mixer from GetAudioFfmpegSettings, a length cap, and the codec and output path from
 * GetVideoName in that order, since ffmpeg options apply to the input or output that follows them.
 * It returns "Ok", an exit-code message, or the exception message.
 */
using System.Diagnostics;
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.Events;

namespace FFMPEG
{
	public class VideoCreator : MonoBehaviour 
	{
		private static string _ffmpegPath;
		public static string CreateVideoFromImages(CreateVideoParams param)
		{
			string output_params = GetVideoName(param.outVideoFolder, param.outVideoName, param.videoType);
			// The -r before -i sets the input frame rate of the image sequence; -t after the audio
			// inputs caps output length in seconds.
			string ffmpeg_params = " -y -r " + param.framerate.ToString(CultureInfo.InvariantCulture) + " -i \"" + FfmpegMain.EscapeArgument(param.imagesPath) + "/" + FfmpegMain.EscapeArgument(param.imagesFormat) + "\"";
			// InvariantCulture writes a decimal point in every locale, so a rate of 29.97 or a
			// duration of 12.5 never gets a comma.
			string arguments = ffmpeg_params + GetAudioFfmpegSettings(param.backAudioPath, param.frontAudioPath, 
						param.audioPath) + " -t "+ param.duration.ToString(CultureInfo.InvariantCulture) + output_params;
			try 
			{
				_ffmpegPath = FfmpegMain.InitializeFfmpegPath ();
				UnityEngine.Debug.Log ("Parameters " + _ffmpegPath + " " + arguments);

				Process ffmpeg = new Process ();
				ffmpeg.StartInfo.FileName = _ffmpegPath;
				ffmpeg.StartInfo.Arguments = arguments;
				ffmpeg.StartInfo.UseShellExecute = false;
				ffmpeg.StartInfo.CreateNoWindow = true;
				ffmpeg.StartInfo.Verb = "runas";
				// Blocks the caller until encoding ends; "Ok" means the encoder exited without an
				// error.
				ffmpeg.Start ();
				ffmpeg.WaitForExit ();
				int exitCode = ffmpeg.ExitCode;
				ffmpeg.Dispose ();
				return exitCode == 0 ? "Ok" : "ffmpeg exit code " + exitCode;
			}
			catch (System.Exception ex)
			{
				return ex.Message;
			}
		}

		/// <summary>
		/// Adds one -i per path that exists; File.Exists is false for null or empty paths, so unset
		/// tracks are skipped. With back and front audio present: two inputs and
		/// amix=inputs=2:duration=first, so the mix lasts as long as the first audio input, in two
		/// channels. With none it returns an empty string and the video has no audio.
		/// </summary>
		private static string GetAudioFfmpegSettings(string backAudioPath, string frontAudioPath, string audioPath)
		{
			string audioString = string.Empty;
			int audioStreams = 0;
			if (System.IO.File.Exists (backAudioPath)) 
			{
				audioStreams++;
				audioString += " -i \"" + FfmpegMain.EscapeArgument (backAudioPath) + "\"";
			}
			if (System.IO.File.Exists (frontAudioPath)) 
			{
				audioStreams++;
				audioString += " -i \""+ FfmpegMain.EscapeArgument (frontAudioPath) +"\"";
			}
			if (System.IO.File.Exists (audioPath)) 
			{
				audioStreams++;
				audioString += " -i \""+ FfmpegMain.EscapeArgument (audioPath) +"\"";
			}
			if (audioStreams > 0)
			{
				audioString += " -filter_complex \"amix=inputs="+audioStreams+":duration=first\" -ac 2";
			}
			return audioString;
		}

		/// <summary>
		/// Picks codec and bitrate per container before the quoted output path. Mov (PNG, bgra) and
		/// Webm (VP8, yuva420p with alpha_mode metadata) keep an alpha channel; Mp4 gets 500M, the
		/// rest 50M, and any other value is encoded like Avi.
		/// </summary>
		public static string GetVideoName(string folderPath,string name, VideoType videoType)
		{
			switch (videoType) 
			{
			case VideoType.Mp4:
				return " -vcodec mpeg4 -b 500M \"" + FfmpegMain.EscapeArgument (folderPath) + "/" + FfmpegMain.EscapeArgument (name) + "\"";
			case VideoType.Avi:
				return  " -vcodec mpeg4 -b 50M \"" + FfmpegMain.EscapeArgument (folderPath) + "/" + FfmpegMain.EscapeArgument (name) + "\"";
			case VideoType.Mov:
				return " -vcodec png -pix_fmt bgra -b 50M \"" + FfmpegMain.EscapeArgument (folderPath) + "/" + FfmpegMain.EscapeArgument (name) + "\"";
			case VideoType.Webm:
				return " -c:v libvpx -auto-alt-ref 0 -pix_fmt yuva420p -metadata:s:v:0 alpha_mode=\"1\" -b 50M \"" + FfmpegMain.EscapeArgument (folderPath) + "/" + FfmpegMain.EscapeArgument (name) + "\"";
			default:
				return " -vcodec mpeg4 -b 50M \"" + FfmpegMain.EscapeArgument (folderPath) + "/" + FfmpegMain.EscapeArgument (name) + "\"";
			}
		}
	}
}
