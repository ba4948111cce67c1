using System;
using System.Windows.Forms;

using Win32SDK;
using System.Threading;

namespace NauPlaying
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			using (System.Threading.Mutex mutex = new System.Threading.Mutex(false, Application.ProductName))
			{
				// A zero timeout makes a second copy exit at once instead of waiting for the
				// first.
				if (!mutex.WaitOne(0, false))
				{
					return;
				}
	
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
	
				// Any exception escaping the form is logged, so the mutex below is still
				// released.
				try
				{
					FormMain main = new FormMain();
					Application.Run(main);
				}
				catch (Exception ex)
				{
					Generic.UpdateLogFile(ex);
				}
	
				GC.KeepAlive(mutex);
				mutex.ReleaseMutex();
			}
		}
	}
}
