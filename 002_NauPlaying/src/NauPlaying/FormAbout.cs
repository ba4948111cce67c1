using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using NauPlaying.NeuralZone;

namespace NauPlaying
{
	/// <summary>
	/// バージョン情報ダイアログ (タイトル、バージョン、ロード中のプラグイン)
	/// </summary>
	public class FormAbout : Form
	{
		public FormAbout()
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new Point(12, 12);
			label.Text = Generic.AppTitle + "\n"
				+ "Version " + Assembly.GetExecutingAssembly().GetName().Version + "\n\n"
				+ "プラグイン : " + AppMonitorPluginManager.PluginName + "\n"
				+ AppMonitorPluginManager.Copyright;

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(12, 110);

			Text = Generic.AppTitle + " について";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 145);
			AcceptButton = ok;
			Controls.Add(label);
			Controls.Add(ok);
		}
	}
}
