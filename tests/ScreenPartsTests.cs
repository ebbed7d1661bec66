/*
 * Walks several screen parts in one scene: the effects wizard's steps, the settings panel toggle,
 * button tooltips and switching them off, a tile's info animation, and the screenshot and
 * full-screen buttons. Shown, imported from PreviewRenderSnapshotTests, tells which wizard
 * controls are active after each step.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Tests.PreviewRenderSnapshotTests;

namespace Tests
{
    public class ScreenPartsTests
    {
        [Fact]
        public void WizardSettingsPanelTooltipsTileInfoScreenshotAndFullScreen()
        {
            using (var s = new Scene())
            {
                Animator panel = Scene.Get<Animator>("SettingsPanel");
                string[] steps = { "Wizard/Next", "Wizard/Previous", "FilterSettings", "FinalPreview" };
                s.Run("click EffectsTab");
                // On the first step only Next shows. The second step adds Previous and the filter
                // settings, and the third shows Previous and the final preview.
                Assert.Equal("Wizard/Next", Shown(steps));
                s.Run("click Wizard/Next");
                Assert.Equal("Wizard/Next Wizard/Previous FilterSettings", Shown(steps));
                s.Run("click Wizard/Next");
                Assert.Equal("Wizard/Previous FinalPreview", Shown(steps));
                Transform wizard = GameObject.Find("Wizard").transform;
                // On the third step the test expects Step3 to be the wizard's last child.
                Assert.Equal("Step3", wizard.GetChild(wizard.childCount - 1).name);
                s.Run("click Wizard/Previous");
                Assert.Equal("Wizard/Next Wizard/Previous FilterSettings", Shown(steps));

                // The panel starts opened, so the first click closes it.
                s.Run("click Settings");
                Assert.False(panel.GetBool("Opened"));
                s.Run("click Settings");
                Assert.True(panel.GetBool("Opened"));

                s.Run("hover Play");
                Assert.NotNull(GameObject.Find("Play/Tooltip"));
                s.Run("leave Play");
                Assert.Null(GameObject.Find("Play/Tooltip"));
                // With the top-bar buttons switched off, hovering gives no tooltip.
                GameController.Instance.SetTopBarButtons(false);
                s.Run("hover Snapshot");
                Assert.Null(GameObject.Find("Snapshot/Tooltip"));

                Animator tile = Scene.Get<Animator>("Spin");
                s.Run("hover Spin");
                Assert.True(tile.GetBool("ShowInfo"));
                s.Run("leave Spin");
                // Leaving the tile sets HideInfo; ShowInfo is not checked after that.
                Assert.True(tile.GetBool("HideInfo"));

                string log = "";
                Application.LogCallback logged = (message, trace, type) => log += message + "\n";
                Application.logMessageReceived += logged;
                s.Run("click Screenshot", "click FullScreen");
                Application.logMessageReceived -= logged;
                // Screenshots go to the screenshots folder under persistent, with the screen size
                // in the name; Single means one click writes one file.
                Assert.Single(Directory.GetFiles(s.PersistentPath + "/screenshots", "screen_1366x768_*.png"));
                // Full screen is refused on this platform and only logs a message, which the
                // callback collects.
                Assert.Contains("Function SetFullScreen Can Be Used Only For Windows Standalone", log);
            }
        }
    }
}
