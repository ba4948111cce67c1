using System;
using System.IO;
using System.Text;

namespace NTag.MP3.ID3v1
{
    /// <summary>ID3v1 (末尾128バイトの "TAG") リーダ。ID3v1.1 のトラック番号にも対応</summary>
    public sealed class ID3v1Reader : ITagReader
    {
		/// <summary>ID3v1タグサイズ128バイト</summary>
		static readonly int TAGSIZE = 128;

		public Tag Tag {get; private set;}
        /// <summary>ファイルパス</summary>
		public string FilePath {get; private set;}

		public ID3v1Reader(string filePath)
		{
			FilePath = filePath;
		}

        public bool IsValidFile()
        {
			return (ReadTagData() != null);
        }

        public void Read()
        {
			this.Tag = null;
			byte[] data = ReadTagData();
			if (data == null)
			{
				throw new NTagException(FilePath + " は ID3V1 ファイルではありません。");
			}
			// ID3v2 の ISO-8859-1 と同じく Shift_JIS で読む
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			Tag tag = new Tag();
			tag.FilePath = FilePath;
			tag.TagType = NTag.TagType.ID3V1;
			tag.Title = GetString(enc, data, 3, 30);
			tag.Artist = GetString(enc, data, 33, 30);
			tag.Album = GetString(enc, data, 63, 30);
			tag.Year = GetString(enc, data, 93, 4);
			// ID3v1.1: コメントの29バイト目が0で30バイト目が0以外ならトラック番号
			if (data[125] == 0 && data[126] != 0)
			{
				tag.Comment = GetString(enc, data, 97, 28);
				tag.TrackNumber1 = data[126];
				tag.TrackNumberString = tag.TrackNumber1.ToString();
			}
			else
			{
				tag.Comment = GetString(enc, data, 97, 30);
			}
			tag.Genre = data[127].ToString();
			this.Tag = tag;
        }

		/// <summary>末尾128バイトを読み込む ("TAG" で始まらなければ null)</summary>
		private byte[] ReadTagData()
		{
			using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
			{
				if (fs.Length < TAGSIZE)
				{
					return null;
				}
				byte[] data = new byte[TAGSIZE];
				fs.Seek(-TAGSIZE, SeekOrigin.End);
				if (fs.Read(data, 0, TAGSIZE) != TAGSIZE
				|| !Function.ByteArrayCompare(data, 0, new byte[] {0x54, 0x41, 0x47}, 0, 3))
				{
					return null;
				}
				return data;
			}
		}

		/// <summary>0 または空白で埋められた固定長フィールドの文字列</summary>
		private static string GetString(Encoding enc, byte[] data, int offset, int length)
		{
			int len = 0;
			while (len < length && data[offset + len] != 0)
			{
				len++;
			}
			return enc.GetString(data, offset, len).TrimEnd(' ');
		}
    }
}
