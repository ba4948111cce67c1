/*
 * Carries the text and artwork to show on the board. DeepCopy gives a copy whose artwork is a
 * separate bitmap, so the copy can be disposed without affecting the source.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using NauPlaying.Skin;

namespace NauPlaying
{
    /// <summary>
    /// ボード表示データ
    /// </summary>
    public class BoardData
    {
        /// <summary>
        /// 表示テキスト
        /// </summary>
        public string Text {get;set;}

        /// <summary>
        /// アートワーク
        /// </summary>
        public Bitmap Artwork {get;set;}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BoardData()
        {
            this.Text = "";
            this.Artwork = null;
        }

        /// <summary>
        /// 初期化付コンストラクタ
        /// </summary>
        /// <param name="text">表示テキスト</param>
        /// <param name="artwork">アートワーク</param>
        public BoardData(String text, Bitmap artwork)
        {
            this.Text = text;
            this.Artwork = artwork;
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        /// <returns></returns>
        public BoardData DeepCopy()
        {
            BoardData data = new BoardData();
            data.Text = this.Text;
            // A null Artwork stays null in the copy; otherwise the Bitmap(Image) constructor draws
            // the artwork into a new bitmap that the copy owns.
            if (this.Artwork != null)
            {
                data.Artwork = new Bitmap(this.Artwork);
            }
            return data;
        }
    }
}
