/*
 * Provides a base form for a layered window whose pixels come from a bitmap pushed with
 * UpdateLayeredWindow, not from normal painting. CreateParams adds WS_EX_LAYERED, and adds
 * WS_EX_TRANSPARENT unless IsEnableMouseEvent is true, so mouse input passes through. CreateParams
 * is read when the handle is created, so IsEnableMouseEvent must be set before then. Derived forms
 * call SetLayeredWindow to resize the form to a bitmap and show its pixels, and
 * ShowWithoutActiveTopMost shows the form without taking focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Win32SDK;

namespace NauPlaying
{
  public class FormLayeredWindow : System.Windows.Forms.Form
  {
    /// <summary>
    /// These style bits are stripped in CreateParams so that no frame is drawn whatever the
    /// FormBorderStyle is.
    /// </summary>
    private const int WS_BORDER = 0x00800000;
    private const int WS_THICKFRAME = 0x00040000;

    /// <summary>
    /// マウスに反応するかどうか.
    /// </summary>
    public bool IsEnableMouseEvent { get; set; }
    #region コンストラクタ/デストラクタ

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public FormLayeredWindow()
      : base()
    {
      this.IsEnableMouseEvent = false;
    }

    #endregion

    #region 表示

    /// <summary>
    /// 指定のアクティベートで表示する.
    /// </summary>
    /// <param name="topMost">最前面に表示するか</param>
    public void ShowWithoutActiveTopMost(bool topMost)
    {
      // SWP_NOMOVE and SWP_NOSIZE make SetWindowPos ignore the zero coordinates, so only z-order
      // and visibility change. SWP_NOACTIVATE leaves focus where it was.
      if (topMost)
      {
        //最前面に表示
        User32.SetWindowPos(this.Handle, User32.HWND_TOPMOST,
          0, 0, 0, 0, User32.SWP_NOACTIVATE | User32.SWP_NOMOVE |
          User32.SWP_NOSIZE | User32.SWP_SHOWWINDOW);
      }
      else
      {
        // HWND_NOTOPMOST clears a topmost state left by an earlier call.
        User32.SetWindowPos(this.Handle, User32.HWND_NOTOPMOST,
          0, 0, 0, 0, User32.SWP_NOACTIVATE | User32.SWP_NOMOVE |
          User32.SWP_NOSIZE | User32.SWP_SHOWWINDOW);
      }
    }

    #endregion

    /// <summary>
    /// Returns false at the first Win32 step that fails. The finally block releases whatever had
    /// been acquired up to that point.
    /// </summary>
    protected bool SetLayeredWindow(Bitmap layerBmp)
    {
      IntPtr screenDc = IntPtr.Zero;
      IntPtr memDc = IntPtr.Zero;
      IntPtr hBitmap = IntPtr.Zero;
      IntPtr hOldBitmap = IntPtr.Zero;

      try
      {
        screenDc = User32.GetDC(IntPtr.Zero);
        if (screenDc == IntPtr.Zero) return false;

        memDc = GDI32.CreateCompatibleDC(screenDc);
        if (memDc == IntPtr.Zero) return false;

        // Color.FromArgb(0) is transparent black, passed as the background colour for the GDI
        // bitmap handle.
        hBitmap = layerBmp.GetHbitmap(Color.FromArgb(0));
        hOldBitmap = GDI32.SelectObject(memDc, hBitmap);
        if (hOldBitmap == IntPtr.Zero) return false;

        User32.BLENDFUNCTION blend = new User32.BLENDFUNCTION();
        blend.BlendOp = User32.AC_SRC_OVER;
        blend.BlendFlags = 0;
        // A constant alpha of 255 adds no overall fade, so the bitmap's per-pixel alpha alone
        // decides opacity under AC_SRC_ALPHA.
        blend.SourceConstantAlpha = 255;
        blend.AlphaFormat = User32.AC_SRC_ALPHA;

        //リサイズ
        this.Size = layerBmp.Size;

        // The current position is passed so the window stays where it is, while the size is the
        // bitmap size set just above.
        Point formPosition = new Point(this.Left, this.Top);
        Size formSize = new Size(this.Width, this.Height);
        Point formSrcPosition = new Point(0, 0);

        int returnValue = User32.UpdateLayeredWindow(this.Handle, screenDc, ref formPosition,
          ref formSize, memDc, ref formSrcPosition, 0, ref blend, User32.ULW_ALPHA);

        // UpdateLayeredWindow returns zero on failure.
        if (returnValue == 0) return false;

        return true;
      }
      finally
      {
        if (screenDc != IntPtr.Zero) User32.ReleaseDC(IntPtr.Zero, screenDc);

        // The old bitmap is selected back before hBitmap is deleted, and memDc is deleted last.
        if (hBitmap != IntPtr.Zero)
        {
          GDI32.SelectObject(memDc, hOldBitmap);
          GDI32.DeleteObject(hBitmap);
        }

        if (memDc != IntPtr.Zero) GDI32.DeleteDC(memDc);
      }
    }

    protected override System.Windows.Forms.CreateParams CreateParams
    {
      get
      {
        System.Windows.Forms.CreateParams cp = base.CreateParams;
        cp.ExStyle = cp.ExStyle | User32.WS_EX_LAYERED;

        if (!this.IsEnableMouseEvent)
        {
          //マウスイベントを無視
          cp.ExStyle = cp.ExStyle | User32.WS_EX_TRANSPARENT;
        }

        //フォームのフチは表示されない
        if (this.FormBorderStyle != FormBorderStyle.None)
        {
          // Clearing WS_BORDER and WS_THICKFRAME drops the frame from the window style.
          cp.Style = cp.Style & ~WS_BORDER;
          cp.Style = cp.Style & ~WS_THICKFRAME;
        }

        return cp;
      }
    }
  }
}
