using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;
using Win32SDK;

namespace NauPlaying
{
	/// <summary>
	/// Shared names, paths, log writing and clamping helpers used across the application.
	/// </summary>
	public static class Generic
	{
		/// <summary>
		/// itunes プラグイン dll 名
		/// </summary>
		public static string iTunesMonitorPluginAssemblyName = "iTunesMonitorPlugin";

		/// <summary>
		/// winamp プラグイン dll 名
		/// </summary>
		public static string WinampMonitorPluginAssemblyName = "WinampMonitorPlugin";

		/// <summary>
		/// itunes プラグインクラス名
		/// </summary>
		public static string iTunesMonitorPluginClassName = "PluginBase.iTunesMonitorPlugin";

		/// <summary>
		/// winamp プラグインクラス名
		/// </summary>
		public static string WinampMonitorPluginClassName = "PluginBase.WinampMonitorPlugin";

		/// <summary>
		/// シングルトンヘルパークラス名
		/// </summary>
		public static string SingletonHelperClassName = "PluginBase.SingletonHelper";
		
		/// <summary>
		/// アプリケーションのタイトル
		/// </summary>
		public const string AppTitle            = "なう、ぷれ～いんぐ！";

		/// <summary>
		/// 設定ファイル名
		/// </summary>
		public const string AppSettingFilename  = "app_setting.xml";

		/// <summary>
		/// 設定ファイル名(iTunes用)
		/// </summary>
		public const string AppSettingForiTunesFilename = "itunes_setting.xml";

		/// <summary>
		/// 設定ファイル名(winamp用)
		/// </summary>
		public const string AppSettingForWinampFilename = "winamp_setting.xml";

		/// <summary>
		/// スキン設定ファイル名
		/// </summary>
		public const string SkinSettingFilename = "skin_setting.xml";

		/// <summary>
		/// スキンフォルダ名
		/// </summary>
		public const string SkinFoldername      = "skin";

		/// <summary>
		/// プラグインフォルダ名
		/// </summary>
		public const string PluginFoldername    = "plugins";

		/// <summary>
		/// リモートキャッシュフォルダパス
		/// </summary>
		public static string RemoteCachePath = string.Concat(PluginFolderpath ,"\\cache\\");

		/// <summary>
		/// ログファイルパス
		/// </summary>
		public static string LogFoldrPath = string.Concat(AppPath, System.IO.Path.DirectorySeparatorChar, "Log.txt");
		
		/// <summary>
		/// スキン設定ファイルフルパス
		/// </summary>
		public static string AppSkinSettingFilepath
		{
			get
			{
				// Every path here is built from the executable's folder, so it does not depend on
				// the current working directory.
				return GetFullPath(SkinSettingFilename);
			}
		}
		
		/// <summary>
		/// スキンフォルダフルパス
		/// </summary>
		public static string SkinFolderpath
		{
			get
			{
				return GetFullPath(SkinFoldername);
			}
		}
		
		/// <summary>
		/// モニタープラグインフォルダフルパス
		/// </summary>
		public static string PluginFolderpath
		{
			get
			{
				return GetFullPath(PluginFoldername);
			}
		}
		
		/// <summary>
		/// キャッシュの削除
		/// </summary>
		public static void DeleteRemoteCache()
		{
			try
			{
				// The delete is recursive. Any failure, such as a file still in use, is written to
				// the log instead of being thrown.
				if(Directory.Exists(RemoteCachePath))
				{
					Directory.Delete(RemoteCachePath, true);
				}
			}
			catch (Exception ex)
			{
				Generic.UpdateLogFile(ex);
			}
		}
		
		/// <summary>
		/// ログファイル更新用のロックオブジェクト
		/// </summary>
		static object _updateLogFileLockObj = new object();
		
		/// <summary>
		/// ログファイル更新
		/// </summary>
		public static void UpdateLogFile(Exception ex)
		{
			// Only the message and stack trace are written. Inner exceptions are not logged. ex
			// must not be null.
			UpdateLogFile(ex.Message, ex.StackTrace);
		}
		
