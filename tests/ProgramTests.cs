using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace NauPlaying.Tests
{
    public class ProgramTests
    {
        /// <summary>Runs the harness (this test assembly as a process) and returns its output.</summary>
        internal static string RunHarness(StubPlayer player, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + typeof(Harness).Assembly.Location + "\" " + string.Join(" ", args));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["STUB_PLAYER_DIR"] = player.Dir;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEndAsync();
                if (!p.WaitForExit(120000))
                {
                    p.Kill();
                }
                return output.Result;
            }
        }

        [Fact]
        public void ManagerLoadsEachPluginInItsOwnDomain()
        {
            using (var itunes = new StubPlayer("iTunes"))
            using (var winamp = new StubPlayer("winamp", itunes.Dir))
            {
                itunes.Start("/m/a.mp3\tA\tx\ty\t1\t100\t", "/m/b.mp3\tB\tx\ty\t2\t100\t");
                winamp.Start("/m/c.mp3\tC\tx\ty\t1\t100\t", "/m/d.mp3\tD\tx\ty\t2\t100\t");
                string output = RunHarness(itunes, "manager", "B", "C");
                Assert.True(output.Contains("HARNESS OK"), output);
            }
        }
    
        [Fact]
        public void SettingsDialogEditsSavesAndClamps()
        {
            using (var player = new StubPlayer("iTunes"))
            {
                string output = RunHarness(player, "config");
                Assert.True(output.Contains("HARNESS OK"), output);
            }
        }
}
}
