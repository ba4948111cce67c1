using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PluginBase;
using NauPlaying.Skin;

namespace NauPlaying
{
	/// <summary>
	/// 設定ダイアログ (アプリケーション設定とスキン設定のプロパティグリッド)
	/// </summary>
	/// <remarks>
	/// テキストのフォントと色はボックスでも選べる (グリッドと連動)。
	/// 領域エディタ、スキンの保存、プレビューもここから行う。
	/// OK 時に各値を Description の範囲に収める。
	/// </remarks>
	public class FormConfig : Form
	{
		PropertyGrid _propertyGrid_AppSetting = new PropertyGrid();
		PropertyGrid _propertyGrid_SkinSetting = new PropertyGrid();
		FontSelectBox _fontSelectBox = new FontSelectBox();
		ColorSelectBox _colorSelectBox_TextColor1 = new ColorSelectBox();
		ColorSelectBox _colorSelectBox_TextColor2 = new ColorSelectBox();
		CheckBox _checkBox_Preview = new CheckBox();
		FormBoard _formPreview = null;
		/// <summary>ボックスからグリッドへの反映中 (グリッドからボックスへ戻さない)</summary>
		bool _updatingBoxes = false;

		/// <summary>アプリケーション設定 (編集対象)</summary>
		public AppSetting AppSetting
		{
			get { return (AppSetting)_propertyGrid_AppSetting.SelectedObject; }
			set
			{
				_propertyGrid_AppSetting.SelectedObject = value;
				UpdateBoxes();
			}
		}

		/// <summary>スキン設定 (編集対象)</summary>
		public SkinSetting SkinSetting
		{
			get { return (SkinSetting)_propertyGrid_SkinSetting.SelectedObject; }
			set { _propertyGrid_SkinSetting.SelectedObject = value; }
		}

		public FormConfig()
		{
			TabControl tab = new TabControl();
			tab.Dock = DockStyle.Fill;
			foreach (var page in new[] { Tuple.Create("アプリケーション設定", _propertyGrid_AppSetting), Tuple.Create("スキン設定", _propertyGrid_SkinSetting) })
			{
				TabPage tabPage = new TabPage(page.Item1);
				page.Item2.Dock = DockStyle.Fill;
				page.Item2.PropertyValueChanged += delegate { UpdateBoxes(); UpdatePreview(); };
				tabPage.Controls.Add(page.Item2);
				tab.TabPages.Add(tabPage);
			}

			// テキストのフォントと色 (アプリケーション設定)
			_colorSelectBox_TextColor1.SetBounds(4, 4, 28, 28);
			_colorSelectBox_TextColor1.BackColorChanged += delegate { UpdateFromBoxes(); };
			_colorSelectBox_TextColor2.SetBounds(36, 4, 28, 28);
			_colorSelectBox_TextColor2.BackColorChanged += delegate { UpdateFromBoxes(); };
			_fontSelectBox.AutoScaleMode = AutoScaleMode.None;
			_fontSelectBox.SetBounds(68, 4, 480, 60);
			_fontSelectBox.FontChanged += delegate { UpdateFromBoxes(); };
			Panel boxes = new Panel();
			boxes.Dock = DockStyle.Top;
			boxes.Height = 68;
			boxes.Controls.Add(_fontSelectBox);
			boxes.Controls.Add(_colorSelectBox_TextColor1);
			boxes.Controls.Add(_colorSelectBox_TextColor2);

			Button region = new Button();
			region.Text = "領域編集...";
			region.AutoSize = true;
			region.Click += delegate { EditRegion(); };
			Button saveSkin = new Button();
			saveSkin.Text = "スキン保存...";
			saveSkin.AutoSize = true;
			saveSkin.Click += delegate { SaveSkin(); };
			_checkBox_Preview.Text = "プレビュー";
			_checkBox_Preview.Appearance = Appearance.Button;
			_checkBox_Preview.AutoSize = true;
			_checkBox_Preview.CheckedChanged += delegate { UpdatePreview(); };

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Click += delegate { ModifySettings(); };
			Button cancel = new Button();
			cancel.Text = "キャンセル";
			cancel.AutoSize = true;
			cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 35;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			buttons.Controls.Add(_checkBox_Preview);
			buttons.Controls.Add(saveSkin);
			buttons.Controls.Add(region);

			Text = Generic.AppTitle + " 設定";
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(560, 640);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(tab);
			Controls.Add(boxes);
			Controls.Add(buttons);
			FormClosed += delegate { _checkBox_Preview.Checked = false; };
		}

