using UnityEngine;

namespace FFMPEG
{
	public static class FfmpegMain
	{
		/// <summary>
		/// Always the macOS binary under streaming assets, whatever the running platform.
		/// </summary>
		public static string InitializeFfmpegPath()
		{
			string path = string.Empty;
			path = Application.streamingAssetsPath + "/Plugins/OSX/ffmpeg";
			return path;
		}

		public static string InitializeFfprobePath()
		{
			string path = string.Empty;
			path = Application.streamingAssetsPath + "/Plugins/OSX/ffprobe";
			return path;
		}

		/// <summary>
		/// Escapes double quotes only, for values placed inside quoted arguments; null passes
		/// through unchanged.
		/// </summary>
		public static string EscapeArgument(string value)
		{
			if (value == null)
				return value;
			return value.Replace ("\"", "\\\"");
		}
	}
}
