using System;
using System.Windows.Forms;
using Win32SDK;

namespace NauPlaying.NeuralZone
{
	/// <summary>
	/// 低レベルキーボードフック (WH_KEYBOARD_LL)
	/// </summary>
	/// <remarks>
	/// 最初に使われた時に一度だけフックを設定し、アプリケーション終了時に解除する。
	/// Cancel されたキーは他へ渡さない。
	/// </remarks>
	public static class LLKeyboardHook
	{
		/// <summary>フックイベントの引数</summary>
		public class KeybordHookEventArgs : EventArgs
		{
			public Keys KeyCode { get; private set; }
			/// <summary>true にするとキーを他のアプリケーションへ渡さない</summary>
			public bool Cancel { get; set; }

			public KeybordHookEventArgs(Keys keyCode)
			{
				KeyCode = keyCode;
				Cancel = false;
			}
		}

		public static event EventHandler<KeybordHookEventArgs> OnKeyDown;
		public static event EventHandler<KeybordHookEventArgs> OnKeyUp;
		public static event EventHandler<KeybordHookEventArgs> OnSysKeyDown;
		public static event EventHandler<KeybordHookEventArgs> OnSysKeyUp;

		/// <summary>フックプロシージャ (ネイティブ側から呼ばれる間、参照を保持する)</summary>
		static User32.LowLevelKeyboardProc _hookProc = HookProc;
		static IntPtr _hook = IntPtr.Zero;

		/// <summary>フックが有効か</summary>
		public static bool IsValidHook
		{
			get { return (_hook != IntPtr.Zero); }
		}

		static LLKeyboardHook()
		{
			try
			{
				_hook = User32.SetWindowsHookEx(User32.WH_KEYBOARD_LL, _hookProc, IntPtr.Zero, 0);
			}
			catch (Exception ex)
			{
				Generic.UpdateLogFile(ex);
				_hook = IntPtr.Zero;
			}
			if (_hook != IntPtr.Zero)
			{
				Application.ApplicationExit += delegate
				{
					User32.UnhookWindowsHookEx(_hook);
					_hook = IntPtr.Zero;
				};
			}
		}

		static IntPtr HookProc(int nCode, IntPtr wParam, ref User32.KBDLLHOOKSTRUCT lParam)
		{
			if (nCode == User32.HC_ACTION)
			{
				EventHandler<KeybordHookEventArgs> handler = null;
				switch (wParam.ToInt32())
				{
					case Win32.WM_KEYDOWN: handler = OnKeyDown; break;
					case Win32.WM_KEYUP: handler = OnKeyUp; break;
					case Win32.WM_SYSKEYDOWN: handler = OnSysKeyDown; break;
					case Win32.WM_SYSKEYUP: handler = OnSysKeyUp; break;
				}
				if (handler != null)
				{
					KeybordHookEventArgs e = new KeybordHookEventArgs((Keys)lParam.vkCode);
					handler(null, e);
					if (e.Cancel)
					{
						return new IntPtr(1);
					}
				}
			}
			return User32.CallNextHookEx(_hook, nCode, wParam, ref lParam);
		}
	}
}
