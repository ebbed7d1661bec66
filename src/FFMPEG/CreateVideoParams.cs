/*
 * Defines the video container choices and the frame, output and audio settings that the recorder
 * passes to VideoCreator to build a video.
 */
using UnityEngine;

namespace FFMPEG
{
	public enum VideoType
	{
		Mp4,
		Avi,
		Mov,
		Webm
	}

	public struct CreateVideoParams
	{
		public string imagesPath;
		public string imagesFormat;
		public float framerate;
		public string outVideoFolder;
		public string outVideoName;
		public VideoType videoType;
		public string backAudioPath;
		public string frontAudioPath;
		public string audioPath;
        internal float duration;
	}
}
