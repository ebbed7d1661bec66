using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Tests
{
    public class T1Scratch
    {
        readonly ITestOutputHelper o;
        public T1Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Explore()
        {
            var sw = new StringWriter(); var old = System.Console.Out; System.Console.SetOut(sw);
            try {
            using (var s = new Scene())
            {
                string dir = PreviewRenderSnapshotTests.Temp(); System.Console.WriteLine(VideoExportController.LastRenderPath);
                System.Console.WriteLine(s.Run("click Snapshot => " + dir + "/snap.png", "show TopBar"));
                System.Console.WriteLine(string.Join(",", Directory.GetFiles(dir)));
            }
            } finally { System.Console.SetOut(old); File.WriteAllText("/tmp/t1s/out.txt", sw.ToString()); }
        }
    }
}
