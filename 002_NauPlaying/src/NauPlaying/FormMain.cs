/*
 * Runs a tray-only application that follows a music player through AppMonitorPluginManager and
 * pops up a FormBoard with the playing track's text and artwork. FormMain_Load loads the
 * application and skin settings, hooks the keyboard, applies any player forced on the command line
 * and loads the monitor plugin. Three WinForms timers then drive the work: the plugin-event timer
 * drains player events and triggers notifications, the intro timer performs intro-mode fades and
 * skips, and the app-search timer switches player to match running processes. Menu clicks and
 * shortcut keys end in ControlPlayer or in toggles, and most of them queue a delegate with
 * BeginInvoke that runs under _syncObj. The settings, the notify and intro flags, the forced
 * player type and the single live FormBoard are static state shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using System.Diagnostics;
using System.IO;
using System.Threading ;

using PluginBase;
using Win32SDK ;

using NauPlaying.Skin ;
using NauPlaying.NeuralZone ;

namespace NauPlaying
{
    /// <summary>
    /// メインフォーム
    /// </summary>
    public partial class FormMain : Form
    {
        /// <summary>
        /// プラグインイベント監視タイマーのタイマーコールバック排他用ロックオブジェクト
        /// </summary>
        private static object _pluginEventTimer_lockObj = new object() ;
        /// <summary>
        /// イントロタイマのタイマーコールバック排他用ロックオブジェクト
        /// </summary>
        private static object _introTimer_lockObj = new object() ;

        /// <summary>
        /// アプリ検索タイマのタイマーコールバック排他用ロックオブジェクト
        /// </summary>
        private static object _appSearchTimer_lockObj = new object() ;
        /// <summary>
        /// 上記以外のプロパティやメソッドの排他用ロックオブジェクト
        /// </summary>
        private static object _syncObj = new object() ;

        /// <summary>
        /// アプリケーション設定
        /// </summary>
        private static AppSetting _appSetting = null ;

        /// <summary>
        /// スキン設定
        /// </summary>
        private static SkinSetting _skinSetting = null ;

        /// <summary>
        /// 曲の変更を通知するかどうか
        /// </summary>
        private static bool _enableChangeTrackNotify ;

        /// <summary>
        /// イントロ再生モードが有効かどうか
        /// </summary>
        private static bool _enableIntroPlayMode = false ;
        /// <summary>
        /// イントロのフェードインフラグ
        /// </summary>
        private bool _introFadeinFlag ;
        /// <summary>
        /// イントロのフェードアウトフラグ
        /// </summary>
        private bool _introFadeoutFlag ;

        /// <summary>
        /// 強制プレーヤータイプ
        /// </summary>
        private static PlayerType _forcedPlayerType = PlayerType.Unknwon ;
        
        /// <summary>
        /// 表示ﾌｫｰﾑ
        /// </summary>
        private static FormBoard _formBoard = null ;



        /// <summary>
        /// 現在、イントロ再生のフェード動作をしている最中かどうか
        /// </summary>
        private bool IsIntroFeading
        {
            get
            {
                // True while either a fade-in or a fade-out is running. ControlPlayer drops Next
                // and Prev requests while this is set, and the intro tick will not start a new
                // fade while this is set.
                return ( _introFadeoutFlag | _introFadeinFlag ) ? true : false ;
            }
        }

        /// <summary>
        /// 現在のフェードイン中のボリューム値
        /// </summary>
        private int _introFadeCurrentVolume ;
        /// <summary>
        /// フェードイン開始時のボリューム値（ユーザが設定した値として扱う）
        /// </summary>
        private int _introFadeUserVolume = 100 ;
        /// <summary>
        /// フェードイン中のボリュームの１ステップ辺りの変動値
        /// </summary>
        private int _introFadeVolumeDelta = 1 ;

        /// <summary>
        /// 次にイントロのフェードを開始する時刻（秒）
        /// </summary>
        /// <remarks>
        /// <para>現在の再生位置に対して、イントロ再生用の設定に変更後にプレーヤの再生位置がこの値以上になればフェードアウトを開始する。</para>
        /// </remarks>
        private int _intorChangeNextTime ;

        /// <summary>
        /// イントロ再生モードの設定
        /// </summary>
        private bool EnableIntroPlayMode
        {
            get
            {
                return _enableIntroPlayMode ;
            }
            set
            {
                // The backing field is written first because UpdateIntroFeadSettting checks
                // EnableIntroPlayMode and returns false without doing anything while it still
                // reads false.
                _enableIntroPlayMode = value ;

                // Turning the mode on captures the player's current volume as the user volume,
                // then schedules the skip relative to the current position (true) so that the
                // track already playing is also cut short.
                if( _enableIntroPlayMode )
                {
                    // イントロ動作のための準備

                    // ユーザ音量を取得、フェードステップ等を決める
                    UpdateIntroVolumeSetting() ;

                    // 再生しているなら、すぐ開始
                    UpdateIntroFeadSettting( true ) ;

                    // The timer is started only after the volume and the change time have been
                    // computed, so its first tick compares the position against a fresh
                    // _intorChangeNextTime.
                    _timer_Intro.Start() ;
                }
                else
                {
                    // イントロ動作停止
                    _timer_Intro.Stop() ;
                }

                // The menu check and the tray icon are updated here, so every caller that uses
                // this property, including the config dialog and the player-switch handlers, keeps
                // them in sync.
                enableIntroModeToolStripMenuItem.Checked = _enableIntroPlayMode ;
                UpdateNotifyIconImage() ;
            }
        }

        /// <summary>
        /// フォームクラスのコンストラクタ
        /// </summary>
        public FormMain()
        {
            // The designer code creates the plugin-event timer and the app-search timer with
            // Enabled = true, so they begin ticking without any explicit Start call. The intro
            // timer stays stopped until intro mode is turned on.
            InitializeComponent();
        }

        /// <summary>
        /// WndProcの処理関数
        /// </summary>
        /// <param name="m">メッセージ</param>
        protected override void WndProc(ref Message m)
        {
            // WM_ENDSESSION arrives when the Windows session ends. Close runs
            // FormMain_FormClosing, so the timers stop and the plugin manager is disposed before
            // the process goes away.
            if ( m.Msg == Win32.WM_ENDSESSION )
            {
                Close() ;
                // A zero result marks the message as handled here; every other message goes
                // through the normal Form processing.
                m.Result = IntPtr.Zero ;
            }
            else
            {
                base.WndProc( ref m ) ;
            }
        }

        /// <summary>
        /// フォームの初期化時に呼ばれるメソッド
        /// </summary>
        protected override CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                // The window styles are overridden before the handle is created, so they apply to
                // the window from the start.
                CreateParams cp = base.CreateParams ;

                // ToolWindowにより、フォームをタスクバーに表示しないようにする
                cp.ExStyle = 0x00000080 ;
                cp.Style = unchecked( ( int )0x90090000 ) ;

                // With zero width and height the window has no visible area. The user interacts
                // only through the notify icon, its context menu and the global shortcut keys.
                cp.Width = 0;
                cp.Height = 0;

                return cp;
            }
        }

        /// <summary>
        /// サポートしているプレーヤのアプリケーションを実行しているかチェック
        /// </summary>
        private SerachedPlayerTypeFlags CheckRunningPlayerApp()
        {
            // Flags are OR-ed in as matching processes are found. For example, a single "winamp"
            // process yields only the Winamp flag. The names are compared exactly and with case
            // sensitivity, so "iTunes" and "winamp" must match ProcessName character for
            // character.
            SerachedPlayerTypeFlags res = SerachedPlayerTypeFlags.None ;

            try
            {
                Process[] processes = Process.GetProcesses() ;
                foreach( Process process in processes )
                {
                    if( process.ProcessName == "iTunes" )
                    {
                        res |= SerachedPlayerTypeFlags.iTunes ;
                    }

                    if( process.ProcessName == "winamp" )
                    {
                        res |= SerachedPlayerTypeFlags.Winamp ;
                    }

                    // Stops scanning the process list once res equals SerachedPlayerTypeFlags.All,
                    // because no further process can change the result.
                    if( res == SerachedPlayerTypeFlags.All )
                    {
                        break ;
                    }
                }
            }
            catch( Exception ex )
            {
                // When enumeration throws, the exception is logged and the flags gathered so far
                // are still returned, so the caller may see a partial result.
                Generic.UpdateLogFile( ex ) ;
            }

            return res ;
        }


        #region イベントハンドラ -------------------------------------------------

        /// <summary>
        /// The steps run in a fixed order: settings first, because everything after this reads
        /// _appSetting; then the hook and the command line, which may override PlayerType; then the
        /// plugin load, which uses that PlayerType.
        /// </summary>
        private void FormMain_Load( object sender, EventArgs e )
        {
            // アプリケーション設定読み込み
            try
            {
                // If the settings file is missing or cannot be read, defaults are used, so
                // _appSetting is never null after Load.
                _appSetting = AppSetting.Deserialize( Generic.GetFullPath( Generic.AppSettingFilename ) ) ;
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
                _appSetting = new AppSetting() ;
            }

            // スキン設定の読み込み
            try
            {
                // The skin settings fall back to defaults in the same way, so that later DeepCopy
                // calls and FormBoard initialization always have an object.
                _skinSetting = SkinSetting.Deserialize( Generic.AppSkinSettingFilepath ) ;
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
                _skinSetting = new SkinSetting() ;
            }

            // プラグインイベント監視間隔
            _timer_PluginEvent.Interval = _appSetting.PluginEventInterval ;

            // キーフック有効状態の取得と、必要なイベントハンドラを登録
            if( LLKeyboardHook.IsValidHook )
            {
                // Handlers are attached only when the low-level hook is valid, so shortcut keys
                // silently do nothing when the hook could not be installed. Only the KeyDown
                // handler has any logic.
                LLKeyboardHook.OnKeyDown += new EventHandler<LLKeyboardHook.KeybordHookEventArgs>( _LLKeyboardHook_OnKeyDown ) ;
                LLKeyboardHook.OnSysKeyDown += new EventHandler<LLKeyboardHook.KeybordHookEventArgs>( _LLKeyboardHook_OnSysKeyDown ) ;
                LLKeyboardHook.OnKeyUp += new EventHandler<LLKeyboardHook.KeybordHookEventArgs>( _LLKeyboardHook_OnKeyUp ) ;
                LLKeyboardHook.OnSysKeyUp += new EventHandler<LLKeyboardHook.KeybordHookEventArgs>( _LLKeyboardHook_OnSysKeyUp ) ;
            }

            // コマンドライン引数を取得して、
            string[] args = Environment.GetCommandLineArgs() ;
            // args[0] is the executable path, so only the first real argument is examined. It is
            // compared without regard to case, so "/WINAMP" also matches.
            if( args.Length > 1 )
            {
                if( String.Compare( args[ 1 ], "/winamp", true ) == 0 )
                {
                    // A forced player pins the choice for the whole run. The player-switch menu
                    // items are removed, SwitchUsePlayer returns early, and a PlayerType chosen in
                    // the config dialog is replaced by this value.
                    _forcedPlayerType = PlayerType.Winamp ;
                    _appSetting.PlayerType = PlayerType.Winamp ;

                    // 通常時のコンテキストメニューから強制的に項目を消す
                    _contextMenuStrip_NotifyIcon.Items.Remove( toolStripSeparator3 ) ;
                    _contextMenuStrip_NotifyIcon.Items.Remove( useiTunesToolStripMenuItem ) ;
                    _contextMenuStrip_NotifyIcon.Items.Remove( useWinampToolStripMenuItem ) ;
                }
                else if( String.Compare( args[ 1 ], "/itunes", true ) == 0 )
                {
                    _forcedPlayerType = PlayerType.iTunes ;
                    _appSetting.PlayerType = PlayerType.iTunes ;

                    // 通常時のコンテキストメニューから強制的に項目を消す
                    _contextMenuStrip_NotifyIcon.Items.Remove( toolStripSeparator3 ) ;
                    _contextMenuStrip_NotifyIcon.Items.Remove( useiTunesToolStripMenuItem ) ;
                    _contextMenuStrip_NotifyIcon.Items.Remove( useWinampToolStripMenuItem ) ;
                }
                else
                {
                    // Any unrecognized argument is treated the same as having no argument: the
                    // player is chosen from the settings.
                    _forcedPlayerType = PlayerType.Unknwon ;
                }
            }
            else
            {
                _forcedPlayerType = PlayerType.Unknwon ;
            }

            // 情報の通知を行うかのかのフラグ
            if( _appSetting.InitDisableNotify )
            {
                // InitDisableNotify only sets the starting state; the user can still toggle
                // notifications at runtime.
                _enableChangeTrackNotify = false ;
            }
            else
            {
                _enableChangeTrackNotify = true ;
            }


            // アプリケーションモニタープラグイン情報を再ロード
            if( ! AppMonitorPluginManager.ReloadPlugin( _appSetting.PlayerType, true ) )
            {
                // The configured player's plugin failed to load, so the code tells the user and
                // falls back to Winamp once.
                MessageBox.Show(
                    "アプリケーションモニタープラグインのロードに失敗しました。\n" +
                    "使用プレーヤーを Winamp に変更してロードします。\n" +
                    "（＊ iTunesをインストールしていない場合は必ず失敗します。）",
                    "なう、ぷれ～いんぐ！",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk ) ;

                if( ! AppMonitorPluginManager.ReloadPlugin( PlayerType.Winamp, true ) )
                {
                    MessageBox.Show(
                        "Winamp モニタープラグインのロードに失敗しました。なう、ぷれ～いんぐは起動できませんでした。（ファイル構成の異常が考えられます。）",
                        "なう、ぷれ～いんぐ！",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation ) ;

                    // Neither plugin could be loaded, so the application exits. The return skips
                    // the icon update, which would otherwise run against an invalid plugin.
                    Application.Exit() ;
                    return ;
                }
                else
                {
                    // The fallback is written into the in-memory settings, so the context menu
                    // shows Winamp as checked. It is saved to disk only if the config dialog is
                    // later confirmed.
                    _appSetting.PlayerType = PlayerType.Winamp ;
                }
            }

            // 通知アイコンの更新
            UpdateNotifyIconImage() ;
        }

        /// <summary>
        /// The timers are stopped before the plugin manager is disposed, so no tick can reach a
        /// disposed plugin. Any exception is only logged, so closing goes ahead regardless.
        /// </summary>
        private void FormMain_FormClosing( object sender, FormClosingEventArgs e )
        {
            try
            {
                // タイマー停止
                _timer_PluginEvent.Stop() ;
                _timer_Intro.Stop() ;
                _timer_AppSearch.Stop() ;
                // Hiding the icon removes it from the tray as the application shuts down.
                _notifyIcon.Visible = false ;

                AppMonitorPluginManager.Dispose() ;
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
            }
        }

        /// <summary>
        /// When shortcut keys are disabled in settings, every key passes straight through to the
        /// other handlers.
        /// </summary>
        private void _LLKeyboardHook_OnKeyDown( object sender, LLKeyboardHook.KeybordHookEventArgs e )
        {
            if( ! _appSetting.EnableShortcutKey )
            {
                return ;
            }

            // The physical key is combined with the modifiers held at that moment into one Keys
            // value. For example, P pressed with Ctrl and Alt held gives Keys.P | Keys.Control |
            // Keys.Alt, which must equal the stored setting exactly.
            Keys keyData = ( Keys )( ( int )e.KeyCode | ( int )Control.ModifierKeys ) ;

            // The settings are tested in order and the first match wins, so if two actions share
            // the same key combination, only the earlier one fires. A matched key sets e.Cancel.
            if( keyData == _appSetting.PlaySCKey )
            {
                // PerformClick runs the same handler as the menu item, so a shortcut key and a
                // menu click behave identically, including the queuing through BeginInvoke.
                playToolStripMenuItem.PerformClick() ; // 再生
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.PrevSCKey )
            {
                prevToolStripMenuItem.PerformClick() ;     // 前の曲
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.NextSCKey )
            {
                nextToolStripMenuItem.PerformClick() ;     // 次の曲
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.VolumeUpSCKey )
            {
                volUpToolStripMenuItem.PerformClick() ;    // 音量アップ
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.VolumeDownSCKey )
            {
                volDownToolStripMenuItem.PerformClick() ;  // 音量ダウン
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.SwitchIntroModeSCKey )
            {
                enableIntroModeToolStripMenuItem.PerformClick() ; // 「イントロモード」のON/OFF切り替え
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.SwitchNotifySCKey )
            {
                switchNotifyToolStripMenuItem.PerformClick() ; // 「通知」のON/OFF切り替え
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.SwitchUsePlayerSCKey )
            {
                // The player switch has no menu item of its own, so SwitchUsePlayer is called
                // directly. It still honours the forced player and the intro-mode guards.
                SwitchUsePlayer() ;
                e.Cancel = true ;
            }
            else if( keyData == _appSetting.NotiftPlayingTrackInfoSCKey )
            {
                // This shortcut shows the current track's board on demand. Nothing is shown while
                // notifications are turned off.
                NotiftTrackInfo() ;
                e.Cancel = true ;
            }
        }

        private void _LLKeyboardHook_OnKeyUp( object sender, LLKeyboardHook.KeybordHookEventArgs e )
        {
        }

        private void _LLKeyboardHook_OnSysKeyDown( object sender, LLKeyboardHook.KeybordHookEventArgs e )
        {
        }

        private void _LLKeyboardHook_OnSysKeyUp( object sender, LLKeyboardHook.KeybordHookEventArgs e )
        {
        }

        // 設定ダイアログ表示
        private void configToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // プレーヤ検索タイマー停止
            _timer_AppSearch.Stop() ;

            // コンテキストメニュー無効化
            _notifyIcon.ContextMenuStrip = null ;

            // 表示抑制
            bool enableChangeTrackNotify = false ;
            // Notifications are paused while the dialog is open, so track changes picked up by the
            // still-running plugin-event timer do not pop up boards. The previous state is
            // remembered so it can be restored afterwards.
            if( _enableChangeTrackNotify )
            {
                enableChangeTrackNotify = true ;
                _enableChangeTrackNotify = false ;
            }

            // マウスダブルクリックイベントの作用無効化
            _notifyIcon.MouseDoubleClick -= this._notifyIcon_MouseDoubleClick ;

            // イントロモードは必ず無効
            bool enableIntroPlayMode = false ;
            // Going through the property stops the intro timer and updates the menu check. The old
            // state is remembered, and setting the property back to true later recomputes the fade
            // from the position at that moment.
            if( EnableIntroPlayMode )
            {
                enableIntroPlayMode = true ;
                EnableIntroPlayMode = false ;
            }
            UpdateNotifyIconImage() ;

            // 設定ダイアログ
            FormConfig formConfig = new FormConfig() ;
            // The old player type is captured so a change made in the dialog can be detected after
            // it closes.
            PlayerType oldPlayerType = _appSetting.PlayerType ;
            // The dialog edits deep copies, so pressing Cancel leaves the live settings untouched.
            formConfig.AppSetting = _appSetting.DeepCopy() ;
            formConfig.SkinSetting = _skinSetting.DeepCopy() ;

            // The dialog is modal, but WinForms timers still tick inside its message loop. This is
            // why the search timer was stopped and notifications were suppressed above.
            if( formConfig.ShowDialog( this ) == DialogResult.OK )
            {
                // On OK the edited copies replace the live settings outright. They are then saved,
                // and a failure to save is only logged, so the new values stay in effect for this
                // run.
                _appSetting = formConfig.AppSetting ;
                _skinSetting = formConfig.SkinSetting ;

                // アプリケーション設定保存
                try
                {
                    _appSetting.Serialize( Generic.GetFullPath( Generic.AppSettingFilename ) ) ;
                }
                catch( Exception ex )
                {
                    Generic.UpdateLogFile( ex ) ;
                }

                // スキン設定保存
                try
                {
                    _skinSetting.Serialize( Generic.AppSkinSettingFilepath ) ;
                }
                catch( Exception ex )
                {
                    Generic.UpdateLogFile( ex ) ;
                }

                // アプリケーションモニタープラグインの再ロード or プレーヤの切り替え
                if( _appSetting.PlayerType != oldPlayerType )
                {
                    // コマンドラインから使用プレーヤの指示があった場合は、設定に関係なく、指示のあった方を使用する
                    if( _forcedPlayerType != PlayerType.Unknwon )
                    {
                        // A player forced on the command line overrides whatever the dialog
                        // selected, and no plugin reload takes place.
                        _appSetting.PlayerType = _forcedPlayerType ;
                    }
                    else
                    {
                        if( _appSetting.PlayerType == PlayerType.Unknwon )
                        {
                            // Unknwon is not a player that can be loaded, so the previous type is
                            // restored.
                            _appSetting.PlayerType = oldPlayerType ;
                        }
                        else
                        {
                            try
                            {
                                // The return value is ignored here. If the reload fails, the
                                // settings still name the new player while the manager's state
                                // depends on ReloadPlugin.
                                AppMonitorPluginManager.ReloadPlugin( _appSetting.PlayerType, true ) ;
                            }
                            catch( Exception ex )
                            {
                                Generic.UpdateLogFile( ex ) ;
                            }
                        }
                    }
                }
            }

            // プレーヤ検索タイマー開始
            _timer_AppSearch.Start() ;

            // コンテキストメニュー有効化
            _notifyIcon.ContextMenuStrip = _contextMenuStrip_NotifyIcon ;

            // 表示を元に戻す
            if( enableChangeTrackNotify )
            {
                // Notifications are turned back on only if they were on before the dialog opened;
                // a user who had them off keeps them off.
                _enableChangeTrackNotify = true ;
            }
            
            // マウスダブルクリックイベントの作用有効化
            _notifyIcon.MouseDoubleClick += this._notifyIcon_MouseDoubleClick ;
            
            // 「イントロモード」を再設定
            if( enableIntroPlayMode )
            {
                // Re-enabling through the setter recomputes the user volume and schedules the next
                // skip from the current position, rather than resuming the old schedule.
                EnableIntroPlayMode = true ;
            }

            // 通知アイコンの更新
            UpdateNotifyIconImage() ;
        }

        private void exitToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Close raises FormClosing, which runs the shutdown steps there.
            Close();
        }

        private void viewHelpToolStripMenuItem_Click( object sender, EventArgs e )
        {
            try
            {
                // HelpURL is passed to Process.Start, which opens it through the shell. Any
                // failure, such as an empty or invalid URL, is silently ignored.
                Process.Start( _appSetting.HelpURL ) ;
            }
            catch( Exception )
            {
            }
        }

        private void aboutToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // コンテキストメニュー無効化
            _notifyIcon.ContextMenuStrip = null ;

            // The context menu is detached while the About dialog is open, so it cannot be opened
            // again on top of the modal dialog.
            FormAbout aboutDlg = new FormAbout() ;
            aboutDlg.ShowDialog() ;

            // コンテキストメニュー有効化
            _notifyIcon.ContextMenuStrip = _contextMenuStrip_NotifyIcon ;
        }

        // 通知ON/OFF切替え処理
        private void switchNotifyToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // The toggle is queued with BeginInvoke and runs later on the UI thread under
            // _syncObj, in order with the other queued actions. The click handler therefore
            // returns before the state changes.
            Action method = delegate()
            {
                bool isLocked = false ;
                try
                {
                    // This overload of Monitor.Enter sets isLocked only once the lock is actually
                    // held, so the finally block releases only a lock that was taken.
                    Monitor.Enter( _syncObj, ref isLocked ) ;

                    _enableChangeTrackNotify = !_enableChangeTrackNotify ;

                    UpdateNotifyIconImage() ;
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _syncObj ) ;
                    }
                }
            } ;
            BeginInvoke( method ) ;
        }

        // 再生
        private void playToolStripMenuItem_Click( object sender, EventArgs e )
        {
            ControlPlayer( PlayerControl.SwitchPlay ) ;
        }

        // 次の曲
        private void nextToolStripMenuItem_Click( object sender, EventArgs e )
        {
            ControlPlayer( PlayerControl.Next ) ;
        }

        // 前の曲
        private void prevToolStripMenuItem_Click( object sender, EventArgs e )
        {
            ControlPlayer( PlayerControl.Prev ) ;
        }

        // 音量アップ
        private void volUpToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // The volume steps by 5 within the range 0 to 100. For example, 97 becomes 102 and is
            // clamped to 100.
            Action method = delegate()
            {
                bool isLocked = false ;
                int vol ;

                try
                {
                    isLocked = false ;
                    Monitor.Enter( _syncObj, ref isLocked ) ;

                    vol = AppMonitorPluginManager.SoundVolume ;
                    // A negative volume means the plugin could not report one, so nothing changes.
                    // The early return still passes through finally, which releases the lock.
                    if( vol < 0 )
                    {
                        return ;
                    }

                    vol += 5 ;
                    if( vol > 100 )
                    {
                        vol = 100 ;
                    }

                    AppMonitorPluginManager.SoundVolume = vol ;
                }
                catch( Exception ex )
                {
                    Generic.UpdateLogFile( ex ) ;
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _syncObj ) ;
                    }
                }
            } ;
            BeginInvoke( method ) ;
        }

        // 音量ダウン
        private void volDownToolStripMenuItem_Click( object sender, EventArgs e )
        {
            Action method = delegate()
            {
                bool isLocked = false ;
                int vol ;

                try
                {
                    isLocked = false ;
                    Monitor.Enter( _syncObj, ref isLocked ) ;

                    vol = AppMonitorPluginManager.SoundVolume ;
                    if( vol < 0 )
                    {
                        return ;
                    }

                    // For example, 3 becomes -2 and is clamped to 0; the lower limit is zero.
                    vol -= 5 ;
                    if( vol < 0 )
                    {
                        vol = 0 ;
                    }

                    AppMonitorPluginManager.SoundVolume = vol ;
                }
                catch( Exception ex )
                {
                    Generic.UpdateLogFile( ex ) ;
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _syncObj ) ;
                    }
                }
            } ;
            BeginInvoke( method ) ;
        }

        // ｲﾝﾄﾛﾓｰﾄﾞの切り替え
        private void enableIntroModeToolStripMenuItem_Click( object sender, EventArgs e )
        {
            Action method = delegate()
            {
                bool isLocked = false ;
                try
                {
                    isLocked = false ;
                    Monitor.Enter( _syncObj, ref isLocked ) ;

                    // The property setter is used rather than the field, so the intro timer is
                    // started or stopped and the fade settings are computed. Monitor is
                    // re-entrant, so nested work on this thread does not block.
                    EnableIntroPlayMode = !EnableIntroPlayMode ;

                    UpdateNotifyIconImage() ;
                }
                catch( Exception ex )
                {
                    Generic.UpdateLogFile( ex ) ;
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _syncObj ) ;
                    }
                }
            } ;
            BeginInvoke( method ) ;
        }

        // iTunesの常駐を有効にする
        private void useiTunesToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // 「イントロモード」を解除
            EnableIntroPlayMode = false ;
            
            // The setting changes only if SwitchPlugin succeeds. On failure the previous player
            // stays selected, and intro mode remains off because it was cleared just above.
            if( AppMonitorPluginManager.SwitchPlugin( PlayerType.iTunes, true ) )
            {
                _appSetting.PlayerType = PlayerType.iTunes ;
            }

            // 通知アイコンの更新
            UpdateNotifyIconImage() ;
        }

        // Winampの常駐を有効にする
        private void useWinampToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // 「イントロモード」を解除
            EnableIntroPlayMode = false ;

            if( AppMonitorPluginManager.SwitchPlugin( PlayerType.Winamp, true ) )
            {
                _appSetting.PlayerType = PlayerType.Winamp ;
            }

            // 通知アイコンの更新
            UpdateNotifyIconImage() ;
        }

        // コンテキストメニュー表示時の処理
        private void _contextMenuStrip_NotifyIcon_Opening( object sender, CancelEventArgs e )
        {
            // This helper enables or disables the five playback items as one group.
            Action<bool> enableMenus = delegate( bool enable )
            {
                prevToolStripMenuItem.Enabled = enable ;
                nextToolStripMenuItem.Enabled = enable ;
                playToolStripMenuItem.Enabled = enable ;
                volUpToolStripMenuItem.Enabled = enable ;
                volDownToolStripMenuItem.Enabled = enable ;
            } ;

            try
            {
                // プラグイン情報取得
                if( AppMonitorPluginManager.IsValid )
                {
                    // When the plugin is valid but not connected to a player, the playback items
                    // are greyed out.
                    enableMenus( AppMonitorPluginManager.IsConnected ) ;

                    // 再生／一時停止
                    if( AppMonitorPluginManager.IsPlaying )
                    {
                        // The item's image and text show the action a click will perform: pause
                        // while playing, play otherwise. The click itself always sends SwitchPlay.
                        playToolStripMenuItem.Image = Properties.Resources.MenuPause ;
                        playToolStripMenuItem.Text = "一次停止(&S)" ;
                    }
                    else
                    {
                        playToolStripMenuItem.Image = Properties.Resources.MenuPlay ;
                        playToolStripMenuItem.Text = "再生(&P)" ;
                    }
                }
                else
                {
                    enableMenus( false ) ;
                }

                // 使用するプレーヤーの選択状態
                if( _appSetting.PlayerType == PlayerType.iTunes )
                {
                    // Any PlayerType other than iTunes, Unknwon included, shows Winamp as checked.
                    useiTunesToolStripMenuItem.Checked = true ;
                    useWinampToolStripMenuItem.Checked = false ;
                }
                else
                {
                    useiTunesToolStripMenuItem.Checked = false ;
                    useWinampToolStripMenuItem.Checked = true ;
                }

                // While the intro timer runs, switching is disabled. This matches the guard in
                // SwitchUsePlayer, so neither the menu nor the shortcut can change the player
                // during intro mode.
                if( _timer_Intro.Enabled )
                {
                    // イントロ再生動作中は切り替え無効
                    useiTunesToolStripMenuItem.Enabled = false ;
                    useWinampToolStripMenuItem.Enabled = false ;
                    useiTunesToolStripMenuItem.ToolTipText = "イントロ動作中はプレーヤ切り替えはできません。" ;
                    useWinampToolStripMenuItem.ToolTipText = "イントロ動作中はプレーヤ切り替えはできません。" ;
                }
                else
                {
                    // イントロ再生を開始していない状態は切り替え有効
                    useiTunesToolStripMenuItem.Enabled = true ;
                    useWinampToolStripMenuItem.Enabled = true ;
                    if( _appSetting.EnableShortcutKey )
                    {
                        useiTunesToolStripMenuItem.ToolTipText = "プレーヤ切り替え\nｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.SwitchUsePlayerSCKeyAsString ;
                        useWinampToolStripMenuItem.ToolTipText = "プレーヤ切り替え\nｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.SwitchUsePlayerSCKeyAsString ;
                    }
                    else
                    {
                        useiTunesToolStripMenuItem.ToolTipText = "" ;
                        useWinampToolStripMenuItem.ToolTipText = "" ;
                    }
                }

                // 各ショートカットキーの表示
                if( _appSetting.EnableShortcutKey )
                {
                    // Tooltips are rebuilt on every opening, so key changes made in the config
                    // dialog appear without a restart.
                    prevToolStripMenuItem.ToolTipText = "ｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.PrevSCKeyAsString ;
                    nextToolStripMenuItem.ToolTipText = "ｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.NextSCKeyAsString ;
                    playToolStripMenuItem.ToolTipText = "ｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.PlaySCKeyAsString ;
                    volUpToolStripMenuItem.ToolTipText = "ｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.VolumeUpSCKeyAsString ;
                    volDownToolStripMenuItem.ToolTipText = "ｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.VolumeDownSCKeyAsString ;
                    switchNotifyToolStripMenuItem.ToolTipText = "通知のON/OFFを切り替えます。\nｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.SwitchNotifySCKeyAsString ;
                    enableIntroModeToolStripMenuItem.ToolTipText = "イントロモードのON/OFFを切り替えます。\nｼｮｰﾄｶｯﾄｷｰ : " + _appSetting.SwitchIntroModeSCKeyAsString ;
                }
                else
                {
                    prevToolStripMenuItem.ToolTipText = "" ;
                    nextToolStripMenuItem.ToolTipText = "" ;
                    playToolStripMenuItem.ToolTipText = "" ;
                    volUpToolStripMenuItem.ToolTipText = "" ;
                    volDownToolStripMenuItem.ToolTipText = "" ;
                    switchNotifyToolStripMenuItem.ToolTipText = "通知のON/OFFを切り替えます。" ;
                    enableIntroModeToolStripMenuItem.ToolTipText = "イントロモードのON/OFFを切り替えます。" ;
                }

                // 各モードの表示
                switchNotifyToolStripMenuItem.Checked = _enableChangeTrackNotify ;
                // The check marks are refreshed from the state here, because shortcuts and the
                // double-click can change these modes while the menu is closed.
                enableIntroModeToolStripMenuItem.Checked = EnableIntroPlayMode ;
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
            }
        }

        // 通知ON/OFF切替え処理
        private void _notifyIcon_MouseDoubleClick( object sender, MouseEventArgs e )
        {
            // Notify
            if( e.Button == MouseButtons.Left )
            {
                // Unlike the menu toggle, the double-click flips the flag directly on the UI
                // thread without queuing. The config dialog detaches this handler while it is
                // open.
                _enableChangeTrackNotify = !_enableChangeTrackNotify ;
                UpdateNotifyIconImage() ;
            }
        }

        /// <summary>
        /// 表示ﾌｫｰﾑのｱﾆﾒｰｼｮﾝ開始通知
        /// </summary>
        private void _formBoard_OnBeginAnimationEvent( object sender, EventArgs e )
        {
            // 現状では不要
        }

        /// <summary>
        /// 表示ﾌｫｰﾑのｱﾆﾒｰｼｮﾝ終了通知
        /// </summary>
        private void _formBoard_OnEndAnimationEvent( object sender, EventArgs e )
        {
            // 表示ﾌｫｰﾑを閉じて開放する
            try
            {
                // When the animation finishes, the board is closed, disposed and the static field
                // set to null, so the next notification starts from no board.
                if( _formBoard != null )
                {
                    if( _formBoard.IsAnimation )
                    {
                        _formBoard.StopAnimation() ;
                    }
                    _formBoard.Close() ;
                    _formBoard.Dispose() ;
                    _formBoard = null ;
                }
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
            }
        }

        #endregion ----------------------------------------------------------------

        #region 本クラスで使用するメソッド群 -------------------------------------

        /// <summary>
        /// 通知アイコンの更新
        /// </summary>
        private void UpdateNotifyIconImage()
        {
            try
            {
                // The icon is picked from three states. When connected, notify on/off combined
                // with intro on/off gives four icons. When disconnected, only notify on/off
                // matters, giving two icons. For example, connected with notify off and intro on
                // shows NotifiIcon_Disable_Intro.
                if( AppMonitorPluginManager.IsConnected )
                {
                    if( _enableChangeTrackNotify )
                    {
                        if( EnableIntroPlayMode )
                        {
                            _notifyIcon.Icon = Properties.Resources.NotifiIcon_Intro ;
                        }
                        else
                        {
                            _notifyIcon.Icon = Properties.Resources.NotifiIcon ;
                        }
                    }
                    else
                    {
                        if( EnableIntroPlayMode )
                        {
                            _notifyIcon.Icon = Properties.Resources.NotifiIcon_Disable_Intro ;
                        }
                        else
                        {
                            _notifyIcon.Icon = Properties.Resources.NotifiIcon_Disable ;
                        }
                    }
                }
                else
                {
                    if( _enableChangeTrackNotify )
                    {
                        _notifyIcon.Icon = Properties.Resources.NotifiIcon_Disconnect ;
                    }
                    else
                    {
                        _notifyIcon.Icon = Properties.Resources.NotifiIcon_Disable_Disconnect ;
                    }
                }
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
            }
        }

        /// <summary>
        /// 現在再生している楽曲情報を通知する
        /// </summary>
        private void NotiftTrackInfo()
        {
            // アートワークが得られない時に表示する画像を読み込み（必要な時以外は読み込まない）
            Func<Bitmap> readDefaultImage_method = delegate()
            {
                // This fallback loader runs only when called, so the default image file is read
                // only when no artwork was found. It returns null when the option is off or when
                // loading fails.
                Bitmap res = null ;

                if( _appSetting.DispNoneArtworkImage )
                {
                    // 指定の画像を読み込み（ファイル指定の場合のみ対応）

                    try
                    {
                        // The file name from the settings is resolved relative to the application
                        // directory.
                        using( FileStream fs = new FileStream( Generic.AppPath + "\\" + _appSetting.NoneArtworkImageFilename, FileMode.Open, FileAccess.Read ) )
                        {
                            res = new Bitmap( fs ) ;
                        }
                    }
                    catch( Exception ex )
                    {
                        Generic.UpdateLogFile( ex ) ;
                        return null ;
                    }
                }

                return res ;
            } ;

            // プレーヤから通知情報を取り出してスキン表示用データを生成
            Action method = delegate()
            {
                bool isLocked = false ;

                try
                {
                    // 排他処理
                    isLocked = false ;
                    Monitor.Enter( _syncObj, ref isLocked ) ;


                    // 通知する状態にない場合は終了
                    if( ! _enableChangeTrackNotify )
                    {
                        // With notifications off the method does nothing, even when reached
                        // through the shortcut key. This is also how the config dialog suppresses
                        // boards.
                        return ;
                    }

                    // 現在再生中の楽曲情報の取得
                    TrackInfo info = AppMonitorPluginManager.CurrentTrackInfo ;
                    // A null track info means there is nothing to show, so no board is created.
                    if( info == null )
                    {
                        return ;
                    }
                    // The board is built from the copy returned by DeepCopy rather than from the
                    // plugin's own object.
                    info = info.DeepCopy() ;

                    // アートワーク
                    Bitmap artwork = null ;

                    try
                    {
                        // An artwork file path takes priority over everything else. If it is
                        // empty, the default image is loaded first and may then be replaced by
                        // artwork embedded in the track file.
                        if( info.ArtworkFilepath.Length > 0 )
                        {
                            using( FileStream fs = new FileStream( info.ArtworkFilepath, FileMode.Open, FileAccess.Read ) )
                            {
                                using( Image image = Bitmap.FromStream( fs ) )
                                {
                                    // Copying into a new Bitmap lets both the stream and the
                                    // decoded image be released at the end of the using blocks.
                                    artwork = new Bitmap( image ) ;
                                }
                            }
                        }
                        else
                        {
                            artwork = readDefaultImage_method() ;

                            // Winampは楽曲に直接画像が追加されている場合がある
                            if( info.FilePath.Length > 0 )
                            {
                                try
                                {
                                    // Any failure while reading the tag is swallowed, leaving the
                                    // default image (or null) in place.
                                    NTag.TagReader tr = new NTag.TagReader( info.FilePath ) ;
                                    if( tr.IsValidFile() )
                                    {
                                        tr.Read() ;
                                        NTag.Tag tag = tr.Tag ;

                                        if( tag.Artwork != null )
                                        {
                                            artwork = ( Bitmap )tag.Artwork ;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch( Exception ex )
                    {
                        // Any artwork failure falls back to the default image, so the board still
                        // appears, possibly without a picture.
                        artwork = readDefaultImage_method() ;
                        Generic.UpdateLogFile( ex ) ;
                    }

                    // 表示ﾌｫｰﾑ再作成
                    try
                    {
                        // Only one board exists at a time. A board still animating is stopped and
                        // disposed, so quick track changes replace the popup instead of stacking
                        // several.
                        if( _formBoard != null )
                        {
                            if( _formBoard.IsAnimation )
                            {
                                _formBoard.StopAnimation() ;
                            }
                            _formBoard.Close() ;
                            _formBoard.Dispose() ;
                            _formBoard = null ;
                        }

                        _formBoard = new FormBoard() ;
                        _formBoard.OnBeginAnimationEvent += new EventHandler<EventArgs>( _formBoard_OnBeginAnimationEvent ) ;
                        _formBoard.OnEndAnimationEvent += new EventHandler<EventArgs>( _formBoard_OnEndAnimationEvent ) ;
                        // The board text is produced by info.Format using the TextFormat template
                        // from the settings.
                        _formBoard.InitializeBoard( _appSetting, _skinSetting, new BoardData( info.Format( _appSetting.TextFormat ), artwork ) ) ;
                        // The board is shown topmost without taking focus, then animated. The
                        // end-of-animation handler disposes it.
                        _formBoard.ShowWithoutActiveTopMost( true ) ;
                        _formBoard.StartAnimation() ;
                    }
                    catch( Exception ex )
                    {
                        Generic.UpdateLogFile( ex ) ;
                    }
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _syncObj ) ;
                    }
                }
            } ;

            // この直列化したメソッドの処理が終わることは、イベントに対して必須ではない
            BeginInvoke( method ) ;
        }

        // 使用プレーヤーを切り替える
        private void SwitchUsePlayer()
        {
            // 強制指定の場合は切り替え無効
            if( _forcedPlayerType != PlayerType.Unknwon )
            {
                // A player fixed on the command line cannot be switched from the shortcut key or
                // the search timer.
                return ;
            }

            // イントロ再生動作中は切り替え無効
            if( _timer_Intro.Enabled )
            {
                // Switching is refused while intro mode runs, so a pending fade or skip never
                // targets the other player.
                return ;
            }

            Action method = delegate()
            {
                bool isLocked = false ;
                try
                {
                    isLocked = false ;
                    Monitor.Enter( _syncObj, ref isLocked ) ;

                    // The direction is chosen from the manager's current player, not from the
                    // settings: iTunes goes to Winamp, and anything else goes to iTunes. A switch
                    // always toggles between the two.
                    if( AppMonitorPluginManager.PlayerType == PlayerType.iTunes )
                    {
                        if( AppMonitorPluginManager.SwitchPlugin( PlayerType.Winamp, true ) )
                        {
                            _appSetting.PlayerType = PlayerType.Winamp ;
                            // A balloon tip is shown only when the switch succeeded and balloon
                            // tips are enabled. A failed switch gives no feedback.
                            if( _appSetting.EnableBalloonTip )
                            {
                                _notifyIcon.BalloonTipText = "Wianmpに切り替えたよ！" ;
                                _notifyIcon.ShowBalloonTip( _appSetting.BalloonTipTimeout ) ;
                            }
                        }
                    }
                    else
                    {
                        if( AppMonitorPluginManager.SwitchPlugin( PlayerType.iTunes, true ) )
                        {
                            _appSetting.PlayerType = PlayerType.iTunes ;
                            if( _appSetting.EnableBalloonTip )
                            {
                                _notifyIcon.BalloonTipText = "iTunesに切り替えたよ！" ;
                                _notifyIcon.ShowBalloonTip( _appSetting.BalloonTipTimeout ) ;
                            }
                        }
                    }

                    // 通知アイコンの更新
                    UpdateNotifyIconImage() ;
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _syncObj ) ;
                    }
                }
            } ;

            // 切り替えイベントの排他制御
            BeginInvoke( method ) ;
        }

        /// <summary>
        /// プラグインのイベント処理
        /// </summary>
        private void _timer_Tick( object sender, EventArgs e )
        {
            // The outer catch logs anything thrown, including by the lock handling, so no
            // exception escapes the Tick handler.
            try
            {
                bool isLocked = false ;
                AppMonitorEvent q ;
                int volume ;

                try
                {
                    isLocked = false ;
                    Monitor.Enter( _pluginEventTimer_lockObj, ref isLocked ) ;

                    // All queued events are drained in one tick, in the order the plugin returns
                    // them, so a burst of events is handled without waiting for further ticks.
                    while( AppMonitorPluginManager.PopAppMonitorEvent( out q ) )
                    {
                        switch( q )
                        {
                        case AppMonitorEvent.ChangePlayingTrack:
                            // 楽曲変面イベント

                            // Trackイベントの解釈
                            NotiftTrackInfo() ;

                            break ;
                        case AppMonitorEvent.Connect:
                            // 再生開始イベント

                            // 再生・一時停止状態の変更
                            UpdateNotifyIconImage() ;

                            // フェードインのために、音量を記憶する
                            volume = AppMonitorPluginManager.SoundVolume ;
                            // A negative volume means none was reported, so the previously
                            // remembered user volume is kept as the fade-in target.
                            if( volume >= 0 )
                            {
                                _introFadeUserVolume = volume ;
                            }
                            
                            break ;
                        // On disconnect, the plugin for the configured player is reloaded with
                        // false as the second argument, unlike the startup and switch paths, which
                        // pass true.
                        case AppMonitorEvent.Disconnect:
                            // プレーヤ停止イベント

                            // 再生・一時停止状態の変更
                            UpdateNotifyIconImage() ;

                            // 曲数が異なる時も（＊ iTunesで起こるので）再読み込み
                            AppMonitorPluginManager.ReloadPlugin( _appSetting.PlayerType, false ) ;

                            break ;
                        case AppMonitorEvent.PluginErrorEvent:
                            // エラー通知

                            // エラーログに出力
                            if( AppMonitorPluginManager.LastException != null )
                            {
                                // Plugin errors are only logged; the remaining events keep being
                                // processed.
                                Generic.UpdateLogFile( AppMonitorPluginManager.LastException ) ;
                            }

                            break ;
                        }
                    }
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _pluginEventTimer_lockObj ) ;
                    }
                }
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
            }
        }

        /// <summary>
        /// イントロ再生モード用の処理
        /// </summary>
        private void _timer_Intro_Tick( object sender, EventArgs e )
        {
            // Without a valid plugin the tick does nothing. The timer keeps running until intro
            // mode is turned off.
            if( ! AppMonitorPluginManager.IsValid )
            {
                return ;
            }

            try
            {
                bool isLocked = false ;
                try
                {
                    isLocked = false ;
                    // Each tick first checks whether it is time to leave the track, then advances
                    // any fade by one step. At the WinForms default interval of 100 ms, used here
                    // because none is set, a fade of N steps takes about N × 100 ms.
                    Monitor.Enter( _introTimer_lockObj, ref isLocked ) ;

                    // プレーヤの再生位置が規定値を超えた場合はフェード動作を伴って動く
                    if( AppMonitorPluginManager.PlayerPosition >= _intorChangeNextTime &&
                        ! IsIntroFeading )
                    {
                        // 変更までの残りを再作成（フェード中の音量を取るので、フェードの直前に算出する）
                        UpdateIntroVolumeSetting() ;

                        // The user volume and step are re-read right before fading, so a volume
                        // change made during the track becomes the level to fade from and back to.
                        // With fade-out off, the track is skipped at once through the queued
                        // ControlPlayer.
                        if( _appSetting.EnableIntroFadeout )
                        {
                            // フェードアウト終了時にﾌﾟﾚｰﾔ動作するように変更するのでここでは実行しない
                            _introFadeoutFlag = true ;
                        }
                        else
                        {
                            // 直ぐ動作
                            ControlPlayer( PlayerControl.Next ) ;
                        }
                    }

                    // フェードイン動作
                    if( _introFadeinFlag )
                    {
                        // Example: with user volume 80 and step 8, the volume climbs 8, 16, … 80
                        // over ten ticks, clamping the last step so it never goes past the user
                        // volume.
                        _introFadeCurrentVolume += _introFadeVolumeDelta ;
                        if( _introFadeCurrentVolume >= _introFadeUserVolume )
                        {
                            _introFadeCurrentVolume = _introFadeUserVolume ;
                        }

                        AppMonitorPluginManager.SoundVolume = _introFadeCurrentVolume ;

                        if( _introFadeCurrentVolume >= _introFadeUserVolume )
                        {
                            // Clearing the flag ends the fade-in, so later Next and Prev requests
                            // are no longer dropped by ControlPlayer.
                            _introFadeinFlag = false ;
                        }
                    }
                    // フェードアウト動作
                    else if( _introFadeoutFlag )
                    {
                        // The volume falls by one step per tick toward 0. For example, 80 with
                        // step 8 reaches 0 after ten ticks.
                        _introFadeCurrentVolume -= _introFadeVolumeDelta ;
                        if( _introFadeCurrentVolume <= 0 )
                        {
                            _introFadeCurrentVolume = 0 ;
                        }

                        AppMonitorPluginManager.SoundVolume = _introFadeCurrentVolume ;

                        if( _introFadeCurrentVolume <= 0 )
                        {
                            _introFadeoutFlag = false ;

                            // The fade-out flag is cleared before the request, so when the queued
                            // Next runs, IsIntroFeading is false and the skip is not dropped.
                            // ControlPlayer then recomputes the schedule for the new track.
                            ControlPlayer( PlayerControl.Next ) ;

                            // フェードインしない場合は音量を戻す
                            if( ! _appSetting.EnableIntroFadein )
                            {
                                // Without fade-in, the user volume is restored here at once,
                                // before the queued Next runs; otherwise the new track would stay
                                // silent.
                                AppMonitorPluginManager.SoundVolume = _introFadeUserVolume ;
                            }
                        }
                    }
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _introTimer_lockObj ) ;
                    }
                }
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
            }
        }

        /// <summary>
        /// プレーヤ検索タイマのタイマーコールバック
        /// </summary>
        private void _timer_AppSearch_Tick( object sender, EventArgs e )
        {
            try
            {
                bool isLocked = false ;
                SerachedPlayerTypeFlags res ;

                try
                {
                    isLocked = false ;
                    Monitor.Enter( _appSearchTimer_lockObj, ref isLocked ) ;

                    // 機能が無効な時は終了
                    if( ! _appSetting.EnablePlayerSearch )
                    {
                        // With player search disabled, the tick returns without switching. The
                        // lock is still released in finally.
                        return ;
                    }

                    // サポートしているプレーヤのアプリケーションが起動しているかチェック
                    res = CheckRunningPlayerApp() ;
                    // When both players are running, a switch happens only if forced changes are
                    // enabled, and then only toward the configured priority player.
                    if( res == SerachedPlayerTypeFlags.All )
                    {
                        if( _appSetting.EnableForcedChangePlayer )
                        {
                            switch( _appSetting.PlayerSearchPriority )
                            {
                            case PlayerSearchPriority.iTunes:

                                if( _appSetting.PlayerType != PlayerType.iTunes )
                                {
                                    SwitchUsePlayer() ;
                                }

                                break ;
                            case PlayerSearchPriority.Winamp:

                                if( _appSetting.PlayerType != PlayerType.Winamp )
                                {
                                    SwitchUsePlayer() ;
                                }

                                break ;
                            }
                        }
                    }
                    else if( ( res & SerachedPlayerTypeFlags.iTunes ) == SerachedPlayerTypeFlags.iTunes &&
                             _appSetting.PlayerType != PlayerType.iTunes )
                    {
                        // SwitchUsePlayer toggles rather than targeting a player, and between two
                        // players a toggle from the other one reaches this target. For example,
                        // with only iTunes running while Winamp is set, one toggle selects iTunes.
                        // If the switch is refused, because a player is forced or intro mode is
                        // running, the check repeats on every one-second tick.
                        SwitchUsePlayer() ;
                    }
                    else if( ( res & SerachedPlayerTypeFlags.Winamp ) == SerachedPlayerTypeFlags.Winamp &&
                             _appSetting.PlayerType != PlayerType.Winamp )
                    {
                        SwitchUsePlayer() ;
                    }
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _appSearchTimer_lockObj ) ;
                    }
                }
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
            }
        }

        /// <summary>
        /// イントロ再生モードの設定に必要なユーザ音量の設定と
        /// フェード速度に対する変動幅を更新する
        /// </summary>
        private bool UpdateIntroVolumeSetting()
        {
            // A negative volume means the player could not report one, so the method returns false
            // and leaves the previous user volume and step in place.
            try
            {
                // 現在のボリュームを取得
                int volume = AppMonitorPluginManager.SoundVolume ;
                if( volume < 0 )
                {
                    return  false ;
                }
                // The current volume becomes both the fade-in target and the starting level for a
                // fade-out.
                _introFadeUserVolume = volume ;

                // 変動幅の確定
                if( _appSetting.IntroFadeTime <= 0 )
                {
                    // A zero or negative fade time gives the smallest step, 1.
                    _introFadeVolumeDelta = 1 ;
                }
                else if( _appSetting.IntroFadeTime > 10000 )
                {
                    // 変動幅が正しく設定できないパターンの予防（100で割った値を基準に）
                    _introFadeVolumeDelta = _introFadeUserVolume / 100 ;
                }
                else
                {
                    // フェード時間で変動幅決定
                    _introFadeVolumeDelta = _introFadeUserVolume / Math.Max( _appSetting.IntroFadeTime / 100, 1 ) ;
                }

                // The step is kept between 1 and 100. For example, a time above 10000 ms with
                // volume 60 gives 60 / 100 = 0, which is raised to 1, so the fade always makes
                // progress.
                if( _introFadeVolumeDelta <= 0 )
                {
                    _introFadeVolumeDelta = 1 ;
                }
                else if( _introFadeVolumeDelta > 100 )
                {
                    // 変動幅が正しく設定されていないので１００（音量最大値）で制限
                    _introFadeVolumeDelta = 100 ;
                }
            }
            catch( Exception ex )
            {
                Generic.UpdateLogFile( ex ) ;
                return false ;
            }

            return true ;
        }

        /// <summary>
        /// イントロ再生モードの設定に必要な、いつ、フェード動作を開始するかの時間を更新する
        /// </summary>
        /// <param name="seekCurrentPostion">true = 現在の楽曲の再生時間を基準 / false = 楽曲の開始時間を基準</param>
        private bool UpdateIntroFeadSettting( bool seekCurrentPostion )
        {
            // 簡略化のための内部関数
            Action norInitMethod =  delegate()
            {
                // Setting int.MaxValue means the position can never reach the change time, and
                // clearing both fade flags leaves the intro timer ticking with nothing to do.
                _intorChangeNextTime = int.MaxValue ;
                _introFadeinFlag = false ;
                _introFadeoutFlag = false ;
            } ;

            // プレーヤ情報取得モジュールが有効でない場合は動作できないので終了
            if( ! AppMonitorPluginManager.IsValid )
            {
                // When the plugin is invalid or intro mode is off, the method returns false before
                // any state is touched, so the previous schedule remains.
                return false ;
            }

            // イントロ再生モードが有効でない場合は、設定を変更しても動作するわけではないので終了
            if( ! EnableIntroPlayMode )
            {
                return false ;
            }

            try
            {
                int duration = 0 ;
                int startTime = 0 ;
                // The fade level starts at the user volume; it is lowered to 0 below only when a
                // fade-in will follow.
                _introFadeCurrentVolume = _introFadeUserVolume ;

                // 現在再生中の楽曲情報を取得する
                TrackInfo info = AppMonitorPluginManager.CurrentTrackInfo ;
                if( info != null )
                {
                    // In seconds mode the settings are used directly; otherwise they are
                    // percentages of the track length. For example, with a duration of 240 s,
                    // IntroPlayTime 10 and IntroStartTime 25 give a play length of 24 s starting
                    // at 60 s.
                    if( _appSetting.IntroTimeUnit == IntroTimeUnit.Sec )
                    {
                        duration = _appSetting.IntroPlayTime ;
                        startTime = _appSetting.IntroStartTime ;
                    }
                    else
                    {
                        duration = ( int )( ( ( float )( info.Duration ) * ( float )( _appSetting.IntroPlayTime ) / 100f ) ) ;
                        startTime = ( int )( ( ( float )( info.Duration ) * ( float )( _appSetting.IntroStartTime ) / 100f ) ) ;
                    }

                    // The change time must fall before the track's Duration. Otherwise the track
                    // would end first, and norInitMethod disables the skip for this track.
                    int endTime = 0 ;
                    // When intro mode is turned on mid-track, the play length is counted from the
                    // current position with no fade-in. For example, position 30 s, length 24 s
                    // and a fade of 2000 ms give a change at 30 + 24 + 2 = 56 s.
                    if( seekCurrentPostion )
                    {
                        // 現在の再生位置を取得
                        int currentPosition = AppMonitorPluginManager.PlayerPosition ;
                        if( currentPosition < 0 )
                        {
                            // A negative position, meaning none was reported, counts as the start
                            // of the track.
                            currentPosition = 0 ;
                        }
                        
                        // 規定値到達までの残りを求める
                        endTime = currentPosition + duration ;
                        if( _appSetting.EnableIntroFadeout )
                        {
                            endTime += _appSetting.IntroFadeTime / 1000 ;
                        }
                    }
                    else
                    {
                        // 規定値到達までの残りを求める
                        endTime = startTime + duration ;
                        // From the start of a track, both fades add their length. For example, 60
                        // + 24 + 2 + 2 = 88 s. The fade time is divided with integer arithmetic,
                        // so 1500 ms adds only 1 s.
                        if( _appSetting.EnableIntroFadein )
                        {
                            endTime += _appSetting.IntroFadeTime / 1000 ;
                        }
                        if( _appSetting.EnableIntroFadeout )
                        {
                            endTime += _appSetting.IntroFadeTime / 1000 ;
                        }
                    }


                    // 残りの楽曲情報取得
                    if( endTime < info.Duration )
                    {
                        // 規定値で楽曲を切り替える
                        _intorChangeNextTime = endTime ;

                        // 時間位置指定より前に音量を指定すれば良い様なものだが、
                        // 指定値より前に音量を０にして動作開始とすると、
                        // プレーヤの指定位置に再生位置を移動して、音量０から増やす方法になった場合、
                        // 音量をあげて再生開始したのち、指定の位置へ移動する（０秒位置から再生を開始したように聞こえる）という
                        // 印象を与えるので、「イントロ開始位置指定→音量０」に対してのみ音量０からスタートする

                        if( ! seekCurrentPostion )
                        {
                            // フェードインありで楽曲を開始
                            if( _appSetting.EnableIntroFadein )
                            {
                                // The volume is set to 0 before the seek below, so the jump to the
                                // intro start position is not heard at full volume.
                                AppMonitorPluginManager.SoundVolume = 0 ;
                                _introFadeCurrentVolume = 0 ;

                                _introFadeinFlag = true ;
                            }

                            // イントロ開始位置の指定がある場合は指定の位置から再生する
                            if( _appSetting.IntroStartTime > 0 )
                            {
                                // The seek happens only when IntroStartTime is positive; a zero
                                // start leaves the player wherever the new track began.
                                AppMonitorPluginManager.PlayerPosition = startTime ;
                            }
                        }
                    }
                    else
                    {
                        // 規定値以上になったら楽曲切り替え、はあり得ないので動作なしと判定
                        norInitMethod() ;
                    }
                }
                else
                {
                    // 情報を取得できないので動作なし
                    norInitMethod() ;
                }
            }
            catch( Exception ex )
            {
                // 動作なしと判定
                norInitMethod() ;

                // On any failure the skip is disabled for the track and the method returns false.
                // A missing track info also disables it but still returns true.
                Generic.UpdateLogFile( ex ) ;
                return false ;
            }

            return true ;
        }

        /// <summary>
        /// プレーヤを操作する
        /// </summary>
        /// <param name="type">タイプ</param>
        private void ControlPlayer( PlayerControl type )
        {
            // Without a valid plugin the request is dropped immediately rather than queued.
            if( ! AppMonitorPluginManager.IsValid )
            {
                return ;
            }

            Action method = delegate()
            {
                bool isLocked = false ;

                try
                {
                    isLocked = false ;
                    Monitor.Enter( _syncObj, ref isLocked ) ;

                    // Play, Pause and SwitchPlay are forwarded unchanged; only Next and Prev
                    // interact with intro mode.
                    switch( type )
                    {
                    case PlayerControl.Play:
                        AppMonitorPluginManager.ControlPlayer( PlayerControl.Play ) ;
                        break ;
                    case PlayerControl.Pause:
                        AppMonitorPluginManager.ControlPlayer( PlayerControl.Pause ) ;
                        break ;
                    case PlayerControl.SwitchPlay:
                        AppMonitorPluginManager.ControlPlayer( PlayerControl.SwitchPlay ) ;
                        break ;
                    case PlayerControl.Next:
                        // While a fade is running, Next is dropped, so a manual skip cannot cut
                        // into the fade. The intro timer's own skip after a fade-out passes,
                        // because it clears its flag first.
                        if( ! IsIntroFeading )
                        {
                            AppMonitorPluginManager.ControlPlayer( PlayerControl.Next ) ;
                            if( EnableIntroPlayMode )
                            {
                                // After a manual track change in intro mode, the schedule is
                                // rebuilt from the start of the new track. This includes the
                                // fade-in from 0 and the seek to the intro start position.
                                UpdateIntroFeadSettting( false ) ;
                            }
                        }
                        break ;
                    case PlayerControl.Prev:
                        if( ! IsIntroFeading )
                        {
                            AppMonitorPluginManager.ControlPlayer( PlayerControl.Prev ) ;
                            if( EnableIntroPlayMode )
                            {
                                UpdateIntroFeadSettting( false ) ;
                            }
                        }
                        break ;
                    }
                }
                catch( Exception ex )
                {
                    Generic.UpdateLogFile( ex ) ;
                }
                finally
                {
                    if( isLocked )
                    {
                        Monitor.Exit( _syncObj ) ;
                    }
                }
            } ;

            // The caller returns at once, and the request runs later on the UI thread under
            // _syncObj, in order with the other queued actions. This lets the intro timer request
            // a skip while holding its own lock.
            BeginInvoke( method ) ;
        }

        #endregion ----------------------------------------------------------------
    }
}
