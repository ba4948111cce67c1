/*
 * Per-frame animation steps that all write into one shared AnimationData. A caller invokes Execute
 * once per frame, and each subclass updates the alpha, location or text source position in
 * e.DrawingInfo, sets e.IsFinish when done, and may clear e.IsRedraw. Timed animations turn a
 * duration and a frame step in milliseconds into a frame count by integer division. A count of
 * zero, or text that already fits the view, marks them finished at construction. Once finished,
 * Execute no longer advances; it sets e.IsFinish again and, depending on the class, rewrites the
 * end value or clears IsRedraw.
 */
using System.Drawing;

namespace NauPlaying.Skin
{
    /// <summary>
    /// アニメーションのやりとりをする為のクラス.
    /// </summary>
    public class AnimationData
    {
        /// <summary>
        /// 描画情報.
        /// </summary>
        public DrawingInfo DrawingInfo { get; set; }

        /// <summary>
        /// アニメーションが終了しているかどうか.
        /// </summary>
        public bool IsFinish { get; set; }

        /// <summary>
        /// 再描画が必要かどうか.
        /// </summary>
        public bool IsRedraw { get; set; }

        // コンストラクタ.
        public AnimationData()
        {
            // DrawingInfo starts null, so the caller must assign it before fade, constant-alpha,
            // location or scroll animations write through it.
            this.DrawingInfo = null;
            this.IsFinish = false;
            // The animations here only ever set IsRedraw to false and never back to true, so
            // resetting it between frames is up to the caller.
            this.IsRedraw = true;
        }
    }

    /// <summary>
    /// アニメーションの基本クラス.
    /// </summary>
    public abstract class Animation
    {
        // アニメーションを実行する.
        // e の内容は変更することで、その値を返すことになる。
        // 擬似的に参照渡し('ref')となる。
        // e.IsFinishプロパティをtrueにすると、Animationクラスの
        // IsFinishプロパティも自動的にtrueになる。
        /// <summary>
        /// アニメーションを実行する.
        /// 引数は参照渡しと同じように動作する.
        /// </summary>
        /// <param name="e">AnimationData 方向情報.</param>
        public abstract void Execute(AnimationData e);

        /// <summary>
        /// このアニメーションが終了しているかどうか.
        /// </summary>
        public bool IsFinish { get; protected set; }

        public Animation()
        {
            // Subclass constructors may turn this to true straight away when they have no frames
            // to run.
            IsFinish = false;
        }
    }

    /// <summary>
    /// フェードアニメーション.
    /// </summary>
    public class FadeAnimation : Animation
    {
        // 現在のアルファ値.
        float _currentAlpha;

        // 1フレーム毎に変化するアルファ値の値.
        // Fade-in アニメーション時は正の値、
        // Fade-out ならば負の値である。
        float _deltaAlpha;

        /// <summary>
        /// trueなら徐々に表示するアニメーション。
        /// falseなら徐々に消えるアニメーション.
        /// </summary>
        public bool IsFadein { get; private set; }

        // コンストラクタ.
        /// <summary>
        /// アニメーションコンストラクタ.
        /// </summary>
        /// <param name="total">アニメーションにかける時間[ms].</param>
        /// <param name="step">1フレーム毎の変化量[ms].</param>
        /// <param name="fadein">徐々に表示するならtrue,徐々に消えるならfalse.</param>
        public FadeAnimation(int total, int step, bool fadein)
        {
            IsFadein = fadein;

            // Frame count: total 500 and step 50 give 10 frames, so alpha changes by 0.1 per call.
            int cnt = total / step;
            if (cnt > 0)
            {
                if (IsFadein)
                {
                    _currentAlpha = 0.0f;
                    // A fade-in writes 0, 0.1, 0.2 and so on, and finishes on the call where the
                    // accumulated value reaches 1.0, writing exactly 1.0.
                    _deltaAlpha = 1.0f / cnt;
                }
                else
                {
                    _currentAlpha = 1.0f;
                    _deltaAlpha = -1.0f / cnt;
                }
            }
            else
            {
                _currentAlpha = 0;
                // Deltas stay zero because Execute returns early for a finished fade and never
                // advances it.
                _deltaAlpha = 0;

                IsFinish = true;
            }
        }

