using System;
using System.Drawing;

namespace NauPlaying
{
	/// <summary>
	/// 頂点 (X1, Y1) と (X2, Y2) を両端として含む矩形 (Width = X2 - X1 + 1)。
	/// 値型なので代入はコピーになる。
	/// </summary>
	public struct RectangleV
	{
		public int X1 { get; set; }
		public int Y1 { get; set; }
		public int X2 { get; set; }
		public int Y2 { get; set; }

		public RectangleV(int x1, int y1, int x2, int y2)
			: this()
		{
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
		}

		public RectangleV(Point location, Size size)
			: this(location.X, location.Y, location.X + size.Width - 1, location.Y + size.Height - 1)
		{
		}

		public RectangleV(Rectangle rect)
			: this(rect.Location, rect.Size)
		{
		}

		public int Width { get { return X2 - X1 + 1; } }
		public int Height { get { return Y2 - Y1 + 1; } }
		public int Left { get { return X1; } }
		public int Top { get { return Y1; } }
		public int Right { get { return X2; } }
		public int Bottom { get { return Y2; } }

		/// <summary>頂点 (左上, 右上, 右下, 左下)</summary>
		public Point[] Vertexes
		{
			get { return new Point[] { new Point(X1, Y1), new Point(X2, Y1), new Point(X2, Y2), new Point(X1, Y2) }; }
		}

		/// <summary>点が矩形内 (辺を含む) か</summary>
		public bool PtInRect(Point pt)
		{
			return PtInRect(pt, 0);
		}

		/// <summary>点が矩形を margin だけ広げた範囲内か</summary>
		public bool PtInRect(Point pt, int margin)
		{
			return (pt.X >= X1 - margin && pt.X <= X2 + margin && pt.Y >= Y1 - margin && pt.Y <= Y2 + margin);
		}

		/// <summary>(dx, dy) だけ移動した矩形 (0,0 から size の範囲からはみ出さない)</summary>
		public RectangleV Move(int dx, int dy, Size size)
		{
			dx = Math.Max(-X1, Math.Min(size.Width - 1 - X2, dx));
			dy = Math.Max(-Y1, Math.Min(size.Height - 1 - Y2, dy));
			return new RectangleV(X1 + dx, Y1 + dy, X2 + dx, Y2 + dy);
		}

		public static explicit operator Rectangle(RectangleV rect)
		{
			return new Rectangle(rect.X1, rect.Y1, rect.Width, rect.Height);
		}
	}
}
