/*
 * Checks the downloadable animation tiles. Each test builds a Scene, empties the bundle cache and
 * lets frames run, then waits on tile buttons. It then checks the pack version stored in
 * PlayerPrefs, which tile and download button are enabled, and which selection is coloured yellow.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AnimationPacksTests
    {
        /// <summary>
        /// PlayerPrefs key prefix; a tile name is appended to it to form the key that holds that
        /// tile's downloaded version.
        /// </summary>
        const string Version = "AnimationGOVersionhttps://packs.example/packs/";

        [Fact]
        public void DownloadEnablesTheTileStoresTheVersionAndAClickSelectsItRestoringThePreviousOne()
        {
            using (var s = new Scene())
            {
                ClearBundles();
                Runtime.Frame();
                Assert.Equal(120, ((RectTransform)GameObject.Find("AnimationsGrid").transform).sizeDelta.y);
                s.Until(() => Scene.Get<Button>("Spin/Download").interactable);
                Assert.False(Scene.Get<Button>("Spin").interactable);
                s.Run("click Spin/Download");
                s.Until(() => Scene.Get<Button>("Spin").interactable);
                // After the download the stored version for Spin is 2, so the second test's stored
                // 1 counts as older and offers the update.
                Assert.Equal(2, PlayerPrefs.GetInt(Version + "Spin"));
                Assert.Equal("Spin", GameController.Instance.Animations[0].name);
                Assert.False(Scene.Get<Image>("Spin/Download").enabled);
                // Selecting Spin colours its tile yellow and turns the Logo's Select image white;
                // clicking Logo again swaps the two colours back.
                s.Run("click Logo", "click Spin");
                Assert.Equal(Color.yellow, Scene.Get<Image>("Spin").color);
                Assert.Equal(Color.white, Scene.Get<Image>("Logo/Select").color);
                s.Run("click Logo");
                Assert.Equal(Color.white, Scene.Get<Image>("Spin").color);
                Assert.Equal(Color.yellow, Scene.Get<Image>("Logo/Select").color);
            }
        }

        [Fact]
        public void StoredVersionOlderThanTheServersOffersTheDownloadAndTheCurrentOneDoesNot()
        {
            using (var s = new Scene())
            {
                PlayerPrefs.SetInt(Version + "Spin", 1);
                PlayerPrefs.SetInt(Version + "Bounce", 1);
                ClearBundles();
                Runtime.Reset();
                Runtime.Boot();
                Runtime.Frame();
                s.Until(() => Scene.Get<Button>("Spin/Download").interactable);
                s.Run("wait 0.5");
                Assert.True(Scene.Get<Image>("Spin/Download").enabled);
                // Bounce's stored 1 counts as current, so its download button stays disabled and
                // hidden while the tile itself remains clickable.
                Assert.False(Scene.Get<Button>("Bounce/Download").interactable);
                Assert.False(Scene.Get<Image>("Bounce/Download").enabled);
                Assert.True(Scene.Get<Button>("Bounce").interactable);
                Assert.Equal(-1, Scene.Get<UIAnimController>("Bounce").AnimNum);
                // Two clicks before the first download ends: selecting the tile and updating it.
                Scene.Get<UIAnimController>("Spin").LoadXml();
                Scene.Get<UIAnimController>("Spin").DownloadBtnClick();
                s.Until(() => PlayerPrefs.GetInt(Version + "Spin") == 2, 5);
            }
        }

        /// <summary>
        /// Empties BundleLoader's private static _bundles dictionary by reflection, so a bundle
        /// loaded by an earlier test is not reused and the download path runs again.
        /// </summary>
        static void ClearBundles()
        {
            ((IDictionary)typeof(BundleLoader).GetField("_bundles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }
    }
}
