using System.Drawing;
using System.IO;

namespace NTag.MP3.ID3v2.Frame
{
    /// <summary>画像フレーム (APIC)</summary>
    internal sealed class PictureFrame : Frame
    {
		public PictureFrame(FrameHeader header, byte[] data)
			: base(header, ID3v2.FrameTpey.Picture, data)
		{
		}

		/// <summary>
		/// 画像 (文字コード 1byte + MIMEタイプ + 終端 + 画像の種類 1byte + 説明 + 終端 + 画像データ)
		/// </summary>
		/// <returns>画像 (読めなければ null)</returns>
		public Image GetPicture()
		{
			ID3v2.TextCode code = ID3v2.GetTextCode(Data[0]);
			int mimeEnd = FindTerminator(Data, 1, ID3v2.TextCode.ISO_8859_1);
			int descStart = mimeEnd + 2;
			if (descStart > Data.Length)
			{
				return null;
			}
			int descEnd = FindTerminator(Data, descStart, code);
			int picStart = descEnd + TerminatorSize(code);
			if (picStart >= Data.Length)
			{
				return null;
			}
			try
			{
				using (var ms = new MemoryStream(Data, picStart, Data.Length - picStart))
				using (var image = Image.FromStream(ms))
				{
					return new Bitmap(image);
				}
			}
			catch (System.ArgumentException)
			{
				return null;
			}
		}
    }
}
