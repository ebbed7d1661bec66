using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class EffectsAndBlurTests
    {
        readonly ITestOutputHelper o;
        public EffectsAndBlurTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Explore()
        {
            using (var s = new Scene())
            {
                o.WriteLine(typeof(Waves).Name); o.WriteLine(s.Run("click Wizard/Next", "click EffectsTab", "click Waves/Installed", "click Waves", "click ShowTimeLines", "show EffectsPanel"));
                o.WriteLine(s.Run("type From 1", "type To 2", "type Speed 9", "show EffectsPanel", "show BackgroundCamera"));
            }
        }
    }
}
