using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NauPlaying.Skin;
using Xunit;

namespace NauPlaying.Tests
{
    public class BoardTests
    {
        /// <summary>
        /// Fixed timings make the expected lists and durations computable. Fade in 100 + stop 400 +
        /// fade out 100 gives the 600 ms floor checked in the first test.
        /// </summary>
        static AppSetting Settings(ScrollMode mode)
        {
            var setting = new AppSetting();
            setting.ScrollMode = mode;
            setting.StepTime = 20;
            setting.FadeinTime = 100;
            setting.FadeoutTime = 100;
            setting.ScrollStopTime = 60;
            setting.NoneScrollStopTime = 400;
            // Every frame file name must end in _x30_y40.png, matching this location.
            setting.BoardLocation = new Point(30, 40);
            return setting;
        }

        static BoardData Data(string text)
        {
            // A solid red 40x40 artwork, so a red pixel at x = 10 on the middle row shows the
            // artwork was drawn.
            var art = new Bitmap(40, 40);
            using (Graphics g = Graphics.FromImage(art)) g.Clear(Color.Red);
            return new BoardData(text, art);
        }

        static string[] Animations(FormBoard board)
        {
            // Reads the private field _animations by name, so renaming that field breaks these
            // tests.
            var list = (List<Animation>)typeof(FormBoard).GetField("_animations", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board);
            // A stop reads as Stop plus its time, for example Stop400. A fade reads as FadeIn or
            // FadeOut. Any other type gives its name without "Animation", so ScrollAnimation reads
            // Scroll.
            return list.Select(a => a is StopAnimation ? "Stop" + ((StopAnimation)a).StopTime
                                  : a is FadeAnimation ? (((FadeAnimation)a).IsFadein ? "FadeIn" : "FadeOut")
                                  : a.GetType().Name.Replace("Animation", "")).ToArray();
        }

        [Fact]
        public void BoardShowsFramesThroughTheStandIn()
        {
            // A fresh folder per run, so only this board's frames are counted.
            string dir = Path.Combine(Path.GetTempPath(), "stub-screen-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("STUB_SCREEN_DIR", dir);
            using (var board = new FormBoard())
            {
                bool ended = false;
                board.OnEndAnimationEvent += delegate { ended = true; };
                board.InitializeBoard(Settings(ScrollMode.None), new SkinSetting(), Data("Artist - Title"));
                board.ShowWithoutActiveTopMost(true);
                var watch = Stopwatch.StartNew();
                board.StartAnimation();
                // Pumps messages until the end event arrives. The 10 s cap makes a stalled
                // animation fail the assert rather than hang the run.
                while (!ended && watch.ElapsedMilliseconds < 10000)
                {
                    Application.DoEvents();
                }
                Assert.True(ended);
                // Fade in, the stop of NoneScrollStopTime, fade out.
                Assert.True(watch.ElapsedMilliseconds >= 600, "ended after " + watch.ElapsedMilliseconds + " ms");
                board.Close();
            }

            string[] frames = Directory.GetFiles(dir).OrderBy(f => f).ToArray();
            Assert.True(frames.Length >= 10, frames.Length + " frames");
            Assert.All(frames, f => Assert.EndsWith("_x30_y40.png", f));
            // The most opaque frame has the skin's background at the board's alpha and the artwork.
            Func<Bitmap, int> maxAlpha = b => Enumerable.Range(0, b.Width / 4).Max(x => (int)b.GetPixel(x * 4, b.Height / 2).A);
            Bitmap best = frames.Select(f => new Bitmap(f)).OrderBy(maxAlpha).Last();
            // The upper bound is below 255, so a frame drawn without the board's alpha fails.
            Assert.InRange(maxAlpha(best), 200, 230);
            Color art = best.GetPixel(10, best.Height / 2);
            Assert.True(art.R > 150 && art.G < 60 && art.B < 60, art.ToString());
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AnimationListFollowsTheScrollMode()
        {
            // 200 W's are wide enough to need scrolling. "short" is not, so Mode1 with it gives
            // the same list as None.
            string longText = new string('W', 200);
            using (var board = new FormBoard())
            {
                board.InitializeBoard(Settings(ScrollMode.None), new SkinSetting(), Data(longText));
                Assert.Equal(new[] { "ChangeLocation", "FadeIn", "Stop400", "FadeOut", "ConstAlpha" }, Animations(board));

                board.InitializeBoard(Settings(ScrollMode.Mode1), new SkinSetting(), Data("short"));
                Assert.Equal(new[] { "ChangeLocation", "FadeIn", "Stop400", "FadeOut", "ConstAlpha" }, Animations(board));

                board.InitializeBoard(Settings(ScrollMode.Mode1), new SkinSetting(), Data(longText));
                Assert.Equal(new[] { "ChangeLocation", "FadeIn", "Scroll", "Stop60", "FadeOut", "ConstAlpha" }, Animations(board));

                // With FadeinTime 0 the fade in becomes ConstAlpha. Mode2 scrolls twice, each
                // scroll followed by a ScrollStopTime stop.
                AppSetting setting = Settings(ScrollMode.Mode2);
                setting.FadeinTime = 0;
                board.InitializeBoard(setting, new SkinSetting(), Data(longText));
                Assert.Equal(new[] { "ChangeLocation", "ConstAlpha", "Scroll", "Stop60", "Scroll", "Stop60", "FadeOut", "ConstAlpha" }, Animations(board));
            }
        }

        [Fact]
        public void GraduationModesSetTheAlphaAtTheEdges()
        {
            // alpha at the start edge, the middle and the end edge (top to bottom, or left to right)
            var expected = new Dictionary<BackImageMode, int[]>
            {
                { BackImageMode.Solid, new[] { 255, 255, 255 } },
                { BackImageMode.VerticalGraduation1, new[] { 255, 255, 255 } },
                { BackImageMode.VerticalGraduation2, new[] { 255, 0, 255 } },
                { BackImageMode.VerticalGraduation3, new[] { 0, 255, 0 } },
                { BackImageMode.VerticalGraduation4, new[] { 255, 128, 0 } },
                { BackImageMode.VerticalGraduation5, new[] { 0, 128, 255 } },
                { BackImageMode.HorizontalGraduation1, new[] { 255, 255, 255 } },
                { BackImageMode.HorizontalGraduation2, new[] { 255, 0, 255 } },
                { BackImageMode.HorizontalGraduation3, new[] { 0, 255, 0 } },
                { BackImageMode.HorizontalGraduation4, new[] { 255, 128, 0 } },
                { BackImageMode.HorizontalGraduation5, new[] { 0, 128, 255 } },
                { BackImageMode.Transparence, new[] { 0, 0, 0 } },
            };
            foreach (var pair in expected)
            {
                using (Bitmap bmp = SkinRender.CreateGraduationImage(new Size(100, 100), Color.Blue, Color.Green, pair.Key, 1.0f))
                {
                    bool horizontal = pair.Key.ToString().StartsWith("Horizontal");
                    // The first edge, the middle and the last edge of the 100-pixel side.
                    int[] at = { 0, 50, 99 };
                    int[] alpha = at.Select(i => (int)(horizontal ? bmp.GetPixel(i, 50) : bmp.GetPixel(50, i)).A).ToArray();
                    for (int i = 0; i < 3; i++)
                    {
                        // A tolerance of 40 lets 128 stand for any midpoint from 88 to 168.
                        Assert.True(Math.Abs(alpha[i] - pair.Value[i]) <= 40, pair.Key + ": " + string.Join(",", alpha));
                    }
                }
            }
        }
    }
}
