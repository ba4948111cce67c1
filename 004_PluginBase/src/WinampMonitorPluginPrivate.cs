/*
 * Holds the shared state and background work behind the Winamp monitor. A timer callback polls the
 * player, compares what it sees with static flags, and pushes Connect, Disconnect,
 * ChangePlayingTrack, StopPlayingTrack or PluginErrorEvent onto a static queue that the public
 * side drains. CreateTrackInfo builds a TrackInfo from the current playlist entry, its metadata
 * and the player's duration. It finds artwork through SearchAlbumArt, which probes image files
 * beside the track using FileExists. Because the timer, queue and flags are static, stopping or
 * disposing any instance stops monitoring for all of them.
 */
using System;
using System.IO;
using System.Threading;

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
    #region アプリケーション監視変数・定義

    /// <summary>アプリケーションの監視間隔(ms)</summary>
    private int _appMonitorInterval;

    /// <summary>プラグイン内で最後に発生した例外</summary>
    private Exception _lastException;

    /// <summary>アプリケーション接続状態フラグ</summary>
    private static bool _hysteresisFlag = false;

    /// <summary>アプリケーションの監視スレッドタイマオブジェクト</summary>
    private static Timer _appMonitorTimer = null;

		/// <summary>イベントキュー</summary>
	  private static EventQueue<AppMonitorEvent> _eventQueue =
  	   new EventQueue<AppMonitorEvent>();

    #endregion

    #region プライベート変数・定義

    /// <summary>楽曲情報取得実行中フラグ</summary>
	  private static int _flag =	0;

    /// <summary>現在の楽曲タイトル</summary>
	  private static string _currentTrackTitle =	"";

    /// <summary>再生停止中フラグ</summary>
	  private static bool _stopFlag = true;

    /// <summary>楽曲情報要素</summary>
    private enum MetaField : int
    {
      /// <summary>
      /// Each member selects which metadata item GetMetaDataInfo reads; CreateTrackInfo uses
      /// Artist, Album, TrackName and TrackNumber.
      /// </summary>
      TrackName = 0, /* 曲名 */
      Album     = 1, /* アルバム */
      Artist    = 2, /* アーティスト */
      Year      = 3, /* リリース年 */
      Genre     = 4, /* ジャンル */
      TrackNumber = 5, /* トラック番号 */
      Length      = 6, /* 長さ */
      Comment   = 7, /* コメント */
    }
    #endregion

    #region プライベートメソッド

    /// <summary>監視タイマの破棄</summary>
    private void DisposeTimer()
    {
      // The null check makes repeated calls harmless, which matters because StopMonitor, Exit,
      // Dispose and the finalizer can all reach this.
      if (_appMonitorTimer != null)
      {
        _appMonitorTimer.Dispose();
        // Clearing the field is what makes IsBusy report false and lets StartMonitor start again.
        _appMonitorTimer = null;
      }
    }

    /// <summary>楽曲情報更新</summary>
    /// <returns>楽曲情報インスタンス
    ///                   [null]……失敗
    ///                   [!null]……成功
    /// </returns>
    private TrackInfo CreateTrackInfo()
    {
      string filepath = null, info;
      TrackInfo trackInfo = null;

      Exception exp = null;
      int pos;

      try
      {
        trackInfo = new TrackInfo();

        pos = _API_GetListPos();
        // A negative playlist position or a failed file-name lookup returns null rather than a
        // partly filled TrackInfo.
        if (pos < 0) { return null; }
        /* パスとファイル名 */
        filepath = string.Empty;
        if (!GetPlayListFilename(pos, out filepath)) { return null; }

        trackInfo.FilePath = filepath;

        // アーティスト
        GetMetaDataInfo(filepath, MetaField.Artist, out info);
        // The result of each GetMetaDataInfo call is not checked; whatever it leaves in info is
        // stored as is.
        trackInfo.Artist = info;

        // アルバム
        GetMetaDataInfo(filepath, MetaField.Album, out info);
        trackInfo.Album = info;

        // 曲名
        GetMetaDataInfo(filepath, MetaField.TrackName, out info);
        trackInfo.Name = info;

        // トラック番号
        GetMetaDataInfo(filepath, MetaField.TrackNumber, out info);
        trackInfo.TrackNo = info;

        // 長さ
        trackInfo.Duration = _API_GetDuration();

        // Artwork is looked up last because it can fall back to the album name read above; an
        // empty string means no image was found.
        trackInfo.ArtworkFilepath = SearchAlbumArt(filepath, trackInfo.Album);

        return trackInfo;
      }
      catch(Exception e)
      {
        exp = e;
        LastException = exp;
        _eventQueue.Push(AppMonitorEvent.PluginErrorEvent);
      }

      // Reached only after an exception has been recorded and PluginErrorEvent pushed.
      return null;
    }
    /// <summary>アートワーク検索</summary>
    /// <param name="baseFilename">基本ファイル名(拡張子なし)</param>
    /// <returns>string…ファイルパス
    ///          [empty]……失敗
    ///          [!empty]……存在する其のファイルパス
    /// </returns>
    /// <remarks>Winampはアートワークが通常、歌と同じパスに
    /// あらなければならないので探してみる
    /// </remarks>
    private static string FileExists(string baseFilename)
    {
      string index = "";
      string ext;
      string files;

      string[] exts = {
        ".jpg",
        ".png",
        ".gif",
        ".bmp",
      };

      // Extensions are tried in the array's order and the first existing file wins. For a base of
      // X\cover with only cover.png and cover.bmp present, X\cover.png is returned.
      foreach(var e in exts)
      {
        ext = e;
        try
        {
          if(File.Exists(baseFilename + ext))
          {
            files = baseFilename + ext;
            return files;
          }
        }
        catch (Exception)
        {
          // Any exception from the file check ends the search, and the method returns an empty
          // string as if no image existed.
          index = string.Empty;
          break;
        }
      }

      return string.Empty;
    }

    /// <summary>アートワーク検索</summary>
    /// <param name="filepath">曲ファイルの絶対ファイルパス</param>
    /// <param name="album">アルバム名</param>
    /// <returns>string…アートワークの絶対ファイルパス</returns>
    /// <remarks>Winampはアートワークが通常、歌と同じパスに
    /// あらなければならないので探してみる
    /// </remarks>
    private static string SearchAlbumArt(string filepath, string album)
    {
      string fp;
      string dir;
      string file;

      /* パスの作成 */
      dir = Path.GetDirectoryName(filepath);

      /* 曲名で寸分違わぬ名前がないか検索 */
      if (filepath.Length > 0)
      {
        // Candidates are tried in a fixed order and the first hit returns: the track's own name,
        // then the album name, then cover, folder and front. For track X\01 Song.mp3 on album
        // Best, X\01 Song.jpg and its other extensions are checked before X\Best.jpg.
        fp = FileExists(
            dir + "\\"
          + Path.GetFileNameWithoutExtension(filepath));
        if (fp.Length > 0) { return fp; }
      }

      /* アルバム名で寸分違わぬ名前がないか検索 */
      if (album.Length > 0)
      {
        file = FileExists(
            dir + "\\"
          + album);
        if (file.Length > 0) { return file; }
      }

      /* 同フォルダーにcover.???がないか検索 */
      fp = dir + "\\cover";
      file = FileExists(fp);
      if (file.Length > 0) { return file; }

      /* 同フォルダーにfolder.???がないか検索 */
      fp = dir + "\\folder";
      file = FileExists(fp);
      if (file.Length > 0) { return file; }

      /* 同フォルダーにfront.???がないか検索 */
      fp = dir + "\\front";
      file = FileExists(fp);
      if (file.Length > 0) { return file; }

      // An empty string, not null, signals that none of the five names matched any of the four
      // extensions.
      return string.Empty;
    }

    #endregion

    #region 別スレッドタスク

    /// <summary>アプリケーションの監視スレッドのコールバックメソッド</summary>
    /// <param name="StateObj">起動時に渡した引数</param>
    /// <remarks>要求元が別スレッドでタスクを起こすことができる
    /// タイマ処理
    /// </remarks>
    private void _appMonitorTimer_MonitorTask(object StateObj)
    {
      string _dummy = null;
      Exception exp = null;
      int pos = -1;

      // This guard skips a tick while the previous one is still running, since the timer callbacks
      // can overlap on pool threads. The flag is tested and set in one atomic step.
      if (Interlocked.CompareExchange(ref _flag, 1, 0) == 0)
      {
        try
        {
          /* 再生曲が変わった */
          if (IsConnected)
          {
            // While playing, a playlist file name that differs from the last one seen pushes
            // ChangePlayingTrack once and records the new name.
            if (IsPlaying)
            {
              pos = _API_GetListPos();
              if(pos >= 0)
              {
                _dummy = string.Empty;
                if(GetPlayListFilename(pos, out _dummy) &&
                     _dummy != _currentTrackTitle)
                {
                  _eventQueue.Push(AppMonitorEvent.ChangePlayingTrack);
                  _currentTrackTitle = _dummy;
                }
              }
              _stopFlag = false;
            }
            else if(!_stopFlag)
            {
              // _stopFlag starts true and is cleared only while playing, so StopPlayingTrack is
              // pushed once per stop and never before anything has played. Clearing the title lets
              // replaying the same file raise ChangePlayingTrack again.
              _eventQueue.Push(AppMonitorEvent.StopPlayingTrack);
              _stopFlag = true;
              _currentTrackTitle = string.Empty;
            }
          }

          // _hysteresisFlag holds the connection state seen on the previous tick, so Connect and
          // Disconnect are pushed only when that state changes, not on every tick.
          if (_hysteresisFlag)
          {
            if (!IsConnected)
            {
              _eventQueue.Push(AppMonitorEvent.Disconnect);
              _hysteresisFlag = false;
            }
          }
          else
          {
            if(IsConnected)
            {
              _eventQueue.Push(AppMonitorEvent.Connect);
              _hysteresisFlag = true;
            }
          }
        }
        catch (Exception e)
        {
          exp = e;
          LastException = exp;
          _eventQueue.Push(AppMonitorEvent.PluginErrorEvent);

          /* メインループ越えた場合は終了 */
          _hysteresisFlag = false;
        }
        finally
        {
          // Releasing the guard in finally lets later ticks run even after an exception.
          _flag = 0;
        }
      }
    }
    #endregion

    #region リソース解放

    /// <summary>リソースの解放</summary>
    /// <param name="disposing">true … Dispose()からの呼び出し</param>
    protected virtual void Dispose(bool disposing)
    {
      // The disposing flag is not used. Both Dispose and the finalizer release the shared static
      // timer, so finalizing any one instance stops monitoring for all.
      DisposeTimer();
    }

    /// <summary>リソースの解放</summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~WinampMonitorPlugin()
    {
      Dispose(false);
    }

    #endregion
  }
}
