/*
 * Composes the board image in layers: a background built from the skin (a solid fill or gradient
 * plus an optional image), a text bitmap rendered per string, and an artwork bitmap fitted into
 * its area. InitilizeBitmaps must run first; it stores the settings and creates the bitmaps that
 * SetText, SetArtwork and UpdateBoard later replace. Each UpdateBoard clones the background into a
 * base bitmap and pastes the artwork and a horizontally scrolled window of the text onto it. It
 * then scales the base onto LayerBitmap at the zoom size, with an alpha multiplied in. Dispose
 * releases the bitmaps held in the fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using NauPlaying;

namespace NauPlaying.Skin
{
    /// <summary>
    /// スキン描画クラス
    /// </summary>
    public class SkinRender : IDisposable
    {
        private SkinSetting _skinSetting;
        private AppSetting _appSetting;
        /// <summary>
        /// Scroll offset and alpha for the next compose; UpdateBoard(info) replaces it with a copy
        /// of the caller's object.
        /// </summary>
        private DrawingInfo _drawInfo;
        /// <summary>
        /// Final output at the zoomed board size, recreated on every UpdateBoard.
        /// </summary>
        private Bitmap _layerBmp;
        /// <summary>
        /// Unzoomed, board-size working image, reset to a copy of _backgroundBmp before each
        /// compose.
        /// </summary>
        private Bitmap _baseBmp;
        /// <summary>
        /// Built only in CreateBackground and never drawn on afterwards, so each frame can clone it
        /// again.
        /// </summary>
        private Bitmap _backgroundBmp;
        /// <summary>
        /// Sized to TextDispRect until SetText resizes it to the measured string.
        /// </summary>
        private Bitmap _textBmp;
        private Bitmap _artworkBmp;

        /// <summary>
        /// テキスト描画サイズを取得
        /// </summary>
        public Size TextDrawingSize
        {
            get
            {
                // Throws NullReferenceException before InitilizeBitmaps, because _textBmp is still
                // null.
                return _textBmp.Size;
            }
        }

        /// <summary>
        /// テキストがスクロールするかどうかを取得
        /// </summary>
        public bool IsScrollText
        {
            get
            {
                // True once SetText has produced a bitmap wider than the text area. For example, a
                // 350 px string in a 200 px area scrolls, while right after InitilizeBitmaps both
                // widths are equal and this is false.
                return _skinSetting.TextDispRect.Width < TextDrawingSize.Width;
            }
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SkinRender()
        {
            _layerBmp = null;
            _baseBmp = null;
            _backgroundBmp = null;
            _textBmp = null;
            _artworkBmp = null;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~SkinRender()
        {
            // Runs only when Dispose was not called, since Dispose suppresses finalization.
            Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protectedなdispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Each bitmap is disposed and its field nulled, so a second call finds nothing to
            // release.
            if (_layerBmp != null) _layerBmp.Dispose();
            _layerBmp = null;

            if (_baseBmp != null) _baseBmp.Dispose();
            _baseBmp = null;

            if (_backgroundBmp != null) _backgroundBmp.Dispose();
            _backgroundBmp = null;

            if (_textBmp != null) _textBmp.Dispose();
            _textBmp = null;

            if (_artworkBmp != null) _artworkBmp.Dispose();
            _artworkBmp = null;
        }

        /// <summary>
        /// レイヤー描画結果をBitmapで取得
        /// </summary>
        public Bitmap LayerBitmap
        {
            get
            {
                // The returned bitmap is disposed by the next UpdateBoard or InitilizeBitmaps, so
                // callers must copy it rather than keep the reference.
                return _layerBmp;
            }
        }

        /// <summary>
        /// 「アートワークなし」アートワークビットマップ取得
        /// </summary>
        public static Bitmap NoneArtworkImage
        {
            get
            {
                // Builds a new 256x256 bitmap on each access, so every caller receives its own
                // image to dispose.
                return CreateNoneArtworkImage(new Size(256, 256));
            }
        }

        /// <summary>
        /// 「アートワークなし」アートワークビットマップ生成
        /// </summary>
        /// <param name="size">生成サイズ</param>
        /// <returns></returns>
        public static Bitmap CreateNoneArtworkImage(Size size)
        {
            // Alpha 128 over dark blue gives a half-transparent placeholder of the requested size.
            return CreateBitmap(size, 128, Color.FromArgb(0, 0, 96));
        }

        /// <summary>
        /// スキン情報とアプリ情報で初期化
        /// </summary>
        /// <param name="appSetting"></param>
        /// <param name="skinSetting"></param>
        public void InitilizeBitmaps(AppSetting appSetting, SkinSetting skinSetting)
        {
            _skinSetting = skinSetting.DeepCopy();
            _appSetting = appSetting.DeepCopy();
            // A fresh DrawingInfo has alpha 1 and text offset 0, so UpdateBoard() without
            // arguments shows the text from its start, dimmed only by BoardAlpah.
            _drawInfo = new DrawingInfo();

            SkinSetting setting = _skinSetting;

            // レイヤービットマップ生成
            Size boardSize = setting.BoardSize;
            // Example: a 300x100 board at zoom 1.5 gives a 450x150 layer; the cast truncates, so
            // zoom 1.25 on 101 px gives 126.
            if (_appSetting.ZoomMaginification != 1f)
            {
                boardSize.Height = (int)(boardSize.Height * _appSetting.ZoomMaginification);
                boardSize.Width = (int)(boardSize.Width * _appSetting.ZoomMaginification);
            }
            if (_layerBmp != null) _layerBmp.Dispose();
            // A transparent layer at the zoomed size, so LayerBitmap is empty until the first
            // UpdateBoard.
            _layerBmp = CreateBitmap(boardSize, 0, Color.Red);

            // 背景ビットマップ生成
            CreateBackground();
            // Must follow CreateBackground, because the base bitmap is cloned from _backgroundBmp.
            ClearBaseBitmap();

            // テキストビットマップ生成
            if (_textBmp != null) _textBmp.Dispose();
            // Starts transparent at the text area size. SetText later uses this bitmap only to
            // obtain a Graphics for measuring, then replaces it with one sized to the string.
            _textBmp = CreateBitmap(setting.TextDispRect.Size, 0, Color.Red);

            // アートワークビットマップ生成
            if (_artworkBmp != null) _artworkBmp.Dispose();
            // With artwork disabled, a transparent black placeholder of the artwork area is kept.
            // With it enabled, the field stays null until SetArtwork creates it, and UpdateBoard
            // draws the artwork only in that enabled case, so SetArtwork must run before the first
            // UpdateBoard.
            if (!setting.EnableArtwork)
            {
                _artworkBmp = CreateBitmap(setting.ArtworkDispRect.Size, 0, Color.FromArgb(0, 0, 0));
            }
            else
            {
                _artworkBmp = null;
            }
        }

        /// <summary>
        /// テキスト描画
        /// </summary>
        /// <param name="text"></param>
        public void SetText(string text)
        {
            int outlineWidth;
            TextDrawingMode mode;
            Color col1;
            Color col2;

            AppSetting appSetting = _appSetting;

            Font font = appSetting.TextFont;

            // Skin settings can override the application's font and, separately below, its outline
            // width, drawing mode and colours; each group is controlled by its own flag.
            if (appSetting.UseSkinTextFont)
            {
                font = _skinSetting.TextFont;
            }
            else
            {
                font = appSetting.TextFont;
            }

            if (appSetting.UseSkinTextDrawingSetting)
            {
                outlineWidth = _skinSetting.OutlineWidth;
                mode       = _skinSetting.TextDrawingMode;
                col1       = _skinSetting.TextColor1;
                col2       = _skinSetting.TextColor2;
            }
            else
            {
                outlineWidth = appSetting.OutlineWidth;
                mode       = appSetting.TextDrawingMode;
                col1       = appSetting.TextColor1;
                col2       = appSetting.TextColor2;
            }

            // テキストビットマップを可変にする

            Size size = new Size();
            // テキストのサイズを取得するために、現在のビットマップサイズで一回描画しサイズを取得
            using (Graphics g = Graphics.FromImage(_textBmp))
            {
                // MeasureString needs a Graphics, so the previous text bitmap serves only as a
                // measuring surface; its contents are discarded below.
                SizeF sizeF = g.MeasureString(text, font);
                // Truncating and adding 1 rounds up, so a measurement of 120.6 x 18.3 becomes 121
                // x 19.
                size.Width  = (int)sizeF.Width + 1;
                size.Height = (int)sizeF.Height + 1;
            }

            // 縁取りあり？
            if (mode != TextDrawingMode.Normal)
            {
                // Every non-Normal mode draws up to outlineWidth beyond the glyphs (stroke or
                // shadow offset), so both sides grow; with width 2 the 121 x 19 example becomes
                // 123 x 21.
                size.Width += outlineWidth;
                size.Height += outlineWidth;
            }

            // ビットマップ生成
            if (_textBmp != null) _textBmp.Dispose();
            // A fresh transparent bitmap, so pixels around the glyphs keep alpha 0 and the
            // background shows through when composed.
            _textBmp = CreateBitmap(new Size(size.Width, size.Height), 0, Color.Red);

            // テキスト描画
            using (Graphics g = Graphics.FromImage(_textBmp))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // GraphicsPath.AddString takes the em size in pixels here, while DrawString uses
                // the Font's point size. Converting points at the bitmap's DPI keeps stroked
                // outlines and filled text the same size; for example, 9 pt at 96 DPI gives 12 px.
                float fontPt = font.SizeInPoints * g.DpiY / 72;

                // Later draws cover earlier ones, so the order is shadow, then stroke, then fill.
                // Outline strokes only and leaves the glyph interiors transparent; a mode with no
                // case leaves the bitmap empty.
                switch (mode)
                {
                    case TextDrawingMode.Normal:
                        using (SolidBrush brush = new SolidBrush(col1))
                        {
                            g.DrawString(text, font, brush, new PointF(0, 0));
                        }
                        break;
                    case TextDrawingMode.Outline:
                        using (Pen pen = new Pen(col2, outlineWidth))
                        using (GraphicsPath path = new GraphicsPath())
                        using (StringFormat format = new StringFormat())
                        {
                            // (int)font.Style passes the FontStyle flags as the integer style
                            // argument that AddString expects.
                            path.AddString(text, font.FontFamily, (int)font.Style, fontPt, new PointF(0, 0), format);
                            g.DrawPath(pen, path);
                        }
                        break;
                    case TextDrawingMode.Border:
                        using (SolidBrush brush = new SolidBrush(col1))
                        {
                            using (Pen pen = new Pen(col2, outlineWidth))
                            using (GraphicsPath path = new GraphicsPath())
                            using (StringFormat format = new StringFormat())
                            {
                                path.AddString(text, font.FontFamily, (int)font.Style, fontPt, new PointF(0, 0), format);
                                g.DrawPath(pen, path);

                                g.DrawString(text, font, brush, new PointF(0.0f, 0.0f));
                            }
                        }
                        break;
                    case TextDrawingMode.Shadow:
                        using (SolidBrush brush1 = new SolidBrush(col1))
                        using (SolidBrush brush2 = new SolidBrush(col2))
                        {
                            // The col2 copy, offset by outlineWidth on both axes (for example 2 px
                            // down and right), forms the shadow; it is drawn first so the col1
                            // text covers it.
                            g.DrawString(text, font, brush2, new PointF(outlineWidth, outlineWidth));
                            g.DrawString(text, font, brush1, new PointF(0.0f, 0.0f));
                        }
                        break;
                    case TextDrawingMode.BorderAndShadow:
                        using (SolidBrush brush1 = new SolidBrush(col1))
                        using (SolidBrush brush2 = new SolidBrush(col2))
                        using (Pen pen = new Pen(col2, outlineWidth))
                        using (GraphicsPath path = new GraphicsPath())
                        using (StringFormat format = new StringFormat())
                        {
                            g.DrawString(text, font, brush2, new PointF(outlineWidth, outlineWidth));
                            path.AddString(text, font.FontFamily, (int)font.Style, fontPt, new PointF(0, 0), format);
                            g.DrawPath(pen, path);

                            g.DrawString(text, font, brush1, new PointF(0.0f, 0.0f));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// アートワーク描画
        /// </summary>
        /// <param name="artwork"></param>
        public void SetArtwork(Bitmap artwork)
        {
            var setting = _skinSetting;

            // アートワーク表示が無効なら非対応
            if(!setting.EnableArtwork)
                return;

            if (_artworkBmp != null) _artworkBmp.Dispose();
            // Each call starts from a transparent bitmap of the artwork area, so a null artwork
            // below leaves the area clear rather than showing the previous image.
            _artworkBmp = CreateBitmap(new Size(setting.ArtworkDispRect.Width, setting.ArtworkDispRect.Height), 0, Color.Red);

            // 引数のアートワーク情報がnullの場合はクリアして終了
            if (artwork == null)
                return;

            // アートワークを描画                
            using (var g = Graphics.FromImage(_artworkBmp))
            {
                Rectangle destRect;
                // アートワークを該当サイズで表示させる。
                if (artwork.Width != artwork.Height)
                {
                    if (artwork.Width > artwork.Height)
                    {
                        float ratio = (float)artwork.Height / artwork.Width;
                        int targetHeight = (int)(_artworkBmp.Size.Height * ratio);

                        int margin = (_artworkBmp.Size.Width - targetHeight) / 2;
                        destRect = new Rectangle(0, margin, _artworkBmp.Size.Width, targetHeight);

                    }
                    else
                    {
                        float ratio = (float)artwork.Width / artwork.Height;
                        int targetWidth = (int)(_artworkBmp.Size.Width * ratio);

                        int margin = (_artworkBmp.Size.Height - targetWidth) / 2;
                        destRect = new Rectangle(margin, 0, targetWidth, _artworkBmp.Size.Height);

                    }
                }
                else
                {
                    destRect = new Rectangle(0, 0, _artworkBmp.Size.Width, _artworkBmp.Size.Height);
                }
                // DrawImage with a destination rectangle scales the artwork to destRect.
                g.DrawImage(artwork, destRect);
            }
        }

        /// <summary>
        /// ボード更新
        /// </summary>
        /// <param name="info"></param>
        public void UpdateBoard(DrawingInfo info)
        {
            // Stores a copy, so the caller can keep changing its DrawingInfo (for example
            // advancing TextSrcPos) without changing the state kept here.
            _drawInfo = info.DeepCopy();
            UpdateBoard();
        }

        /// <summary>
        /// ボード更新
        /// </summary>
        public void UpdateBoard()
        {
            SkinSetting setting = _skinSetting;

            // Every frame starts from a copy of the background, so text from earlier scroll
            // positions does not remain.
            ClearBaseBitmap();

            // アートワークとテキストをベースビットマップに転送

            using (Graphics g = Graphics.FromImage(_baseBmp))
            {
                // アートワークをベースビットマップに転送
                if (_skinSetting.EnableArtwork)
                {
                    g.DrawImage(_artworkBmp, setting.ArtworkDispRect.X, setting.ArtworkDispRect.Y);
                }

                // テキストをベースビットマップに転送
                // テキストスクロールの座標情報等計算
                int dataWidth = _textBmp.Size.Width - _drawInfo.TextSrcPos;
                int dataHeight = _textBmp.Size.Height;
                int dispWidth = setting.TextDispRect.Width;
                int dispHeight = setting.TextDispRect.Height;
                // Centres the text vertically: a 30 px area and 21 px text give a margin of 4
                // (integer division). Taller text gets 0 and starts at the area's top.
                int height_margin = (dispHeight - dataHeight) / 2;
                if (height_margin < 0)
                    height_margin = 0;
                // TextSrcPos is the left pixel of the visible window into the text bitmap, and
                // dataWidth is what remains to its right. With a 500 px text bitmap and a 200 px
                // area, offset 100 leaves 400, so a 200 px slice from x 100 is copied. Offset 400
                // leaves 100, so only that 100 px tail is copied and the rest of the area shows
                // background.
                if (dispWidth < dataWidth)
                {
                    Rectangle srcRect = new Rectangle(_drawInfo.TextSrcPos, 0, dispWidth, dataHeight);
                    g.DrawImage(_textBmp, setting.TextDispRect.X, setting.TextDispRect.Y + height_margin, srcRect, GraphicsUnit.Pixel);
                }
                else
                {
                    Rectangle srcRect = new Rectangle(_drawInfo.TextSrcPos, 0, dataWidth, dataHeight);
                    g.DrawImage(_textBmp, setting.TextDispRect.X, setting.TextDispRect.Y + height_margin, srcRect, GraphicsUnit.Pixel);
                }
            }

            // レイヤービットマップ初期化

            Size size = setting.BoardSize;
            // Same zoom sizing as in InitilizeBitmaps: the layer follows the zoom setting while
            // the base stays at BoardSize.
            if (_appSetting.ZoomMaginification != 1f)
            {
                size.Height = (int)(size.Height * _appSetting.ZoomMaginification);
                size.Width = (int)(size.Width * _appSetting.ZoomMaginification);
            }

            if (_layerBmp != null) _layerBmp.Dispose();
            // A new transparent layer each time, because the alpha-scaled draw below blends onto
            // its target and would otherwise build up over the previous frame.
            _layerBmp = CreateBitmap(size, 0, Color.Red);

            // レイヤービットマップにベースビットマップを転送

            using (Graphics g = Graphics.FromImage(_layerBmp))
            {
                // An identity colour matrix except the alpha diagonal, which multiplies each
                // pixel's alpha by _drawInfo.Alpha times BoardAlpah. For example, 0.5 x 0.8 = 0.4
                // turns an opaque pixel into alpha 102 and leaves RGB unchanged.
                float[][] array = new float[][] {
                    new float[]{1,0,0,0,0},
                    new float[]{0,1,0,0,0},
                    new float[]{0,0,1,0,0},
                    new float[]{0,0,0, _drawInfo.Alpha * _appSetting.BoardAlpah,0},
                    new float[]{0,0,0,0,1}
                };
                ColorMatrix cm = new ColorMatrix(array);
                using (ImageAttributes ia = new ImageAttributes())
                {
                    ia.SetColorMatrix(cm);

                    // ベースビットマップをレイヤービットマップのサイズに補正してコピーする。
                    Rectangle dest = new Rectangle(0, 0, _layerBmp.Width, _layerBmp.Height);
                    // The source is the whole BoardSize base and the destination the whole layer,
                    // so the zoom is applied here as a scale; at 1.5, a 300x100 base fills
                    // 450x150.
                    g.DrawImage(
                        _baseBmp,
                        dest,
                        0, 0, _baseBmp.Width, _baseBmp.Height,
                        GraphicsUnit.Pixel,
                        ia);
                }
            }
        }

        /// <summary>
        /// ベースビットマップに背景ビットマップを転送
        /// </summary>
        private void ClearBaseBitmap()
        {
            if (_baseBmp != null) _baseBmp.Dispose();
            // Bitmap(Image) makes a new bitmap from the background, so drawing artwork and text on
            // the base leaves _backgroundBmp unchanged for the next frame; CreateBackground must
            // have run first.
            _baseBmp = new Bitmap(_backgroundBmp);
        }

        /// <summary>
        /// 背景ビットマップの生成
        /// </summary>
        private void CreateBackground()
        {
            SkinSetting setting = _skinSetting;

            // 背景ビットマップを生成
            if (_backgroundBmp != null) _backgroundBmp.Dispose();
            // The fill or gradient is sized to BoardSize, the unzoomed board, matching the base
            // bitmap.
            _backgroundBmp = CreateGraduationImage(
                setting.BoardSize,
                setting.BackColor1,
                setting.BackColor2,
                setting.BackImageMode,
                setting.GraduationFactor);

            // 背景ビットマップに背景画像ビットマップを転送
            if (setting.EnableBgImage)
            {
                try
                {
                    using (Graphics g = Graphics.FromImage(_backgroundBmp))
                    using (Bitmap bmp = new Bitmap(Generic.BkImageFilepath))
                    {
                        // OriginColor makes the colour of the image's top-left pixel transparent,
                        // and ConstColor the skin's configured colour; any other mode draws the
                        // image as it is.
                        switch (setting.BgTransparentMode)
                        {
                            case BgTransparentMode.OriginColor:
                                bmp.MakeTransparent(bmp.GetPixel(0, 0));
                                break;
                            case BgTransparentMode.ConstColor:
                                bmp.MakeTransparent(setting.BgTransparentColor);
                                break;
                        }
                        // The image is scaled into BgImageDispRect and blended over the fill or
                        // gradient.
                        g.DrawImage(bmp, setting.BgImageDispRect);
                    }
                }
                catch (Exception)
                {
                    // Any failure opening or drawing the image, such as a missing or unreadable
                    // file, keeps the fill or gradient already drawn and clears EnableBgImage on
                    // the stored skin setting.
                    setting.EnableBgImage = false;
                }
            }
        }

        /// <summary>
        /// 縦方向グラデーションビットマップの生成
        /// </summary>
        /// <param name="bmp">格納先ビットマップ</param>
        /// <param name="getColor">色返却デリゲート</param>
        private static void DrawVerticalGraduationBitmap(Bitmap bmp, Func<int, Color> getColor)
        {
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Draws one 1 px horizontal line per row, coloured by getColor(row), so the
                // delegate alone decides the gradient; a new pen is created and disposed for each
                // row.
                for (int lineno = 0; lineno < bmp.Height; lineno++)
                {
                    Color col = getColor(lineno);
                    using (Pen pen = new Pen(col))
                    {
                        g.DrawLine(pen, 0, lineno, bmp.Width - 1, lineno);
                    }
                }
            }
        }

        /// <summary>
        /// 横方向グラデーションビットマップの生成
        /// </summary>
        /// <param name="bmp">格納先ビットマップ</param>
        /// <param name="getColor">色返却デリゲート</param>
        private static void DrawHorizontalGraduationBitmap(Bitmap bmp, Func<int, Color> getColor)
        {

            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Same as the vertical version, but draws one vertical line per column, with
                // getColor receiving the column index.
                for (int lineno = 0; lineno < bmp.Width; lineno++)
                {
                    Color col = getColor(lineno);
                    using (Pen pen = new Pen(col))
                    {
                        g.DrawLine(pen, lineno, 0, lineno, bmp.Height - 1);
                    }
                }
            }
        }

        /// <summary>
        /// 指定サイズ、アルファ値、色で塗りつぶしたビットマップを生成
        /// </summary>
        /// <param name="size"></param>
        /// <param name="alpha"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private static Bitmap CreateBitmap(Size size, int alpha, Color col)
        {
            // 32bpp ARGB keeps per-pixel alpha, which the layering depends on: alpha 0 gives a
            // transparent bitmap on which the colour argument does not show, and 255 gives an
            // opaque fill.
            var bmp = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, col)))
            {
                g.FillRectangle(brush, new Rectangle(0, 0, size.Width, size.Height));
            }
            return bmp;
        }

        /// <summary>
        /// Fills with the default blending compositing, so an alpha below 255 tints over the
        /// existing pixels rather than replacing them, and alpha 0 leaves them unchanged.
        /// </summary>
        private static void ClearBitmap(Bitmap bmp, int alpha, Color col)
        {
            Size size = bmp.Size;
            using (Graphics g = Graphics.FromImage(bmp))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, col)))
            {
                g.FillRectangle(brush, new Rectangle(0, 0, size.Width, size.Height));
            }
        }

        /// <summary>
        /// グラデーション背景ビットマップの生成
        /// </summary>
        /// <param name="size">ビットマップサイズ</param>
        /// <param name="col1">色１</param>
        /// <param name="col2">色２</param>
        /// <param name="mode">BackImageMode</param>
        /// <param name="factor">グラデーション変化率</param>
        /// <returns></returns>
        public static Bitmap CreateGraduationImage(Size size, Color col1, Color col2, BackImageMode mode, float factor)
        {
            // Gives the per-line change of each channel from col1 toward col2 over span lines. For
            // example, R from 0 to 255 over 100 rows gives 2.55, so row 99 reaches 252.45 and col2
            // itself is approached but not reached.
            Func<int, ColorF> calcColorSlope = (span) =>
            {
                // １ラインあたりのカラーを計算
                return new ColorF(((float)col2.R - col1.R) / span,
                                     ((float)col2.G - col1.G) / span,
                                     ((float)col2.B - col1.B) / span);
            };

            Bitmap ret;
            // BackImageMode.Solid fills opaquely with col1 and Transparence fills with fully
            // transparent pixels; both return before any gradient is drawn, so col2 and factor are
            // not used for them.
            if (mode == BackImageMode.Solid) return CreateBitmap(size, 255, col1);
            if (mode == BackImageMode.Transparence) return CreateBitmap(size, 0, Color.Red);

            // Every gradient mode draws onto a transparent bitmap; a mode with no case below
            // returns that bitmap still transparent.
            ret = CreateBitmap(size, 0, Color.Red);

            switch (mode)
            {
                // An opaque colour blend from col1 at the top toward col2 at the bottom; factor is
                // not used.
                case BackImageMode.VerticalGraduation1:
                    {
                        ColorF slope = calcColorSlope(size.Height);
                        DrawVerticalGraduationBitmap(ret, (line) =>
                        {
                            return ColorF.ConvColor(255, col1.R + (slope.R * line), col1.G + (slope.G * line), col1.B + (slope.B * line));
                        });
                        break;
                    }
                case BackImageMode.VerticalGraduation2:
                    {
                        ColorF slope = calcColorSlope(size.Height);
                        // ad is 255 divided by half the height (integer half), for example 5.1 for
                        // 100 rows. Alpha falls from 255 through the top half at factor times that
                        // slope, then rises from 0 in the bottom half at the slope divided by
                        // factor. With factor 1, row 49 has 5.1 and row 99 has 249.9. Values
                        // outside 0 to 255 go to ColorF.ConvColor unchanged, and factor 0 divides
                        // by zero in the bottom half.
                        float ad = 255.0f / (size.Height / 2);
                        int half_height = ret.Height / 2;
                        DrawVerticalGraduationBitmap(ret, (line) =>
                        {
                            float alpha = 0;
                            if (line < half_height)
                            {
                                alpha = 255.0f - (ad * line * factor);
                            }
                            else
                            {
                                alpha = (ad * (line - half_height)) / factor;
                            }

                            return ColorF.ConvColor(alpha, col1.R + (slope.R * line), col1.G + (slope.G * line), col1.B + (slope.B * line));
                        });
                        break;
                    }
                case BackImageMode.VerticalGraduation3:
                    {
                        ColorF slope = calcColorSlope(size.Height);
                        // Mirror of VerticalGraduation2: alpha rises from 0 through the top half
                        // and falls from 255 at the middle row. Factor again multiplies the first
                        // half's slope and divides the second's, while the colour still blends
                        // from col1 toward col2.
                        float ad = 255.0f / (size.Height / 2);
                        int half_height = ret.Height / 2;
                        DrawVerticalGraduationBitmap(ret, (line) =>
                        {
                            float alpha = 0;
                            if (line < half_height)
                            {
                                alpha = (ad * line * factor);
                            }
                            else
                            {
                                alpha = 255 - ((ad * (line - half_height)) / factor);
                            }

                            return ColorF.ConvColor(alpha, col1.R + (slope.R * line), col1.G + (slope.G * line), col1.B + (slope.B * line));
                        });
                        break;
                    }
                case BackImageMode.VerticalGraduation4:
                    {
                        // グラデーション傾き
                        float ad = 255.0f / size.Height;

                        // Single colour col1 with alpha fading from 255 over the full height. For
                        // 100 rows and factor 1 the step is 2.55, so row 99 has 2.55; with factor
                        // 2 the alpha reaches 0 at row 50 and goes negative below it.
                        DrawVerticalGraduationBitmap(ret, (line) =>
                        {
                            return ColorF.ConvColor(255 - (ad * line * factor), col1.R, col1.G, col1.B);
                        });
                        break;
                    }
                case BackImageMode.VerticalGraduation5:
                    {
                        // グラデーション傾き
                        float ad = 255.0f / size.Height;

                        // Reverse of VerticalGraduation4: alpha rises from 0 by 255/height times
                        // factor per row, in col1 only.
                        DrawVerticalGraduationBitmap(ret, (line) =>
                        {
                            return ColorF.ConvColor(ad * line * factor, col1.R, col1.G, col1.B);
                        });
                        break;
                    }
                case BackImageMode.HorizontalGraduation1:
                    {
                        // Horizontal counterpart of VerticalGraduation1, blending opaquely from
                        // col1 at the left toward col2 across the width.
                        ColorF slope = calcColorSlope(size.Width);
                        DrawHorizontalGraduationBitmap(ret, (line) =>
                        {
                            return ColorF.ConvColor(255, col1.R + (slope.R * line), col1.G + (slope.G * line), col1.B + (slope.B * line));
                        });
                        break;
                    }
                case BackImageMode.HorizontalGraduation3:
                    {
                        ColorF slope = calcColorSlope(size.Width);

                        // グラデーション傾き
                        float ad = 255.0f / (size.Width / 2);
                        int half_width = ret.Width / 2;
                        // Like VerticalGraduation3 across columns: alpha rises over the left half
                        // and falls from 255 over the right half, so the middle column is fully
                        // opaque.
                        DrawHorizontalGraduationBitmap(ret, (line) =>
                        {
                            float alpha = 0;
                            if (line < half_width)
                            {
                                alpha = (ad * line * factor);
                            }
                            else
                            {
                                alpha = 255.0f - (ad * (line - half_width)) / factor;
                            }

                            return ColorF.ConvColor(alpha, col1.R + (slope.R * line), col1.G + (slope.G * line), col1.B + (slope.B * line));
                        });
                        break;
                    }
                case BackImageMode.HorizontalGraduation2:
                    {
                        ColorF slope = calcColorSlope(size.Width);

                        // グラデーション傾き
                        float ad = 255.0f / (size.Width / 2);
                        int half_width = ret.Width / 2;
                        // Like VerticalGraduation2 across columns: alpha falls from 255 over the
                        // left half and rises again from 0 at the middle column.
                        DrawHorizontalGraduationBitmap(ret, (line) =>
                        {
                            float alpha = 0;
                            if (line < half_width)
                            {
                                alpha = 255.0f - (ad * line * factor);
                            }
                            else
                            {
                                alpha = ((ad * (line - half_width))) / factor;
                            }

                            return ColorF.ConvColor(alpha, col1.R + (slope.R * line), col1.G + (slope.G * line), col1.B + (slope.B * line));
                        });
                        break;
                    }
                case BackImageMode.HorizontalGraduation4:
                    {
                        // グラデーション傾き
                        float ad = 255.0f / size.Width;

                        // A left-to-right fade of col1 from alpha 255, the horizontal form of
                        // VerticalGraduation4.
                        DrawHorizontalGraduationBitmap(ret, (line) =>
                        {
                            return ColorF.ConvColor(255.0f - (ad * line * factor), col1.R, col1.G, col1.B);
                        });
                        break;

                    }
                case BackImageMode.HorizontalGraduation5:
                    {
                        // グラデーション傾き
                        float ad = 255.0f / size.Width;

                        // A left-to-right rise of col1 alpha from 0, the horizontal form of
                        // VerticalGraduation5.
                        DrawHorizontalGraduationBitmap(ret, (line) =>
                        {
                            return ColorF.ConvColor((ad * line * factor), col1.R, col1.G, col1.B);
                        });
                        break;
                    }
            }
            return ret;
        }
    }
}
