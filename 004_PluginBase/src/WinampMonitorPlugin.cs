/*
 * Exposes the Winamp monitor as a plugin object that other application domains can reach. Callers
 * start a timer with StartMonitor, drain the events its ticks produce with PopAppMonitorEvent,
 * send player commands with ControlPlayer, and stop with StopMonitor or Exit. Every property and
 * command first checks IsConnected, which asks _API_GetCurrentInstance for a non-zero handle, so a
 * closed player yields false, 0 or null instead of an error. Failures are not thrown; they are
 * stored in LastException and signalled by pushing PluginErrorEvent. The timer, the event queue
 * and the tracking flags are static, so all instances share one monitor state.
 */
using System;
using System.Threading;
using PluginBase;

namespace PluginBase
{
  /// <summary>  
  /// アプリケーション プレイヤー監視 (Winamp) プラグイン
  /// </summary>
  /// <remarks>
  /// Windowsアプリケーション Winamp (http://www.winamp.com/)を監視する
  /// プラグインです。
  /// MarshalByRefObjectを継承しアプリケーションドメイン間参照の参照型
  /// であることを宣言します。
  /// </remarks>
  public partial class WinampMonitorPlugin : MarshalByRefObject, IAppMonitorPlugin
  {
    /// <summary>
    /// Returning null gives the remoting lease no expiry, so a proxy held from another application
    /// domain keeps working however long the caller leaves it idle.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      /// lifetimeを無限にします。
      return null;
    }

    #region インターフェイス実装:共通

    /// <summary>プラグイン種別</summary>
    /// <remarks>
    /// アプリケーション監視プラグインを要求
    /// </remarks>
    public virtual PluginType MyPluginType
      { get { return PluginType.AppMonitor; } }

    /// <summary>プラグイン名称</summary>
    public virtual string PluginName
      { get { return "Winamp App Monitor Plugin Ver1.00"; } }

    /// <summary>著作権情報</summary>
    public virtual string Copyright
      { get { return "ソラノ"; } }

    /// <summary>対応アプリケーション名称</summary>
    public virtual string SupportPlayerName
      { get { return "Winamp"; } }

    /// <summary>現在の楽曲情報</summary>
    public virtual TrackInfo CurrentTrackInfo
      { get { return (IsPlaying ? CreateTrackInfo() : null); } }

    #endregion

    #region インターフェイス実装:アプリケーション監視プラグイン固有

    #region 公開プロパティ

    /// <summary>プラグインの動作中判定</summary>
    /// <remarks>監視スレッドとしてタイマを起動していれば動作中</remarks>
    /// <value>true  … 動作中
    ///        false … 停止中</value>
    public virtual bool IsBusy
      { get { return (_appMonitorTimer != null); } }

    /// <summary>アプリケーションの再生中判定</summary>
    /// <remarks>アプリケーションに接続していなければfalse</remarks>
    /// <value>true  … 再生中
    ///        false … 再生停止中</value>
    public virtual bool IsPlaying
      { get { return (IsConnected ? _API_IsPlaying() : false); } }

    /// <summary>アプリケーションの再生位置</summary>
    /// <value>現在の再生位置(秒)
    ///        0              … アプリケーションに接続していないもしくは再生中でない
    ///        ファイル時間以内 … 再生位置
    ///        存在しない時間    … 範囲外</value>
    public virtual int PlayerPosition
    { 
      // Yields 0 when the player is not running; the value is in seconds.
      get { return (IsConnected ? _API_GetPosition() : 0); }
      // Writes are dropped without any signal when the player is not running, so callers cannot
      // tell an ignored set from a successful one.
      set { if (IsConnected) { _API_SetPosition(value); } }
    }

    /// <summary>アプリケーションのボリューム値</summary>
    /// <value>ボリューム値(0-100)
    ///        0     … アプリケーションに接続していないもしくは再生中でない
    ///        0～100 … ボリューム値
    ///        -1    … 範囲外</value>
    public virtual int SoundVolume
    {
      // Returns 0 when disconnected, which reads the same as a real volume of zero.
      get { return (IsConnected ? _API_GetVolume() : 0); }
      set { if (IsConnected) { _API_SetVolume(value); } }
    }

    /// <summary>アプリケーション接続フラグ</summary>
    public virtual bool IsConnected
      { get { return (_API_GetCurrentInstance() != IntPtr.Zero); } }

    /// <summary>プラグイン内で最後に発生した例外</summary>
    /// <remarks>無通知的処理や例外キャッチした際に使用する</remarks>
    public virtual Exception LastException
    {
      get { return _lastException; }
      set { _lastException = value; }
    }

    #endregion

    #region 公開メソッド

