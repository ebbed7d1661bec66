/*
 * Checks license activation and the start-up license check against the test server, and the path
 * from an exception to the written report, the screenshot and the reporter's launch. Each test
 * drives one Scene. Restart reboots the runtime inside that scene, so the persisted license record
 * and the CrashReporter folder survive, and a test can see what a second start does with them.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LicenseAndCrashReportTests
    {
        /// <summary>
        /// Builds the answer an accepted activation gets: code ok with the given scheme id.
        /// SetLicense can then store a record without going through the server.
        /// </summary>
        static Response Accepted(string scheme)
        {
            return new Response("{\"code\": \"ok\", \"message\": \"ok\", \"scheme_id\": \"" + scheme + "\"}");
        }

        /// <summary>
        /// Reboots the game without disposing the Scene, so the persistent folder and the
        /// environment variables set so far carry into the new start.
        /// </summary>
        static void Restart()
        {
            Runtime.Reset();
            Runtime.Boot();
            Runtime.Frame();
        }

        [Fact]
        public void RefusedActivationShowsTheServersMessageAndStoresNothing()
        {
            using (var s = new Scene())
            {
                s.Run("click License", "type LicenseKey ABC", "click Activate");
                // The refusal arrives over later frames, so frames run until the error box exists.
                s.Until(() => GameObject.Find("ErrorBox") != null);
                Assert.Equal("The key \"ABC\" is not a valid license key.", Scene.Get<Text>("ErrorBox/Message").text);
                Assert.NotNull(GameObject.Find("LicenseWindow"));
                // On a refusal the license window stays open and no record is written.
                Assert.Null(LicenseInfo.GetLicenseData());
            }
        }

        [Fact]
        public void CheckAtStartKeepsTheRecordOnAConnectionErrorAndClearsItOnARefusal()
        {
            using (var s = new Scene())
            {
                LicenseInfo.SetLicense("ABC", Accepted(LicenseController.SCHEME_ID_PRO));
                string server = Environment.GetEnvironmentVariable("WWW_SERVER");
                // With no server address the start-up check cannot connect, and the stored record
                // must be kept.
                Environment.SetEnvironmentVariable("WWW_SERVER", null);
                Restart();
                s.Run("wait 0.5");
                Assert.Equal("ABC", LicenseInfo.GetLicenseData().LicenseKey);
                // Restoring the address lets the next start reach the server, which refuses "ABC"
                // as the first test shows. The record is then cleared and the license level reads
                // 0.
                Environment.SetEnvironmentVariable("WWW_SERVER", server);
                Restart();
                s.Until(() => LicenseInfo.GetLicenseData() == null);
                Assert.Equal(0, LicenseInfo.GetLicense());
            }
        }

        [Fact]
        public void ExceptionWritesTheReportAndScreenshotStartsTheReporterShowsTheBoxAndReloadsTheScene()
        {
            using (var s = new Scene())
            {
                string folder = s.PersistentPath + "/CrashReporter/";
                s.Run("click EffectsTab", "type BlurBegin abc");
                Assert.Equal("Exception occured!", Scene.Get<Text>("ErrorBox/Title").text);
                Assert.Contains("CONDITION: FormatException", File.ReadAllText(folder + "data/crash_report.xml"));
                // 0x89 is the first byte of the PNG signature, so this checks that the screenshot
                // is a PNG.
                Assert.Equal(0x89, File.ReadAllBytes(folder + "data/screenshot.png")[0]);
                // The reporter runs as a separate process and logs the report path, so frames run
                // until its log names the report.
                s.Until(() => File.Exists(folder + "reporter.log") && File.ReadAllText(folder + "reporter.log").Contains("data/crash_report.xml"));
                s.Run("wait 0.1");
                Assert.Null(GameObject.Find("ErrorBox"));
                Assert.Null(GameObject.Find("EffectsPanel"));
                // After the reload exactly one GameController root must exist; the reload must not
                // add a second.
                Assert.Single(Runtime.Roots, root => root.name == "GameController");
                s.Run("click EffectsTab", "type BlurBegin abc");
                // A second exception starts the reporter again. The half-second wait after it
                // checks that no third line follows.
                s.Until(() => File.ReadAllLines(folder + "reporter.log").Length >= 2);
                s.Run("wait 0.5");
                Assert.Equal(2, File.ReadAllLines(folder + "reporter.log").Length);
            }
        }

        [Fact]
        public void ReportHoldsTheStateDumpsThenTheLogNewestFirstAndOnlyExceptionsMakeOne()
        {
            using (var s = new Scene())
            {
                string report = s.PersistentPath + "/CrashReporter/data/crash_report.xml";
                Debug.LogError("an error");
                Assert.False(File.Exists(report));
                Debug.LogException(new InvalidOperationException("boom"));
                string text = File.ReadAllText(report);
                int at = 0;
                // IndexOf starts from the previous match, so this checks order as well as
                // presence. It expects the three background state dumps, then the game
                // controller's, then the log entries newest first, with the exception before the
                // earlier error.
                foreach (string part in new[] { "<report>", "TRANSPARENT_VIDEO_BACKGROUND: {", "foregroundVideo", "TRANSPARENT_IMAGE_BACKGROUND: {", "foregroundImage",
                    "DEFAULT_BACKGROUND: {", "\"background\"", "GAME_CONTROLLER: {", "TYPE: Exception", "CONDITION: InvalidOperationException: boom", "CONDITION: an error" })
                {
                    at = text.IndexOf(part, at, StringComparison.Ordinal);
                    Assert.True(at >= 0, part);
                }
                // Waits for the reporter to start so that its log exists before the scene's
                // folders are deleted.
                s.Until(() => File.Exists(s.PersistentPath + "/CrashReporter/reporter.log"));
            }
        }
    }
}
