using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PreviewRenderSnapshotTests
    {
        [Fact]
        public void PreviewSwapsButtonsLoopsWhileLoopIsOnAndStopsItselfAfterTheDuration()
        {
            using (var s = new Scene())
            {
                s.Run("type Duration 2", "click Play", "wait 1");
                Assert.Equal("Pause Stop", Shown());
                s.Run("click Pause");
                Assert.Equal("Continue Stop", Shown());
                s.Run("click Continue", "wait 2");
                Assert.Equal("Pause Stop", Shown());
                s.Run("click Loop", "wait 1.5");
                Assert.Equal("Play Record", Shown());
                s.Run("click Play", "click Stop");
                Assert.Equal("Play Record", Shown());
            }
        }

        [Fact]
        public void RenderWritesTheChosenSizeRateAndDurationThenShowsPopupAndNotification()
        {
            using (var s = new Scene())
            {
                string video = Temp() + "/out.mp4";
                s.Run("type Duration 1", "click Record", "pick Resolution 2", "pick Framerate 0", "click Render => " + video);
                Assert.Null(GameObject.Find("RecordingMenu"));
                Rendered(s);
                Assert.Equal(video, VideoExportController.LastRenderPath);
                Assert.Contains("Rendering of your video is finished", s.Run("show Notifications"));
                Assert.Matches("width=854\nheight=480\nr_frame_rate=24/1\n.*duration=1.0", Probe(video));
                VideoExportController.LastRenderPath = string.Empty;
            }
        }

        [Fact]
        public void SquareWidthAndTransparentSwitchRenderASquareWebmWithAlpha()
        {
            using (var s = new Scene())
            {
                string video = Temp() + "/out.webm";
                s.Run("type Duration 0.5", "click Record", "pick Resolution 3", "type Width 50", "click Transparent");
                Assert.Equal("100", Scene.Get<InputField>("Height").text);
                Assert.Contains("Transparent Video Info", s.Run("show InfoBox"));
                s.Run("click Render => " + video);
                Rendered(s);
                Assert.Matches("codec_name=vp8\nwidth=100\nheight=100\n(.|\n)*alpha_mode=1", Probe(video));
                UiController.TransparentVideo = false;
                RecordingSettingsController.videoResolutionList["Square (custom size)"] = new Vector2(1080, 1080);
                VideoExportController.LastRenderPath = string.Empty;
            }
        }

        [Fact]
        public void SnapshotWritesAPngOfTheRecorderSizeAndCancelledDialogsWriteNothing()
        {
            using (var s = new Scene())
            {
                string dir = Temp();
                s.Run("click Snapshot => " + dir + "/snap.png");
                byte[] png = File.ReadAllBytes(dir + "/snap.png");
                Assert.Equal(new byte[] { 0, 0, 7, 128, 0, 0, 4, 56 }, png.Skip(16).Take(8));
                int exceptions = 0;
                Application.LogCallback log = (m, t, type) => exceptions += type == LogType.Exception ? 1 : 0;
                Application.logMessageReceived += log;
                s.Run("click Snapshot => ", "click Record", "click Render => ", "wait 1");
                Application.logMessageReceived -= log;
                Assert.Equal(0, exceptions);
                Assert.NotNull(GameObject.Find("RecordingMenu"));
                Assert.Null(GameObject.Find("RecordingPanel"));
                Assert.Single(Directory.GetFiles(dir));
            }
        }

        static string Shown()
        {
            return string.Join(" ", new[] { "Play", "Pause", "Continue", "Stop", "Record" }.Where(n => GameObject.Find(n) != null));
        }

        static void Rendered(Scene s)
        {
            Assert.NotNull(GameObject.Find("RecordingPanel"));
            s.Until(() => GameObject.Find("RenderingVideoPopUp") != null, 120);
            Assert.Null(GameObject.Find("RecordingPanel"));
        }

        internal static string Temp()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "t1-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>Runs ffmpeg or ffprobe; returns stdout.</summary>
        internal static string Run(string program, string args)
        {
            Process p = Process.Start(new ProcessStartInfo(program, args) { RedirectStandardOutput = true, RedirectStandardError = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        internal static string Probe(string file)
        {
            return Run("ffprobe", "-v error -show_entries stream=codec_name,codec_type,width,height,r_frame_rate:stream_tags=alpha_mode:format=duration -of default=nw=1 " + file);
        }
    }
}
