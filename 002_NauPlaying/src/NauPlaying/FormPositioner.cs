/*
 * Shows a small topmost marker with a cursor image that the user drags by its body. A double-click
 * or Enter closes it with OK, and Escape closes it with Cancel. Red is both the BackColor and the
 * TransparencyKey, so red areas are see-through.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Win32SDK;

namespace NauPlaying
{
  public class FormPositioner : System.Windows.Forms.Form
  {
    private IContainer components;

    #region = コンストラクタ & デストラクタ =
    public FormPositioner()
    {
      InitializeComponent();
    }
    #endregion

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      // Client-area hits are reported as HTCAPTION below, so a double-click on the body arrives
      // here as a non-client double-click.
      if (m.Msg == Win32.WM_NCLBUTTONDBLCLK)
      {
        DialogResult = DialogResult.OK;
        Close();
        return;
      }

      base.WndProc(ref m);

      // Reporting the client area as caption lets the borderless window be dragged with the mouse.
      if (m.Msg == Win32.WM_NCHITTEST)
      {
        if (m.Result.ToInt32() == User32.HTCLIENT)
          m.Result = (IntPtr)User32.HTCAPTION;
      }
    }

    // キー処理
    protected override bool ProcessDialogKey(Keys keyData)
    {
      Keys key = keyData;
      // Every key other than Return and Escape returns true without calling the base, so it is
      // treated as handled.
      switch (key)
      {
      case Keys.Return:
        DialogResult = DialogResult.OK;
        Close();
        return false;
      case Keys.Escape:
        DialogResult = DialogResult.Cancel;
        Close();
        return false;
      default:
        break;
      }
      return true;
    }

    #region * リソースのクリーンアップ処理 *
    /// <summary>
    /// 使用されているリソースに後処理を実行します。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
          components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region = デザイナが生成したコード =
    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // FormPositioner
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Red;
      this.BackgroundImage = NauPlaying.Properties.Resources.PositionCursor;
      this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.ClientSize = new System.Drawing.Size(49, 48);
      this.ControlBox = false;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormPositioner";
      this.Opacity = 0.7;
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "FormPositioner";
      this.TopMost = true;
      this.TransparencyKey = System.Drawing.Color.Red;
      this.ResumeLayout(false);

    }
    #endregion
  }
}