		/// <summary>
		/// ログファイル更新
		/// </summary>
		public static void UpdateLogFile(string message, string stackTrace)
		{
			// The lock serialises the read, trim and rewrite of the whole file inside this
			// process. Without it, two threads logging at once could each drop the other's lines.
			lock (_updateLogFileLockObj)
			{
				try
				{
					// The same encoding is used for reading and rewriting, so existing Japanese
					// text survives the round trip.
					var encode = Encoding.GetEncoding("Shift_JIS");

					List<string> lines = new List<string>();
					if (File.Exists(LogFoldrPath))
					{
						using (StreamReader sr = new StreamReader(LogFoldrPath, encode))
						{
							string s = "";
							while ((s = sr.ReadLine()) != null)
							{
								lines.Add(s);
							}
						}
					}
					lines.Add("_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/");
					lines.Add(DateTime.Now.ToString() + " : " + message);
					if(stackTrace.Length > 0)
					{
						lines.Add(stackTrace);
					}

					// Only the newest 100 entries are kept. Example: with 98 lines already in the
					// file, adding a separator, a message and a stack trace makes 101, so the
					// oldest line is dropped. A stack trace counts as one entry even if it spans
					// several lines.
					if (lines.Count > 100)
					{
						lines.RemoveRange(0, lines.Count - 100);
					}
					// The file is overwritten, not appended to, with the trimmed list.
					using (StreamWriter sw = new StreamWriter(LogFoldrPath, false, encode))
					{
						foreach (string line in lines)
							sw.WriteLine(line);
					}
				}
				catch (Exception exp)
				{
					// A failure while logging is shown to the user rather than logged, so this
					// method never calls itself.
					MessageBox.Show("ログファイルの操作に失敗しました。\n" + exp.Message, Generic.AppTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
		
		/// <summary>
		/// 背景画像フルパス
		/// </summary>
		public static string BkImageFilepath
		{
			get
			{
				return GetFullPath(BkImageFilename);
			}
		}
		
		/// <summary>
		/// 背景画像ファイル名
		/// </summary>
		public const string BkImageFilename     = "BkImage.png";
	
		/// <summary>
		/// アプリケーションパス
		/// </summary>
		public static string AppPath
		{
			get
			{
				return Path.GetDirectoryName(Application.ExecutablePath);
			}
		}
		
		/// <summary>
		/// ファイル名またはフォルダ名からフルパスを作成
		/// </summary>
		/// <param name="filename">ファイル名またはフォルダ名</param>
		/// <returns>フルパス</returns>
		public static string GetFullPath(string filename)
		{
			// Path.Combine joins with the platform's separator; a rooted filename is returned as is.
			return Path.Combine(AppPath, filename);
		}
		
		/// <summary>
		/// 文字列に変換する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string ConvertToString<T>(T value)
		{
			// This uses the TypeConverter registered for T, such as the font or color converter.
			// The text follows the current culture, so files should be read back under the same
			// culture.
			TypeConverter cvt = TypeDescriptor.GetConverter(typeof(T));
			return cvt.ConvertToString(value);
		}
		
		/// <summary>
		/// 文字列から変換する
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="text"></param>
		/// <returns></returns>
		public static T ConvertFromString<T>(string text)
		{
			TypeConverter cvt = TypeDescriptor.GetConverter(typeof(T));
			// This throws if the converter cannot parse the text.
			return (T)cvt.ConvertFromString(text);
		}
		
		/// <summary>
		/// 小数を設定可能な値に調整
		/// </summary>
		/// <param name="value"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		public static float ModifyinFloatValue(float value, float min, float max)
		{
			//value を min と max で調整する。
			if (value < min)
				return min;
			// Example: with min 0 and max 10, a value of 12 gives 10 and -1 gives 0.
			if (value > max)
				return max;
			return value;
		}
		
		/// <summary>
		/// 整数を設定可能な値に調整
		/// </summary>
		/// <param name="value"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		public static int ModifyinIntValue(int value, int min, int max)
		{
			//value を min と max で調整する。
			if (value < min)
				return min;
			// Example: with min 1 and max 10, a value of 0 gives 1 and 15 gives 10.
			if (value > max)
				return max;
			return value;
		}
		
		/// <summary>
		/// 渡されたRectangleを設定可能な値に調整し変換して返す
		/// </summary>
		/// <param name="rect"></param>
		/// <param name="min_x"></param>
		/// <param name="max_x"></param>
		/// <param name="min_y"></param>
		/// <param name="max_y"></param>
		/// <param name="min_width"></param>
		/// <param name="max_width"></param>
		/// <param name="min_height"></param>
		/// <param name="max_height"></param>
		/// <returns></returns>
		public static Rectangle ModifyingRect(Rectangle rect,
		                                      int min_x, int max_x,
		                                      int min_y, int max_y,
		                                      int min_width, int max_width,
		                                      int min_height, int max_height,
		                                      bool square)
		{
			// Rectangle is a struct, so the caller's rectangle is never modified.
			Rectangle ret = rect;
			// Position and size are clamped separately. Right and Bottom can still pass max_x or
			// max_y, for example when X equals max_x and Width is greater than zero.
			if (ret.X < min_x)
				ret.X = min_x;
			if (ret.X > max_x)
				ret.X = max_x;
			
			if (ret.Y < min_y)
				ret.Y = min_y;
			if (ret.Y > max_y)
				ret.Y = max_y;

			if (ret.Width < min_width)
				ret.Width = min_width;
			if (ret.Width > max_width)
				ret.Width = max_width;
			
			if (ret.Height < min_height)
				ret.Height = min_height;
			if (ret.Height > max_height)
				ret.Height = max_height;
			
			// After clamping, the longer side is cut down to the shorter one. Example: 100x40
			// becomes 40x40.
			if(square)
			{
				//正方形
				if(ret.Width != ret.Height)
				{
					if(ret.Width < ret.Height)
						ret.Height = ret.Width;
					else
						ret.Width = ret.Height;
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// 渡されたSizeを設定可能な値に調整し変換して返す
		/// </summary>
		/// <param name="size"></param>
		/// <param name="min_width"></param>
		/// <param name="max_width"></param>
		/// <param name="min_height"></param>
		/// <param name="max_height"></param>
		/// <returns></returns>
		public static Size ModifyingSize(Size size,
		                                 int min_width, int max_width,
		                                 int min_height, int max_height)
		{
			if (size.Width < min_width)
				size.Width = min_width;
			if (size.Width > max_width)
				size.Width = max_width;
			
			if (size.Height < min_height)
				size.Height = min_height;
			if (size.Height > max_height)
				size.Height = max_height;
			
			return size;
		}
		
		/// <summary>
		/// 渡されたPointを設定可能な値に調整し変換して返す
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="min_x"></param>
		/// <param name="max_x"></param>
		/// <param name="min_y"></param>
		/// <param name="max_y"></param>
		/// <returns></returns>
		public static Point ModifyingPoint(Point pt,
		                                   int min_x, int max_x,
		                                   int min_y, int max_y)
		{
			if(pt.X < min_x)
				pt.X = min_x;
			if(pt.X > max_x)
				pt.X = max_x;
			
			if(pt.Y < min_y)
				pt.Y = min_y;
			if(pt.Y > max_y)
				pt.Y = max_y;
			
			return pt;
		}
		
		/// <summary>
		/// 渡されたフルパスから最下位のフォルダ名だけを返す
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string GetLastFolderName(string path)
		{
			string ret = null;
			try
			{
				// This splits on backslash only. "C:\a\b" gives "b", while a trailing backslash
				// gives an empty string. A null path throws.
				string[] elements = path.Split('\\');
				if(elements.Length > 0)
				{
					ret = elements[elements.Length-1];
				}
				else
				{
					ret = "";
				}
			}
			catch (Exception)
			{
				throw;
			}
		
			return ret;
		}
	}
}
