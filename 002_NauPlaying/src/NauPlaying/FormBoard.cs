/*
 * Shows a borderless layered window that plays a queue of display animations: move to the board
 * location, fade in or jump to full opacity, optional text scrolling with pauses, an optional fade
 * out, and a final zero-alpha step. InitializeBoard deep-copies the settings and playback data,
 * prepares the skin bitmaps, text and artwork, and builds the queue. StartAnimation then starts
 * the timer, and each tick runs the head of the queue against one shared DrawingInfo, repaints the
 * window when asked, and removes the head once it reports finished. When the queue empties or an
 * animation throws, the timer stops and OnEndAnimationEvent fires. Mouse and key input close the
 * form with OK or Cancel, and the client area drags like a caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NauPlaying.Skin;
using Win32SDK;

namespace NauPlaying
{
    /// <summary>
    /// 再生ボード用フォーム。
    /// </summary>
    public class FormBoard : FormLayeredWindow
    {
        private IContainer components;                  // フォーム部品コンテナ
        private Timer _timer;                           // 表示アニメーションタイマー
        private AppSetting _appSetting;                 // ボード設定
        private SkinSetting _skinSetting;               // スキン設定
        private SkinRender _skinRender;                 // スキン描画
        /// <summary>
        /// Created anew by InitializeBoard and passed to every queued animation in turn, so each
        /// animation starts from the location and alpha the previous one left behind.
        /// </summary>
        private DrawingInfo _drawInfo;                  // 描画情報
        private BoardData _boardData;                   // 再生情報
        /// <summary>
        /// Consumed from the front by the timer: only index 0 runs, and it is removed when it
        /// finishes.
        /// </summary>
        private List<Animation> _animations;            // アニメーション
    
        /// <summary>
        /// 初期化済みかどうかを取得する。
        /// </summary>
        public bool IsInitialized
        {
            get;
            private set;
        }

        /// <summary>
        /// 表示アニメーションの実行状態を取得する。
        /// </summary>
        public bool IsAnimation
        {
            // Becomes false when the queue empties, an animation throws, StopAnimation is called
            // or the form closes.
            get { return _timer.Enabled; }
        }

        /// <summary>
        /// 現在のカーソルを取得・設定する。
        /// </summary>
        public Cursor CurrentCursor
        {
            get;
            set;
        }

        /// <summary>
        /// 再生ボードアニメーションがスタートしたときに呼び出される。
        /// </summary>
        public event EventHandler<EventArgs> OnBeginAnimationEvent;

        /// <summary>
        /// 再生ボードアニメーションが終了したときに呼び出される。
        /// </summary>
        public event EventHandler<EventArgs> OnEndAnimationEvent;

        /// <summary>
        /// 初期化する。
        /// </summary>
        public FormBoard()
        {
            IsInitialized = false;
            _skinRender = new SkinRender();
            // Null leaves the system cursor unchanged in WndProc.
            CurrentCursor = null;

            // Creates _timer, which IsAnimation and the other methods use, so it must run in the
            // constructor.
            InitializeComponent();
        }

        /// <summary>
        /// フォームプロセスをオーバーライドする。
        /// </summary>
        /// <param name="m">メッセージ</param>
        protected override void WndProc(ref Message m)
        {
            // マウスカーソルが指定されている場合は設定する
            if ((m.Msg == Win32.WM_NCMOUSEMOVE) || (m.Msg == Win32.WM_NCLBUTTONDOWN))
            {
                if (CurrentCursor != null)
                {
                    // Non-client messages are where mouse activity lands here, because client hits
                    // are reported as caption hits further down.
                    Cursor.Current = CurrentCursor;
                }
            }

            // ダブルクリックされたらOKボタンが押されたことにする
            if (m.Msg == Win32.WM_NCLBUTTONDBLCLK)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
                // Handled here and returned without calling base.WndProc, so default caption
                // double-click handling never sees it.
                m.Result = IntPtr.Zero;
                return;
            }

            // 右クリックされたらキャンセルボタンが押されたことにする
            if (m.Msg == Win32.WM_NCRBUTTONDOWN)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                m.Result = IntPtr.Zero;
                // Same as the double-click case: the message stops here and the form closes with
                // Cancel.
                return;
            }

            // ウインドウにマウスイベントを渡した際、
            // 本来はクライアントクリックを返してくるべきところをキャプション操作だとみなす
            base.WndProc(ref m);
            // base.WndProc runs first so the default hit-test result exists before it is
            // rewritten.
            if (m.Msg == Win32.WM_NCHITTEST)
            {
                if (m.Result.ToInt32() == User32.HTCLIENT)
                {
                    // Win32 then treats a press in the client area as a press on the caption, so
                    // dragging moves the window and clicks arrive as the WM_NC messages handled
                    // above.
                    m.Result = (IntPtr)User32.HTCAPTION;
                }
            }
        }

        /// <summary>
        /// ダイアログキーを処理する。
        /// </summary>
        /// <param name="keyData">キーデータ</param>
        /// <returns>効果</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter closes with OK and Escape with Cancel, each returning false after Close; any
            // other key returns true without reaching base, so it counts as handled.
            switch (keyData)
            {
                case Keys.Return:
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    return false;

                case Keys.Escape:
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 表示時の処理。
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void FormBoard_Load(object sender, EventArgs e)
        {
            // なにもしない
        }

        /// <summary>
        /// フォームを閉じる前に行う動作。
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント引数</param>
        private void FormBoard_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_timer.Enabled)
            {
                // Stopping first keeps a tick from drawing with the render object disposed just
                // below.
                _timer.Stop();
            }

            // 描画オブジェクトの破棄
            _skinRender.Dispose();
            // From here on _skinRender is null, so InitializeBoard, Preview and StartAnimation
            // must not be called on a closed board.
            _skinRender = null;
        }

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="appSetting">アプリケーション設定</param>
        /// <param name="skinSettings">スキン設定</param>
        /// <param name="data">再生情報</param>
        public void InitializeBoard(AppSetting appSetting, SkinSetting skinSettings, BoardData data)
        {
            // Deep copies keep later changes to the caller's objects from affecting a board that
            // is already set up.
            _appSetting = appSetting.DeepCopy();
            _skinSetting = skinSettings.DeepCopy();
            _boardData = data.DeepCopy();
            _drawInfo = new DrawingInfo();

            // 描画用のビットマップを初期化する
            _skinRender.InitilizeBitmaps(_appSetting, _skinSetting);

            // スキン上の描画テキストとアートワークをセットする
            if (_skinSetting.EnableArtwork)
            {
                // Artwork is read from the passed data, not from the copy in _boardData.
                _skinRender.SetArtwork(data.Artwork);
            }
            // The scroll steps below read IsScrollText and TextDrawingSize after the text has been
            // set.
            _skinRender.SetText(data.Text);

            // 表示アニメーションをルール構成する
            AppSetting settings = _appSetting;

            // アニメーションの更新間隔を設定する
            _timer.Interval = settings.StepTime;
            // A new list replaces whatever remained from an earlier run.
            _animations = new List<Animation>();

            // Step1 : 表示位置へ移動するアニメーション
            if (settings.EnablePlayerBoardLocation)
            {
                // The first step is always a location change; unknown player types and a disabled
                // per-player option both fall back to BoardLocation.
                switch (settings.PlayerType)
                {
                    case PlayerType.iTunes:
                        _animations.Add(new ChangeLocationAnimation(settings.iTunesBoardLocation));
                        break;
                    case PlayerType.Winamp:
                        _animations.Add(new ChangeLocationAnimation(settings.WinampBoardLocation));
                        break;
                    default:
                        _animations.Add(new ChangeLocationAnimation(settings.BoardLocation));
                        break;
                }
            }
            else
            {
                _animations.Add(new ChangeLocationAnimation(settings.BoardLocation));
            }

            // 表示時フェードイン指定 > Step2 : 徐々に表示していくアニメーション
            if (settings.FadeinTime > 0)
            {
                _animations.Add(new FadeAnimation(settings.FadeinTime, settings.StepTime, true));
            }
            else
            {
                // Without a fade-in, alpha is set straight to fully opaque.
                _animations.Add(new ConstAlphaAnimation(1.0f));
            }

            // スクロールモード1 : 表示時停止 > Step3 表示文字列が長い場合は自動スクロール > Step4 表示時停止
            // スクロールモード2 : 表示時停止 > Step3 表示文字列が長い場合は自動スクロール > Step4 表示時停止 > 表示文字列が長い場合は逆方向に自動スクロール > Step5 表示時停止
            // スクロールモード既定値 : Step6 表示時停止
            switch (settings.ScrollMode)
            {
                case ScrollMode.Mode1:
                    {
                        // Text that needs no scrolling just pauses for NoneScrollStopTime.
                        if (_skinRender.IsScrollText)
                        {
                            Rectangle rect = _skinSetting.TextDispRect;
                            ScrollAnimation scroll = new ScrollAnimation(rect.Width, _skinRender.TextDrawingSize.Width, settings.ScrollStep, settings.ScrollAcceleration, true);
                            _animations.Add(scroll);
                            _animations.Add(new StopAnimation(settings.ScrollStopTime, settings.StepTime));
                            // Example: ScrollCount 40, StepTime 50 and ScrollStopTime 1000 give
                            // 40*50+1000 = 3000 ms; with NoneScrollStopTime 5000 a further 2000 ms
                            // stop is added.
                            int elapsedTime = scroll.ScrollCount * settings.StepTime + settings.ScrollStopTime;
                            // When scrolling already takes at least NoneScrollStopTime no extra
                            // stop is added, so the board never stays shorter than
                            // NoneScrollStopTime.
                            if (elapsedTime < settings.NoneScrollStopTime)
                            {
                                // 1折り返し分の時間を差し引いた分だけ停止する
                                _animations.Add(new StopAnimation(settings.NoneScrollStopTime - elapsedTime, settings.StepTime));
                            }
                        }
                        else
                        {
                            _animations.Add(new StopAnimation(settings.NoneScrollStopTime, settings.StepTime));
                        }
                    }
                    break;
                case ScrollMode.Mode2:
                    {
                        if (_skinRender.IsScrollText)
                        {
                            Rectangle rect = _skinSetting.TextDispRect;
                            ScrollAnimation scroll1 = new ScrollAnimation(rect.Width, _skinRender.TextDrawingSize.Width, settings.ScrollStep, settings.ScrollAcceleration, true);
                            // Same width and speed as scroll1 but with the last argument false, so
                            // it runs back the other way.
                            ScrollAnimation scroll2 = new ScrollAnimation(_skinSetting.TextDispRect.Width, _skinRender.TextDrawingSize.Width, settings.ScrollStep, settings.ScrollAcceleration, false);
                            _animations.Add(scroll1);
                            _animations.Add(new StopAnimation(settings.ScrollStopTime, settings.StepTime));
                            _animations.Add(scroll2);
                            _animations.Add(new StopAnimation(settings.ScrollStopTime, settings.StepTime));
                            // Example: two 40-step scrolls at StepTime 50 plus two 1000 ms stops
                            // give 80*50+2000 = 6000 ms; with NoneScrollStopTime 8000 a 2000 ms
                            // stop follows.
                            int ellapsedTime = (scroll1.ScrollCount + scroll2.ScrollCount) * settings.StepTime + settings.ScrollStopTime * 2;
                            if (ellapsedTime < settings.NoneScrollStopTime)
                            {
                                // 1往復折り返し分の時間を差し引いた分だけ停止する
                                _animations.Add(new StopAnimation(settings.NoneScrollStopTime - ellapsedTime, settings.StepTime));
                            }
                        }
                        else
                        {
                            _animations.Add(new StopAnimation(settings.NoneScrollStopTime, settings.StepTime));
                        }
                    }
                    break;
                default:
                    // Any other mode shows the board still for NoneScrollStopTime.
                    _animations.Add(new StopAnimation(settings.NoneScrollStopTime, settings.StepTime));
                    break;
            }

            // 表示時フェードアウト指定 > Step7 : 徐々に表示を消していくアニメーション
            if (settings.FadeoutTime > 0)
            {
                // With FadeoutTime 0 the queue goes straight to the zero-alpha step.
                _animations.Add(new FadeAnimation(settings.FadeoutTime, settings.StepTime, false));
            }

            // Step9 : 実行終了
            _animations.Add(new ConstAlphaAnimation(0.0f));

            // Lets StartAnimation run once; it clears this flag again.
            this.IsInitialized = true;
        }

        /// <summary>
        /// 表示アニメーションを実行する。
        /// </summary>
        public void StartAnimation()
        {
            // InitializeBoard must come first; calling StartAnimation before it does nothing.
            if (!IsInitialized)
            {
                return;
            }

            if (IsAnimation)
            {
                // A second start while the timer is running is ignored.
                return;
            }

            // The queue is consumed as it plays, so another run needs a fresh InitializeBoard.
            this.IsInitialized = false;

            if (this.OnBeginAnimationEvent != null)
            {
                // The begin event is raised synchronously, before the first tick can happen.
                OnBeginAnimationEvent(this, new EventArgs());
            }

            _timer.Start();
        }

        /// <summary>
        /// 表示アニメーションを強制終了する。
        /// </summary>
        public void StopAnimation()
        {
            if (!IsAnimation)
            {
                return;
            }

            // Only the timer stops: the rest of the queue is kept and no end event fires, and
            // since IsInitialized is already false, StartAnimation will not resume it.
            _timer.Stop();
        }

        /// <summary>
        /// 指定した位置と透明度で再生ボードのプレビューを描画する。
        /// </summary>
        /// <param name="alpha">透明度 : 0.0 ～ 1.0</param>
        /// <param name="location">表示位置</param>
        public void Preview(float alpha, Point location)
        {
            // Uses its own DrawingInfo and animation, so the queue and _drawInfo stay untouched.
            ConstAlphaAnimation preview = new ConstAlphaAnimation(alpha);
            AnimationData data = new AnimationData();

            // 引数で指定された透明度と表示位置の情報を作る
            data.DrawingInfo = new DrawingInfo();
            data.DrawingInfo.Alpha = alpha;
            data.DrawingInfo.Location = location;

            // Execute fills in data, and IsRedraw decides whether anything is painted.
            preview.Execute(data);

            // 結果を反映する
            if (data.IsRedraw)
            {
                // Location is moved, then the skin re-rendered, then the bitmap pushed to the
                // layered window, the same order the timer uses.
                this.Location = data.DrawingInfo.Location;
                _skinRender.UpdateBoard(data.DrawingInfo);
                this.SetLayeredWindow(_skinRender.LayerBitmap);
            }
        }

        /// <summary>
        /// 再生ボードの表示アニメーション。
        /// </summary>
        /// <param name="sender">イベント発生者</param>
        /// <param name="e">イベント引数</param>
        private void _timer_Tick(object sender, EventArgs e)
        {
            AnimationData data = new AnimationData();
            // The shared _drawInfo lets values set by one tick carry into the next.
            data.DrawingInfo = _drawInfo;

            // アニメーションを実行する
            try
            {
                // Only the head runs on each tick, once per StepTime interval.
                _animations[0].Execute(data);

                if (data.IsRedraw)
                {
                    this.Location = _drawInfo.Location;
                    _skinRender.UpdateBoard(_drawInfo);
                    this.SetLayeredWindow(_skinRender.LayerBitmap);
                }
            }
            catch (Exception ex)
            {
                // An exception drops all remaining steps and stops the timer, so no further ticks
                // run before the message box and end event.
                _animations.Clear();
                _timer.Stop();
                MessageBox.Show("アニメーション実行中に例外が発生しました。" + ex.Message, "なう、ぷれ～いんぐ！");
                if (this.OnEndAnimationEvent != null)
                {
                    OnEndAnimationEvent(this, new EventArgs());
                }

                return;
            }

            // アニメーションが終了していたら、
            //  残りのアニメーションがまだあれば削除して続行、
            //  なければタイマーを止める。
            if (data.IsFinish)
            {
                // The next tick runs the following animation with the same DrawingInfo.
                _animations.RemoveAt(0);
                // An empty queue ends the run: the timer stops and the end event fires once.
                if (_animations.Count <= 0)
                {
                    _timer.Stop();
                    if (this.OnEndAnimationEvent != null)
                    {
                        OnEndAnimationEvent(this, new EventArgs());
                    }
                }
            }
        }

    #region コンポーネント デザイナ
        /// <summary>
        /// 後始末する。
        /// </summary>
        /// <param name="disposing">マネージ フォーム コンポーネントを削除するか</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the timer, so disposing it disposes the timer too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// コンポーネントデザイナでは、必要なメソッドです。
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // _timer
            // 
            this._timer.Tick += new System.EventHandler(this._timer_Tick);
            // 
            // FormBoard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 90);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBoard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "レイヤードウインドウ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBoard_FormClosing);
            this.Load += new System.EventHandler(this.FormBoard_Load);
            this.ResumeLayout(false);

        }
    #endregion
    }
}
