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
                o.WriteLine(s.Run("show"));
                o.WriteLine(s.Run("wait 1", "show Library"));
                o.WriteLine(s.Run("click Spin/Download", "wait 1", "show Library", "click Spin", "show Library"));
                o.WriteLine(s.Run("click AnimationsTab", "click Categories", "show CategoryPanels", "click CreateCategory", "show CategoryPanels"));
            }
        }
    }
}
