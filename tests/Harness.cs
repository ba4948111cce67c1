using System;
using System.IO;
using System.Threading;
using NauPlaying.NeuralZone;
using PluginBase;
using Xunit;

namespace NauPlaying.Tests
{
    /// <summary>
    /// Runs a scenario as a process of its own, so that the program's folder (Generic.AppPath, from
    /// the executable's path) is this test folder, with plugins/ beside it.
    /// </summary>
    public static class Harness
    {
        public static int Main(string[] args)
        {
            try
            {
                if (args[0] == "manager") Manager(args[1], args[2]);
                Console.WriteLine("HARNESS OK");
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return 1;
            }
        }

        static bool WaitEvent(AppMonitorEvent wanted)
        {
            return StubPlayer.WaitFor(() =>
            {
                AppMonitorEvent e;
                while (AppMonitorPluginManager.PopAppMonitorEvent(out e))
                {
                    if (e == wanted) return true;
                }
                return false;
            }, 8000);
        }

        static void Player(string name, string command)
        {
            var p = System.Diagnostics.Process.Start("bash", Path.Combine(StubPlayer.Root, "stubs", "player") + " " + command + " " + name);
            p.WaitForExit();
        }

        /// <summary>The manager with both stand-in players running (started by the test).</summary>
        static void Manager(string iTunesTrack, string winampTrack)
        {
            // Loads the Win32 stand-in in this domain as the program does at start (keyboard hook).
            bool hook = LLKeyboardHook.IsValidHook;

            // Nothing loaded: the readers answer nothing.
            AppMonitorEvent none;
            Assert.False(AppMonitorPluginManager.IsValid);
            Assert.False(AppMonitorPluginManager.IsConnected);
            Assert.Equal(-1, AppMonitorPluginManager.SoundVolume);
            Assert.Equal(-1, AppMonitorPluginManager.PlayerPosition);
            Assert.Null(AppMonitorPluginManager.CurrentTrackInfo);
            Assert.False(AppMonitorPluginManager.PopAppMonitorEvent(out none));
            Assert.False(AppMonitorPluginManager.ControlPlayer(PlayerControl.Next));

            // iTunes's plug-in in its own domain: its events reach this host.
            Assert.True(AppMonitorPluginManager.ReloadPlugin(PlayerType.iTunes, true));
            Assert.Equal(PlayerType.iTunes, AppMonitorPluginManager.PlayerType);
            Assert.True(WaitEvent(AppMonitorEvent.Connect));
            Player("iTunes", "next");
            Assert.True(WaitEvent(AppMonitorEvent.ChangePlayingTrack));
            Assert.Equal(iTunesTrack, AppMonitorPluginManager.CurrentTrackInfo.Name);
            Assert.Contains("iTunes", AppMonitorPluginManager.PluginName);
            string cache = Generic.RemoteCachePath;
            Assert.True(Directory.Exists(cache));

            // Switching to the same player does nothing; to the other one unloads iTunes's.
            Assert.False(AppMonitorPluginManager.SwitchPlugin(PlayerType.iTunes, true));
            Assert.True(AppMonitorPluginManager.SwitchPlugin(PlayerType.Winamp, true));
            Assert.Equal(PlayerType.Winamp, AppMonitorPluginManager.PlayerType);
            Assert.True(WaitEvent(AppMonitorEvent.Connect));
            Assert.Equal(winampTrack, AppMonitorPluginManager.CurrentTrackInfo.Name);
            Player("iTunes", "next");
            Assert.False(WaitEvent(AppMonitorEvent.ChangePlayingTrack));
            Assert.True(AppMonitorPluginManager.ControlPlayer(PlayerControl.Next));
            Assert.True(WaitEvent(AppMonitorEvent.ChangePlayingTrack));

            // Dispose unloads and deletes the shadow copies.
            AppMonitorPluginManager.Dispose();
            Assert.False(AppMonitorPluginManager.IsValid);
            Assert.False(Directory.Exists(cache));
        }
    }
}
