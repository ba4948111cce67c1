using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NTag.MP3.ID3v2.Frame
{
    /// <summary>ID3v2 フレームヘッダ (ID 4byte, サイズ 4byte, フラグ 2byte)</summary>
    internal sealed class FrameHeader
    {
		/// <summary>フレームヘッダサイズ10バイト</summary>
		public static readonly int HEADERSIZE = 10;
		/// <summary>
		/// フレームID。v2.4 の TDRC (録音日時) は v2.3 の TYER と同じ年フィールドとして扱い、TYER とする
		/// </summary>
		public string ID {get; set;}
		/// <summary>フレームサイズ (ヘッダ10byte除く)</summary>
		public int Size {get; set;}
		/// <summary>フラグ</summary>
		public ushort Flags {get; set;}
    }

    /// <summary>ID3v2 フレーム</summary>
    internal class Frame
    {
		/// <summary>テキストデータのフレームID</summary>
		public static readonly Dictionary<NTag.TagFieldFlags, string> TEXTDATA_FRAMEID_TABLE = new Dictionary<NTag.TagFieldFlags, string>()
		{
			{ NTag.TagFieldFlags.Title,        "TIT2" },
			{ NTag.TagFieldFlags.Artist,       "TPE1" },
			{ NTag.TagFieldFlags.Album,        "TALB" },
			{ NTag.TagFieldFlags.Year,         "TYER" },
			{ NTag.TagFieldFlags.Genre,        "TCON" },
			{ NTag.TagFieldFlags.Comment,      "COMM" },
			{ NTag.TagFieldFlags.TrackNumber1, "TRCK" },
		};
		/// <summary>画像データのフレームID</summary>
		public static readonly Dictionary<NTag.TagFieldFlags, string> PICDATA_FRAMEID_TABLE = new Dictionary<NTag.TagFieldFlags, string>()
		{
			{ NTag.TagFieldFlags.Artwork, "APIC" },
		};

		public FrameHeader FreamHeader {get; private set;}
		public ID3v2.FrameTpey FrameTpey {get; private set;}
		/// <summary>フレームのデータ部</summary>
		public byte[] Data {get; private set;}

		protected Frame(FrameHeader header, ID3v2.FrameTpey type, byte[] data)
		{
			FreamHeader = header;
			FrameTpey = type;
			Data = data;
		}

		/// <summary>フレーム読み込み</summary>
		/// <param name="fs">入力ストリーム</param>
		/// <param name="offset">フレームの先頭位置</param>
		/// <param name="frame">読み込んだフレーム (テキスト・画像以外、圧縮・暗号化されたものは null)</param>
		/// <returns>フレームが占めるバイト数 (パディングや不正なフレームは負)</returns>
		public static int Read(FileStream fs, int offset, out Frame frame)
		{
			frame = null;
			// サイズの形式はタグヘッダのメジャーバージョンによる (v2.4 は synchsafe)
			fs.Seek(3, SeekOrigin.Begin);
			int majarVer = fs.ReadByte();

			byte[] head = new byte[FrameHeader.HEADERSIZE];
			fs.Seek(offset, SeekOrigin.Begin);
			if (fs.Read(head, 0, head.Length) != head.Length)
			{
				return -1;
			}
			for (int i = 0; i < 4; i++)
			{
				// 0 はパディング、英大文字・数字以外は不正なフレーム
				if (!((head[i] >= 'A' && head[i] <= 'Z') || (head[i] >= '0' && head[i] <= '9')))
				{
					return -1;
				}
			}
			FrameHeader header = new FrameHeader();
			header.ID = Encoding.ASCII.GetString(head, 0, 4);
			if (majarVer == 4)
			{
				header.Size = ((head[4] & 0x7f) << 21) | ((head[5] & 0x7f) << 14) | ((head[6] & 0x7f) << 7) | (head[7] & 0x7f);
				if (header.ID == "TDRC")
				{
					header.ID = TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Year];
				}
			}
			else
			{
				header.Size = (head[4] << 24) | (head[5] << 16) | (head[6] << 8) | head[7];
			}
			header.Flags = (ushort)((head[8] << 8) | head[9]);
			if (header.Size <= 0 || header.Size > fs.Length - fs.Position)
			{
				return -1;
			}
			byte[] data = new byte[header.Size];
			fs.Read(data, 0, data.Length);

			// 圧縮・暗号化・グループ化等 (v2.3: 0x00E0, v2.4: 0x004F) のデータは読まない
			bool plain = (header.Flags & (majarVer == 4 ? 0x004F : 0x00E0)) == 0;
			if (plain && header.ID == PICDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Artwork])
			{
				frame = new PictureFrame(header, data);
			}
			else if (plain && TEXTDATA_FRAMEID_TABLE.ContainsValue(header.ID))
			{
				frame = new TextFrame(header, data);
			}
			return FrameHeader.HEADERSIZE + header.Size;
		}

		/// <summary>文字コードに応じた終端 (UTF-16 は 2byte) の位置を探す</summary>
		/// <returns>終端の位置 (無ければ data.Length)</returns>
		protected static int FindTerminator(byte[] data, int start, ID3v2.TextCode code)
		{
			int size = TerminatorSize(code);
			for (int i = start; i < data.Length; i += size)
			{
				if (data[i] == 0 && (size == 1 || (i + 1 < data.Length && data[i + 1] == 0)))
				{
					return i;
				}
			}
			return data.Length;
		}

		/// <summary>文字コードに応じた終端のバイト数 (UTF-16 は 2、その他は 1)</summary>
		protected static int TerminatorSize(ID3v2.TextCode code)
		{
			return (code == ID3v2.TextCode.UTF16 || code == ID3v2.TextCode.UTF16BE) ? 2 : 1;
		}

		/// <summary>文字列を指定の文字コードで取り出す (UTF-16 は BOM で判別)</summary>
		protected static string DecodeText(byte[] data, int start, int end, ID3v2.TextCode code)
		{
			Encoding enc = ID3v2.GetEncoding(code);
			if (code == ID3v2.TextCode.UTF16 && end - start >= 2)
			{
				if (data[start] == 0xFE && data[start + 1] == 0xFF)
				{
					enc = Encoding.BigEndianUnicode;
					start += 2;
				}
				else if (data[start] == 0xFF && data[start + 1] == 0xFE)
				{
					start += 2;
				}
			}
			return enc.GetString(data, start, Math.Max(0, end - start));
		}
    }
}
