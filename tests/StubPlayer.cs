using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NauPlaying.Tests
{
    /// <summary>Drives stubs/player with its state in a folder of the test's own.</summary>
    public sealed class StubPlayer : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "stub-player-" + Guid.NewGuid().ToString("N"));
        readonly string _name;

        public StubPlayer(string name, string dir = null)
        {
            _name = name;
            // A player given an existing Dir shares it, so two players can sit behind one
            // STUB_PLAYER_DIR.
            Dir = dir ?? Dir;
            Directory.CreateDirectory(Dir);
            // This sets a process-wide variable, which is why the assembly runs its tests one at a
            // time.
            Environment.SetEnvironmentVariable("STUB_PLAYER_DIR", Dir);
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "player")))
            {
                // BaseDirectory ends in '/', and GetDirectoryName of ".../bin/" returns ".../bin"
                // itself. Trimming the slash makes each step go up one level.
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            return dir;
        }

        /// <summary>Writes a playlist of the given lines (tab-separated fields) and starts the player.</summary>
        public void Start(params string[] tracks)
        {
            string list = Path.Combine(Dir, "list.txt");
            // The trailing newline ends the last line too.
            File.WriteAllText(list, string.Join("\n", tracks) + "\n");
            Run("start", list);
        }

        public string Run(string command, string arg = null)
        {
            var psi = new ProcessStartInfo("bash", string.Format("\"{0}\" {1} {2} {3}", Path.Combine(Root, "stubs", "player"), command, _name, arg ?? ""));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["STUB_PLAYER_DIR"] = Dir;
            using (Process p = Process.Start(psi))
            {
                // Output is read to the end before waiting, so the stub cannot block on a full
                // pipe.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // Any nonzero exit from the stub fails the test.
                Assert.Equal(0, p.ExitCode);
                return output;
            }
        }

        /// <summary>One field of `status` (status, index, volume, position, running).</summary>
        public string Status(string field)
        {
            foreach (string line in Run("status").Split('\n'))
            {
                if (line.StartsWith(field + ": "))
                {
                    // For field "volume", the line "volume: 40" gives "40".
                    return line.Substring(field.Length + 2);
                }
            }
            return null;
        }

        public static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            // Polls every 50 ms. The budget counts only the sleeps, not the time the condition
            // itself takes.
            for (int waited = 0; waited < ms; waited += 50)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            // One last check at the deadline.
            return condition();
        }

        /// <summary>Pops events (None when there is none) until the wanted one comes (true) or time runs out.</summary>
        public static bool WaitEvent(Func<PluginBase.AppMonitorEvent> pop, PluginBase.AppMonitorEvent wanted, int ms = 5000)
        {
            return WaitFor(() =>
            {
                PluginBase.AppMonitorEvent e;
                // Each poll drains the queue. Events before the wanted one are lost, and any after
                // it stay queued.
                while ((e = pop()) != PluginBase.AppMonitorEvent.None)
                {
                    if (e == wanted) return true;
                }
                return false;
            }, ms);
        }

        public static bool WaitEvent(PluginBase.IAppMonitorPlugin plugin, PluginBase.AppMonitorEvent wanted)
        {
            return WaitEvent(plugin.PopAppMonitorEvent, wanted);
        }

        /// <summary>Next, Prev, SwitchPlay and Play through the plug-in act on this player (playing, at index 1).</summary>
        public void AssertControls(PluginBase.IAppMonitorPlugin plugin)
        {
            Assert.True(plugin.ControlPlayer(PluginBase.PlayerControl.Next));
            Assert.Equal("2", Status("index"));
            Assert.True(plugin.ControlPlayer(PluginBase.PlayerControl.Prev));
            Assert.Equal("1", Status("index"));
            Assert.True(plugin.ControlPlayer(PluginBase.PlayerControl.SwitchPlay));
            Assert.Equal("paused", Status("status"));
            Assert.True(plugin.ControlPlayer(PluginBase.PlayerControl.Play));
            Assert.Equal("playing", Status("status"));
        }

        public void Dispose()
        {
            Run("quit");
            // Removes only this player's subfolder, so a Dir shared with another player stays for
            // that one.
            if (Directory.Exists(Path.Combine(Dir, _name))) Directory.Delete(Path.Combine(Dir, _name), true);
        }
    }
}
