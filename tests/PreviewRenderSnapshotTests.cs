/*
 * Tests the preview controls, video rendering, transparent rendering and snapshots, and provides
 * Shown, Temp and Ffmpeg, which other test classes import statically. A render goes through the
 * recording menu and a file dialog answered after " => ". The recording panel shows while frames
 * are written, and then the rendering popup appears; Rendered checks that sequence. Static render
 * settings that a test changes are restored in finally blocks, because they outlive each Scene.
 */
using System.Diagnostics;
using System.Globalization;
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
                string[] b = { "Play", "Pause", "Continue", "Stop", "Record" };
                // With Duration 2 the preview is still running after 1 s, so Pause and Stop
                // replace Play and Record.
                s.Run("type Duration 2", "click Play", "wait 1");
                Assert.Equal("Pause Stop", Shown(b));
                s.Run("click Pause");
                Assert.Equal("Continue Stop", Shown(b));
                // After 2 more seconds the preview has passed its duration but keeps going,
                // because Loop starts on.
                s.Run("click Continue", "wait 2");
                Assert.Equal("Pause Stop", Shown(b));
                // Turning Loop off lets the running preview stop by itself within 1.5 s.
                s.Run("click Loop", "wait 1.5");
                Assert.Equal("Play Record", Shown(b));
                // Stopping right after starting brings back Play and Record.
                s.Run("click Play", "click Stop");
                Assert.Equal("Play Record", Shown(b));
            }
        }

        [Fact]
        public void RenderWritesTheChosenSizeRateAndDurationThenShowsPopupAndNotificationAndAFailedOneTheErrorBox()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            using (var s = new Scene())
            try
            {
                // In de-DE the decimal separator is a comma, yet the typed 1.5 must still give a
                // 1.50 s video, so durations do not follow the current culture.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // A path inside a folder that doesn't exist makes the render fail, which shows the
                // error box and no popup.
                s.Run("type Duration 1.5", "click Record", "click Render => " + Temp(s) + "/missing/out.mp4");
                s.Until(() => GameObject.Find("ErrorBox") != null, 120);
                Assert.Equal("Render Error", Scene.Get<Text>("ErrorBox/Title").text);
                Assert.Null(GameObject.Find("RenderingVideoPopUp"));
                string video = Temp(s) + "/out.mp4";
                // Resolution 2 with framerate 0 gives 854x480 at 24 fps, as the ffmpeg output
                // below must show.
                s.Run("click ErrorBox/Ok", "click Record", "pick Resolution 2", "pick Framerate 0", "click Render => " + video);
                Assert.Null(GameObject.Find("RecordingMenu"));
                Rendered(s);
                Assert.Equal(video, VideoExportController.LastRenderPath);
                Assert.Contains("Rendering of your video is finished", s.Run("show Notifications"));
                Assert.Matches("Duration: 00:00:01.50(.|\n)*854x480.* 24 fps", Ffmpeg("-i " + video));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                VideoExportController.LastRenderPath = string.Empty;
            }
        }

        [Fact]
        public void SquareWidthAndTransparentSwitchRenderASquareWebmWithAlpha()
        {
            using (var s = new Scene())
            try
            {
                string video = Temp(s) + "/out.webm";
                // Resolution 3 is the square size. Typing Width sets Height as well, and
                // Transparent opens an info box.
                s.Run("type Duration 0.5", "click Record", "pick Resolution 3", "type Width 50", "click Transparent");
                Assert.Equal("100", Scene.Get<InputField>("Height").text);
                Assert.Contains("Transparent Video Info", s.Run("show InfoBox"));
                s.Run("click Render => " + video);
                Rendered(s);
                // Decoding the input with libvpx lets ffmpeg report the alpha pixel format,
                // yuva420p.
                Assert.Matches("vp8, yuva420p.*100x100", Ffmpeg("-c:v libvpx -i " + video));
            }
            finally
            {
                UiController.TransparentVideo = false;
                // Typing Width writes into the static resolution list, so the square entry is put
                // back for later tests.
                RecordingSettingsController.videoResolutionList["Square (custom size)"] = new Vector2(1080, 1080);
                VideoExportController.LastRenderPath = string.Empty;
            }
        }

        [Fact]
        public void SnapshotWritesAPngOfTheRecorderSizeAndCancelledDialogsWriteNothing()
        {
            using (var s = new Scene())
            {
                string png = Temp(s) + "/snap.png";
                s.Run("click Snapshot => " + png);
                // A PNG stores its width and height in the eight bytes from offset 16, so this
                // checks the snapshot's pixel size.
                Assert.Equal(new byte[] { 0, 0, 7, 128, 0, 0, 4, 56 }, File.ReadAllBytes(png).Skip(16).Take(8));
                int exceptions = 0;
                Application.LogCallback log = (m, t, type) => exceptions += type == LogType.Exception ? 1 : 0;
                Application.logMessageReceived += log;
                // An empty answer after " => " makes Run feed only a newline, which the dialogs
                // take as cancelled. Neither the snapshot nor the render may throw, write a file
                // or leave the recording menu.
                s.Run("click Snapshot => ", "click Record", "click Render => ", "wait 1");
                Application.logMessageReceived -= log;
                Assert.Equal(0, exceptions);
                Assert.NotNull(GameObject.Find("RecordingMenu"));
                Assert.Null(GameObject.Find("RecordingPanel"));
                Assert.Equal(string.Empty, VideoExportController.LastRenderPath);
            }
        }

        /// <summary>Which of the named objects are active.</summary>
        internal static string Shown(params string[] names)
        {
            // GameObject.Find finds only active objects, so the result lists the visible names in
            // the given order, separated by spaces.
            return string.Join(" ", names.Where(n => GameObject.Find(n) != null));
        }

        static void Rendered(Scene s)
        {
            // The recording panel shows as soon as Render is answered and is gone once the popup
            // appears; the render may take up to 120 s.
            Assert.NotNull(GameObject.Find("RecordingPanel"));
            s.Until(() => GameObject.Find("RenderingVideoPopUp") != null, 120);
            Assert.Null(GameObject.Find("RecordingPanel"));
        }

        /// <summary>A folder for the test's media, removed with the scene's folders.</summary>
        internal static string Temp(Scene s)
        {
            // The folder sits beside data and persistent under the scene's root, so Dispose
            // deletes it. CreateDirectory returns an existing folder, so repeated calls in one
            // test share it.
            return Directory.CreateDirectory(Path.GetDirectoryName(s.DataPath) + "/media").FullName;
        }

        /// <summary>Runs ffmpeg; returns what it logs.</summary>
        internal static string Ffmpeg(string args)
        {
            // -y overwrites existing outputs, and ffmpeg writes its messages to stderr. Reading
            // stderr to the end before WaitForExit keeps a full pipe from blocking the process.
            // The exit code is ignored, so "-i file" with no output still returns the stream
            // listing.
            Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-hide_banner -y " + args) { RedirectStandardError = true });
            string log = p.StandardError.ReadToEnd();
            p.WaitForExit();
            return log;
        }
    }
}
