/*
 * Checks undo with ctrl+z and redo with ctrl+shift+z across text fields, dropdowns, tabs, bulbs
 * and toggles, and the change counter behind HasChangesAfterSave. VideoName reads the recording
 * menu's name field that the tests edit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UndoRedoTests
    {
        static string VideoName
        {
            get { return Scene.Get<InputField>("VideoName").text; }
        }

        [Fact]
        public void CtrlZAndCtrlShiftZUndoAndRedoFieldDropdownTabBulbAndToggleEdits()
        {
            // Exceptions are collected from before the scene starts until after it is disposed,
            // and checked only once the handler is removed. Any exception during setup, editing or
            // teardown therefore fails the test.
            List<string> exceptions = new List<string>();
            Application.LogCallback log = (condition, stackTrace, type) =>
            {
                if (type == LogType.Exception) exceptions.Add(condition);
            };
            Application.logMessageReceived += log;
            try
            {
                using (var s = new Scene())
                {
                    // Undo and redo on an empty history run first and must not throw.
                    s.Run("key ctrl+z", "key ctrl+shift+z", "click Record", "type VideoName abc", "type VideoName xyz", "key ctrl+z");
                    Assert.Equal("abc", VideoName);
                    s.Run("key ctrl+shift+z");
                    Assert.Equal("xyz", VideoName);

                    s.Run("pick Resolution 2", "key ctrl+z");
                    // Undoing the resolution pick restores both the dropdown and the width it
                    // filled in: index 0 with 1920, and redo gives 2 with 854.
                    Assert.Equal((0, "1920"), (Scene.Get<Dropdown>("Resolution").value, Scene.Get<InputField>("Width").text));
                    s.Run("key ctrl+shift+z");
                    Assert.Equal((2, "854"), (Scene.Get<Dropdown>("Resolution").value, Scene.Get<InputField>("Width").text));

                    // Undoing the tab change brings the settings panel back.
                    s.Run("click EffectsTab", "key ctrl+z");
                    Assert.NotNull(GameObject.Find("SettingsPanel"));
                    Assert.Null(GameObject.Find("EffectsPanel"));
                    s.Run("click Bulb2", "key ctrl+z");
                    // Undoing the bulb click selects Bulb1 again.
                    Assert.Equal((true, false), (Scene.Get<BulbController>("Bulb1").Selected, Scene.Get<BulbController>("Bulb2").Selected));
                    s.Run("click Loop", "key ctrl+z");
                    // Loop starts on, so undoing its click turns it back on.
                    Assert.True(Scene.Get<Toggle>("Loop").isOn);
                }
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ANewEditDropsTheRedoTailAndTheChangeCounterFollowsUndoRedoAndANewScene()
        {
            using (var s = new Scene())
            {
                s.Run("click Record", "type VideoName a", "type VideoName b", "key ctrl+z");
                // One of the two edits is still applied, so there are changes; undoing both
                // returns to the saved state.
                Assert.True(ActionsController.HasChangesAfterSave);
                s.Run("key ctrl+z");
                Assert.False(ActionsController.HasChangesAfterSave);
                // Typing c after a redo drops b from the redo tail, so redo after undo returns c.
                s.Run("key ctrl+shift+z", "type VideoName c", "key ctrl+z", "key ctrl+shift+z");
                Assert.Equal("c", VideoName);
                // Marks the current state as saved. The following undo to a moves away from that
                // state, so there are changes again.
                ActionsController.ResetChangesCounter();
                s.Run("key ctrl+z");
                Assert.Equal("a", VideoName);
                Assert.True(ActionsController.HasChangesAfterSave);
            }
            // A new Scene starts with the counter cleared.
            using (new Scene())
            {
                Assert.False(ActionsController.HasChangesAfterSave);
            }
        }
    }
}
