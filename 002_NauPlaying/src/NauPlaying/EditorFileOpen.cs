/*
 * Property-grid editor that lets a string property be chosen through a file dialog. GetEditStyle
 * reports Modal, so the grid shows an ellipsis button. EditValue then opens the dialog, starting
 * from the current path, and returns the picked file name, or the unchanged value when the dialog
 * is cancelled.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace NauPlaying
{
	/// <summary>
	/// ファイル選択画面表示クラス
	/// </summary>
	public class EditorFileOpen : UITypeEditor
	{
		/// <summary>
		/// The dialog is created on the first edit and reused, so the filter and the existence
		/// check are set up only once per editor instance.
		/// </summary>
		OpenFileDialog _ofd;

		/// <summary>
		/// ファイル選択EditStyle
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// 編集
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if(_ofd == null)
			{
				_ofd = new OpenFileDialog();
				_ofd.Filter = "Bitmap files (*.bmp)|*.bmp|Jpeg files (*.jpg)|*.jpg|PNG files (*.png)|*.png|all files (*.*)|*.*";
				_ofd.CheckFileExists = true;
			}
			// A value that is not a string becomes null through the "as" cast.
			_ofd.FileName = (value as string);
			if(_ofd.ShowDialog() == DialogResult.OK)
			{
				return _ofd.FileName;
			}
			// When the dialog is cancelled, the incoming value is handed back unchanged, which the
			// grid treats as no edit.
			return value;
		}
	}
}
