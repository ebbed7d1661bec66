/*
 * Checks the effects tab: installing an effect from its cell, its time range row and settings
 * fields, blur timing while playing, undo and redo, and how range fields follow the project
 * duration. Each test runs commands on a Scene. It then reads the InputField texts, the components
 * on BackgroundCamera and the ranges stored by ProjectSettingsController.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EffectsAndBlurTests
    {
        static string Text(string name)
        {
            return Scene.Get<InputField>(name).text;
        }

        [Fact]
        public void WavesInstalledFromItsCellShowsOnlyInsideItsRangeWhilePlayingAndUndoesFieldInstallAndRemove()
        {
            using (var s = new Scene())
            {
                s.Run("click Wizard/Next", "click EffectsTab", "click Waves/Installed", "click ShowTimeLines");
                Assert.Equal("Waves", Scene.Get<Text>("RangeRow(Clone)/Caption").text);
                // A newly installed effect spans the whole duration, here 0 to 5.
                Assert.Equal(("0", "5"), (Text("From"), Text("To")));
                s.Run("type From 1", "type To 2", "click Waves", "type Speed 9");
                Waves waves = Scene.Get<Waves>("BackgroundCamera");
                Assert.Equal(9, waves.Speed);
                // With the range set to 1..2, the effect is off after 0.5 of waiting, on at 1.5
                // and off again at 2.5.
                s.Run("click Play", "wait 0.5");
                Assert.False(waves.enabled);
                s.Run("wait 1");
                Assert.True(waves.enabled);
                s.Run("wait 1");
                Assert.False(waves.enabled);

                // Two undos step back from speed 9 to the default 3 and then past the install, so
                // the From and To edits take no undo step; after redoing both, speed is 9 again
                // and To is back at 5.
                s.Run("click Stop", "key ctrl+z");
                Assert.Equal((3f, "3"), (waves.Speed, Text("Speed")));
                s.Run("key ctrl+z");
                Assert.Null(Scene.Get<Waves>("BackgroundCamera"));
                Assert.Null(GameObject.Find("RangeRow(Clone)"));
                Assert.False(Scene.Get<Toggle>("Waves/Installed").isOn);
                s.Run("key ctrl+shift+z", "key ctrl+shift+z");
                Assert.Equal(9, Scene.Get<Waves>("BackgroundCamera").Speed);
                Assert.Equal("5", Text("To"));

                // Unticking Installed removes the effect; one undo brings it back with its last
                // speed of 9.
                s.Run("click Waves/Installed");
                Assert.Null(Scene.Get<Waves>("BackgroundCamera"));
                s.Run("key ctrl+z");
                Assert.Equal(9, Scene.Get<Waves>("BackgroundCamera").Speed);
                Assert.True(Scene.Get<Toggle>("Waves/Installed").isOn);
            }
        }

        [Fact]
        public void BlurFieldsSetTheBlurWhoseStrengthRisesHoldsAndClearsWhilePlaying()
        {
            using (var s = new Scene())
            {
                s.Run("click EffectsTab", "type MainLayerBlur/BlurBegin 1", "type MainLayerBlur/BlurTime 1", "type MainLayerBlur/BlurHold 1",
                    "type MainLayerBlur/BlurClear 1", "type MainLayerBlur/BlurCount 1", "type AllLayersBlur/BlurCount 2");
                Assert.Equal(2u, Scene.Get<AnimatedBlur>("Recorder").data.count);
                AnimatedBlur blur = Scene.Get<AnimatedBlur>("BackgroundCamera");
                s.Run("click Play", "wait 0.5");
                // With begin 1, time 1, hold 1 and clear 1, the strength is 0 at 0.5, partly risen
                // at 1.5, full at 2.5 within the hold, falling at 3.5, and 0 again at 4.5.
                Assert.Equal(0, blur.Strength);
                s.Run("wait 1");
                Assert.InRange(blur.Strength, 0.4f, 0.7f);
                s.Run("wait 1");
                Assert.Equal(1, blur.Strength);
                s.Run("wait 1");
                Assert.InRange(blur.Strength, 0.3f, 0.6f);
                s.Run("wait 1");
                Assert.Equal(0, blur.Strength);
            }
        }

        [Fact]
        public void RangeFieldsStayInsideTheDurationAndEachOther()
        {
            using (var s = new Scene())
            {
                s.Run("click EffectsTab", "click Waves/Installed", "click ShowTimeLines", "type To 9", "type From -1");
                // To 9 is clamped to the duration of 5, and From -1 is clamped to 0.
                Assert.Equal(("0", "5"), (Text("From"), Text("To")));
                s.Run("type To 3", "type From 4", "type From x");
                // From 4 is above To 3 and is clamped to 3; the unreadable x then leaves it there.
                Assert.Equal(("3", "3"), (Text("From"), Text("To")));
                s.Run("type To 1");
                // To may not fall below From, so To 1 is held at 3.
                Assert.Equal(("3", "3"), (Text("From"), Text("To")));
                Assert.Equal(new RangeOfTwoValue(3, 3), ProjectSettingsController.Instance.data.effectTimeLines["Waves"]);
            }
        }

        [Fact]
        public void AnUnreadableFieldValueIsRefusedAndLeavesNoActionToUndo()
        {
            using (var s = new Scene())
            {
                s.Run("click Wizard/Next", "click EffectsTab", "click Waves/Installed", "click Waves", "type Speed abc");
                // The speed stays at its default 3, and the next undo removes the install, so the
                // refused value left no undo step.
                Assert.Equal((3f, "3"), (Scene.Get<Waves>("BackgroundCamera").Speed, Text("Speed")));
                s.Run("key ctrl+z");
                Assert.Null(Scene.Get<Waves>("BackgroundCamera"));
            }
        }

        [Fact]
        public void ADurationChangeMovesTheRangesEndsThatSatAtItAndClampsTheOthers()
        {
            using (var s = new Scene())
            {
                s.Run("click EffectsTab", "click Waves/Installed", "click ShowTimeLines", "click SettingsTab", "type Duration 10", "click EffectsTab");
                // The To end sat at the old duration of 5, so raising the duration to 10 moves it
                // along; an end of 4 stays when the duration shrinks to 8, and is clamped to 3
                // when the duration shrinks to 3.
                Assert.Equal("10", Text("To"));
                s.Run("type To 4", "click SettingsTab", "type Duration 8", "click EffectsTab");
                Assert.Equal("4", Text("To"));
                s.Run("click SettingsTab", "type Duration 3", "click EffectsTab");
                Assert.Equal("3", Text("To"));
                Assert.Equal(new RangeOfTwoValue(0, 3), ProjectSettingsController.Instance.data.effectTimeLines["Waves"]);
            }
        }
    }
}