		/// <summary>設定からボックスへ</summary>
		void UpdateBoxes()
		{
			if (_updatingBoxes || AppSetting == null)
			{
				return;
			}
			_updatingBoxes = true;
			_fontSelectBox.Font = AppSetting.TextFont;
			_colorSelectBox_TextColor1.Color = AppSetting.TextColor1;
			_colorSelectBox_TextColor2.Color = AppSetting.TextColor2;
			_updatingBoxes = false;
		}

		/// <summary>ボックスから設定とグリッドへ</summary>
		void UpdateFromBoxes()
		{
			if (_updatingBoxes || AppSetting == null)
			{
				return;
			}
			_updatingBoxes = true;
			AppSetting.TextFont = _fontSelectBox.Font;
			AppSetting.TextColor1 = _colorSelectBox_TextColor1.Color;
			AppSetting.TextColor2 = _colorSelectBox_TextColor2.Color;
			_propertyGrid_AppSetting.Refresh();
			_updatingBoxes = false;
			UpdatePreview();
		}

		/// <summary>領域エディタでボードサイズと各表示領域を編集する</summary>
		void EditRegion()
		{
			using (FormRegionEditor editor = new FormRegionEditor())
			{
				editor.BoardSize = SkinSetting.BoardSize;
				editor.ArtworkDispRect = SkinSetting.ArtworkDispRect;
				editor.TextDispRect = SkinSetting.TextDispRect;
				editor.BkImageDispRect = SkinSetting.BgImageDispRect;
				editor.BkImage = null;
				if (SkinSetting.EnableBgImage && File.Exists(Generic.BkImageFilepath))
				{
					using (Bitmap bmp = new Bitmap(Generic.BkImageFilepath))
					{
						editor.BkImage = new Bitmap(bmp);
					}
				}

				if (editor.ShowDialog(this) == DialogResult.OK)
				{
					SkinSetting.BoardSize = editor.BoardSize;
					SkinSetting.ArtworkDispRect = editor.ArtworkDispRect;
					SkinSetting.TextDispRect = editor.TextDispRect;
					SkinSetting.BgImageDispRect = editor.BkImageDispRect;
					_propertyGrid_SkinSetting.Refresh();
					UpdatePreview();
				}
			}
		}

