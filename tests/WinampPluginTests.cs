using System.Drawing;
using System.IO;
using PluginBase;
using Xunit;

namespace NauPlaying.Tests
{
    public class WinampPluginTests
    {
        static string Track(string dir, string file, string title, int no)
        {
            // Track(d, "b.mp3", "Two", 2) gives "<d>/b.mp3\tTwo\tArtist2\tAlbum\t2\t102\t", with
            // no artwork field.
            return string.Format("{0}\t{1}\tArtist{2}\tAlbum\t{2}\t{3}\t", Path.Combine(dir, file), title, no, 100 + no);
        }

        [Fact]
        public void MonitorsAndControlsTheStandInWinamp()
        {
            using (var player = new StubPlayer("winamp"))
            using (var plugin = new WinampMonitorPlugin())
            {
                // The artwork is picked by file name in the song's folder and its content is never
                // checked, so PNG bytes under a .jpg name work.
                File.WriteAllBytes(Path.Combine(player.Dir, "cover.jpg"), NTagTests.Png(Color.Red));
                player.Start(Track(player.Dir, "a.mp3", "One", 1), Track(player.Dir, "b.mp3", "Two", 2), Track(player.Dir, "c.mp3", "Three", 3));
                plugin.Init(null);
                Assert.True(plugin.StartMonitor(100, 0));
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.Connect));

                player.Run("next");
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.ChangePlayingTrack));
                TrackInfo info = plugin.CurrentTrackInfo;
                Assert.Equal(new[] { Path.Combine(player.Dir, "b.mp3"), "Two", "Artist2", "Album", "2" }, new[] { info.FilePath, info.Name, info.Artist, info.Album, info.TrackNo });
                Assert.Equal(102, info.Duration);
                // The path may come back with backslashes, so they are turned into '/' before the
                // full paths are compared.
                Assert.Equal(Path.Combine(player.Dir, "cover.jpg"), Path.GetFullPath(info.ArtworkFilepath.Replace('\\', '/')));

                player.AssertControls(plugin);
                plugin.SoundVolume = 45;
                Assert.Equal("45", player.Status("volume"));
                Assert.Equal(45, plugin.SoundVolume);
                plugin.PlayerPosition = 30;
                Assert.Equal("30", player.Status("position"));
                // The player keeps playing, so the position may have moved on by a second.
                Assert.InRange(plugin.PlayerPosition, 30, 31);
                Assert.True(plugin.ControlPlayer(PlayerControl.Pause));
                Assert.Equal("paused", player.Status("status"));
                Assert.True(plugin.ControlPlayer(PlayerControl.Play));
                // Resuming may or may not raise a change. The result is not checked; the call only
                // drains the queue.
                StubPlayer.WaitEvent(plugin, AppMonitorEvent.ChangePlayingTrack);

                player.Run("stop");
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.StopPlayingTrack));
                // Playing again gives the plug-in's Stop something to stop.
                player.Run("play");
                Assert.True(plugin.ControlPlayer(PlayerControl.Stop));
                Assert.Equal("stopped", player.Status("status"));
                player.Run("quit");
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.Disconnect));
                plugin.StopMonitor();
            }
        }

        [Fact]
        public void ArtworkSearchOrderAndChangeDetection()
        {
            using (var player = new StubPlayer("winamp"))
            using (var plugin = new WinampMonitorPlugin())
            {
                // The song's own name wins over the album name, which wins over cover, folder, front.
                string dir = player.Dir;
                foreach (string name in new[] { "front.png", "folder.png", "cover.bmp", "Album.gif", "a.jpg" })
                {
                    // One byte each, because only a file's name and presence count.
                    File.WriteAllBytes(Path.Combine(dir, name), new byte[1]);
                }
                // Tracks 1 and 2 are the same file, a.mp3.
                player.Start(Track(dir, "a.mp3", "One", 1), Track(dir, "a.mp3", "Again", 2), Track(dir, "b.mp3", "Two", 3));
                // Init seeds the current track, so the track already playing raises no change.
                plugin.Init(null);
                Assert.True(plugin.StartMonitor(100, 0));
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.Connect));
                Assert.False(StubPlayer.WaitEvent(plugin, AppMonitorEvent.ChangePlayingTrack));
                Assert.EndsWith("a.jpg", plugin.CurrentTrackInfo.ArtworkFilepath);

                // A change is told by the file name: the next entry is the same file.
                player.Run("next");
                // Same path with a different title raises no change.
                Assert.False(StubPlayer.WaitEvent(plugin, AppMonitorEvent.ChangePlayingTrack));
                player.Run("next");
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.ChangePlayingTrack));

                string[] expected = { "Album.gif", "cover.bmp", "folder.png", "front.png", "" };
                // b.mp3 is now playing and a.jpg is not named after it, so removing a.jpg leaves
                // the order below unchanged.
                File.Delete(Path.Combine(dir, "a.jpg"));
                // Deleting each file found makes the next read fall through to the next name, so
                // the lookup is redone on every read of CurrentTrackInfo.
                foreach (string next in expected)
                {
                    string found = plugin.CurrentTrackInfo.ArtworkFilepath;
                    Assert.True(found.EndsWith(next), found + " should end with " + next);
                    if (next.Length > 0) File.Delete(Path.Combine(dir, next));
                }
                plugin.StopMonitor();
            }
        }
    }
}
