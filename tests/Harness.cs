using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NauPlaying.NeuralZone;
using NauPlaying.Skin;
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
                if (args[0] == "config") Config();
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
            return StubPlayer.WaitEvent(() =>
            {
                AppMonitorEvent e;
                AppMonitorPluginManager.PopAppMonitorEvent(out e);
                return e;
            }, wanted, 8000);
        }

        static void Player(string name, string command)
        {
            new StubPlayer(name, Environment.GetEnvironmentVariable("STUB_PLAYER_DIR")).Run(command);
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
    
        static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            return parent.Controls.OfType<T>().Where(match).Concat(parent.Controls.Cast<Control>().Select(c => Find(c, match))).FirstOrDefault(c => c != null);
        }

        /// <summary>A click as the button raises it (PerformClick skips a button Mono finds unselectable).</summary>
        static void Click(Button button)
        {
            typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>Clicks a button of the dialog while a timer answers the modal dialog it opens.</summary>
        static void ClickAnswering<T>(Form form, string button, Action<T> answer) where T : Form
        {
            var timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog != null && dialog.Visible)
                {
                    timer.Stop();
                    answer(dialog);
                }
            };
            timer.Start();
            Click(Find<Button>(form, b => b.Text == button));
            timer.Dispose();
        }

        /// <summary>The settings dialog: region editor, save skin, clamping on OK.</summary>
        static void Config()
        {
            string saved = System.IO.Path.Combine(Generic.SkinFolderpath, "HarnessSkin");
            if (System.IO.Directory.Exists(saved)) System.IO.Directory.Delete(saved, true);
            var app = new AppSetting();
            app.StepTime = 5;
            app.BoardAlpah = 3.0f;
            app.IntroFadeTime = 20000;
            var skin = new SkinSetting();
            skin.SkinTitle = "Harness skin";
            skin.BoardSize = new Size(200, 80);
            using (var form = new FormConfig())
            {
                form.AppSetting = app;
                form.SkinSetting = skin;
                form.Show();

                // The region editor's result is written back into the dialog's skin setting.
                ClickAnswering<FormRegionEditor>(form, "領域編集...", editor =>
                {
                    Assert.Equal(new Size(200, 80), editor.BoardSize);
                    editor.ArtworkDispRect = new Rectangle(150, 10, 90, 60);
                    editor.TextDispRect = new Rectangle(60, 0, 140, 80);
                    editor.DialogResult = DialogResult.OK;
                });
                Assert.Equal(new Rectangle(150, 10, 90, 60), form.SkinSetting.ArtworkDispRect);
                Assert.Equal(new Rectangle(60, 0, 140, 80), form.SkinSetting.TextDispRect);

                // The skin is saved under skin/NAME, and found again.
                ClickAnswering<FormInputSkinFoldername>(form, "スキン保存...", dialog =>
                {
                    Find<TextBox>(dialog, t => true).Text = "HarnessSkin";
                    Click(Find<Button>(dialog, b => b.DialogResult == DialogResult.OK));
                    dialog.DialogResult = DialogResult.OK;
                });
                var manager = new SkinManager();
                manager.SeachSkinFiles(Generic.SkinFolderpath);
                Assert.Contains(Enumerable.Range(0, manager.Count).Select(i => manager[i]), i => i.SkinSetting.SkinTitle == "Harness skin" && i.Fullpath.Contains("HarnessSkin"));
                using (var dialog = new FormInputSkinFoldername())
                {
                    Assert.Contains(Find<ListBox>(dialog, l => true).Items.Cast<string>(), i => i.Contains("HarnessSkin"));
                }

                // OK brings the values into the ranges their descriptions give.
                Click(Find<Button>(form, b => b.Text == "OK"));
                Assert.Equal(10, form.AppSetting.StepTime);
                Assert.Equal(1.0f, form.AppSetting.BoardAlpah);
                Assert.Equal(10000, form.AppSetting.IntroFadeTime);
                Assert.Equal(new Rectangle(150, 10, 50, 50), form.SkinSetting.ArtworkDispRect);
            }
        }
}
}
