/*
 * Builds an isolated game run for each test and drives it. The constructor lays out a fresh
 * temporary root with data and persistent folders, links ffmpeg and ffprobe, and installs the
 * crash-reporter script where the game looks for it. It then points the game at these folders and
 * at the server through environment variables and boots the runtime. Run, Until and Get act on
 * that run, and Dispose resets the runtime and deletes the root. The environment variables and the
 * runtime are process-wide, so tests are not run in parallel.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the program for a test: temporary copies of the data and persistent paths, the
    /// servers stand-in, the start's scene, driven by the Player's commands.
    /// </summary>
    public sealed class Scene : IDisposable
    {
        /// <summary>
        /// Walks up from the test binary to the folder that holds src/Game.csproj.
        /// </summary>
        public static readonly string Repo = FindRepo();
        /// <summary>
        /// Started by the first Scene and reused by every later one in the process.
        /// </summary>
        static Servers.Server server;
        public readonly string DataPath;
        public readonly string PersistentPath;

        /// <summary>
        /// With servers false, WWW_SERVER is unset, so the game has no server address.
        /// </summary>
        public Scene(bool servers = true)
        {
            if (server == null)
            {
                server = Servers.Server.Start(0, Path.Combine(Repo, "stubs/Servers/data"));
            }
            string root = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
            DataPath = Path.Combine(root, "data");
            PersistentPath = Path.Combine(root, "persistent");
            // Copy takes only the files directly inside Resources, not its subfolders.
            Copy(Path.Combine(Repo, "src/Resources"), Path.Combine(DataPath, "Resources"));
            string plugins = Path.Combine(DataPath, "StreamingAssets/Plugins/OSX");
            Directory.CreateDirectory(plugins);
            File.CreateSymbolicLink(Path.Combine(plugins, "ffmpeg"), "/usr/bin/ffmpeg");
            File.CreateSymbolicLink(Path.Combine(plugins, "ffprobe"), "/usr/bin/ffprobe");
            // Reads the path from CrashReporter.cs, namely the string literal appended to
            // streamingAssetsPath there, so the script lands where the game will launch it.
            string reporter = DataPath + "/StreamingAssets" + Regex.Match(File.ReadAllText(Path.Combine(Repo, "src/CrashReporter.cs")), "streamingAssetsPath \\+ \"([^\"]+)\"").Groups[1].Value;
            Directory.CreateDirectory(Path.GetDirectoryName(reporter));
            File.Copy(Path.Combine(Repo, "stubs/CrashReporter/reporter.sh"), reporter);
            File.SetUnixFileMode(reporter, (UnixFileMode)0x1ED);
            Directory.CreateDirectory(PersistentPath);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", PersistentPath);
            Environment.SetEnvironmentVariable("WWW_SERVER", servers ? "http://127.0.0.1:" + server.Port : null);
            // Reset comes before loading and booting so that nothing from an earlier scene
            // remains; Boot followed by one Frame brings the start scene up.
            Runtime.Reset();
            System.Reflection.Assembly.Load("Game");
            Runtime.Boot();
            Runtime.Frame();
        }

        /// <summary>
        /// Runs Player commands; a command's dialog answer follows it after " => ".
        /// </summary>
        public string Run(params string[] lines)
        {
            string output = string.Empty;
            foreach (string line in lines)
            {
                // Only the text between the first and any second " => " is used as the answer.
                string[] parts = line.Split(" => ");
                // For example, "click Snapshot => /x.png" runs "click Snapshot" with stdin
                // "/x.png\n", and a line with no arrow runs with empty stdin.
                Console.SetIn(new StringReader(parts.Length > 1 ? parts[1] + "\n" : string.Empty));
                output += Player.Commands.Run(parts[0]);
            }
            return output;
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most the given real seconds.
        /// </summary>
        public void Until(Func<bool> condition, float seconds = 20)
        {
            // The condition is checked before each frame, so a condition that already holds runs
            // no frame. The deadline is wall-clock time, 20 s by default.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Runtime.Frame();
            }
        }

        public static T Get<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        public void Dispose()
        {
            Runtime.Reset();
            // The crash reporter stand-in may still be writing its log.
            for (int i = 0; ; i++)
            {
                try
                {
                    // The parent of DataPath is the scene root, so this also removes persistent
                    // and Temp's media folder.
                    Directory.Delete(Path.GetDirectoryName(DataPath), true);
                    return;
                }
                catch (IOException) when (i < 20)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
        }

        static string FindRepo()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src/Game.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
