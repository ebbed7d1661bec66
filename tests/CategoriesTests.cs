/*
 * Drives the category screens through Scene commands: categories made in the form or seeded with
 * CategoriesControllerNew.Categories.AddCategory, their tiles, the tree of rows, and bundle
 * categories saved to categories.xml. Playback is detected through the blur on the background
 * camera, and child lists are compared as comma-joined names. Runtime.Reset, Boot and Frame
 * together stand for a restart, to check what persists.
 */
using System.Collections.Generic;
using System.IO;
using AnimationCategories;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CategoriesTests
    {
        /// <summary>
        /// The tests treat the AnimatedBlur on BackgroundCamera being enabled as an animation
        /// playing.
        /// </summary>
        static bool Playing => Scene.Get<AnimatedBlur>("BackgroundCamera").enabled;

        /// <summary>
        /// Joins child names in sibling order with commas, e.g. "All categories,Moves,Spin"; a
        /// parent with no children yields the empty string.
        /// </summary>
        static string Children(string name)
        {
            Transform parent = GameObject.Find(name).transform;
            var names = new List<string>();
            for (int i = 0; i < parent.childCount; i++)
            {
                names.Add(parent.GetChild(i).name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Runs a command expected to open the error box and returns its title, dismissing the box
        /// with Ok so that the next command starts with no box open.
        /// </summary>
        static string ErrorTitle(Scene s, string command)
        {
            s.Run(command);
            string title = Scene.Get<Text>("ErrorBox/Title").text;
            s.Run("click ErrorBox/Ok");
            return title;
        }

        [Fact]
        public void CategoryMadeInTheFormIsKeptAcrossStartsOpensPlaysItsAnimationAndIsDeleted()
        {
            using (var s = new Scene())
            {
                // The category is made and the app quit; the reset and boot below start it afresh,
                // so finding the tile again shows that the category persisted.
                s.Run("click AnimationsTab", "click Categories", "click CreateCategory", "type NewCategoryName Moves", "type NewCategoryInfo Fast",
                    "click ColorChoice(Clone)", "click AnimationChoice(Clone)", "click CreateNewCategory", "quit");
                Runtime.Reset();
                Runtime.Boot();
                Runtime.Frame();
                s.Run("click AnimationsTab", "click Categories", "hover CategoryTile(Clone)");
                Assert.True(Scene.Get<Animator>("CategoryTile(Clone)").GetBool("Rise"));
                s.Run("click CategoryTile(Clone)");
                Assert.Equal("Moves", Scene.Get<Text>("DisplayCategoryName").text);
                // Playing an animation from a category closes the category panel, and the Spin
                // tile then turns yellow as the selection.
                s.Run("click CategoryAnimation(Clone)");
                Assert.True(Playing);
                Assert.Null(GameObject.Find("DisplayCategoryPanel"));
                s.Until(() => Scene.Get<Image>("Spin").color == Color.yellow);
                s.Run("click Categories", "click CategoryTile(Clone)", "click DeleteCategory");
                Assert.Equal(string.Empty, Children("CategoriesLayout"));
            }
        }

        [Fact]
        public void AnimationMissingFromTheCatalogueClickedInACategoryPlaysNothingAndKeepsThePanelOpen()
        {
            using (var s = new Scene())
            {
                // Jump is not an animation of the catalogue, so its entry in the category has
                // nothing to play.
                CategoriesControllerNew.Categories.AddCategory("Moves", "", Color.red, new List<CategoryAnimation> { new CategoryAnimation("Jump") });
                s.Run("click AnimationsTab", "click Categories", "click CategoryTile(Clone)", "click CategoryAnimation(Clone)");
                Assert.False(Playing);
                Assert.Null(GameController.Instance.CurrentSelectedAnimation);
                Assert.NotNull(GameObject.Find("DisplayCategoryPanel"));
            }
        }

        [Fact]
        public void FormRefusesEmptyNameNoColourNoAnimationAndTakenNameAndOffersOnlyUnusedAnimations()
        {
            using (var s = new Scene())
            {
                // Moves already uses Spin, so the form offers only Bounce, and reusing the name
                // Moves is refused.
                CategoriesControllerNew.Categories.AddCategory("Moves", "", Color.red, new List<CategoryAnimation> { new CategoryAnimation("Spin") });
                s.Run("click AnimationsTab", "click Categories", "click CreateCategory");
                Assert.Equal("Bounce", Scene.Get<Text>("NewCategoryAnimations/AnimationChoice(Clone)/Name").text);
                Assert.Equal("AnimationChoice(Clone)", Children("NewCategoryAnimations"));
                // The checks fire in this order: empty name, no colour, no animation, then a taken
                // name; each is reached only after the previous field is filled, and no refused
                // attempt adds a category.
                Assert.Equal("Category Name Empty.", ErrorTitle(s, "click CreateNewCategory"));
                s.Run("type NewCategoryName Moves");
                Assert.Equal("Category Background Not Selected.", ErrorTitle(s, "click CreateNewCategory"));
                s.Run("click ColorChoice(Clone)");
                Assert.Equal("Animations Not Selected.", ErrorTitle(s, "click CreateNewCategory"));
                s.Run("click AnimationChoice(Clone)");
                Assert.Equal("Category Name Error!", ErrorTitle(s, "click CreateNewCategory"));
                Assert.Single(CategoriesControllerNew.Categories.GetCategories());
            }
        }

        [Fact]
        public void TreeRowsExpandToCategoriesAndAnimationsCollapseOnASecondClickAndPlayAnAnimation()
        {
            using (var s = new Scene())
            {
                CategoriesControllerNew.Categories.AddCategory("Moves", "", Color.red, new List<CategoryAnimation> { new CategoryAnimation("Spin") });
                // A category row expands its animations below it and a second click collapses it;
                // collapsing All categories removes every row under it, and clicking an animation
                // row plays it and closes the panel.
                s.Run("click AnimationsTab", "click Categories", "click TreeRows/Moves");
                Assert.Equal("All categories,Moves,Spin", Children("TreeRows"));
                s.Run("click TreeRows/Moves");
                Assert.Equal("All categories,Moves", Children("TreeRows"));
                s.Run("click TreeRows/All categories");
                Assert.Equal("All categories", Children("TreeRows"));
                s.Run("click TreeRows/All categories", "click TreeRows/Moves", "click TreeRows/Spin");
                Assert.True(Playing);
                Assert.Null(GameObject.Find("CategoriesPanel"));
            }
        }

        [Fact]
        public void BundleCategoryNeedsNameInfoAndBundleIsSavedToTheFileOpensPlaysAndIsDeleted()
        {
            using (var s = new Scene())
            {
                string file = s.DataPath + "/Resources/categories.xml";
                // With a name and a bundle chosen but no info or colour yet, saving stays
                // disabled.
                s.Run("click AnimationsTab", "click Bundles", "click NewBundleCategory", "type BundleCategoryName Moves", "click BundleChoices/Bundle(Clone)");
                Assert.False(Scene.Get<Button>("SaveBundleCategory").interactable);
                s.Run("type BundleCategoryInfo Fast");
                // The second colour is picked by invoking its button's onClick directly, and the
                // saved file records it as style 1.
                GameObject.Find("BundleCategoryColors").transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
                Assert.True(Scene.Get<Button>("SaveBundleCategory").interactable);
                s.Run("click SaveBundleCategory", "wait 1.2");
                Assert.Null(GameObject.Find("BundleCategoryCreate"));
                // The saved category lists its animation as an element named Spin inside the
                // category element.
                Assert.Matches("<category name=\"Moves\" info=\"Fast\" style=\"1\">\\s*<Spin />\\s*</category>", File.ReadAllText(file));
                s.Run("click NewBundleCategory");
                // Spin is now used by a bundle category, so the next form offers only Bounce.
                Assert.Equal("Bounce", Scene.Get<Text>("BundleChoices/Bundle(Clone)/Text").text);
                Assert.Equal("Bundle(Clone)", Children("BundleChoices"));
                s.Run("click BundleCategoryTile(Clone)", "click BundleList/Bundle(Clone)");
                Assert.True(Playing);
                Assert.Null(GameObject.Find("BundleCategories"));
                s.Run("click Bundles", "click DeleteBundleCategory");
                Assert.DoesNotContain("Moves", File.ReadAllText(file));
                Assert.Equal(string.Empty, Children("BundleCategoryTiles"));
                // The file is rewritten with two categories and the app restarted, so both tiles
                // are read from the file; deleting them one after the other must leave no category
                // and raise no error box.
                File.WriteAllText(file, "<categories><category name=\"A\" info=\"\" style=\"0\" /><category name=\"B\" info=\"\" style=\"0\" /></categories>");
                Runtime.Reset();
                Runtime.Boot();
                Runtime.Frame();
                s.Run("click AnimationsTab", "click Bundles", "click BundleCategoryTile(Clone)", "click DeleteBundleCategory", "click BundleCategoryTile(Clone)", "click DeleteBundleCategory");
                Assert.DoesNotContain("category", File.ReadAllText(file));
                Assert.Null(GameObject.Find("ErrorBox"));
            }
        }
    }
}
