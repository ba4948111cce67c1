/*
 * Lets the user place three overlapping rectangles (artwork, text, background image) on a board of
 * BoardSize pixels, shown over a desktop snapshot captured when the form loads. Each region gets
 * its own RegionRectEditor in _regionRectMap. The menu check marks decide which editor receives
 * mouse input and which draws its own editing bitmap. Mouse down records a hit-test result and a
 * start point, mouse move passes the offset from that point to the editor, and mouse up copies the
 * editor's rectangle back into the matching public property, where the caller reads it.
 * UpdatePictureBox rebuilds the whole board after every change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using NauPlaying.Skin;

namespace NauPlaying
{
    public partial class FormRegionEditor : Form
    {
        #region 定数

        /// <summary>
        /// 選択中のリージョンタイプ
        /// </summary>
        private enum SelectRgnType
        {
            /// <summary>
            /// None is returned when no menu item is checked; every handler that indexes
            /// _regionRectMap by the selection assumes a real region is selected.
            /// </summary>
            None,
            Artwork,
            Text,
            BkImage,
        }

        #endregion // 定数

        #region プロパティ

        /// <summary>
        /// ステータスバーの高さを取得します。
        /// </summary>
        private int StatusHeight
        {
            get
            {
                // Read from the control at run time, so the client-size calculation in Load
                // matches whatever height the status strip actually has.
                return this._statusStrip.Size.Height;
            }
        }

        /// <summary>
        /// メニューバーの高さを取得します。
        /// </summary>
        private int MenuHeight
        {
            get
            {
                return this._menuStrip.Size.Height;
            }
        }

        /// <summary>
        /// 選択中のリージョンタイプを取得または設定します。
        /// </summary>
        private SelectRgnType SelectedRgnType
        {
            get
            {
                // The checks are tested in a fixed order (artwork, then text, then background), so
                // the first checked item wins if more than one is checked.
                if (this.artworkToolStripMenuItem.Checked) {
                    return SelectRgnType.Artwork;
                }
                else if (this.textToolStripMenuItem.Checked) {
                    return SelectRgnType.Text;
                }
                else if (this.bkImageToolStripMenuItem.Checked) {
                    return SelectRgnType.BkImage;
                }
                return SelectRgnType.None;
            }
            set
            {
                // Each case sets exactly one item checked and clears the other two, so the getter
                // sees a single selection. Assigning None matches no case and leaves the current
                // check marks as they were.
                SelectRgnType type = value;
                switch (type)
                {
                    case SelectRgnType.Artwork:
                        this.artworkToolStripMenuItem.Checked = true;
                        this.textToolStripMenuItem.Checked = false;
                        this.bkImageToolStripMenuItem.Checked = false;
                        break;
                    case SelectRgnType.Text:
                        this.artworkToolStripMenuItem.Checked = false;
                        this.textToolStripMenuItem.Checked = true;
                        this.bkImageToolStripMenuItem.Checked = false;
                        break;
                    case SelectRgnType.BkImage:
                        this.artworkToolStripMenuItem.Checked = false;
                        this.textToolStripMenuItem.Checked = false;
                        this.bkImageToolStripMenuItem.Checked = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// ボードサイズを取得または設定します。
        /// </summary>
        public Size BoardSize { get; set; }

        /// <summary>
        /// アートワークの画面上の表示領域を取得または設定します。
        /// </summary>
        public Rectangle ArtworkDispRect { get; set; }

        /// <summary>
        /// テキストの画面上の表示領域を取得または設定します。
        /// </summary>
        public Rectangle TextDispRect { get; set; }

        /// <summary>
        /// バックグランドイメージの画面上の表示領域を取得または設定します。
        /// </summary>
        public Rectangle BkImageDispRect { get; set; }

        /// <summary>
        /// バックグランドイメージを取得または設定します。
        /// </summary>
        public Bitmap BkImage { get; set; }

        /// <summary>
        /// アートワーク表示領域の色を取得または設定します。
        /// </summary>
        public Color ArtworkColor { get; set; }

        /// <summary>
        /// テキスト表示領域の色を取得または設定します。
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// バックグランドイメージ表示領域の色を取得または設定します。
        /// </summary>
        public Color BkImageColor { get; set; }

        #endregion // プロパティ

        #region メソッド

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public FormRegionEditor()
        {
            // Vertex radius and hit margin are both 3 pixels; Load copies them into all three
            // editors.
            this._vertexCircleR = 3;
            this._hitMargin = 3;
            this._vertexCircleFillColor = Color.FromArgb(255, 0, 0);
            this._linePenColor = Color.FromArgb(0, 0, 0);
            // The default regions tile the 512 x 96 board without gaps: artwork covers x 0 to 96,
            // text covers 96 to 416 (width 320), and the background covers 416 to 512, so 96 + 320
            // + 96 = 512.
            this.BoardSize = new Size(512, 96);
            this.ArtworkDispRect = new Rectangle(0, 0, 96, 96);
            this.TextDispRect = new Rectangle(96, 0, 320, 96);
            this.BkImageDispRect = new Rectangle(416, 0, 96, 96);
            // The placeholder is sized to the 96 x 96 background rectangle rather than the 512 x
            // 96 board. If the caller keeps it, Load will find that the sizes differ and ask the
            // user.
            this.BkImage = SkinRender.CreateNoneArtworkImage(this.BkImageDispRect.Size);
            // An alpha of 96 out of 255 makes each fill about 38% opaque, so the captured screen
            // and the background image stay visible beneath the regions.
            this.ArtworkColor = Color.FromArgb(96, 255, 200, 150);
            this.TextColor = Color.FromArgb(96, 255, 150, 200);
            this.BkImageColor = Color.FromArgb(96, 200, 255, 200);
            // InitializeComponent runs last. The assignments above touch only plain properties and
            // fields, not controls, so they do not depend on the controls existing yet.
            this.InitializeComponent();
        }

        /// <summary>
        /// Loadハンドラ
        /// </summary>
        private void FormRegionSelect_Load(object sender, EventArgs e)
        {
            // バックグランドイメージのサイズとボードサイズを比較して異なる場合は確認
            if (this.BkImage != null) {
                // The check runs in Load rather than the constructor so that a BkImage and
                // BoardSize assigned by the caller after construction are the values compared.
                Size sz = this.BkImage.Size;
                if (sz != this.BoardSize) {
                    // The default button is No, so pressing Enter keeps the configured board size
                    // and leaves the image to be scaled into its rectangle.
                    DialogResult res = MessageBox.Show("バックグランドイメージのサイズと設定されているボードサイズが異なります。ボードサイズをバックグランドイメージのサイズに変更しますか？",
                                                       "なう、ぷれ～いんぐ！",
                                                       MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    // Only BoardSize changes here. The three region rectangles keep their values
                    // even if they now extend past the new board.
                    if (res == DialogResult.Yes) {
                        this.BoardSize = sz;
                    }
                }
            }

            // リージョン矩形エディタを作成する
            this._regionRectMap = new Dictionary<SelectRgnType, RegionRectEditor>();
            // Every editor receives BoardSize after the size prompt above, so the editors, the
            // picture box and the base bitmap share one board size.
            this._regionRectMap.Add(SelectRgnType.Artwork, new RegionRectEditor(this.BoardSize));
            // Dictionary.Add throws if a key already exists, so Load is expected to run only once
            // for each form instance.
            this._regionRectMap.Add(SelectRgnType.Text, new RegionRectEditor(this.BoardSize));
            this._regionRectMap.Add(SelectRgnType.BkImage, new RegionRectEditor(this.BoardSize));

            // Each editor starts from the public rectangle, which is how a caller's initial values
            // reach the editing view.
            this._regionRectMap[SelectRgnType.Artwork].RegionRect  = this.ArtworkDispRect;
            this._regionRectMap[SelectRgnType.Artwork].RgnFillColor = this.ArtworkColor;
            this._regionRectMap[SelectRgnType.Artwork].VertexCircleR = this._vertexCircleR;
            this._regionRectMap[SelectRgnType.Artwork].VertexCircleFillColor = this._vertexCircleFillColor;
            this._regionRectMap[SelectRgnType.Artwork].HitMargin = this._hitMargin;
            this._regionRectMap[SelectRgnType.Artwork].LinePenColor = this._linePenColor;
            // Square mode is turned on only for the artwork editor; the text and background
            // editors keep their default mode.
            this._regionRectMap[SelectRgnType.Artwork].IsSquareMode = true;
            this._regionRectMap[SelectRgnType.Artwork].Text = "ｱｰﾄﾜｰｸ";

            this._regionRectMap[SelectRgnType.Text].RegionRect = this.TextDispRect;
            this._regionRectMap[SelectRgnType.Text].RgnFillColor = this.TextColor;
            this._regionRectMap[SelectRgnType.Text].VertexCircleR = this._vertexCircleR;
            this._regionRectMap[SelectRgnType.Text].VertexCircleFillColor = this._vertexCircleFillColor;
            this._regionRectMap[SelectRgnType.Text].HitMargin = this._hitMargin;
            this._regionRectMap[SelectRgnType.Text].LinePenColor = this._linePenColor;
            this._regionRectMap[SelectRgnType.Text].Text = "ﾃｷｽﾄ";

            this._regionRectMap[SelectRgnType.BkImage].RegionRect = this.BkImageDispRect;
            this._regionRectMap[SelectRgnType.BkImage].RgnFillColor = this.BkImageColor;
            this._regionRectMap[SelectRgnType.BkImage].VertexCircleR = this._vertexCircleR;
            this._regionRectMap[SelectRgnType.BkImage].VertexCircleFillColor = this._vertexCircleFillColor;
            this._regionRectMap[SelectRgnType.BkImage].HitMargin = this._hitMargin;
            this._regionRectMap[SelectRgnType.BkImage].LinePenColor = this._linePenColor;
            // The background label contains a newline, so it is drawn across two lines.
            this._regionRectMap[SelectRgnType.BkImage].Text = "ﾊﾞｯｸｸﾞﾗﾝﾄﾞ\nｲﾒｰｼﾞ";

            // 子コントロールと画面サイズの調整
            this._pictureBox.Location = new Point(0, this.MenuHeight);
            // The picture box is sized to exactly the board, so a pixel position in the box equals
            // a board coordinate. The client area adds the two strips: with the designer heights
            // of 26 and 23 pixels, a 512 x 96 board gives a 512 x 145 client area.
            this._pictureBox.Size = this.BoardSize;
            this.ClientSize = new Size(this.BoardSize.Width,
                                       this.BoardSize.Height + this.MenuHeight + this.StatusHeight);

            // アートワーク編集から開始
            this.SelectedRgnType = SelectRgnType.Artwork;

            // 画面をキャプチャ
            this.CaptureScreenImage();

            // 表示を更新
            this.UpdatePictureBox();

            // ステータスバーのメッセージを更新
            RegionRectEditor editor = this._regionRectMap[this.SelectedRgnType];
            // This is the same format that MouseMove uses, so the status bar shows the selected
            // rectangle before the mouse first moves.
            string format = "(X={0}, Y={1}, W={2}, H={3})";
            string msg = string.Format(format, editor.RegionRect.Left, editor.RegionRect.Top,
                                               editor.RegionRect.Width, editor.RegionRect.Height);
            this._toolStripStatusLabel_Msg.Text = msg;

            // Without an image, its menu entry is disabled. UpdatePictureBox also skips drawing
            // the image and its rectangle.
            if (this.BkImage == null) {
                this.bkImageToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// ピクチャーボックスの表示を更新する
        /// </summary>
        private void UpdatePictureBox()
        {
            // With nothing selected there is no editor to draw on top, so the previous picture
            // stays as it was.
            if (this.SelectedRgnType == SelectRgnType.None) {
                return;
            }
            // 選択中のリージョン矩形を取得
            RegionRectEditor rrevBase = this._regionRectMap[this.SelectedRgnType];

            // リージョン矩形の領域ビットマップを更新する
            rrevBase.UpdateRegionRect();

            // 背景のベースとなるイメージを作成
            if (this._pictureBox.Image != null) {
                // The previous board bitmap is released before a new one is created, because this
                // method runs on every drag step and every form move.
                this._pictureBox.Image.Dispose();
            }
            if (this._baseImage != null) {
                this._baseImage.Dispose();
            }
            // A fresh 32-bit ARGB bitmap the size of the board is built on every call, so nothing
            // from an earlier frame carries over.
            this._baseImage = new Bitmap(this.BoardSize.Width, this.BoardSize.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(this._baseImage))
            {
                // This draws only the regions that are neither selected nor being dragged. The
                // selected editor's own bitmap, drawn last, shows the region being edited, so it
                // is not painted twice.
                Action<SelectRgnType, Color> FillRectAndRect = (type, col) =>
                    {
                        using (Pen pen = new Pen(col, 1f)) {
                        using (Brush brush = new SolidBrush(col)) {
                            RegionRectEditor editor = this._regionRectMap[type];
                            if (!editor.IsMoving && (type != this.SelectedRgnType)) {
                                g.FillRectangle(brush, editor.RegionRect); // 表示矩形
                                g.DrawRectangle(pen, editor.RegionRect);
                            }
                        }}
                    };

                // ピクチャーボックスの絶対座標
                Rectangle rect = this.RectangleToScreen(new Rectangle(this._pictureBox.Location, this._pictureBox.Size));

                // 画面のキャプチャ
                g.DrawImage(this._screenImage, new Rectangle(0, 0, this.BoardSize.Width, this.BoardSize.Height),
                            rect, GraphicsUnit.Pixel);

                // バックグランドイメージ
                if (this.BkImage != null) {

                    // The background image follows its rectangle live: while that editor is
                    // dragging, the image is drawn into the moving rectangle instead of the
                    // committed one.
                    RegionRectEditor rrevBk = this._regionRectMap[SelectRgnType.BkImage];
                    Rectangle rcSrc = new Rectangle(0, 0, this.BkImage.Width, this.BkImage.Height);
                    Rectangle rcDest;
                    /* 矩形の移動中 */
                    if (rrevBk.IsMoving) {
                        rcDest = (Rectangle)(this._regionRectMap[SelectRgnType.BkImage].MovingRegionRect);
                    }
                    /* 矩形の移動中以外 */
                    else {
                        rcDest = this._regionRectMap[SelectRgnType.BkImage].RegionRect;
                    }

                    // The whole image is scaled into the destination rectangle. For example, a 96
                    // x 96 image in a 512 x 96 rectangle is stretched horizontally by a factor of
                    // about 5.3.
                    g.DrawImage(this.BkImage, rcDest, rcSrc, GraphicsUnit.Pixel);

                    // バックグランドイメージの矩形を描画
                    FillRectAndRect(SelectRgnType.BkImage, this.BkImageColor);
                }
                // アートワークの矩形を描画
                FillRectAndRect(SelectRgnType.Artwork, this.ArtworkColor);
                // テキストの矩形を描画
                FillRectAndRect(SelectRgnType.Text, this.TextColor);

                // 編集VIEWの描画
                g.DrawImage(rrevBase.RegionRectBtmap, new Point(0,0));
            }
            // The picture box now holds the same bitmap object as _baseImage, which is why both
            // references are released at the start of the next call.
            this._pictureBox.Image = this._baseImage;
        }

        /// <summary>
        /// キー入力処理
        /// </summary>
        /// <param name="keyData">キー入力データ</param>
        /// <returns>処理したか</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter and Escape do the same as the OK and Cancel menu items: they set DialogResult
            // and then close the form.
            switch (keyData)
            {
                case Keys.Return:
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                    return false;
                case Keys.Escape:
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    this.Close();
                    return false;
                default:
                    break;
            }
            // Every other key returns here without calling the base implementation.
            return true;
        }

        /// <summary>
        /// 与えられたリージョンタイプにあうカーソルを設定する
        /// </summary>
        /// <param name="hitResilt"></param>
        private void SetCursor(RegionalType hitResilt)
        {
            // Opposite corners share a diagonal cursor (top-left with bottom-right, top-right with
            // bottom-left), and opposite edges share a straight one. Any other result falls back
            // to the arrow.
            switch (hitResilt)
            {
                case RegionalType.Inner: Cursor.Current = Cursors.SizeAll; break;
                case RegionalType.TopLeft:   Cursor.Current = Cursors.SizeNWSE; break; // ＼
                case RegionalType.TopRight:  Cursor.Current = Cursors.SizeNESW; break; // ／
                case RegionalType.BottomRight: Cursor.Current = Cursors.SizeNWSE; break; // ＼
                case RegionalType.BottomLeft:  Cursor.Current = Cursors.SizeNESW; break; // ／
                case RegionalType.TopEdge:    Cursor.Current = Cursors.SizeNS; break;
                case RegionalType.RightEdge:  Cursor.Current = Cursors.SizeWE; break;
                case RegionalType.BottomEdge: Cursor.Current = Cursors.SizeNS; break;
                case RegionalType.LeftEdge:   Cursor.Current = Cursors.SizeWE; break;
                default: Cursor.Current = Cursors.Arrow; break;
            }
        }


        //////////// 以下、イベント ////////////

        /// <summary>
        /// MouseMoveイベントハンドラ
        /// </summary>
        private void _pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving the mouse with no button held still updates both status labels, so the user
            // can read coordinates before dragging.
            RegionRectEditor editor = this._regionRectMap[this.SelectedRgnType];
            // マウス座標の表示
            string msg = string.Format("マウス(X={0}, Y={1})", e.X, e.Y);
            this._toolStripStatusLabel_MousePoint.Text = msg;
            // During a drag the status bar shows the editor's in-progress rectangle, which only
            // becomes RegionRect when the drag is committed.
            if (editor.IsMoving) {
                msg = string.Format("(X={0}, Y={1}, W={2}, H={3})", editor.MovingRegionRect.Left, editor.MovingRegionRect.Top,
                                    editor.MovingRegionRect.Width, editor.MovingRegionRect.Height);
            }
            else {
                msg = string.Format("(X={0}, Y={1}, W={2}, H={3})", editor.RegionRect.Left, editor.RegionRect.Top,
                                    editor.RegionRect.Width, editor.RegionRect.Height);
            }
            this._toolStripStatusLabel_Msg.Text = msg;

            // ドラッグ中でないとき
            if (this._hitTestResult == RegionalType.None) {
                // ヒットテストしてマウスカーソルの形状を変える
                this.SetCursor(editor.HitTest(e.Location));
            }
            // ドラッグ中のとき
            else {
                // マウスカーソルの形状を固定
                this.SetCursor(this._hitTestResult);

                // マウスの移動量を求める
                Point mPt = e.Location;
                // The offset is measured from the press point, not from the previous move, because
                // _mouseButtonDownPoint is not updated during the drag. Pressing at (10, 20) and
                // moving to (25, 18) passes (15, -2), which is the total movement since the press.
                Point diff = new Point(mPt.X - this._mouseButtonDownPoint.X, mPt.Y - this._mouseButtonDownPoint.Y);
                // The hit result from MouseDown decides which part of the rectangle stretches, so
                // the handle chosen at the press stays in use even if the cursor leaves it.
                editor.StretchRegionRect(this._hitTestResult, diff.X, diff.Y);
                this.UpdatePictureBox();
            }
        }

        /// <summary>
        /// MouseDownイベントハンドラ
        /// </summary>
        private void _pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag or changes the selection; other buttons are
            // ignored.
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                RegionRectEditor editor = this._regionRectMap[this.SelectedRgnType];
                // A non-None result stored here is what marks a drag as active for MouseMove and
                // MouseUp.
                this._hitTestResult = editor.HitTest(e.Location);
                if (this._hitTestResult != RegionalType.None) {
                    this.SetCursor(this._hitTestResult);
                    // Setting IsMoving also makes UpdatePictureBox draw the background image in
                    // the moving rectangle and skip this region in FillRectAndRect.
                    editor.IsMoving = true;
                    this._mouseButtonDownPoint = e.Location;
                }
                else {
                    // A press that misses the selected region's handles and body selects another
                    // region if the press falls inside it. The currently selected type is skipped,
                    // so clicking it again does nothing here.
                    Func<SelectRgnType, bool> func = (type) =>
                        {
                            if ((this.SelectedRgnType != type) &&
                                (this._regionRectMap[type].HitTest(e.Location) == RegionalType.Inner)) {
                                this.SelectedRgnType = type;
                                this.UpdatePictureBox();
                                return true;
                            }
                            return false;
                        };
                    // The order of these calls sets the priority where regions overlap: artwork
                    // first, then text, then background. The first match stops the chain.
                    if (func(SelectRgnType.Artwork)) {
                    }
                    else if (func(SelectRgnType.Text)) {
                    }
                    else if (func(SelectRgnType.BkImage)) {
                    }
                }
            }
        }

        /// <summary>
        /// MouseUpイベントハンドラ
        /// </summary>
        private void _pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                // A release that did not start a drag on the selected editor changes nothing.
                if (this._hitTestResult != RegionalType.None) {
                    RegionRectEditor editor = this._regionRectMap[this.SelectedRgnType];
                    if (editor.IsMoving) {
                        // Clearing the hit result ends the drag, so MouseMove goes back to
                        // hit-testing for the cursor shape.
                        this._hitTestResult = RegionalType.None;
                        this._mouseButtonDownPoint = new Point();
                        editor.IsMoving = false;
                        // 矩形情報の更新
                        switch (this.SelectedRgnType) {
                            // Committing to the public properties here is what makes a dragged
                            // rectangle visible to the caller. The editor already holds the new
                            // rectangle for later redraws.
                            case SelectRgnType.Artwork: this.ArtworkDispRect = editor.RegionRect; break;
                            case SelectRgnType.Text: this.TextDispRect = editor.RegionRect; break;
                            case SelectRgnType.BkImage: this.BkImageDispRect = editor.RegionRect; break;
                            default: break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// アートワーク編集メニュークリックイベントハンドラ
        /// </summary>
        private void artworkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SelectedRgnType = SelectRgnType.Artwork;
            this.UpdatePictureBox();
        }

        /// <summary>
        /// テキスト編集メニュークリックイベントハンドラ
        /// </summary>
        private void textToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SelectedRgnType = SelectRgnType.Text;
            this.UpdatePictureBox();
        }

        /// <summary>
        /// バックグランドイメージ編集メニュークリックイベントハンドラ
        /// </summary>
        private void bkImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SelectedRgnType = SelectRgnType.BkImage;
            this.UpdatePictureBox();
        }

        /// <summary>
        /// バックグランドイメージが描画される表示範囲をボードサイズにフィットさせる
        /// </summary>
        private void fitBkImageSizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The background rectangle becomes (0, 0, BoardSize). For a 512 x 96 board that is (0,
            // 0, 512, 96), whatever its position was before.
            Rectangle rect = this.BkImageDispRect;
            rect.Location = new Point(0, 0);
            rect.Size = this.BoardSize;
            this.BkImageDispRect = rect;
            // The editor is updated as well as the property. Otherwise the next redraw and the
            // next drag would still use the old rectangle.
            this._regionRectMap[SelectRgnType.BkImage].RegionRect = this.BkImageDispRect;
            this.UpdatePictureBox();
        }

        /// <summary>
        /// OK(Enter)メニュークリックイベントハンドラ
        /// </summary>
        private void oKToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close lets a caller using ShowDialog tell OK from
            // Cancel; the menu shortcuts in ProcessDialogKey do the same.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// キャンセル(ESC)メニュークリックイベントハンドラ
        /// </summary>
        private void cancelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 画面を取得して保持する
        /// </summary>
        private void CaptureScreenImage()
        {
            // Any earlier snapshot is released before a new full-screen bitmap is allocated.
            if (this._screenImage != null) {
                this._screenImage.Dispose();
            }
            // Load calls this before the form is first shown, so the snapshot is of the desktop
            // without this dialog. Only the primary screen's bounds are captured.
            this._screenImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            using (Graphics g = Graphics.FromImage(this._screenImage)) {
                g.CopyFromScreen(new Point(), new Point(), this._screenImage.Size);
            }
        }

        /// <summary>
        /// LocaionChanged event handler
        /// </summary>
        private void FormRegionSelect_LocationChanged(object sender, EventArgs e)
        {
            // Moving the dialog changes which part of the desktop snapshot lies under the picture
            // box, so the board is redrawn to match.
            this.UpdatePictureBox();
        }

        #endregion // メソッド

        #region フィールド

        /// <summary>
        /// Fixed for the whole drag and reset to (0, 0) on release.
        /// </summary>
        private Point _mouseButtonDownPoint; // マウスボタンが押されたときのカーソル位置

        /// <summary>
        /// None means no drag is in progress. Any other value is the handle or body grabbed at
        /// MouseDown, kept until MouseUp.
        /// </summary>
        private RegionalType _hitTestResult;

        /// <summary>
        /// The bitmap built by UpdatePictureBox and assigned to the picture box; it is rebuilt and
        /// replaced on every redraw.
        /// </summary>
        private Bitmap _baseImage;                     // 下地イメージ

        /// <summary>
        /// The full primary-screen snapshot from Load. UpdatePictureBox copies from it the area
        /// under the picture box, in screen coordinates.
        /// </summary>
        private Bitmap _screenImage;                   // 画面キャプチャイメージ

        private Dictionary<SelectRgnType, RegionRectEditor> _regionRectMap; // リージョン矩形マップ

        /// <summary>
        /// Copied into every editor in Load, so changing it after Load has no effect.
        /// </summary>
        private int _vertexCircleR;          // 矩形の頂点に表示する円の半径

        /// <summary>
        /// Like the radius, this is passed to each editor in Load and is not read again.
        /// </summary>
        private int _hitMargin;                //ヒットテスト矩形の辺からの判定マージン
        private Color _vertexCircleFillColor;  // 矩形の頂点に表示する円の塗りつぶし色

        private Color _linePenColor;           // 矩形を描画するためのペンの色

        #endregion // フィールド
    }
}