    /// <summary>アプリケーション監視プラグインの動作開始</summary>
    /// <param name="appMonitorInterval">アプリケーションの監視間隔(ms)</param>
    /// <param name="appStopWait">>アプリケーション再生停止時の待時間(ms)</param>
    /// <remarks>要求元はタイマ処理(別スレッド)としてプラグインを動かす
    /// ことができます。動作開始は操作開始に相当します。
    /// </remarks>
    /// <returns>true  … 動作開始成功
    ///         false … 動作開始失敗</returns>
    public virtual bool StartMonitor(int appMonitorInterval, int appStopWait)
    {
      try
      {
        // The timer field is static, so a monitor already started by any instance makes this call
        // fail and leaves the running timer untouched.
        if (IsBusy) { return false; }

        // The interval is used only as the timer's period; the first tick fires 1000 ms after the
        // timer is created, then every appMonitorInterval ms.
        _appMonitorInterval = appMonitorInterval;

        /* アプリケーション再生停止時の待時間 */
        if (appStopWait > 0)
        {
          // While the player is still running, this blocks the calling thread in 500 ms steps
          // until appStopWait is reached. For appStopWait 1200 it sleeps until 500, 1000, then
          // 1500 ms and stops, so the wait is rounded up to a multiple of 500. If the player is
          // not running, there is no wait.
          Int32 wait = 0;
          while(IsConnected)
          {
            System.Threading.Thread.Sleep(500);
            wait += 500;
            if (wait >= appStopWait)
            {
              break;
            }
          }
        }

        /* コールバック処理を定義 */
        TimerCallback cb = new TimerCallback(_appMonitorTimer_MonitorTask);

        /* タイマを起動 */
        _appMonitorTimer = new Timer(cb,
                                     this,
                                     1000,
                                     _appMonitorInterval);
      }
      catch (Exception e)
      {
        /* 何かしらの問題が発生しタイマが起動出来ない */
        LastException = e;
        // A failure in the wait or in building the timer leaves no timer assigned, so IsBusy stays
        // false and a later call can retry.
        _eventQueue.Push(AppMonitorEvent.PluginErrorEvent);

        return false;
      }
      return true;
    }

    /// <summary>アプリケーション監視プラグインの動作終了</summary>
    /// <remarks>要求元は動作終了要求が来るまでプラグインを動かす
    /// ことができます。動作終了は操作終了に相当します。
    /// </remarks>
    public virtual void StopMonitor()
    {
      Exception exp = null;
      try
      {
        if (IsBusy) { DisposeTimer(); }
      }
      catch (Exception e)
      {
        exp = e;
        LastException = exp;
        _eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
      }
      finally
      {
        // Clearing the connection flag makes the next started monitor push Connect again if the
        // player is running; Exit does not do this.
        _hysteresisFlag = false;
      }
    }

    /// <summary>アプリケーションの操作</summary>
    /// <param name="type">操作種別</param>
    /// <remarks>要求元はアプリケーションに対して操作を指示することが
    /// できます。UI操作に紐づくものが対象に多い
    /// </remarks>
    /// <returns>true  … 操作成功
    ///         false … 操作失敗</returns>
    public virtual bool ControlPlayer(PlayerControl type)
    {
      try
      {
        // With no player running, every command returns false before any case is tried.
        if (!IsConnected){ return false; }

        switch (type)
        {
          case PlayerControl.SwitchPlay:
            // SwitchPlay toggles by asking _API_GetPaused: a paused player is sent Play and any
            // other state is sent Pause.
            if (_API_GetPaused()) { _API_Control(CTRLWINAMP_COMMAND.Play); }
            else                  { _API_Control(CTRLWINAMP_COMMAND.Pause); }
            return true;

          case PlayerControl.Play:
            _API_Control(CTRLWINAMP_COMMAND.Play);

            return true;

          case PlayerControl.Pause:
            _API_Control(CTRLWINAMP_COMMAND.Pause);

            return true;

          case PlayerControl.Stop:
            _API_Control(CTRLWINAMP_COMMAND.Stop);

            return true;

          case PlayerControl.Next:
            _API_Control(CTRLWINAMP_COMMAND.Next);

            return true;

          case PlayerControl.Prev:
            _API_Control(CTRLWINAMP_COMMAND.Previous);

            return true;

          default:
            // Any unknown value is rejected, and no command is sent.
            return false;
        }

        // Every case above returns, so this state-based command (Play if playing or paused, Pause
        // otherwise) is no longer reached.
        if      (_API_IsPlaying()) { _API_Control(CTRLWINAMP_COMMAND.Play); }
        else if (_API_GetPaused()) { _API_Control(CTRLWINAMP_COMMAND.Play); }
        else                       { _API_Control(CTRLWINAMP_COMMAND.Pause);  }
      }
      catch (Exception e)
      {
        LastException = e;
        _eventQueue.Push(AppMonitorEvent.PluginErrorEvent);

        return false;
      }
      return true;
    }

    #endregion

    #region 別スレッドタスク

    /// <summary>プラグインの初期化</summary>
    /// <param name="obj">要求元から渡された引数</param>
    public virtual void Init(object obj)
    {
      string _dummy = "";
      Exception exp = null;
      try
      {
        // Seeding _currentTrackTitle with the current playlist file name means the first timer
        // tick does not push ChangePlayingTrack for a track that was already playing when the
        // plugin started.
        if(IsPlaying)
        {
          Int32 pos = _API_GetListPos();
          if(pos >= 0)
          {
            _dummy = string.Empty;
            if(GetPlayListFilename(pos, out _dummy))
              _currentTrackTitle = _dummy;
          }
        }
      }
      catch(Exception e)
      {
        exp = e;
        LastException = exp;
        _eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
      }
    }
    /// <summary>
    /// Only the shared timer is disposed; the connection flag and any queued events stay as they
    /// were, unlike StopMonitor.
    /// </summary>
    public virtual void Exit(object obj)
    {
      DisposeTimer();
    }
    public virtual void Config(object obj)
    {
    }

    #endregion

    #region プロパティアクセサ


    /// <summary>アプリケーション監視プラグイン イベントの取り出し</summary>
    /// <returns>アプリケーション監視プラグイン イベント</returns>
    public virtual AppMonitorEvent PopAppMonitorEvent()
    {
      AppMonitorEvent appMonEvent = default(AppMonitorEvent);
      // An empty queue yields AppMonitorEvent.None, so callers can poll in a loop until None comes
      // back.
      if (!_eventQueue.Pop(out appMonEvent)) 
      { 
        return AppMonitorEvent.None;
      }
      else
      {
        return appMonEvent;
      }
    }

    #endregion

    #endregion
  }
}