        // 対象の描画情報のAlpha状態を操作します。
        /// <summary>
        /// アニメーションを実行する.
        /// 引数は参照渡しと同じように動作する.
        /// </summary>
        /// <param name="e">AnimationData 方向情報.</param>
        public override void Execute(AnimationData e)
        {
            if (IsFinish)
            {
                // A finished fade draws its end alpha: shown after a fade-in, hidden after a
                // fade-out (a fade shorter than one step ends here at once).
                e.DrawingInfo.Alpha = IsFadein ? 1.0f : 0.0f;
                IsFinish = true;
                e.IsFinish = true;
                return;
            }

            if (IsFadein)
            {
                // The current value is written before it is advanced, so the first call shows the
                // start alpha: 0 for a fade-in, 1 for a fade-out.
                if (_currentAlpha >= 1.0f)
                {
                    IsFinish = true;
                    e.IsFinish = true;
                    e.DrawingInfo.Alpha = 1.0f;
                }
                else
                {
                    e.DrawingInfo.Alpha = _currentAlpha;
                }
            }
            else
            {
                if (_currentAlpha <= 0.0f)
                {
                    IsFinish = true;
                    e.IsFinish = true;
                    e.DrawingInfo.Alpha = 0.0f;
                }
                else
                {
                    e.DrawingInfo.Alpha = _currentAlpha;
                }
            }

            // Advancing after the write lets the value overshoot; the next call catches the
            // overshoot and writes the exact end alpha instead.
            _currentAlpha += _deltaAlpha;
        }
    }

    /// <summary>
    /// 一時停止アニメーション.
    /// </summary>
    public class StopAnimation : Animation
    {
        /// <summary>
        /// 一時停止の時間[ms].
        /// </summary>
        public int StopTime { get; private set; }

        int _totalCount;   // 実際には停止する時間。
        int _currentCount; // 現在の停止している時間。

        // コンストラクタ.
        /// <summary>
        /// アニメーションコンストラクタ.
        /// </summary>
        /// <param name="stop">アニメーションにかける時間[ms].</param>
        /// <param name="step">1フレーム毎の変化量[ms].</param>
        public StopAnimation(int stop, int step)
        {
            StopTime = stop;
            // Stop 1000 and step 50 give 20; since _currentCount starts at 0 and is checked before
            // it is incremented, the pause finishes on the 21st call.
            _totalCount = stop / step;
            _currentCount = 0;

            // カウンタが０ならば即Finish扱いにする。
            if (_totalCount == 0)
                IsFinish = true;
        }

        // 対象の描画情報の再描画状態を操作します。
        // ただ一時停止する＝今までどおりの描画情報を維持しつつ
        // 再描画しない状態。
        /// <summary>
        /// アニメーションを実行する.
        /// 引数は参照渡しと同じように動作する.
        /// </summary>
        /// <param name="e">AnimationData 方向情報.</param>
        public override void Execute(AnimationData e)
        {
            // DrawingInfo is never touched here, and every call, finished or not, clears IsRedraw
            // so the last drawn frame stays as it is.
            if (IsFinish)
            {
                IsFinish = true;
                e.IsFinish = true;
                e.IsRedraw = false;
                return;
            }

            if (_currentCount >= _totalCount)
            {
                IsFinish = true;
                e.IsFinish = true;
                e.IsRedraw = false;
            }
            else
            {
                e.IsRedraw = false;
            }

            _currentCount++;
        }
    }

    /// <summary>
    /// 一定の透明度を維持するアニメーション.
    /// </summary>
    public class ConstAlphaAnimation : Animation
    {
        /// <summary>
        /// アルファ値.
        /// </summary>
        public float Alpha { get; private set; }   // ここで指定したアルファ値になるよ。

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="alpha">指定するアルファ値.</param>
        public ConstAlphaAnimation(float alpha)
        {
            this.Alpha = alpha;
        }

