/*
 * Static pass-through wrappers over user32.dll calls, declared in the nested NativeMethods class.
 * Each public method forwards its arguments unchanged and returns the raw native result without
 * checking it. Because every import sets SetLastError, the error code can be read with
 * Marshal.GetLastWin32Error right after a failing call. The structs and constants alongside
 * support layered-window drawing, window z-order and positioning, and low-level keyboard hooks.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Win32SDK
{
	/// <summary>
	/// User32.dllインポートクラス
	/// </summary>
	static class User32
	{
		#region 定義
        /// <summary>
        /// Pack = 1 and sequential layout keep these four bytes in exactly this order, matching the
        /// native BLENDFUNCTION that UpdateLayeredWindow reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            /// <summary>
            /// This is a constant opacity from 0 to 255 applied to the whole source bitmap. 255
            /// leaves it unchanged, and 0 makes it fully transparent.
            /// </summary>
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }
        
		/// <summary>
		/// Width and height are derived as right − left and bottom − top. For example, left 10 and
		/// right 110 give a width of 100.
		/// </summary>
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}
		
		public static readonly IntPtr HWND_NULL = IntPtr.Zero;
		/// <summary>
		/// These are special hWndInsertAfter values for SetWindowPos that place a window above, or
		/// take it out of, the topmost band.
		/// </summary>
		public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		public static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);

		public static int SC_MAXIMIZE = 0xF030;

		/// <summary>
		/// These are hit-test result codes of the kind a WM_NCHITTEST handler returns for a point.
		/// </summary>
		public static int HTCLIENT = 1;
		public static int HTCAPTION = 2;
		
        /// <summary>
        /// The flags are combined with a bitwise OR. For example, SWP_NOSIZE | SWP_NOMOVE = 0x0003
        /// keeps the position and size and changes only the z-order.
        /// </summary>
        public const int SWP_NOSIZE = 0x0001;
        public const int SWP_NOMOVE = 0x0002;
        public const int SWP_NOACTIVATE = 0x0010;
        public const int SWP_SHOWWINDOW = 0x0040;

        /// <summary>
        /// A window must have this extended style before UpdateLayeredWindow can draw it.
        /// </summary>
        public const int WS_EX_LAYERED = 0x80000;
        public const int WS_EX_TRANSPARENT = 0x20;
        public const int WS_BORDER = 0x800000;
		public const int WS_THICKFRAME = 0x00040000;

        /// <summary>
        /// This dwFlags value makes UpdateLayeredWindow use the BLENDFUNCTION it is passed.
        /// </summary>
        public const int ULW_ALPHA = 0x02;

        public const byte AC_SRC_OVER = 0x00;
        /// <summary>
        /// This AlphaFormat value states that the source bitmap carries per-pixel alpha, which is
        /// then combined with SourceConstantAlpha.
        /// </summary>
        public const byte AC_SRC_ALPHA = 0x01;
        #endregion
        
#region 定数定義

		#region フック
		/// <summary>
		/// A hook procedure should process the event only when nCode equals HC_ACTION. A negative
		/// nCode must go straight to CallNextHookEx.
		/// </summary>
		public const int WH_KEYBOARD_LL = 13;	// キーボード用
		public const int HC_ACTION      = 0;	// フック制御用
        #endregion

#endregion
        
		/// <summary>
		/// 指定したウィンドウのクライアント領域のデバイスコンテキストのハンドルを取得します。
		/// </summary>
		/// <param name="hWnd">デバイスコンテキストを取得したいウィンドウのハンドル。</param>
		/// <returns>呼び出しが成功すると、指定したウィンドウのデバイスコンテキストのハンドルを返します。</returns>
		public static IntPtr GetDC(IntPtr hWnd)
		{
			// Each DC obtained here must be released with ReleaseDC, using the same window handle.
			return NativeMethods.GetDC(hWnd);
		}
		
		/// <summary>
		/// デバイスコンテキストを解放します。
		/// </summary>
		/// <param name="hWnd">解放するデバイスコンテキストが持つウィンドウのハンドル。</param>
		/// <param name="hDC">解放したいデバイスコンテキストのハンドル</param>
		/// <returns>呼び出しが成功すると、関数は1を返します。
		/// デバイスコンテキストが解放されなかった場合は、0を返します。</returns>
		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			return NativeMethods.ReleaseDC(hWnd, hDC);
		}
		
		/// <summary>
		/// 指定したウィンドウのウィンドウ全体に対するデバイスコンテキストを取得します。
		/// </summary>
		/// <param name="hwnd">デバイスコンテキストを取得したいウィンドウのハンドル。</param>
		/// <returns>呼び出しが成功すると、指定したウィンドウのデバイスコンテキストのハンドルを返します。</returns>
		public static IntPtr GetWindowDC(IntPtr hwnd)
		{
			// Unlike GetDC, this DC covers the whole window, including the title bar and borders,
			// and must also be released with ReleaseDC.
			return NativeMethods.GetWindowDC(hwnd);
		}
		
		/// <summary>
		/// アクティブなウィンドウを返す
		/// </summary>
		/// <returns>ハンドル</returns>
		public static IntPtr GetForegroundWindow()
		{
			return NativeMethods.GetForegroundWindow();
		}
		
		/// <summary>
		/// ターゲットのウィンドウの矩形の取得
		/// </summary>
		/// <param name="hwnd">ハンドル</param>
		/// <param name="lpRect">取得した矩形が入力される変数</param>
		public static int GetWindowRect(IntPtr hwnd, ref RECT lpRect)
		{
			// The return value is nonzero on success, and lpRect then holds the window's bounds in
			// screen coordinates.
			return NativeMethods.GetWindowRect(hwnd, ref lpRect);
		}
		
		/// <summary>
		/// The native call composes hdcSrc onto the layered window at pptDst with size psize. It
		/// returns nonzero on success.
		/// </summary>
		public static int UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags)
		{
			return NativeMethods.UpdateLayeredWindow(hwnd, hdcDst, ref pptDst, ref psize, hdcSrc, ref pptSrc, crKey, ref pblend, dwFlags);
		}
		public static uint SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int width, int height, int flags)
		{
			// The return value is nonzero when the move or z-order change succeeded.
			return NativeMethods.SetWindowPos(hWnd, hWndInsertAfter, x, y, width, height, flags);
		}
		
		#region フック

		/// <summary>
		/// WH_KEYBOARD_LL用プロシージャ
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate IntPtr LowLevelKeyboardProc(int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);
	
		/// <summary>
		/// 4.9.6.4k. KB同期動作のKBデータ構造体
		/// </summary>
		public struct KBDLLHOOKSTRUCT
		{
			/// <summary>
			/// The field order and types mirror the native KBDLLHOOKSTRUCT, which the hook receives
			/// by reference. vkCode is the virtual-key code.
			/// </summary>
			public uint vkCode;
			public uint scanCode;
			public uint flags;
			public uint time;
			/// <summary>
			/// IntPtr lets this field follow the process's pointer size, keeping the struct layout
			/// correct in both 32-bit and 64-bit processes.
			/// </summary>
			public IntPtr dwExtraInfo;
		}
		
		/// <summary>
		/// フックをセットする
		/// </summary>
		/// <param name="idHook">フックタイプ</param>
		/// <param name="lpfn">フックプロシージャ</param>
		/// <param name="hMod">直近の監視アプリのモジュールハンドル</param>
		/// <param name="dwThreadId">スレッドひとつだけ指定する場合</param>
		/// <returns></returns>
		public static IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, int dwThreadId)
		{
			// The delegate passed in must stay referenced in managed code for as long as the hook
			// is installed, or the garbage collector may free it while native code still calls it.
			return NativeMethods.SetWindowsHookEx(idHook, lpfn, hMod, dwThreadId);
		}
		
		/// <summary>
		/// 次のフックプロシージャへ
		/// </summary>
		/// <param name="hHook"></param>
		/// <param name="nCode"></param>
		/// <param name="wParam"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		public static IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam)
		{
			// Each hook procedure should return this call's result, so that later hooks in the
			// chain also see the key event.
			return NativeMethods.CallNextHookEx(hHook, nCode, wParam, ref lParam);
		}

		/// <summary>
		/// アンフック
		/// </summary>
		/// <param name="hHook"></param>
		/// <returns></returns>
		public static bool UnhookWindowsHookEx(IntPtr hHook)
		{
			// This call takes the handle returned by SetWindowsHookEx and returns true when the
			// hook was removed.
			return NativeMethods.UnhookWindowsHookEx(hHook);
		}
		
		/// <summary>
		/// メッセージキューの取得のように、非同期メッセージのエラー回復に有用です。 
		/// 関数は呼び出しの時点でのキーの状態を取得します。
		/// </summary>
		/// <param name="vKey">キーをチェックするための仮想キーコード</param>
		/// <returns></returns>
		public static short GetAsyncKeyState(int vKey)
		{
			// A negative result, meaning the high bit is set, shows the key is down at the moment
			// of the call. For example, GetAsyncKeyState(k) < 0 means key k is down.
			return NativeMethods.GetAsyncKeyState(vKey);
		}
        
        /// <summary>
        /// ウィンドウに関連付けられているスレッドとプロセスの識別子を取得します。
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lpdwProcessId"></param>
        /// <returns></returns>
        public static uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId)
        {
            // The return value is the thread ID of the window's creating thread, and the process
            // ID comes back through lpdwProcessId.
            return NativeMethods.GetWindowThreadProcessId(hWnd, out lpdwProcessId);
        }

		#endregion

		/// <summary>
		/// user32.dll 関数宣言
		/// </summary>
		internal static class NativeMethods
		{
			/// <summary>
			/// ExactSpelling makes the runtime bind to exactly the named entry point, with no A or
			/// W suffix search.
			/// </summary>
			[DllImport("user32.dll", EntryPoint = "GetDC", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr GetDC(IntPtr hWnd);

			[DllImport("user32.dll", EntryPoint = "ReleaseDC", ExactSpelling = true, SetLastError = true)]
			public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

			[DllImport("user32.dll", EntryPoint = "GetWindowDC", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr GetWindowDC(IntPtr hwnd);

			[DllImport("user32.dll", EntryPoint = "GetForegroundWindow", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr GetForegroundWindow();

			[DllImport("user32.dll", EntryPoint = "GetWindowRect", ExactSpelling = true, SetLastError = true)]
			public static extern int GetWindowRect(IntPtr hwnd, [In] ref RECT lpRect);

			[DllImport("user32.dll", EntryPoint = "UpdateLayeredWindow", ExactSpelling = true, SetLastError = true)]
			public static extern int UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, [In] ref Point pptDst, [In] ref Size psize, IntPtr hdcSrc, [In] ref Point pptSrc, int crKey, [In] ref BLENDFUNCTION pblend, int dwFlags);

			[DllImport("user32.dll", EntryPoint = "SetWindowPos", ExactSpelling = true, SetLastError = true)]
			public static extern uint SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int width, int height, int flags);

			[DllImport("user32.dll", EntryPoint = "SetWindowsHookExA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
			public static extern IntPtr SetWindowsHookEx(int idHook, LowLevelKeyboardProc lpfn, IntPtr hMod, int dwThreadId);

			[DllImport("user32.dll", EntryPoint = "CallNextHookEx", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

			[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", ExactSpelling = true, SetLastError = true)]
			public static extern bool UnhookWindowsHookEx(IntPtr hHook);

			[DllImport("user32.dll", EntryPoint = "GetAsyncKeyState", ExactSpelling = true, SetLastError = true)]
			public static extern short GetAsyncKeyState(int vKey);

			[DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", ExactSpelling = true, SetLastError = true)]
			public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
		}
	}
}
