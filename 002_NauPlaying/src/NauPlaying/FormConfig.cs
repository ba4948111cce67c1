using System;
using System.Drawing;
using System.Windows.Forms;

using NauPlaying.Skin;

namespace NauPlaying
{
	/// <summary>
	/// 設定ダイアログ (アプリケーション設定とスキン設定のプロパティグリッド)
	/// </summary>
	public class FormConfig : Form
	{
		PropertyGrid _propertyGrid_AppSetting = new PropertyGrid();
		PropertyGrid _propertyGrid_SkinSetting = new PropertyGrid();

		/// <summary>アプリケーション設定 (編集対象)</summary>
		public AppSetting AppSetting
		{
			get { return (AppSetting)_propertyGrid_AppSetting.SelectedObject; }
			set { _propertyGrid_AppSetting.SelectedObject = value; }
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
				tabPage.Controls.Add(page.Item2);
				tab.TabPages.Add(tabPage);
			}

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.Text = "キャンセル";
			cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 35;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);

			Text = Generic.AppTitle + " 設定";
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(520, 600);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(tab);
			Controls.Add(buttons);
		}
	}
}