        // 対象の描画情報のAlpha状態を操作します。
        /// <summary>
        /// アニメーションを実行する.
        /// 引数は参照渡しと同じように動作する.
        /// </summary>
        /// <param name="e">AnimationData 方向情報.</param>
        public override void Execute(AnimationData e)
        {
            if (IsFinish)
            {
                IsFinish = true;
                e.IsFinish = true;
                e.IsRedraw = false;
                return;
            }

            // Takes effect in one call: the alpha is written and the animation finishes, while
            // IsRedraw is left as the caller set it so that frame can redraw; later calls only
            // clear IsRedraw.
            e.DrawingInfo.Alpha = Alpha;
            IsFinish = true;
            e.IsFinish = true;
        }
    }

    /// <summary>
    /// ロケーションを変更するアニメーション.
    /// </summary>
    public class ChangeLocationAnimation : Animation
    {
        /// <summary>
        /// 表示位置.
        /// </summary>
        public Point Location { get; private set; }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="location">表示位置.</param>
        public ChangeLocationAnimation(Point location)
        {
            this.Location = location;
        }

        // 対象の描画情報の表示位置を操作します。
        /// <summary>
        /// アニメーションを実行する.
        /// 引数は参照渡しと同じように動作する.
        /// </summary>
        /// <param name="e">AnimationData 方向情報.</param>
        public override void Execute(AnimationData e)
        {
            if (IsFinish)
            {
                IsFinish = true;
                e.IsFinish = true;
                e.IsRedraw = false;
                return;
            }

            // Also finishes in one call, but unlike ConstAlphaAnimation it clears IsRedraw on that
            // same call.
            e.DrawingInfo.Location = Location;
            IsFinish = true;
            e.IsFinish = true;
            e.IsRedraw = false;
        }
    }

    /// <summary>
    /// スクロールアニメーション.
    /// テキストを指定幅でスクロールする。
    /// </summary>
    public class ScrollAnimation : Animation
    {
        /// <summary>
        /// 表示領域の幅.
        /// </summary>
        public int ViewWidth { get; private set; }

        /// <summary>
        /// 現在のスクロール値.
        /// </summary>
        int _currentPos;

        /// <summary>
        /// テキストの幅.
        /// </summary>
        public int TextWidth { get; private set; }

        /// <summary>
        /// テキストのスクロー幅.
        /// </summary>
        public int PixelStep { get; private set; }

        /// <summary>
        /// 終了値.
        /// </summary>
        int _endPos;
        /// <summary>
        /// Start position; used only to initialise _currentPos.
        /// </summary>
        int _beginPos;

        /// <summary>
        /// デルタ値,フレーム間での変化値.
        /// </summary>
        int _deltaPos;

        /// <summary>
        /// スクロール方向、false時はスクロール戻り。
        /// </summary>
        public bool IsFowardScrool { get; private set; }

        /// <summary>
        /// スクロールの加速度.
        /// </summary>
        public float ScrollAcceleration { get; private set; }

        /// <summary>
        /// スクロールを実行した回数.
        /// </summary>
        public int ScrollCount { get; private set; }

        /// <summary>
        /// Number of Execute calls made so far; with acceleration it scales the per-frame offset.
        /// </summary>
        int _count;

        /// <summary>
        /// 加速度の有無.
        /// </summary>
        bool _enableAcceleration;

