/*
 * Draws an editable rectangle selection onto its own ARGB bitmap and works out which handle or
 * area lies under a pointer position. To drag, a caller hit-tests a point with HitTest and sets
 * IsMoving to true. It then passes the hit type and the total offset since the drag began to
 * StretchRegionRect, and calls UpdateRegionRect to redraw from the preview rectangle. Setting
 * IsMoving to false commits the preview. Stretching clamps the rectangle to the bitmap bounds and
 * to MinimumRegionSize. IsSquareMode keeps corner drags square and also removes the edge handles
 * from both drawing and hit-testing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace NauPlaying
{
    public class RegionRectEditor : IDisposable
    {
        /// <summary>
        /// Each redraw calls Clear, which disposes this bitmap and creates a new one, so a bitmap
        /// taken from RegionRectBtmap is disposed by the next redraw; read the property again after
        /// redrawing.
        /// </summary>
        Bitmap _drawingBmp;
        public Bitmap RegionRectBtmap
        {
            get { return _drawingBmp; }
        }

        bool _isMoving;
        public bool IsMoving
        {
            get { return _isMoving; }
            // Setting true copies the committed rectangle into the preview; setting false commits
            // the preview, whatever it holds, and resets it, so two false settings in a row leave
            // the committed rectangle equal to the reset RectangleV.
            set
            {
                if (value == true)
                {
                    _movingRegionRect = _regionRect;
                }
                else
                {
                    _regionRect = _movingRegionRect;
                    _movingRegionRect = new RectangleV();
                }
                _isMoving = value;
            }
        }

        RectangleV _regionRect;
        /// <summary>
        /// Reads and writes only the committed rectangle; during a drag the shape being shown is in
        /// MovingRegionRect.
        /// </summary>
        public Rectangle RegionRect
        {
            get { return (Rectangle)_regionRect; }
            set { _regionRect = new RectangleV(value); }
        }

        RectangleV _movingRegionRect;
        /// <summary>
        /// Overwritten from _regionRect at the start of every StretchRegionRect call, then adjusted
        /// by that call's offset.
        /// </summary>
        public RectangleV MovingRegionRect
        {
            get { return _movingRegionRect; }
        }

        public Size Size { get; private set; }
        /// <summary>
        /// Smallest width and height a stretch may leave; the constructor sets 10 by 10.
        /// </summary>
        public Size MinimumRegionSize { get; set; }

        public int VertexCircleR { get; set; }
        public int HitMargin { get; set; }

        public Color VertexCircleFillColor { get; set; }
        public Color RgnFillColor { get; set; }
        public Color LinePenColor { get; set; }

        public bool IsSquareMode { get; set; }

        // クリックカウンタエディット用。
        public string Text { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }

        // コンストラクタ。
        public RegionRectEditor(Size size)
        {
            #region 初期化です。

            // サイズの変更。
            Size = size;

            // 最小矩形サイズ。
            MinimumRegionSize = new Size(10, 10);

            // 矩形領域。
            _regionRect = new RectangleV(new Point(10, 10), new Size(20, 20));

            // 頂点円の半径。
            VertexCircleR = 3;

            // あたり判定でのマージン。
            HitMargin = 3;

            // 頂点円の塗りつぶし色。
            VertexCircleFillColor = Color.FromArgb(255, 0, 0);

            // 矩形領域の塗りつぶし色。
            // 半透明で塗りつぶし。
            RgnFillColor = Color.FromArgb(48, 0, 0, 255);

            // 線の色。
            LinePenColor = Color.FromArgb(0, 0, 0);

            // 正方形の制約を入れる？
            IsSquareMode = false;

            // クリックカウンタ用。
            Text = "";
            // Dispose(true) disposes whatever Font holds at that moment, so a font assigned to
            // this property later is also disposed by the editor.
            Font = new Font("MS UI Gothic", 12, FontStyle.Bold);
            ForeColor = Color.Black;

            // まっさらな画像で初期化しておく。
            Clear();

            // もろもろ表示しておく。
            UpdateRegionRect(_regionRect);
            #endregion
        }
        ~RegionRectEditor()
        {
            // The finalizer path frees only the bitmap, because Dispose(false) skips the Font.
            Dispose(false);
        }
        #region IDisposable メンバ
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            #region Resource Releasing

            // The bitmap is released on both paths and the field is nulled, so a second call finds
            // nothing left to dispose there.
            if (_drawingBmp != null)
                _drawingBmp.Dispose();
            _drawingBmp = null;
            if (disposing && Font != null)
                Font.Dispose();

            #endregion
        }

        public void Clear()
        {
            #region まっさらな画像に初期化する。
            if (_drawingBmp != null)
                _drawingBmp.Dispose();
            // A new 32bpp ARGB bitmap starts with every pixel transparent, so only the rectangle,
            // handles and text show over what lies beneath.
            _drawingBmp = new Bitmap(Size.Width, Size.Height, PixelFormat.Format32bppArgb);
            #endregion
        }

        public void StretchRegionRect(RegionalType type, int dx, int dy)
        {
            #region 編集中の矩形を、dx,dy だけ引き伸ばす。
            // Every call restarts from the committed rectangle, so dx and dy are the total offset
            // since the drag began, not the change since the last call; the same offset always
            // gives the same preview.
            _movingRegionRect = _regionRect;

            // 最小矩形サイズの制約を入れるための無名関数を用意しておく。
            Action left = () =>
            {
                // Clamps the left side to 0 and to at most X2 minus the minimum width: X1 5, X2
                // 30, minimum 10 and dx 30 give X1 35, which is pulled back to 20.
                if (_movingRegionRect.X1 < 0)
                    _movingRegionRect.X1 = 0;
                if (_movingRegionRect.X1 > _movingRegionRect.X2 - MinimumRegionSize.Width)
                    _movingRegionRect.X1 = _movingRegionRect.X2 - MinimumRegionSize.Width;
            };
            Action top = () =>
            {
                if (_movingRegionRect.Y1 < 0)
                    _movingRegionRect.Y1 = 0;
                if (_movingRegionRect.Y1 > _movingRegionRect.Y2 - MinimumRegionSize.Height)
                    _movingRegionRect.Y1 = _movingRegionRect.Y2 - MinimumRegionSize.Height;
            };
            Action right = () =>
            {
                // The minimum-width check runs before the bitmap-edge check, so at the right
                // border the edge bound wins; with Size.Width 100, X2 ends at most at 99.
                if (_movingRegionRect.X2 < _movingRegionRect.X1 + MinimumRegionSize.Width)
                    _movingRegionRect.X2 = _movingRegionRect.X1 + MinimumRegionSize.Width;
                if (_movingRegionRect.X2 >= Size.Width)
                    _movingRegionRect.X2 = Size.Width - 1;
            };
            Action bottom = () =>
            {
                if (_movingRegionRect.Y2 < _movingRegionRect.Y1 + MinimumRegionSize.Height)
                    _movingRegionRect.Y2 = _movingRegionRect.Y1 + MinimumRegionSize.Height;
                if (_movingRegionRect.Y2 >= Size.Height)
                    _movingRegionRect.Y2 = Size.Height - 1;
            };

            switch (type)
            {
                case RegionalType.Inner:
                    // Moving the whole rectangle is handed to RectangleV.Move, which is given Size
                    // as its bound.
                    _movingRegionRect = _movingRegionRect.Move(dx, dy, Size);
                    break;

                case RegionalType.TopLeft:
                    _movingRegionRect.X1 += dx; _movingRegionRect.Y1 += dy;
                    left(); top();
                    // After clamping, square mode shrinks the longer side toward the fixed
                    // bottom-right corner until both sides match; because only the longer side
                    // shrinks to the already clamped shorter one, the bounds and minimum size
                    // still hold.
                    if (IsSquareMode && _movingRegionRect.Width != _movingRegionRect.Height)
                    {
                        if (_movingRegionRect.Width < _movingRegionRect.Height)
                            _movingRegionRect.Y1 = _movingRegionRect.Y2 - (_movingRegionRect.Width - 1);
                        else
                            _movingRegionRect.X1 = _movingRegionRect.X2 - (_movingRegionRect.Height - 1);
                    }
                    break;

                case RegionalType.TopRight:
                    _movingRegionRect.X2 += dx; _movingRegionRect.Y1 += dy;
                    right(); top();
                    // Same square rule with the bottom-left corner (X1, Y2) fixed, so either Y1 or
                    // X2 moves.
                    if (IsSquareMode && _movingRegionRect.Width != _movingRegionRect.Height)
                    {
                        if (_movingRegionRect.Width < _movingRegionRect.Height)
                            _movingRegionRect.Y1 = _movingRegionRect.Y2 - (_movingRegionRect.Width - 1);
                        else
                            _movingRegionRect.X2 = _movingRegionRect.X1 + (_movingRegionRect.Height - 1);
                    }
                    break;

                case RegionalType.BottomRight:
                    _movingRegionRect.X2 += dx; _movingRegionRect.Y2 += dy;
                    right(); bottom();
                    // Same square rule with the top-left corner (X1, Y1) fixed, so either Y2 or X2
                    // moves.
                    if (IsSquareMode && _movingRegionRect.Width != _movingRegionRect.Height)
                    {
                        if (_movingRegionRect.Width < _movingRegionRect.Height)
                            _movingRegionRect.Y2 = _movingRegionRect.Y1 + (_movingRegionRect.Width - 1);
                        else
                            _movingRegionRect.X2 = _movingRegionRect.X1 + (_movingRegionRect.Height - 1);
                    }
                    break;

                case RegionalType.BottomLeft:
                    _movingRegionRect.X1 += dx; _movingRegionRect.Y2 += dy;
                    left(); bottom();
                    // Same square rule with the top-right corner (X2, Y1) fixed, so either Y2 or
                    // X1 moves.
                    if (IsSquareMode && _movingRegionRect.Width != _movingRegionRect.Height)
                    {
                        if (_movingRegionRect.Width < _movingRegionRect.Height)
                            _movingRegionRect.Y2 = _movingRegionRect.Y1 + (_movingRegionRect.Width - 1);
                        else
                            _movingRegionRect.X1 = _movingRegionRect.X2 - (_movingRegionRect.Height - 1);
                    }
                    break;

                case RegionalType.TopEdge:
                    // Edge drags are ignored in square mode, leaving the preview equal to the
                    // committed rectangle.
                    if (IsSquareMode == false)
                    {
                        _movingRegionRect.Y1 += dy;
                        top();
                    }
                    break;

                case RegionalType.RightEdge:
                    if (IsSquareMode == false)
                    {
                        _movingRegionRect.X2 += dx;
                        right();
                    }
                    break;

                case RegionalType.BottomEdge:
                    if (IsSquareMode == false)
                    {
                        _movingRegionRect.Y2 += dy;
                        bottom();
                    }
                    break;

                case RegionalType.LeftEdge:
                    if (IsSquareMode == false)
                    {
                        _movingRegionRect.X1 += dx;
                        left();
                    }
                    break;
            }
            #endregion
        }

        // 編集中の矩形をもとにメンバを更新しておく。
        public void UpdateRegionRect()
        {
            #region 編集中の矩形をもとにメンバを更新しておく。

            // During a drag the preview is drawn, so the uncommitted shape is what shows.
            if (IsMoving)
                UpdateRegionRect(MovingRegionRect);
            else
                UpdateRegionRect(_regionRect);

            #endregion
        }

        void UpdateRegionRect(RectangleV rect)
        {
            #region メンバを更新しておく。
            // Starts from a fresh transparent bitmap so nothing from the previous frame remains
            // under the new drawing.
            Clear();
            using (Graphics g = Graphics.FromImage(_drawingBmp))
            using (Brush pointBrush = new SolidBrush(VertexCircleFillColor))
            using (Brush brush = new SolidBrush(RgnFillColor))
            using (Pen pen = new Pen(LinePenColor))
            {
                // 点群に円を描く内部関数。
                Action<Point> DrawVertexCircle = (center) =>
                {
                    // The handle box is 2R+1 pixels square and centred on the point; R 3 gives a 7
                    // by 7 box starting 3 pixels left of and above the centre.
                    Rectangle r = new Rectangle(center.X - VertexCircleR,
                                                center.Y - VertexCircleR,
                                                VertexCircleR * 2 + 1,
                                                VertexCircleR * 2 + 1);
                    g.FillEllipse(pointBrush, r);
                    g.DrawEllipse(pen, r);
                };

                var pt = rect.Vertexes;

                // 矩形領域の塗りつぶし。
                g.FillRectangle(brush, (Rectangle)rect);

                // 点線で矩形領域。
                pen.DashStyle = DashStyle.Dash;
                // The outline joins the vertexes in index order 0-1-2-3-0, the same order
                // HitTestVertexes maps to TopLeft, TopRight, BottomRight and BottomLeft.
                g.DrawLine(pen, pt[0], pt[1]);
                g.DrawLine(pen, pt[1], pt[2]);
                g.DrawLine(pen, pt[2], pt[3]);
                g.DrawLine(pen, pt[3], pt[0]);
                // Restored to solid so the handle circles get a solid border.
                pen.DashStyle = DashStyle.Solid;

                // 各点に円を描く。
                foreach (var p in pt)
                    DrawVertexCircle(p);
                if (IsSquareMode == false)
                {
                    // Edge midpoints use integer division (Left 10 and Right 25 give X 17). These
                    // handles match the edge hits from HitTestEdges, and both are skipped in
                    // square mode.
                    Point[] pt2 = new Point[]
                    {
                        new Point((rect.Right - rect.Left)/2 + rect.Left, rect.Top),
                        new Point(rect.Right, (rect.Bottom - rect.Top)/2 + rect.Top),
                        new Point((rect.Right - rect.Left)/2 + rect.Left, rect.Bottom),
                        new Point(rect.Left, (rect.Bottom - rect.Top)/2 + rect.Top)
                    };
                    foreach (Point p in pt2)
                        DrawVertexCircle(p);
                }

                // クリックカウンタを表示しておく。
                if (Text.Length > 0)
                {
                    SizeF sz = g.MeasureString(Text, Font);
                    // Centres the text in the rectangle: Width 100, measured text width 30 and X1
                    // 10 give tx = 50 - 15 + 10 = 45.
                    int tx = rect.Width / 2 - (int)(sz.Width / 2) + rect.X1;
                    int ty = rect.Height / 2 - (int)(sz.Height / 2) + rect.Y1;
                    using (Brush bru = new SolidBrush(ForeColor))
                        g.DrawString(Text, Font, bru, tx, ty);
                }
            }
            #endregion
        }

        // 位置 pt が編集中の矩形内かどうかをチェックする。
        public RegionalType HitTest(Point pt)
        {
            #region 位置 pt が編集中の矩形内かどうかをチェックする。

            // Tests against the committed rectangle, not the preview, so during a drag the result
            // reflects where the rectangle was when the drag started.
            return HitTest(pt, _regionRect);
            #endregion
        }

        RegionalType HitTest(Point pt, RectangleV rect)
        {
            // The order of tests sets priority where regions overlap near the corners: corner
            // handles win over edges, and edges win over the interior.
            RegionalType type = HitTestVertexes(rect.Vertexes, VertexCircleR, pt, HitMargin);
            if (type != RegionalType.None)
                return type;

            if (IsSquareMode == false)
            {
                type = HitTestEdges(rect, pt, HitMargin);
                if (type != RegionalType.None)
                    return type;
            }

            if (rect.PtInRect(pt, HitMargin))
                return RegionalType.Inner;
            return RegionalType.None;
        }

        static RegionalType HitTestVertexes(Point[] points, int r, Point pt, int margin)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // Each corner's hit box reaches r + margin on every side, which is the vertex ±6
                // with the default radius 3 and margin 3.
                RectangleV rect = new RectangleV(points[i].X - (r + margin),
                                                 points[i].Y - (r + margin),
                                                 points[i].X + (r + margin),
                                                 points[i].Y + (r + margin));
                if (rect.PtInRect(pt))
                {
                    switch (i)
                    {
                        case 0:
                            return RegionalType.TopLeft;

                        case 1:
                            return RegionalType.TopRight;

                        case 2:
                            return RegionalType.BottomRight;

                        case 3:
                            return RegionalType.BottomLeft;
                    }
                }
            }

            return RegionalType.None;
        }

        static RegionalType HitTestEdges(RectangleV rect, Point pt, int margin)
        {
            // Each edge band extends margin pixels on both sides of its line and spans only
            // between the corners; bands are checked top, right, bottom, left, and the first match
            // wins.
            if (pt.X >= rect.X1 && pt.X <= rect.X2 &&
                pt.Y >= rect.Y1 - margin && pt.Y <= rect.Y1 + margin)
            {
                return RegionalType.TopEdge;
            }
            else if (pt.X >= rect.X2 - margin && pt.X <= rect.X2 + margin &&
                     pt.Y >= rect.Y1 && pt.Y <= rect.Y2)
            {
                return RegionalType.RightEdge;
            }
            else if (pt.X >= rect.X1 && pt.X <= rect.X2 &&
                     pt.Y >= rect.Y2 - margin && pt.Y <= rect.Y2 + margin)
            {
                return RegionalType.BottomEdge;
            }
            else if (pt.X >= rect.X1 - margin && pt.X <= rect.X1 + margin &&
                     pt.Y >= rect.Y1 && pt.Y <= rect.Y2)
            {
                return RegionalType.LeftEdge;
            }

            return RegionalType.None;
        }
    }
}
