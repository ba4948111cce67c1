/*
 * Shows a clickable colour swatch whose Color property is stored directly in the control's
 * BackColor. A left click opens a full ColorDialog that starts at the current colour, and the
 * chosen colour is kept only when the dialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NauPlaying
{
	public partial class ColorSelectBox : UserControl
	{
		/// <summary>
		/// 色
		/// </summary>
		public Color Color
		{
			get
			{
				return this.BackColor;
			}
			set
			{
				this.BackColor = value;
			}
		}
		
		#region コンストラクタ
		
		/// <summary>
		/// 初期化
		/// </summary>
		public ColorSelectBox()
		{
			InitializeComponent();
		}
		#endregion
		
		void ColorSelectBox_MouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				ColorDialog cd = new ColorDialog();
				cd.Color = this.Color;
				cd.FullOpen = true;
				if(cd.ShowDialog() == DialogResult.OK)
				{
					this.Color = cd.Color;
				}
			}
		}

		void ColorSelectBox_MouseMove(object sender, MouseEventArgs e)
		{
			// The cursor is set again on every mouse move over the control, so the pointer always
			// shows a hand while it is over the swatch.
			this.Cursor = Cursors.Hand;
		}
	}
}