        /// <summary>
        /// 最大値.
        /// </summary>
        float _maxDeltaPos;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="viewWidth">表示領域の幅.</param>
        /// <param name="textWidth">テキストの幅.</param>
        /// <param name="pixelStep">テキストのスクロール幅.</param>
        /// <param name="acc">加速度. 0.0f以下で加速しない.</param>
        /// <param name="foward">スクロール方向、falseの場合はスクロール戻り.</param>
        public ScrollAnimation(int viewWidth, int textWidth, int pixelStep, float acc, bool foward)
        {
            this.ViewWidth = viewWidth;
            this.TextWidth = textWidth;
            this.PixelStep = pixelStep;
            this.IsFowardScrool = foward;
            this.ScrollAcceleration = acc;

            _count = 0;

            // Scrolling runs only when the text is wider than the view; otherwise the animation is
            // finished at construction and keeps showing position 0.
            if (this.TextWidth > ViewWidth)
            {
                #region テキストが表示領域の幅を超えるのでスクロールを実際に行う。

                // Example: view 100, text 250 and step 5 give extent 150 and ScrollCount 30; a
                // forward run goes from 0 to 150, a backward run from 150 to 0.
                int extent = textWidth - viewWidth;
                if (extent <= 0)
                    ScrollCount = 0;
                else
                    ScrollCount = extent / pixelStep;
                if (IsFowardScrool)
                {
                    _beginPos = 0;
                    _endPos = this.TextWidth - this.ViewWidth;
                    _deltaPos = this.PixelStep;
                    _currentPos = _beginPos;
                }
                else
                {
                    _beginPos = this.TextWidth - ViewWidth;
                    _endPos = 0;
                    _deltaPos = -this.PixelStep;
                    _currentPos = _beginPos;
                }
                #endregion
            }
            else
            {
                #region テキストが表示領域の幅以下なので、表示するのみと後片付け。

                _currentPos = 0;
                _beginPos = 0;
                _endPos = 0;
                _deltaPos = 0;

                IsFinish = true;
                #endregion
            }

            if (ScrollAcceleration > 0)
            {
                // The acceleration cap is ten steps per frame, signed like _deltaPos: 50 forward
                // or -50 backward for step 5.
                _maxDeltaPos = _deltaPos * 10;//高速でスクロール
                _enableAcceleration = true;
            }
            else
            {
                _maxDeltaPos = _deltaPos;//通常スクロール
                _enableAcceleration = false;
            }
        }

        // 対象の描画情報のスクロール位置を操作します。
        /// <summary>
        /// アニメーションを実行する.
        /// 引数は参照渡しと同じように動作する.
        /// </summary>
        /// <param name="e">AnimationData 方向情報.</param>
        public override void Execute(AnimationData e)
        {
            #region 再描画しない。
            if (IsFinish)
            {
                // Keeps showing the end position; for text that fits, _endPos is 0.
                e.DrawingInfo.TextSrcPos = _endPos;
                IsFinish = true;
                e.IsFinish = true;
                e.IsRedraw = false;
                return;
            }
            #endregion

            if (IsFowardScrool)
            {
                // A position past the end is never shown: once _currentPos reaches or passes
                // _endPos, the end value itself is written and the scroll finishes.
                if (_currentPos >= _endPos)
                {
                    IsFinish = true;
                    e.IsFinish = true;
                    e.DrawingInfo.TextSrcPos = _endPos;
                }
                else
                {
                    e.DrawingInfo.TextSrcPos = _currentPos;
                }
            }
            else
            {
                if (_currentPos <= _endPos)
                {
                    IsFinish = true;
                    e.IsFinish = true;
                    e.DrawingInfo.TextSrcPos = _endPos;
                }
                else
                {
                    e.DrawingInfo.TextSrcPos = _currentPos;
                }
            }

            if (_enableAcceleration)
            {
                // The offset grows linearly with the call count and starts at 0, so the first
                // accelerated frame does not move; acc 2 gives 0, 2, 4 and so on until it hits the
                // cap of 50 on the 26th call.
                float offsetAcc = _count * this.ScrollAcceleration;

                if (IsFowardScrool)
                {
                    if (offsetAcc > _maxDeltaPos)
                    {
                        offsetAcc = _maxDeltaPos;
                    }
                }
                else
                {
                    // Backward runs negate the offset and clamp it at the negative cap.
                    offsetAcc = 0 - offsetAcc;                  
                    if(offsetAcc < _maxDeltaPos) {
                        offsetAcc = _maxDeltaPos;
                    }               
                }

                // The int cast truncates toward zero, so with acc 0.3 the first four calls
                // (offsets 0, 0.3, 0.6, 0.9) move nothing.
                _currentPos += (int)offsetAcc;
            }
            else
            {
                // Without acceleration the position changes by exactly pixelStep on each call.
                _currentPos += _deltaPos;
            }
            _count++;
        }
    }
}
