/*
 * Thin managed wrappers over gdi32.dll functions for memory device contexts and block transfers,
 * each passing its arguments unchanged to the P/Invoke declaration in NativeMethods. In the usual
 * GDI sequence, a caller creates a compatible DC, selects a bitmap into it, copies pixels with
 * BitBlt, selects the previous object back, and then deletes the DC and any objects it created.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32SDK
{
internal static class GDI32
{
	/// <summary>指定したデバイスに互換性があるメモリデバイスコンテキスト（DC）を作成する</summary>
	/// <param name="hdc">デバイスコンテキストのハンドル</param>
	/// <returns>>作成したデバイスコンテキストのハンドル (0:失敗)</returns>
	public static IntPtr CreateCompatibleDC(IntPtr hdc)
	{
		// Returns IntPtr.Zero on failure; the handle must later be released with DeleteDC, not
		// DeleteObject.
		return NativeMethods.CreateCompatibleDC(hdc);
	}
	
	/// <summary>デバイスコンテキスト(DC)に指定したオブジェクトを選択</summary>
	/// <param name="hdc">デバイスコンテキストのハンドル</param>
	/// <param name="hgdiobj">GDIオブジェクトのハンドル</param>
	/// <returns>変更前のGDIオブジェクトのハンドル (0:失敗)</returns>
	public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj)
	{
		// Keep the returned previous object and select it back before deleting the DC or the
		// object that was selected.
		return NativeMethods.SelectObject(hdc, hgdiobj);
	}
	
	/// <summary>指定したGDIオブジェクトを削除する</summary>
	/// <param name="hobject">削除するGDIオブジェクトのハンドル</param>
	/// <returns>成功の場合は0以外の値を返す。失敗の場合は0を返す </returns>
	public static int DeleteObject(IntPtr hobject)
	{
		// An object still selected into a DC should be selected out before it is deleted.
		return NativeMethods.DeleteObject(hobject);
	}

	/// <summary>指定したデバイスコンテキストを削除する</summary>
	/// <param name="hdc">削除するデバイスコンテキストのハンドル</param>
	/// <returns>成功の場合は0以外の値を返す。失敗の場合は0を返す </returns>
	public static int DeleteDC(IntPtr hdc)
	{
		return NativeMethods.DeleteDC(hdc);
	}

	public static int BitBlt(IntPtr hDestDC, // デバイスコンテキストのハンドル
	                         int x,            // 転送先の左上座標のＸ値
	                         int y,            // 転送先の左上座標のＹ値
	                         int nWidth,       // 転送する幅
	                         int nHeight,      // 転送する高さ
	                         IntPtr hSrcDC,    // デバイスコンテキストのハンドル
	                         int xSrc,         // 転送元の左上座標のＸ値
	                         int ySrc,         // 転送元の左上座標のＹ値
	                         int dwRop)        // ラスタオペレーションコード
	{
		// Returns nonzero on success; because the import sets SetLastError,
		// Marshal.GetLastWin32Error gives the reason for a failure.
		return NativeMethods.BitBlt(hDestDC, 		 
		                            x,            
		                            y,            
		                            nWidth,       
		                            nHeight,      
		                            hSrcDC,    
		                            xSrc,         
		                            ySrc,         
		                            dwRop);
	}

	internal static class NativeMethods
	{
		/// <summary>
		/// ExactSpelling stops the marshaller from searching for A- or W-suffixed names, which
		/// these GDI exports do not have; SetLastError keeps the Win32 error code for
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
	
		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		public static extern int DeleteObject(IntPtr hobject);
	
		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		public static extern int DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll", ExactSpelling=true, SetLastError=true)]
		public static extern int BitBlt(IntPtr hDestDC, // デバイスコンテキストのハンドル
		                                int x,            // 転送先の左上座標のＸ値
		                                int y,            // 転送先の左上座標のＹ値
		                                int nWidth,       // 転送する幅
		                                int nHeight,      // 転送する高さ
		                                IntPtr hSrcDC,    // デバイスコンテキストのハンドル
		                                int xSrc,         // 転送元の左上座標のＸ値
		                                int ySrc,         // 転送元の左上座標のＹ値
		                                int dwRop);       // ラスタオペレーションコード

	}
	
	/// <summary>
	/// The SRCCOPY raster operation, passed as dwRop to BitBlt to copy source pixels to the
	/// destination unchanged.
	/// </summary>
	public const int SRCCOPY = 13369376;

}
}
