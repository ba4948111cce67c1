using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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

        static void Key(string key)
        {
            using (Process p = Process.Start("xdotool", "key " + key)) p.WaitForExit();
        }

        static int Frames(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Length : 0;
        }

        /// <summary>Starts the program from the folder cwd (its own, as the README does, or another).</summary>
        static Process StartProgram(StubPlayer player, string app, string screen, string cwd)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "NauPlaying.exe") + "\"");
            psi.WorkingDirectory = cwd;
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["STUB_PLAYER_DIR"] = player.Dir;
            psi.EnvironmentVariables["STUB_SCREEN_DIR"] = screen;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(psi);
        }

        /// <summary>Once the plug-in has connected, a track change shows the board.</summary>
        static void AssertBoardOnTrackChange(StubPlayer player, string screen)
        {
            Assert.True(StubPlayer.WaitFor(() => { player.Run("next"); return StubPlayer.WaitFor(() => Frames(screen) > 0, 1500); }, 20000));
        }

        /// <summary>Exit as a user does: the tray icon's menu (trayer at the top right, see .ci/run), 終了(&amp;X).</summary>
        static void AssertExitFromTray(Process program, string app)
        {
            using (Process p = Process.Start("xdotool", "mousemove 1266 13 click 3")) p.WaitForExit();
            Thread.Sleep(1000);
            Key("x");
            Assert.True(program.WaitForExit(10000), "the program did not end");
            Assert.False(Directory.Exists(Path.Combine(app, "plugins", "cache")));
        }

        /// <summary>The program as a user starts it, beside a stand-in iTunes, driven by shortcut keys and ended from the tray, three times.</summary>
        [Fact]
        public void ProgramShowsTheBoardObeysShortcutKeysAndExits()
        {
            using (var player = new StubPlayer("iTunes"))
            {
                // A copy of the program's folder, so that its settings and log stay the test's own.
                string app = Path.Combine(player.Dir, "app");
                string built = Path.Combine(StubPlayer.Root, "002_NauPlaying", "src", "NauPlaying", "bin", "Debug");
                foreach (string file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(app, file.Substring(built.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                if (Directory.Exists(Path.Combine(app, "plugins", "cache"))) Directory.Delete(Path.Combine(app, "plugins", "cache"), true);
                File.WriteAllText(Path.Combine(app, "app_setting.xml"), "<AppSetting><EnableShortcutKey>true</EnableShortcutKey>"
                    + "<NextSCKeyAsString>F8</NextSCKeyAsString><NotiftPlayingTrackInfoSCKeyAsString>F9</NotiftPlayingTrackInfoSCKeyAsString>"
                    + "<SwitchNotifySCKeyAsString>F10</SwitchNotifySCKeyAsString><VolumeDownSCKeyAsString>F11</VolumeDownSCKeyAsString></AppSetting>");
                player.Start("/m/a.mp3\tOne\tA\tB\t1\t200\t", "/m/b.mp3\tTwo\tA\tB\t2\t200\t", "/m/c.mp3\tThree\tA\tB\t3\t200\t");
                string screen = Path.Combine(player.Dir, "screen");

                for (int round = 0; round < 3; round++)
                {
                    if (Directory.Exists(screen)) Directory.Delete(screen, true);
                    // The last round starts from another folder: the settings are still the program's own.
                    using (Process program = StartProgram(player, app, screen, round == 2 ? player.Dir : app))
                    {
                        try
                        {
                            AssertBoardOnTrackChange(player, screen);
                            if (round == 0)
                            {
                                // The plug-in runs from its shadow copies.
                                Assert.True(Directory.Exists(Path.Combine(app, "plugins", "cache")));

                                // Shortcut keys through the keyboard hook: next, volume down, re-notify.
                                string index = player.Status("index");
                                Key("F8");
                                Assert.True(StubPlayer.WaitFor(() => player.Status("index") != index));
                                Key("F11");
                                Assert.True(StubPlayer.WaitFor(() => player.Status("volume") == "95"));
                                Thread.Sleep(4000);
                                Directory.Delete(screen, true);
                                Key("F9");
                                Assert.True(StubPlayer.WaitFor(() => Frames(screen) > 0));

                                // Notify off: a track change shows no board.
                                Key("F10");
                                Thread.Sleep(4000);
                                Directory.Delete(screen, true);
                                player.Run("next");
                                Assert.False(StubPlayer.WaitFor(() => Frames(screen) > 0, 3000));
                            }
                            else
                            {
                                // The shortcut keys of the program's own app_setting.xml.
                                string index = player.Status("index");
                                Key("F8");
                                Assert.True(StubPlayer.WaitFor(() => player.Status("index") != index));
                                // Let the board go before the tray menu opens.
                                Thread.Sleep(4000);
                            }
                            AssertExitFromTray(program, app);
                        }
                        finally
                        {
                            if (!program.HasExited) program.Kill();
                        }
                    }
                }
            }
        }
}
}
