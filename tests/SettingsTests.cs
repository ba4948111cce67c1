using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NauPlaying.Skin;
using Xunit;

namespace NauPlaying.Tests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the file, and each test instance gets its own.
        /// </summary>
        readonly string _file = Path.GetTempFileName();

        public void Dispose() { File.Delete(_file); }

        [Fact]
        public void AppSettingIsSavedAndReadBack()
        {
            var setting = new AppSetting();
            setting.BoardLocation = new Point(12, 34);
            setting.TextFormat = "%T / %A";
            setting.TextColor1 = Color.FromArgb(1, 2, 3);
            setting.ScrollMode = ScrollMode.Mode1;
            setting.PlayerType = PlayerType.Winamp;
            setting.NextSCKey = Keys.N | Keys.Control;
            setting.PluginEventInterval = 250;
            setting.Serialize(_file);

            AppSetting read = AppSetting.Deserialize(_file);
            Assert.Equal(new Point(12, 34), read.BoardLocation);
            Assert.Equal("%T / %A", read.TextFormat);
            // Colors are compared by ARGB, because Color equality also weighs whether a color is
            // named.
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), read.TextColor1.ToArgb());
            Assert.Equal(ScrollMode.Mode1, read.ScrollMode);
            Assert.Equal(PlayerType.Winamp, read.PlayerType);
            Assert.Equal(Keys.N | Keys.Control, read.NextSCKey);
            Assert.Equal(250, read.PluginEventInterval);
            Assert.Equal(setting.TextFont.Size, read.TextFont.Size);

            // A broken file throws, which the program answers with the defaults.
            File.WriteAllText(_file, "<AppSetting><BoardLocation>");
            Assert.Throws<InvalidOperationException>(() => AppSetting.Deserialize(_file));
        }

        [Fact]
        public void SkinSettingIsSavedAndReadBack()
        {
            var skin = new SkinSetting();
            skin.SkinTitle = "テスト";
            skin.BoardSize = new Size(300, 90);
            skin.ArtworkDispRect = new Rectangle(5, 5, 80, 80);
            skin.BackImageMode = BackImageMode.HorizontalGraduation3;
            skin.BackColor2 = Color.FromArgb(10, 20, 30);
            skin.Serialize(_file);

            SkinSetting read = SkinSetting.Deserialize(_file);
            Assert.Equal("テスト", read.SkinTitle);
            Assert.Equal(new Size(300, 90), read.BoardSize);
            Assert.Equal(new Rectangle(5, 5, 80, 80), read.ArtworkDispRect);
            Assert.Equal(BackImageMode.HorizontalGraduation3, read.BackImageMode);
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), read.BackColor2.ToArgb());
        }

        [Fact]
        public void GridShowsDisplayNames()
        {
            var setting = new AppSetting();
            // The converter supplies descriptors carrying the grid's display names, and setting a
            // value through one writes the real property.
            PropertyDescriptorCollection props = TypeDescriptor.GetConverter(setting).GetProperties(setting);
            Assert.Equal("01 : 表示位置", props["BoardLocation"].DisplayName);
            props["TextFormat"].SetValue(setting, "%A");
            Assert.Equal("%A", setting.TextFormat);

            var skin = new SkinSetting();
            Assert.Equal("03 : タイトル", TypeDescriptor.GetConverter(skin).GetProperties(skin)["SkinTitle"].DisplayName);

            TypeConverter enums = TypeDescriptor.GetConverter(typeof(ScrollMode));
            // Enum values convert both ways through their display text.
            Assert.Equal("往復 (Mode2)", enums.ConvertToString(ScrollMode.Mode2));
            Assert.Equal(ScrollMode.Mode1, enums.ConvertFromString("前進 (Mode1)"));
        }
    }

    public class RegionRectEditorTests
    {
        [Fact]
        public void RegionEditorTakesTheBackgroundImageSizeForEveryEditor()
        {
            using (var form = new FormRegionEditor())
            using (var timer = new Timer())
            {
                form.BoardSize = new Size(200, 80);
                form.BkImage = new Bitmap(300, 60);
                // Yes to the question whether the board takes the background image's size.
                timer.Interval = 100;
                // The Yes/No question comes up while Show runs. This timer ticks inside that
                // dialog's message loop, answers Yes once and stops.
                timer.Tick += delegate
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null && box.Visible)
                    {
                        timer.Stop();
                        box.DialogResult = DialogResult.Yes;
                    }
                };
                timer.Start();
                form.Show();
                Assert.Equal(new Size(300, 60), form.BoardSize);
                // The editors are kept in a private field, reached here by reflection.
                var editors = (IDictionary)typeof(FormRegionEditor).GetField("_regionRectMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Every editor's bitmap follows the new 300x60 size, not the earlier 200x80.
                Assert.All(editors.Values.Cast<RegionRectEditor>(), e => Assert.Equal(new Size(300, 60), e.RegionRectBtmap.Size));
                form.Close();
            }
        }

        [Fact]
        public void HitTestFindsCornersEdgesAndInside()
        {
            using (var editor = new RegionRectEditor(new Size(100, 80)))
            {
                editor.RegionRect = new Rectangle(10, 10, 20, 20);   // corners (10,10) and (29,29)
                Assert.Equal(new Rectangle(10, 10, 20, 20), editor.RegionRect);
                Assert.Equal(RegionalType.TopLeft, editor.HitTest(new Point(10, 10)));
                Assert.Equal(RegionalType.BottomRight, editor.HitTest(new Point(29, 29)));
                // (33,7) is 4 px right of and 3 px above the corner (29,10) and still counts as
                // that corner. (31,20) is 2 px right of the edge.
                Assert.Equal(RegionalType.TopRight, editor.HitTest(new Point(33, 7)));
                Assert.Equal(RegionalType.TopEdge, editor.HitTest(new Point(20, 10)));
                Assert.Equal(RegionalType.RightEdge, editor.HitTest(new Point(31, 20)));
                Assert.Equal(RegionalType.Inner, editor.HitTest(new Point(20, 20)));
                Assert.Equal(RegionalType.None, editor.HitTest(new Point(60, 60)));
            }
        }

        [Fact]
        public void DragsMoveInsideTheCanvasAndKeepSquares()
        {
            using (var editor = new RegionRectEditor(new Size(100, 80)))
            {
                editor.RegionRect = new Rectangle(10, 10, 20, 20);
                editor.IsMoving = true;
                // Moving by +500 clamps x to 100 - 20 = 80. y becomes 10 - 3 = 7, which is still
                // inside, so it is kept.
                editor.StretchRegionRect(RegionalType.Inner, 500, -3);
                Assert.Equal(new Rectangle(80, 7, 20, 20), (Rectangle)editor.MovingRegionRect);
                editor.IsMoving = false;
                // Clearing IsMoving commits the moving rectangle.
                Assert.Equal(new Rectangle(80, 7, 20, 20), editor.RegionRect);

                // Square mode keeps the shorter side, with the opposite corner fixed.
                editor.RegionRect = new Rectangle(10, 10, 20, 20);
                editor.IsSquareMode = true;
                editor.IsMoving = true;
                // The drag asks for 25 x 28. The shorter side, 25, is kept with the bottom-right
                // at (30,30), so the top-left lands at (5,5).
                editor.StretchRegionRect(RegionalType.TopLeft, -5, -8);
                editor.IsMoving = false;
                Assert.Equal(new Rectangle(5, 5, 25, 25), editor.RegionRect);
            }
        }
    }
}
