/*
 * Covers media import for the background, front image and front video layers, plus the background
 * colour and the soundtrack, checking the converted files with the real ffmpeg. Test media are
 * generated into Temp's folder from ffmpeg's lavfi sources and picked through file dialogs
 * answered after " => ". Locked reads which preview and import buttons are disabled, so a test can
 * see the lock set while a conversion runs and lifted after it ends or fails. Temp and Ffmpeg come
 * from PreviewRenderSnapshotTests through the static using.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.PreviewRenderSnapshotTests;

namespace Tests
{
    public class MediaLayersColourSoundtrackTests
    {
        [Fact]
        public void VideoImportLocksControlsWhileConvertingThenBecomesTheLayerTextureWithItsSound()
        {
            using (var s = new Scene())
            {
                string dir = Temp(s);
                // A three-second test pattern with a sine tone; -shortest ends the output at the
                // shorter input, so both streams end together.
                Ffmpeg("-f lavfi -i testsrc=d=3 -f lavfi -i sine=d=3 -shortest " + dir + "/clip.mp4");
                Ffmpeg("-f lavfi -i testsrc -frames:v 1 " + dir + "/image.png");
                MovieBackgroundHolder plane = Scene.Get<MovieBackgroundHolder>("BackgroundPlane");
                Renderer renderer = plane.GetComponent<Renderer>();
                s.Run("click BackgroundLayer/Video => " + dir + "/clip.mp4");
                // While the clip converts, all five buttons Locked checks are disabled, listed in
                // Locked's fixed order with each name followed by a space.
                Assert.Equal("Play Record BackgroundLayer/Video FrontImageLayer/Image FrontVideoLayer/Clear ", Locked());
                Assert.NotNull(GameObject.Find("Converting"));
                // Conversion runs across frames, and the layer only gets a MovieTexture once it
                // finishes.
                s.Until(() => renderer.sharedMaterial.mainTexture is MovieTexture);
                Assert.Equal("", Locked());
                Assert.Null(GameObject.Find("Converting"));
                // The picture is stored as theora in background.ogv and the sound separately as
                // vorbis at MovieAudioPath. ffmpeg -i with no output file prints the stream lines
                // these asserts search.
                Assert.Contains("Video: theora", Ffmpeg("-i " + s.PersistentPath + "/background.ogv"));
                Assert.Contains("Audio: vorbis", Ffmpeg("-i " + plane.MovieAudioPath));
                // Offset and scale move the plane directly: OffsetX 2 gives position (2,0,0) and
                // ScaleY 3 gives scale (1,3,1). Clear removes both the texture and the audio path.
                s.Run("slide BackgroundLayer/OffsetX 2", "slide BackgroundLayer/ScaleY 3", "click BackgroundLayer/Clear", "click FrontImageLayer/Image => " + dir + "/image.png");
                Assert.Equal(new Vector3(2, 0, 0), plane.transform.localPosition);
                Assert.Equal(new Vector3(1, 3, 1), plane.transform.localScale);
                Assert.Null(renderer.sharedMaterial.mainTexture);
                Assert.Equal("", plane.MovieAudioPath);
                // The front image layer gets a texture as wide as the generated PNG.
                Assert.Equal(320, Scene.Get<Renderer>("ForegroundImagePlane").sharedMaterial.mainTexture.width);
            }
        }

        [Fact]
        public void SilentForegroundVideoGetsNoSoundButItsMaskAndPlaysForItsPlayTimeAndLoops()
        {
            using (var s = new Scene())
            {
                string dir = Temp(s);
                // The clip has no audio input, so the converted layer must get no sound file.
                Ffmpeg("-f lavfi -i testsrc=d=3 " + dir + "/silent.mp4");
                MovieBackgroundHolder plane = Scene.Get<MovieBackgroundHolder>("ForegroundVideoPlane");
                s.Run("click FrontVideoLayer/Video => " + dir + "/silent.mp4");
                s.Until(() => plane.GetComponent<Renderer>().sharedMaterial.mainTexture != null);
                Assert.Equal("", plane.MovieAudioPath);
                Assert.False(File.Exists(s.PersistentPath + "/foregroundVideo.ogg"));
                // The foreground video still gets its separate alpha mask file when it has no
                // sound.
                Assert.Contains("Video: theora", Ffmpeg("-i " + s.PersistentPath + "/foregroundVideo_alpha.ogv"));
                // The play-time slider's maximum is the clip length in seconds, here 3.
                Assert.Equal(3, Scene.Get<Slider>("PlayTime/Slider").maxValue);
                MovieTexture movie = (MovieTexture)plane.GetComponent<Renderer>().sharedMaterial.mainTexture;
                // A play time of 1 s with 2 loops plays for about 2 s: still playing at 1.5 s and
                // stopped by 2.5 s.
                s.Run("slide PlayTime/Slider 1", "slide Loops/Slider 2", "click Play", "wait 1.5");
                Assert.True(movie.isPlaying);
                s.Run("wait 1");
                Assert.False(movie.isPlaying);
                // Importing a second, smaller clip must replace the mask; the 160x120 size shows
                // that the mask was made again rather than kept.
                Ffmpeg("-f lavfi -i testsrc=d=1:s=160x120 " + dir + "/small.mp4");
                s.Run("click FrontVideoLayer/Video => " + dir + "/small.mp4");
                s.Until(() => plane.GetComponent<Renderer>().sharedMaterial.mainTexture != movie);
                Assert.Contains("160x120", Ffmpeg("-i " + s.PersistentPath + "/foregroundVideo_alpha.ogv"));
            }
        }

        [Fact]
        public void ProbeConversionAndMissingEncoderErrorsShowTheErrorBoxAndUnlockTheControls()
        {
            using (var s = new Scene())
            {
                string dir = Temp(s);
                // Plain text files with media extensions make the probe and the audio conversion
                // fail.
                File.WriteAllText(dir + "/notavideo.mp4", "hello");
                File.WriteAllText(dir + "/notaudio.mp3", "hello");
                Ffmpeg("-f lavfi -i sine=d=1 " + dir + "/tone.mp3");
                Ffmpeg("-f lavfi -i testsrc=d=1 " + dir + "/clip.mp4");
                // A file that fails probing reports its error at once, before any lock, so no
                // frames need to run.
                s.Run("click BackgroundLayer/Video => " + dir + "/notavideo.mp4");
                Assert.Contains("Video import error", s.Run("show ErrorBox"));
                Assert.Equal("", Locked());
                // An audio-only file passes the probe but has no video, so the conversion fails
                // later. The lock and the Converting overlay must then be removed and no texture
                // set.
                s.Run("click ErrorBox/Ok", "click BackgroundLayer/Video => " + dir + "/tone.mp3");
                s.Until(() => GameObject.Find("ErrorBox") != null);
                Assert.Contains("does not contain any stream", Scene.Get<Text>("ErrorBox/Message").text);
                Assert.Equal("", Locked());
                Assert.Null(GameObject.Find("Converting"));
                Assert.Null(Scene.Get<Renderer>("BackgroundPlane").sharedMaterial.mainTexture);
                s.Run("click ErrorBox/Ok", "click SelectAudio => " + dir + "/notaudio.mp3");
                s.Until(() => GameObject.Find("ErrorBox") != null);
                Assert.Equal("Audio convert error!", Scene.Get<Text>("ErrorBox/Title").text);

                // Removes the scene's ffmpeg link, which the Scene constructor made inside its
                // temporary data folder. With no encoder, both audio and video imports fail at
                // once and leave the buttons unlocked.
                File.Delete(s.DataPath + "/StreamingAssets/Plugins/OSX/ffmpeg");
                s.Run("click ErrorBox/Ok", "click SelectAudio => " + dir + "/tone.mp3");
                Assert.Equal("Audio convert error!", Scene.Get<Text>("ErrorBox/Title").text);
                s.Run("click ErrorBox/Ok", "click BackgroundLayer/Video => " + dir + "/clip.mp4");
                Assert.Equal("Video import error", Scene.Get<Text>("ErrorBox/Title").text);
                Assert.Equal("", Locked());
            }
        }

        [Fact]
        public void BackgroundColourFieldColoursCameraPlaneAndPreviewAndIsUndoable()
        {
            using (var s = new Scene())
            {
                // The field takes a six-digit hex colour. AssertBackground checks the camera, the
                // plane, the preview swatch and the field text together.
                s.Run("type BackgroundColor FF0000");
                AssertBackground(Color.red, "FF0000");
                // A single undo returns all four places to black, and a single redo reapplies red
                // to all of them.
                s.Run("key ctrl+z");
                AssertBackground(Color.black, "000000");
                s.Run("key ctrl+shift+z");
                AssertBackground(Color.red, "FF0000");
            }
        }

        [Fact]
        public void Mp3SoundtrackIsConvertedLoadedMixedIntoTheRenderAndCleared()
        {
            // The try is the using statement's body, so its finally runs before the scene is
            // disposed.
            using (var s = new Scene())
            try
            {
                string dir = Temp(s);
                Ffmpeg("-f lavfi -i sine=d=2 " + dir + "/tone.mp3");
                AudioSource source = Scene.Get<AudioSource>("Cameras");
                // An mp3 is converted to audio.ogg in the persistent folder, and the clip is
                // loaded onto the Cameras AudioSource over later frames.
                s.Run("click SelectAudio => " + dir + "/tone.mp3");
                s.Until(() => source.clip != null);
                Assert.Equal(dir + "/tone.mp3", Scene.Get<Text>("AudioFile").text);
                Assert.Contains("Audio: vorbis", Ffmpeg("-i " + s.PersistentPath + "/audio.ogg"));
                // Duration 1 with resolution 2 renders a one-second file; rendering can be slow,
                // so the wait allows 120 s.
                s.Run("type Duration 1", "click Record", "pick Resolution 2", "click Render => " + dir + "/out.mp4");
                s.Until(() => GameObject.Find("RenderingVideoPopUp") != null, 120);
                Assert.Matches("Duration: 00:00:01.00(.|\n)*Audio:", Ffmpeg("-i " + dir + "/out.mp4"));
                s.Run("click ClearAudio");
                Assert.Null(source.clip);
                Assert.Equal("", Scene.Get<Text>("AudioFile").text);
            }
            finally
            {
                // LastRenderPath is static and outlives the scene, and other tests expect it to be
                // empty.
                VideoExportController.LastRenderPath = string.Empty;
            }
        }

        [Fact]
        public void OggSoundtrackIsCopiedUnchanged()
        {
            using (var s = new Scene())
            {
                string dir = Temp(s);
                Ffmpeg("-f lavfi -i sine=d=1 -c:a libvorbis " + dir + "/tone.ogg");
                s.Run("click SelectAudio => " + dir + "/tone.ogg");
                // An ogg input is copied byte for byte rather than converted.
                Assert.Equal(File.ReadAllBytes(dir + "/tone.ogg"), File.ReadAllBytes(s.PersistentPath + "/audio.ogg"));
                s.Until(() => Scene.Get<AudioSource>("Cameras").clip != null);
            }
        }

        /// <summary>The preview and import buttons that are locked.</summary>
        static string Locked()
        {
            // Collects the names of disabled buttons, each followed by a space; an empty string
            // means all five are enabled.
            string locked = "";
            foreach (string name in new[] { "Play", "Record", "BackgroundLayer/Video", "FrontImageLayer/Image", "FrontVideoLayer/Clear" })
            {
                locked += Scene.Get<Button>(name).interactable ? "" : name + " ";
            }
            return locked;
        }

        static void AssertBackground(Color colour, string hex)
        {
            // Checks all four places that show the background colour; the field holds the hex text
            // in upper case with no leading #.
            Assert.Equal(colour, Scene.Get<Camera>("BackgroundCamera").backgroundColor);
            Assert.Equal(colour, Scene.Get<Renderer>("BackgroundPlane").sharedMaterial.color);
            Assert.Equal(colour, Scene.Get<Image>("BackgroundColorPreview").color);
            Assert.Equal(hex, Scene.Get<InputField>("BackgroundColor").text);
        }
    }
}
