using System.Drawing;
using System.IO;
using PluginBase;
using Xunit;

namespace NauPlaying.Tests
{
    public class ITunesPluginTests
    {
        [Fact]
        public void MonitorsAndControlsTheStandInITunes()
        {
            // The stub player keeps its state in its own temp folder and quits the player on
            // dispose.
            using (var player = new StubPlayer("iTunes"))
            using (var plugin = new iTunesMonitorPlugin())
            {
                // With no iTunes process the plug-in never connects.
                Assert.True(plugin.StartMonitor(100, 0));
                // With no player running, this waits out the whole 5000 ms default of WaitEvent
                // before returning false.
                Assert.False(StubPlayer.WaitEvent(plugin, AppMonitorEvent.Connect));
                plugin.StopMonitor();

                string art = Path.Combine(player.Dir, "art.png");
                File.WriteAllBytes(art, NTagTests.Png(Color.Green));
                // Fields per line: path, title, artist, album, track number, seconds, artwork
                // file. Only the second track has artwork.
                player.Start("/m/a.mp3\tOne\tA1\tAl1\t1\t200\t",
                             "/m/b.mp3\tTwo\tA2\tAl2\t2\t180\t" + art,
                             "/m/c.mp3\tThree\tA3\tAl3\t3\t240\t");
                Assert.True(plugin.StartMonitor(100, 0));
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.Connect));

                // The player starts at index 0. "next" puts it at index 1, which is the state
                // AssertControls expects.
                player.Run("next");
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.ChangePlayingTrack));
                TrackInfo info = plugin.CurrentTrackInfo;
                Assert.Equal(new[] { "Two", "A2", "Al2", "2" }, new[] { info.Name, info.Artist, info.Album, info.TrackNo });
                Assert.Equal(180, info.Duration);
                // Png sets only pixel (0,0), so that pixel shows whether the image was read from
                // the file.
                using (var image = new Bitmap(info.ArtworkFilepath))
                {
                    Assert.Equal(Color.Green.ToArgb(), image.GetPixel(0, 0).ToArgb());
                }

                player.AssertControls(plugin);
                Assert.True(plugin.ControlPlayer(PlayerControl.Pause));
                Assert.Equal("paused", player.Status("status"));
                plugin.SoundVolume = 40;
                Assert.Equal("40", player.Status("volume"));
                plugin.PlayerPosition = 30;
                Assert.Equal("30", player.Status("position"));

                player.Run("quit");
                Assert.True(StubPlayer.WaitFor(() => !plugin.IsConnected));
                plugin.StopMonitor();
            }
        }

        [Fact]
        public void RulesOfTheITunesPlugin()
        {
            using (var player = new StubPlayer("iTunes"))
            using (var plugin = new iTunesMonitorPlugin())
            {
                // "not-a-number" in the track-number field makes reading the track fail with a
                // FormatException.
                player.Start("/m/a.mp3\tOne\tA1\tAl1\tnot-a-number\t200\t");
                Assert.True(plugin.StartMonitor(100, 0));
                // A second start while the monitor runs is refused.
                Assert.False(plugin.StartMonitor(100, 0));
                Assert.True(StubPlayer.WaitEvent(plugin, AppMonitorEvent.Connect));

                // A track that cannot be read gives no track info, and the error event carries
                // the exception.
                Assert.Null(plugin.CurrentTrackInfo);
                // WaitEvent consumed events only up to Connect, so the error event is still next
                // in the queue.
                Assert.Equal(AppMonitorEvent.PluginErrorEvent, plugin.PopAppMonitorEvent());
                Assert.IsType<System.FormatException>(plugin.LastException);

                // No track while not playing.
                player.Run("pause");
                Assert.False(plugin.IsPlaying);
                Assert.Null(plugin.CurrentTrackInfo);
                // Pausing leaves no event in the queue.
                Assert.Equal(AppMonitorEvent.None, plugin.PopAppMonitorEvent());
                // Under Mono, releasing the stand-in (no COM object) throws: StopMonitor reports it.
                plugin.StopMonitor();
                Assert.False(plugin.IsConnected);
            }
        }
    }
}
