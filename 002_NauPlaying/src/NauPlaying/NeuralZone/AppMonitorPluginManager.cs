using System;
using PluginBase;

namespace NauPlaying.NeuralZone
{
	/// <summary>
	/// アプリケーションモニタープラグインの管理
	/// </summary>
	/// <remarks>
	/// プラグインは専用のアプリケーションドメイン (ベースは plugins フォルダ、シャドウコピーは
	/// Generic.RemoteCachePath) にロードし、SingletonHelper の Instance を IAppMonitorPlugin として使う。
	/// プラグインがロードされていない間は、各値は「なし」を返す。
	/// </remarks>
	public static class AppMonitorPluginManager
	{
		/// <summary>プレーヤの監視間隔(ms)</summary>
		const int AppMonitorInterval = 1000;
		/// <summary>プレーヤ終了後の再ロード時、プレーヤが終わるのを待つ最長時間(ms)</summary>
		const int AppStopWait = 5000;

		static object _lockObj = new object();
		static AppDomain _domain = null;
		static IAppMonitorPlugin _plugin = null;

		/// <summary>ロード中のプラグインのプレーヤ</summary>
		public static PlayerType PlayerType { get; private set; }

		/// <summary>ロード中のプラグインの名称</summary>
		public static string PluginName
		{
			get { lock (_lockObj) { return (_plugin != null ? _plugin.PluginName : ""); } }
		}

		/// <summary>ロード中のプラグインの著作権情報</summary>
		public static string Copyright
		{
			get { lock (_lockObj) { return (_plugin != null ? _plugin.Copyright : ""); } }
		}

		public static bool IsValid
		{
			get { lock (_lockObj) { return (_plugin != null); } }
		}

		public static bool IsConnected
		{
			get { lock (_lockObj) { return (_plugin != null && _plugin.IsConnected); } }
		}

		public static bool IsPlaying
		{
			get { lock (_lockObj) { return (_plugin != null && _plugin.IsPlaying); } }
		}

		/// <summary>音量 (0～100、プラグイン無しは -1)</summary>
		public static int SoundVolume
		{
			get { lock (_lockObj) { return (_plugin != null ? _plugin.SoundVolume : -1); } }
			set { lock (_lockObj) { if (_plugin != null) { _plugin.SoundVolume = value; } } }
		}

		/// <summary>再生位置 (秒、プラグイン無しは -1)</summary>
		public static int PlayerPosition
		{
			get { lock (_lockObj) { return (_plugin != null ? _plugin.PlayerPosition : -1); } }
			set { lock (_lockObj) { if (_plugin != null) { _plugin.PlayerPosition = value; } } }
		}

		public static TrackInfo CurrentTrackInfo
		{
			get { lock (_lockObj) { return (_plugin != null ? _plugin.CurrentTrackInfo : null); } }
		}

		public static Exception LastException
		{
			get { lock (_lockObj) { return (_plugin != null ? _plugin.LastException : null); } }
		}

		public static bool ControlPlayer(PlayerControl type)
		{
			lock (_lockObj) { return (_plugin != null && _plugin.ControlPlayer(type)); }
		}

		/// <summary>プラグインのイベントを1つ取り出す (無ければ false)</summary>
		public static bool PopAppMonitorEvent(out AppMonitorEvent appMonitorEvent)
		{
			lock (_lockObj)
			{
				appMonitorEvent = (_plugin != null ? _plugin.PopAppMonitorEvent() : AppMonitorEvent.None);
				return (appMonitorEvent != AppMonitorEvent.None);
			}
		}

		/// <summary>プレーヤが異なる場合のみ再ロードする</summary>
		public static bool SwitchPlugin(PlayerType type, bool startNow)
		{
			lock (_lockObj)
			{
				if (_plugin != null && PlayerType == type)
				{
					return false;
				}
				return ReloadPlugin(type, startNow);
			}
		}

		/// <summary>プラグインを(再)ロードして監視を開始する</summary>
		/// <param name="type">プレーヤ</param>
		/// <param name="startNow">false … 終了中のプレーヤが消えるのを待ってから監視を開始する</param>
		/// <returns>ロードと監視開始に成功したか</returns>
		public static bool ReloadPlugin(PlayerType type, bool startNow)
		{
			lock (_lockObj)
			{
				Unload();

				string assemblyName;
				switch (type)
				{
					case PlayerType.iTunes:
						assemblyName = Generic.iTunesMonitorPluginAssemblyName;
						break;
					case PlayerType.Winamp:
						assemblyName = Generic.WinampMonitorPluginAssemblyName;
						break;
					default:
						return false;
				}

				try
				{
					AppDomainSetup setup = new AppDomainSetup();
					setup.ApplicationName = assemblyName;
					setup.ApplicationBase = Generic.PluginFolderpath;
					setup.ShadowCopyFiles = "true";
					setup.CachePath = Generic.RemoteCachePath;
					_domain = AppDomain.CreateDomain(assemblyName, null, setup);

					ISingletonHelper helper = (ISingletonHelper)_domain.CreateInstanceAndUnwrap(assemblyName, Generic.SingletonHelperClassName);
					IAppMonitorPlugin plugin = helper.Instance as IAppMonitorPlugin;
					if (plugin == null || plugin.MyPluginType != PluginType.AppMonitor)
					{
						throw new NPException(assemblyName + " はアプリケーションモニタープラグインではありません。");
					}
					_plugin = plugin;
					PlayerType = type;

					_plugin.Init(null);
					if (!_plugin.StartMonitor(AppMonitorInterval, (startNow ? 0 : AppStopWait)))
					{
						throw new NPException(assemblyName + " の監視を開始できませんでした。");
					}
				}
				catch (Exception ex)
				{
					Generic.UpdateLogFile(ex);
					Unload();
					return false;
				}
				return true;
			}
		}

		/// <summary>プラグインをアンロードし、シャドウコピーを消す</summary>
		public static void Dispose()
		{
			lock (_lockObj)
			{
				Unload();
				Generic.DeleteRemoteCache();
			}
		}

		/// <summary>プラグインの停止とアプリケーションドメインのアンロード</summary>
		static void Unload()
		{
			if (_plugin != null)
			{
				try
				{
					_plugin.StopMonitor();
					_plugin.Exit(null);
					_plugin.Dispose();
				}
				catch (Exception ex)
				{
					Generic.UpdateLogFile(ex);
				}
				_plugin = null;
			}
			if (_domain != null)
			{
				try
				{
					AppDomain.Unload(_domain);
				}
				catch (Exception ex)
				{
					Generic.UpdateLogFile(ex);
				}
				_domain = null;
			}
			PlayerType = PlayerType.Unknwon;
		}
	}
}
