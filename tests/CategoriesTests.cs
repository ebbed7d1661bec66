using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class CategoriesTests
    {
        readonly ITestOutputHelper o;
        public CategoriesTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Explore()
        {
            using (var s = new Scene())
            {
                o.WriteLine(typeof(GameController).Name);
                o.WriteLine(s.Run("click AnimationsTab", "click Categories", "click CreateCategory", "type NewCategoryName Moves", "type NewCategoryInfo Fast ones", "click ColorChoice(Clone)", "click AnimationChoice(Clone)", "click CreateNewCategory", "show Canvas"));
                o.WriteLine(s.Run("hover CategoryTile(Clone)", "show CategoriesLayout", "click CategoryTile(Clone)", "show CategoryPanels", "click CategoryAnimation(Clone)", "show CategoryPanels", "show TopBar", "wait 1", "show Library"));
            }
        }
    }
}