		/// <summary>スキン設定を skin フォルダの指定のフォルダへ保存する (背景画像も)</summary>
		void SaveSkin()
		{
			using (FormInputSkinFoldername form = new FormInputSkinFoldername())
			{
				if (form.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				try
				{
					Directory.CreateDirectory(form.SkinFolderpath);
					SkinSetting.Serialize(Path.Combine(form.SkinFolderpath, Generic.SkinSettingFilename));
					if (File.Exists(Generic.BkImageFilepath))
					{
						File.Copy(Generic.BkImageFilepath, Path.Combine(form.SkinFolderpath, Generic.BkImageFilename), true);
					}
				}
				catch (Exception ex)
				{
					Generic.UpdateLogFile(ex);
					MessageBox.Show("スキンの保存に失敗しました。\n" + ex.Message, Generic.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		/// <summary>プレビューの表示 / 更新 / 消去</summary>
		void UpdatePreview()
		{
			if (_formPreview != null)
			{
				_formPreview.Close();
				_formPreview.Dispose();
				_formPreview = null;
			}
			if (!_checkBox_Preview.Checked || AppSetting == null || SkinSetting == null)
			{
				return;
			}
			try
			{
				TrackInfo sample = new TrackInfo();
				sample.Name = "Track Name";
				sample.Artist = "Artist";
				sample.Album = "Album";
				sample.TrackNo = "1";
				_formPreview = new FormBoard();
				_formPreview.InitializeBoard(AppSetting, SkinSetting, new BoardData(sample.Format(AppSetting.TextFormat), null));
				_formPreview.ShowWithoutActiveTopMost(true);
				_formPreview.Preview(1.0f, AppSetting.BoardLocation);
			}
			catch (Exception ex)
			{
				Generic.UpdateLogFile(ex);
			}
		}

		/// <summary>各値を Description の範囲に収める</summary>
		void ModifySettings()
		{
			AppSetting app = AppSetting;
			Rectangle screen = SystemInformation.VirtualScreen;
			Func<Point, Point> onScreen = pt => Generic.ModifyingPoint(pt, screen.Left, screen.Right - 1, screen.Top, screen.Bottom - 1);
			app.BoardLocation = onScreen(app.BoardLocation);
			app.iTunesBoardLocation = onScreen(app.iTunesBoardLocation);
			app.WinampBoardLocation = onScreen(app.WinampBoardLocation);
			app.BoardAlpah = Generic.ModifyinFloatValue(app.BoardAlpah, 0.0f, 1.0f);
			app.OutlineWidth = Generic.ModifyinIntValue(app.OutlineWidth, 1, 10);
			app.FadeinTime = Generic.ModifyinIntValue(app.FadeinTime, 0, 10000);
			app.FadeoutTime = Generic.ModifyinIntValue(app.FadeoutTime, 0, 10000);
			app.ScrollStep = Generic.ModifyinIntValue(app.ScrollStep, 1, 100);
			app.ScrollStopTime = Generic.ModifyinIntValue(app.ScrollStopTime, 0, 10000);
			app.NoneScrollStopTime = Generic.ModifyinIntValue(app.NoneScrollStopTime, 0, 10000);
			app.StepTime = Generic.ModifyinIntValue(app.StepTime, 10, 1000);
			app.ScrollAcceleration = Generic.ModifyinFloatValue(app.ScrollAcceleration, 0.0f, 2.0f);
			app.IntroStartTime = Generic.ModifyinIntValue(app.IntroStartTime, 0, 1000);
			app.IntroPlayTime = Generic.ModifyinIntValue(app.IntroPlayTime, 1, 1000);
			app.IntroFadeTime = Generic.ModifyinIntValue(app.IntroFadeTime, 100, 10000);

			SkinSetting skin = SkinSetting;
			skin.OutlineWidth = Generic.ModifyinIntValue(skin.OutlineWidth, 1, 10);
			skin.GraduationFactor = Generic.ModifyinFloatValue(skin.GraduationFactor, 0.0f, 10.0f);
			skin.BoardSize = Generic.ModifyingSize(skin.BoardSize, 1, screen.Width, 1, screen.Height);
			Size board = skin.BoardSize;
			Func<Rectangle, bool, Rectangle> inside = (rect, square) =>
			{
				rect = Generic.ModifyingRect(rect, 0, board.Width - 1, 0, board.Height - 1, 1, board.Width, 1, board.Height, square);
				return Generic.ModifyingRect(rect, 0, board.Width - 1, 0, board.Height - 1, 1, board.Width - rect.X, 1, board.Height - rect.Y, square);
			};
			skin.ArtworkDispRect = inside(skin.ArtworkDispRect, true);
			skin.TextDispRect = inside(skin.TextDispRect, false);
			skin.BgImageDispRect = inside(skin.BgImageDispRect, false);
		}
	}
}
