namespace NTag.MP3.ID3v2.Frame
{
    /// <summary>テキスト情報フレーム (T???) とコメントフレーム (COMM)</summary>
    internal sealed class TextFrame : Frame
    {
		public TextFrame(FrameHeader header, byte[] data)
			: base(header, ID3v2.FrameTpey.Text, data)
		{
		}

		/// <summary>テキスト (文字コード 1byte + 文字列、複数ある場合は最初のもの)</summary>
		public string GetText()
		{
			ID3v2.TextCode code = ID3v2.GetTextCode(Data[0]);
			return DecodeText(Data, 1, FindTerminator(Data, 1, code), code);
		}

		/// <summary>コメント (文字コード 1byte + 言語 3byte + 説明 + 終端 + 本文) の本文</summary>
		public string GetCommentText()
		{
			ID3v2.TextCode code = ID3v2.GetTextCode(Data[0]);
			if (Data.Length < 4)
			{
				return "";
			}
			int end = FindTerminator(Data, 4, code);
			int start = end + TerminatorSize(code);
			if (start >= Data.Length)
			{
				return "";
			}
			return DecodeText(Data, start, FindTerminator(Data, start, code), code);
		}
    }
}
