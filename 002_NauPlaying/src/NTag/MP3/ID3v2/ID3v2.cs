/*
 * Shared ID3v2 definitions for the tag readers: a text-encoding enum with mappings from a frame's
 * encoding byte to TextCode and from TextCode to a .NET Encoding, flag enums for the tag header
 * and frame headers, and enums for frame kinds and picture types. A caller turns a frame's
 * encoding byte into a TextCode with GetTextCode and then gets the decoder for it from
 * GetEncoding. ID3v2Header casts the raw header flags byte to ID3v2HeaderFlags, and ID3v2Reader
 * sorts frames into lists by FrameTpey.
 */
using System;
using System.Text;

namespace NTag.MP3.ID3v2
{
    //  ID3v2 共通定義
    //
    internal sealed class ID3v2
    {
        /// <summary>文字コード</summary>
        public enum TextCode : byte
        {
            /// <summary>未設定</summary>
            None		= 0xFF,
            /// <summary>ISO-8859-1</summary>
            ISO_8859_1 = 0,
            /// <summary>UTF-16 (BOM付)</summary>
            UTF16		= 1,
            /// <summary>UTF-16BE (BOM無)</summary>
            UTF16BE	= 2,
            /// <summary>UTF-8</summary>
            UTF8		= 3,
        }
        /// <summary>文字コードから Encoding を取得する</summary>
        /// <param name="code">文字コード</param>
        /// <returns>Encoding</returns>
        public static Encoding GetEncoding(TextCode code)
        {
            // Maps each of the four defined codes to a decoder; TextCode.None or any other value
            // falls through to Encoding.Default.
            switch (code)
            {
                // Code 0 text is decoded with the Shift_JIS code page, not as Latin-1.
                case TextCode.ISO_8859_1 : return Encoding.GetEncoding("Shift_JIS");
                // Code 1 uses little-endian UTF-16 (Encoding.Unicode) and code 2 uses big-endian
                // UTF-16.
                case TextCode.UTF16 : return Encoding.Unicode;
                case TextCode.UTF16BE : return Encoding.BigEndianUnicode;
                case TextCode.UTF8 : return Encoding.UTF8;
            }
            return Encoding.Default;
        }

        /// <summary>
        /// Converts the raw encoding byte read from a frame into TextCode. Only 0 to 3 are
        /// recognised: 3 gives UTF8, while any other byte, such as 4, gives TextCode.None, which
        /// GetEncoding then treats as Encoding.Default.
        /// </summary>
        public static TextCode GetTextCode(byte data)
        {
            switch (data)
            {
                case 0 : return TextCode.ISO_8859_1;
                case 1 : return TextCode.UTF16;
                case 2 : return TextCode.UTF16BE;
                case 3 : return TextCode.UTF8;
            }
            return TextCode.None;
        }

        /// <summary>フレームデータタイプ</summary>
        public enum FrameTpey
        {
            None,
            /// <summary>テキストデータ</summary>
            Text,
            /// <summary>画像データ</summary>
            Picture,
            /// <summary>バイナリデータ</summary>
            Binary,
        }
        //-----------------------------------------------------------
        /// <summary>ID3v2 ヘッダの flags フィールド</summary>
        [Flags]
        public enum ID3v2HeaderFlags : byte
        {
            /// <summary>フラグ無し</summary>
            None		= 0x0000,
            /// <summary>Unsycronisationをサポート (version 2.3.x or 2.4.x)</summary>
            Unsync		= 0x80,
            /// <summary>Extended header (適用は version 2.3.x or 2.4.x)</summary>
            ExHeader	= 0x40,
            /// <summary>テストタグ (適用は version 2.3.x or 2.4.x)</summary>
            Testing		= 0x20,
        }
        /// <summary>フレームヘッダのフラグフィールド</summary>
        [Flags]
        public enum FreamHeaderFalgs : ushort
        {
            /// <summary>フラグ無し (version2.3.x)</summary>
            None			= 0x0000,
            /// <summary>タグ保護フラグ (version2.3.x)</summary>
            RemoveTagChange	= 0x8000,
            /// <summary>ファイル保護フラグ (version2.3.x)</summary>
            RemoveFileChange	= 0x4000,
            /// <summary>読み取り専用フラグ (version2.3.x)</summary>
            ReadOnly			= 0x2000,
            /// <summary>圧縮フラグ (version2.3.x)</summary>
            Compression		= 0x0080,
            /// <summary>暗号化フラグ (version2.3.x)</summary>
            Encryption		= 0x0040,
            /// <summary>グループ化情報含有フラグ (version2.3.x)</summary>
            Grouping			= 0x0020,
        }
		//-----------------------------------------
		//	画像関連
		
        /// <summary>画像ファイルの種類</summary>
        public enum ImageType
        {
            None = 0,
            Jpeg = 1,
            Png = 2,
        }
        /// <summary>画像データフレームの種類</summary>
        public enum PictureType : byte
        {
        	/// <summary>
        	/// Each value equals the picture-type byte of a picture frame, so a raw byte can be
        	/// cast to PictureType directly; a byte above 20 casts to an unnamed value rather than
        	/// failing.
        	/// </summary>
        	Other = 0,
            FileIcon32x32 = 1,
            FileIconOther = 2,
            CoverFront = 3,
            CoverBack = 4,
            LeafletPage = 5,
            Media = 6,
            LeadArtist = 7,
            Artist = 8,
            Conductor = 9,
            Band = 10,
            Composer = 11,
            Lyricist = 12,
            RecordingLocation = 13,
            DuringRecording = 14,
            DuringPerformance = 15,
            ScreenCapture = 16,
            BrightColouredFish = 17,
            Illustration = 18,
            BandLogotype = 19,
            PublisherLogotype = 20,
        }
    }
}
