using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using iTunesLib;
using PluginBase;
using Timer = System.Threading.Timer;

namespace PluginBase
{
	public partial class iTunesMonitorPlugin
		: MarshalByRefObject
		, IAppMonitorPlugin
		, IDisposable
	{
		public override object InitializeLifetimeService()
		{
			//nullを返すと、生存期間は無制限になる
			return null;
		}

		public PluginType MyPluginType
		{
			get { return PluginType.AppMonitor; }
		}

		public string PluginName
		{
			get { return "iTunes App Monitor Plugin Ver1.00"; }
		}

		public string Copyright
		{
			get { return "Plugin Author"; }
		}

		public string SupportPlayerName
		{
			get { return "iTunes"; }
		}

		public TrackInfo CurrentTrackInfo
		{
			get
			{
				// Returns null whenever the player is not playing, including while it is paused or
				// stopped with a track loaded.
				if (!IsPlaying)
				{
					return null;
				}
				
				lock (_operatorLockObj)
				{
					TrackInfo trackInfo = null;
					try
					{
						// A failure yields null, the same as when nothing is playing;
						// CreateTrackInfo also records the error and queues PluginErrorEvent.
						trackInfo = CreateTrackInfo(_app.CurrentTrack);
					}
					catch(Exception)
					{
						trackInfo = null;
					}

					return trackInfo;
				}
			}
		}

		public bool IsBusy
		{
			get
			{
				lock (_operatorLockObj)
				{
					// A running timer means busy, even before any connection to the player exists.
					return (_appMonitorTimer != null);
				}
			}
		}

		public bool IsPlaying
		{
			get
			{
				try
				{
					if (!IsConnected)
					{
						return false;
					}

					lock (_operatorLockObj)
					{
						// Fast forward and rewind are not counted as playing.
						return (_app.PlayerState == ITPlayerState.ITPlayerStatePlaying);
					}
				}
				catch(Exception)
				{}
				return false;
			}
		}

		public int PlayerPosition
		{
			get
			{
				try
				{
					if (!IsConnected)
					{
						return 0;
					}

					lock (_operatorLockObj)
					{
						return _app.PlayerPosition;
					}
				}
				catch(Exception)
				{}
				return 0;
			}

			set
			{
				try
				{
					if (!IsConnected)
					{
						return;
					}

					lock (_operatorLockObj)
					{
						_app.PlayerPosition = value;
					}
				}
				catch(Exception)
				{}
			}
		}

		public int SoundVolume
		{
			get
			{
				try
				{
					if (!IsConnected)
					{
						return 0;
					}

					lock (_operatorLockObj)
					{
						return _app.SoundVolume;
					}
				}
				catch(Exception)
				{}
				return 0;
			}

			set
			{
				try
				{
					if (!IsConnected)
					{
						return;
					}

					lock (_operatorLockObj)
					{
						_app.SoundVolume = value;
					}
				}
				catch(Exception)
				{}
			}
		}

		public bool IsConnected
		{
			get
			{
				lock (_operatorLockObj)
				{
					return (_app != null);
				}
			}
		}

		public Exception LastException
		{
			get;
			private set;
		}

		public bool StartMonitor(int appMonitorInterval, int appStopWait)
		{
			if (IsBusy)
			{
				return false;
			}
			
			try
			{
				lock (_operatorLockObj)
				{
					// appStopWait is in milliseconds and is polled in 500 ms steps, so the wait
					// rounds up to a multiple of 500; for example, 1200 gives up after 1500 ms.
					// This loop runs while holding the lock, so every other member blocks until it
					// ends.
					_appMonitorInterval = appMonitorInterval;
					// アプリ終了時、Wait
					if (appStopWait > 0)
					{
						int totalWait = 0;
						while (CheckRunningiTunesApp())
						{
							Thread.Sleep(500);
							totalWait += 500;
							if (totalWait >= appStopWait)
							{
								break;
							}
						}
					}
					// The first tick comes one second after start, then every _appMonitorInterval
					// ms. IsBusy is true from here until StopMonitor or Dispose clears the timer.
					_appMonitorTimer = new Timer(_appMonitorTimer_MonitorTask, null, 1000, _appMonitorInterval);
				}
			}
			catch (Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
				return false;
			}
			return true;
		}

		public void StopMonitor()
		{
			try
			{
				if (!IsBusy)
				{
					return;
				}
				
				lock (_operatorLockObj)
				{
					DisposeTimer();
					DisconnectiTunes();
				}
			}
			catch (Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
			}
			finally
			{
				// Clearing this lets the next StartMonitor connect on its first tick if the player
				// is already running.
				_hysteresisFlag = false;
			}
		}

		public bool ControlPlayer(PlayerControl type)
		{
			try
			{
				if (!IsConnected)
				{
					return false;
				}
				
				lock (_operatorLockObj)
				{
					switch (type)
					{
						case PlayerControl.Play:
							_app.Play();
							break;

						case PlayerControl.Pause:
							// PlayPause toggles the state, so it is sent only while playing.
							if (_app.PlayerState == ITPlayerState.ITPlayerStatePlaying)
							{
								_app.PlayPause();
							}
							break;

						case PlayerControl.Next:
							_app.NextTrack();
							break;

						case PlayerControl.Prev:
							_app.PreviousTrack();
							break;

						case PlayerControl.SwitchPlay:
							if (_app.PlayerState == ITPlayerState.ITPlayerStatePlaying)
							{
								_app.PlayPause();
							}
							else
							{
								_app.Play();
							}
							break;

						default:
							return false;
					}
				}
			}
			catch (Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
				return false;
			}
			return true;
		}

		public void Init(object obj)
		{}

		public void Exit(object obj)
		{
			lock (_operatorLockObj)
			{
				Dispose();
			}
		}

		public void Config(object obj)
		{}

		public AppMonitorEvent PopAppMonitorEvent()
		{
			AppMonitorEvent appMonitorEvent;
			if (_eventQueue.Pop(out appMonitorEvent))
			{
				return appMonitorEvent;
			}
			return AppMonitorEvent.None;
		}

		public iTunesMonitorPlugin()
		{
			_appMonitorInterval = 1000;
		}

		#region Private Member
		int _appMonitorInterval;

		#region Response of app exit.
		/// <summary>
		/// These fields are static, so every instance of the plugin shares one connection, one
		/// timer and one event queue.
		/// </summary>
		static bool _hysteresisFlag = false;

		#endregion
		#region Operate the application
		// このオブジェクト経由で操作してくれる。
		static iTunesApp _app = null;
		
		// appへのアクセスを管理するスレッド
		static Timer _appMonitorTimer = null;
		static bool _flag = false;

		// _app 操作を排他的にするのに使う。
		static object _operatorLockObj = new object();

		#endregion
		#region For async response
		static object TempFilepathLockObj = new object();
		/// <summary>
		/// Every track reuses one temp file, so each artwork save overwrites the previous image.
		/// Callers must read the file before the next track is fetched.
		/// </summary>
		static readonly string TempFilepath = Path.GetTempFileName();

		// イベント通知キュー
		static EventQueue<AppMonitorEvent> _eventQueue = new EventQueue<AppMonitorEvent>();
		#endregion
		#endregion // Private Member

		#region Destructor
		~iTunesMonitorPlugin()
		{
			Dispose(false);
		}
		#endregion

		#region IDisposable Support
		public void Dispose()
		{
			Dispose(true);
			// ファイナライザが呼ばれないようにする
			GC.SuppressFinalize(this);
		}

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected virtual void Dispose(bool disposing)
		{
			DisposeTimer();
			DisconnectiTunes();
			RemoveTempFile();
		}

		private void DisposeTimer()
		{
			if (_appMonitorTimer != null)
			{
				_appMonitorTimer.Dispose();
				_appMonitorTimer = null;
			}
		}
		#endregion
		
		#region Private Method
		private void _appMonitorTimer_MonitorTask(object StateObj)
		{
			// Timer callbacks can overlap when a tick runs longer than the interval; this flag
			// makes a late tick return at once instead of connecting twice.
			if (_flag)
			{
				return;
			}

			try
			{
				_flag = true;

				// Once connected, ticks do nothing; the quit handlers clear _app, and polling then
				// resumes.
				if (IsConnected)
				{
					return;
				}

				// After a connection, the process must first be seen gone before a new connect is
				// tried. This keeps the plugin from reconnecting to a player that is still
				// shutting down after Disconnect.
				if (_hysteresisFlag)
				{
					if (!CheckRunningiTunesApp())
					{
						_hysteresisFlag = false;
					}
				}
				else
				{
					if (CheckRunningiTunesApp())
					{
						// ConnectiTunes must set _app before the flag is raised; if it throws, the
						// catch reports the error and the next tick tries again.
						ConnectiTunes();
						_hysteresisFlag = true;
						
						// 接続完了を通知。
						_eventQueue.Push(AppMonitorEvent.Connect);
					}
				}
			}
			catch (Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
				
				// Clearing the flag lets the next tick retry the connection straight away.
				_hysteresisFlag = false;
			}
			finally
			{
				_flag = false;
			}
		}

		private bool CheckRunningiTunesApp()
		{
			try
			{
				Process[] procinfoes = Process.GetProcesses();
				foreach (Process proc in procinfoes)
				{
					if (proc.ProcessName == "iTunes")
					{
						// 「iTunes」プロセスが動いているので接続する要件を満たした。
						return true;
					}
				}
			}
			catch (Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
			}
			return false;
		}

		#region Operate the application
		private void DisconnectiTunes()
		{
			if (_app == null)
			{
				return;
			}

			try
			{
				// 一応。
				int refCount = 0;
				// ReleaseComObject returns the remaining count of the runtime wrapper, so the loop
				// drops every reference held in this process, not just one.
				do
				{
					refCount = Marshal.ReleaseComObject(_app);
				} while(refCount > 0);
			}
			finally
			{
				// _app is cleared even if a release throws, so IsConnected turns false and
				// monitoring can reconnect.
				_app = null;
			}
		}
		#endregion

		#region Callback event handler
		/// <summary>
		/// This event comes before the quit prompt. Disconnecting here lets the player close
		/// without a live COM reference from this process.
		/// </summary>
		private void _app_OnAboutToPromptUserToQuitEvent()
		{
			// 切断を応答回数の少ないこちらで。
			DisconnectiTunes();
			_eventQueue.Push(AppMonitorEvent.Disconnect);
		}

		/// <summary>
		/// This may run after _app is already null; DisconnectiTunes returns early in that case, so
		/// calling it twice is harmless.
		/// </summary>
		private void _app_OnQuittingEvent()
		{
			// AboutToPromptUserToQuitEventより後で呼ばれて、切断済みだったりするので
			// 念のためこちらでも切断。
			DisconnectiTunes();
		}
		
		private void _app_OnPlayerPlayEvent(object _track)
		{
			try
			{
				// The event argument is a variant. A failed cast lands in the catch and is
				// reported as an error, not as a track change.
				IITTrack track = (IITTrack)_track;
				if (track != null)
				{
					_eventQueue.Push(AppMonitorEvent.ChangePlayingTrack);
				}
			}
			catch(Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
			}
		}

		private void _app_OnPlayerStopEvent(object _track)
		{
			try
			{
				_eventQueue.Push(AppMonitorEvent.StopPlayingTrack);
			}
			catch(Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
			}
		}
		#endregion

		#region Temporary file
		static private void RemoveTempFile()
		{
			// Cover art saving holds the same lock, so deleting waits up to 5 s rather than
			// removing a file that is being written.
			if (!Monitor.TryEnter(TempFilepathLockObj, 5000))
			{
				MessageBox.Show("一時ファイルのロックに失敗しました。\n＊次回正常終了時に削除されます。",
					"iTunes Monitor Plugin",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			try
			{
				try
				{
					if (File.Exists(TempFilepath))
					{
						File.Delete(TempFilepath);
					}
				}
				catch(Exception)
				{
					MessageBox.Show("一時ファイルの削除に失敗しました。\n＊次回正常終了時に削除されます。",
						"iTunes Monitor Plugin",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			finally
			{
				Monitor.Exit(TempFilepathLockObj);
			}
		}
		#endregion

		#region Utility

		private TrackInfo CreateTrackInfo(IITTrack itrack)
		{
			try
			{
				TrackInfo trackInfo = new TrackInfo();
				trackInfo.Name = itrack.Name;
				trackInfo.Album = itrack.Album;
				trackInfo.Artist = itrack.Artist;
				trackInfo.TrackNo = itrack.TrackNumber.ToString();
				trackInfo.ArtworkFilepath = "";
				trackInfo.Duration = itrack.Duration;
				
				IITArtworkCollection artworkCollection = itrack.Artwork;
				// The collection is 1-based, so index 1 is the first image.
				if (artworkCollection.Count > 0)
				{
					IITArtwork artwork = artworkCollection[1];
					ITArtworkFormat artworkFormat = artwork.Format;
					string filepathExt = "";

					switch (artworkFormat)
					{
						case ITArtworkFormat.ITArtworkFormatJPEG:
							filepathExt = ".jpg";
							break;

						case ITArtworkFormat.ITArtworkFormatPNG:
							filepathExt = ".png";
							break;

						case ITArtworkFormat.ITArtworkFormatBMP:
							filepathExt = ".bmp";
							break;
					}

					// Unknown formats are not written to disk, and ArtworkFilepath stays empty.
					if (filepathExt.Length > 0)
					{
						// 一時ファイルへの書き出しに失敗しても、全体としては問題ないのでtry-catchで囲う。
						try
						{
							lock (TempFilepathLockObj)
							{
								artwork.SaveArtworkToFile(TempFilepath);
							}
							trackInfo.ArtworkFilepath = TempFilepath;
						}
						catch (Exception)
						{
							// A failed save leaves an empty path, but the track details are still
							// returned.
							trackInfo.ArtworkFilepath = "";
						}
					}
				}
				return trackInfo;
			}
			catch (Exception exception)
			{
				LastException = exception;
				_eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
			}
			return null;
		}

		#endregion // Utility
		#endregion // Private Method
	}
}
