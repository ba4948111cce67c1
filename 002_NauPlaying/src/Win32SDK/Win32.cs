/*
 * Windows message identifiers. The four key messages are constants and so can be used as switch
 * case labels. The rest are static fields, which a case label cannot use, so they must be compared
 * with if statements.
 */
namespace Win32SDK
{
	static class Win32
	{
		/// <summary>
		/// キーが押されたとき
		/// </summary>
		public const int WM_KEYDOWN    = 0x100;

		/// <summary>
		/// キーが離されたとき
		/// </summary>
		public const int WM_KEYUP      = 0x101;

		/// <summary>
		/// システムキーが押されたとき
		/// </summary>
		public const int WM_SYSKEYDOWN = 0x104;

		/// <summary>
		/// システムキーが離されたとき
		/// </summary>
		public const int WM_SYSKEYUP   = 0x105;
		
		public static int WM_ENDSESSION = 0x16;
		public static int WM_NCMOUSEMOVE = 0xA0;
		public static int WM_NCLBUTTONDOWN = 0xA1;
		public static int WM_NCRBUTTONUP = 0xA5;
		public static int WM_NCLBUTTONDBLCLK = 0xA3;
		public static int WM_NCRBUTTONDOWN = 0xA4;
		public static int WM_NCRBUTTONDBCLK = 0xA6;
		public static int WM_NCHITTEST = 0x84;
		public static int WM_SYSCOMMAND = 0x0112;
		public static int WM_MOUSEMOVE = 0x0200;
	}
}
