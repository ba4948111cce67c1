/*
 * Holds the per-frame drawing state that SkinRender.UpdateBoard reads: an opacity factor
 * multiplied into the board alpha and the pixel offset where the visible window of scrolling text
 * starts.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using NauPlaying;

namespace NauPlaying.Skin
{
    public class DrawingInfo
    {
        public float Alpha {get;set;}

        public float Magnification {get;set;}

        public Point Location {get;set;}

        /// <summary>
        /// テキスト表示情報
        /// </summary>
        public int TextSrcPos {get;set;}

        public DrawingInfo()
        {
            this.Alpha = 1.0f;
            this.Magnification = 1.0f;
            this.Location = new Point();
            this.TextSrcPos = 0;
        }

        public DrawingInfo DeepCopy()
        {
            // MemberwiseClone is enough because every property is a value type (float, Point,
            // int), so the copy shares nothing with the original.
            DrawingInfo info = (DrawingInfo)MemberwiseClone();
            return info;
        }
    }
}
