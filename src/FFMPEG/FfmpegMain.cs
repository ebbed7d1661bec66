/*
 * Builds the ffmpeg and ffprobe paths under the streaming assets folder and escapes quotes for
 * command-line arguments.
 */
using UnityEngine;

namespace FFMPEG
{
	public static class FfmpegMain
	{
		public static string InitializeFfmpegPath()
		{
			return Application.streamingAssetsPath + "/Plugins/OSX/ffmpeg";
		}

		public static string InitializeFfprobePath()
		{
			return Application.streamingAssetsPath + "/Plugins/OSX/ffprobe";
		}

		public static string EscapeArgument(string value)
		{
			if (value == null)
				return value;
			// For example, a"b becomes a\"b.
			return value.Replace ("\"", "\\\"");
		}
	}
}
