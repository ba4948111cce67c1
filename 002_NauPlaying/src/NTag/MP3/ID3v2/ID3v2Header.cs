/*
 * Parses and checks the fixed 10-byte ID3v2 header at the start of a file. Read fills the raw
 * bytes, ID, versions, flags and the decoded tag size from the stream, and IsValid then judges
 * those parsed fields, so Read must run first. TagSize adds the header length back so callers know
 * where the tag ends.
 */
using System;
using System.IO;

namespace NTag.MP3.ID3v2
{
    //  ID3v2 ヘッダ情報
    //
    internal sealed class ID3v2Header
    {
		/// <summary>ID3v2ヘッダサイズ10バイト</summary>
        static readonly int HEADERSIZE = 10;
            
        /// <summary>ヘッダー</summary>
        public byte[] HeaderData {get; set;}
        /// <summary>ID 3byte 'I' 'D' '3'</summary>
        public byte[] ID {get; set;}
        /// <summary>メイバージョン</summary>
        public int MajarVer {get; set;}
        /// <summary>マイナーバージョン</summary>
        public int MinorVer {get; set;}
        /// <summary>フラグ</summary>
        public ID3v2.ID3v2HeaderFlags Flags {get;set;}
        /// <summary>タグサイズ10byte除く</summary>
        public int Size {get; set;}
        /// <summary>タグサイズ (HEADERSIZE+Size)</summary>
        public int TagSize {get {return Size + HEADERSIZE;}}

        /// <summary>コンストラクタ</summary>
        public ID3v2Header()
		{
			// HeaderData and ID are allocated here because Read copies into them instead of
			// creating new arrays; if Read fails early, ID stays all zero and IsValid returns
			// false.
			this.HeaderData = new byte[HEADERSIZE];
            this.ID = new byte[3];
            this.MajarVer = 0;
            this.MinorVer = 0;
            this.Flags = ID3v2.ID3v2HeaderFlags.None;
            this.Size = 0;
        }
        /// <summary>
        /// 有効なヘッダか検証を行う
        /// </summary>
        /// <returns>有効(true/無効(false</returns>
        public bool IsValid()
        {
            // ID3v2 チェック
			if (!Function.ByteArrayCompare(this.ID, new byte[] {0x49, 0x44, 0x33})) 
			{
                return false;
            }
            // バージョン確認
            if (this.MajarVer != 3 && this.MajarVer != 4)
            {
                // The major version is HeaderData[3]; a value such as 2 or 5 fails here.
                return false;
            }
            // unsyncフラグは非サポート
            if (((byte)this.Flags & (byte)ID3v2.ID3v2HeaderFlags.Unsync)== (byte)ID3v2.ID3v2HeaderFlags.Unsync)
            {
                return false;
            }
            // Extended header は非サポート
            if (((byte)this.Flags & (byte)ID3v2.ID3v2HeaderFlags.ExHeader)== (byte)ID3v2.ID3v2HeaderFlags.ExHeader)
            {
                return false;
            }
            // テスト用タグは読み込まない。
            if (((byte)this.Flags & (byte)ID3v2.ID3v2HeaderFlags.Testing)== (byte)ID3v2.ID3v2HeaderFlags.Testing)
            {
                return false;
            }
            
            return true;
        }
        /// <summary>ヘッダ読み込み</summary>
        /// <param name="fs">入力ストリーム (先頭から10バイトを読み込み)</param>
        /// <returns>読み込んだバイト数</returns>
        public int Read(FileStream fs)
		{
            int readSize = 0;
            // Read always seeks to offset 0, so the stream's earlier position does not matter and
            // the header must be at the very start of the file.
            fs.Seek(0, SeekOrigin.Begin);
            
            readSize	= fs.Read(HeaderData, 0, HEADERSIZE);
            if(readSize != HEADERSIZE)
            {
				// A file shorter than 10 bytes returns -1 before any field is set.
				return -1;
			}
			Buffer.BlockCopy(HeaderData, 0, ID, 0, 3);
			
			this.MajarVer	= HeaderData[3];
			this.MinorVer	= HeaderData[4];
			this.Flags = (ID3v2.ID3v2HeaderFlags)HeaderData[5];
			// The size is stored as four syncsafe bytes: the top bit of each is masked off and the
			// remaining 7 bits are packed, giving 28 bits in all. For example, bytes 00 00 02 01
			// give (2 << 7) | 1 = 257, so TagSize is 267.
			int size0 = (HeaderData[6] & 0x7f) << 21; //７ビットを左シフト
			int size1 = (HeaderData[7] & 0x7f) << 14;
			int size2 = (HeaderData[8] & 0x7f) << 7;
			int size3 = (HeaderData[9] & 0x7f);
			this.Size			= size0 | size1 | size2 | size3;
            
            // A zero size means an empty tag and is rejected.
            if (Size <= 0) 
			{
				return -1;
			}
			// After the 10 header bytes the position is 10, so for a 1000-byte file the tag body
			// must be under 990 bytes; a size that reaches or passes the end of the file returns
			// -1.
			if (Size >= (fs.Length-fs.Position))
			{
				return -1;
			}
			
            // Success returns 10, which ID3v2Reader uses as the offset of the first frame.
            return HEADERSIZE;
        }
    }
}
