/*
 * Provides a WinForms control that fills its client area with the back color and draws either its
 * own font's name or its Text in that font, vertically centred. A left click opens a font dialog
 * seeded with the current font, and choosing OK replaces the control's font. The file also defines
 * an attribute that holds a display name for enum fields, and a converter that maps enum values to
 * and from those names. The converter falls back to the base EnumConverter when a field has no
 * attribute or no name matches.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace NauPlaying
{
	[AttributeUsage(AttributeTargets.All)]
	public class EnumDisplayNameAttribute : Attribute {
		private string _name;
		public EnumDisplayNameAttribute(string name) {
			_name = name;
		}
		public string Name {
			get { return GetName(CultureInfo.CurrentCulture); }
		}
		/// <summary>
		/// The culture argument is ignored and the constructor string is returned; Name calls this
		/// with the current culture, so an override is where per-culture names would go.
		/// </summary>
		public virtual string GetName(CultureInfo culture) {
			return _name;
		}
	}

	public class EnumDisplayNameConverter : EnumConverter {
		public EnumDisplayNameConverter(Type type) : base(type) { }
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object valueToConvert) {
			string ValueStr = valueToConvert as string;
			if( ValueStr != null ) {
				// Fields without the attribute yield null and so never equal the non-null input;
				// when two fields share a display name, the first one listed wins.
				foreach( FieldInfo field in EnumType.GetFields()) {
					string Name = GetDisplayName(field,culture);
					if( Name == ValueStr) {
						return field.GetValue(null);
					}
				}
			}
			return base.ConvertFrom (context, culture, valueToConvert);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if( destinationType == typeof(string) ) {
				// Enum.GetName returns null for a value with no matching member, such as combined
				// flags, so such values go straight to the base conversion.
				string Name = Enum.GetName(EnumType,value);
				if( Name != null ) {
					FieldInfo field = EnumType.GetField(Name);
					string DisplayName = GetDisplayName(field,culture);
					if( DisplayName != null ) return DisplayName;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		private string GetDisplayName(FieldInfo field,CultureInfo culture) {
			if (field == null) return null;

			Type displayNameType = typeof(EnumDisplayNameAttribute);
			Attribute displayNameAttribute = Attribute.GetCustomAttribute(field, displayNameType);
			EnumDisplayNameAttribute ret = displayNameAttribute as EnumDisplayNameAttribute;

			if (ret == null) return null;
			return ret.GetName(culture);
		}
	}

	/// <summary>
	/// フォント選択ボックス。
	/// MouseClickでフォント選択ダイアログを表示する。
	/// </summary>
	public class FontSelectBox : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 表示する文字列の種類を決定する。
		/// FontName: フォント名
		/// Text: 代入された文字列を表示する。
		/// </summary>
		public DisplayStringTypes DisplayStringType { get; set; }

		public enum DisplayStringTypes {
			Text, FontName
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FontSelectBox() {
			//「InitializeComponent();」の前に、Textプロパティに初期値を設定する。
			this.Text = "abcABCあいう阿伊宇";

			InitializeComponent();

			// FontName is the default, so Text is drawn only after DisplayStringType is set to
			// Text.
			DisplayStringType = DisplayStringTypes.FontName;
		}
		
		/// <summary>
		/// FontSelectBoxがクリックされた
		/// </summary>
		void FontSelectBox_MouseClick(object sender, MouseEventArgs e)
		{
			// Right or middle clicks leave the font unchanged.
			if( e.Button != MouseButtons.Left ) return;

			FontDialog dlg = new FontDialog();
			dlg.Font = this.Font;

			//フォント選択ダイアログを表示し、「OK」がクリックされた時、フォントを変更する。
			if( dlg.ShowDialog() == DialogResult.OK ) {
				this.Font = dlg.Font;
			}
		}
		
		/// <summary>
		/// Cursorを変更する。
		/// </summary>
		void FontSelectBox_MouseMove(object sender, MouseEventArgs e)
		{
			this.Cursor = Cursors.Hand;
		}
		
		/// <summary>
		/// フォント名を表示する。
		/// </summary>
		void FontSelectBox_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			
			//表示する文字列
			string s = this.Font.Name;
			if( DisplayStringType == DisplayStringTypes.Text ) {
				s = this.Text;
			}
			
			// 表示する色。
			using( Brush backBrush = new SolidBrush(this.BackColor) ) {
				using( Brush foreBrush = new SolidBrush(this.ForeColor) ) {
					// 文字列の大きさ。
					SizeF stringSize = g.MeasureString(s, this.Font);
					
					//描画を行う垂直位置。
					int y = (int)((this.ClientSize.Height - stringSize.Height) / 2);
					
					//背景を描く。
					g.FillRectangle(backBrush, new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height));
					
					//文字列を描く。
					g.DrawString(s, this.Font, foreBrush, new PointF(1, y));
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components is only non-null if something assigns it, hence the null check.
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Name = "FontSelectBox";
			this.Size = new System.Drawing.Size(96, 32);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FontSelectBox_Paint);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FontSelectBox_MouseClick);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FontSelectBox_MouseMove);
			this.ResumeLayout(false);
		}
	}
}
