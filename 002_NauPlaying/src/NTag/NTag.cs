/*
 * Public entry point of the tag library: enums for read mode, tag fields and tag types, the
 * NTagException type, the Tag result object, and TagReader, which picks a format-specific reader
 * for a file. TagReader.GetTagReader either probes the file contents (MP3 first, then AAC) or
 * looks up the lower-cased extension in ExtensionTable and tries that list's readers in order,
 * keeping the first whose IsValidFile passes. Read then runs that reader and takes its Tag, which
 * is left null when no reader fits and when reading fails. Tag.CopyFrom copies a Tag and gives the
 * copy its own Bitmap objects.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace NTag
{
    public sealed class NTag
    {
        public enum ReadSelectType
        {
            /// <summary>実ファイルデータから判別する</summary>
            FileStruct,
            /// <summary>拡張子で判別する</summary>
            Extension
        }
        
        /// <summary>付属しているタグフィールド一覧</summary>
        [Flags]
        public enum TagFieldFlags
        {
            /// <summary>
            /// Each field has its own bit so fields can be combined; the readers use single values
            /// as dictionary keys for frame and atom names.
            /// </summary>
            None		= 0x0000,
            Title		= 0x0001,
            Artist		= 0x0002,
            Album		= 0x0004,
            Genre		= 0x0008,
            Year		= 0x0010,
            Comment		= 0x0020,
            TrackNumber1= 0x0040,
            TrackNumber2= 0x0080,
            TrackNumberString = 0x0100,
            Artwork		= 0x0200,
        }
        
        /// <summary>各タグタイプタグタイプ</summary>
        /// <remarks>MP3はID3v1とID3v2が両方存在すること(再生IPODで使用された場合等)がある</remarks>
        [Flags]
        public enum TagType
        {
            /// <summary>未定義</summary>
            None = 0x0000,
            /// <summary>ID3v1</summary>
            ID3V1		= 0x0001,
            /// <summary>ID3v2.3</summary>
            ID3V2_3		= 0x8100,
            /// <summary>ID3v2.4</summary>
            ID3V2_4		= 0x8200,
            /// <summary>ID3v2未判別</summary>
            ID3V2_x		= 0x8000,
            /// <summary>
            /// ID3V2_3 and ID3V2_4 both contain the ID3V2_x bit 0x8000, so the test (type &amp;
            /// ID3V2_x) == ID3V2_x matches either of them; AAC uses a bit that no other value
            /// shares.
            /// </summary>
            AAC = 0x800000
        }
    }
    
    /// <summary>タグライブラリ例外クラス</summary>
    public class NTagException : Exception
    {
		public NTagException() : base() {}
		public NTagException(string message) : base(message) {}
		public NTagException(string message, System.Exception innerException) :base(message, innerException) {}
   	}
    
    /// <summary>各データフィールド</summary>
    public sealed class Tag
    {
        public string FilePath {get;set;}
        public NTag.TagType TagType {get;set;}
        public string Title {get;set;}
        public string Artist {get;set;}
        public string Album {get;set;}
        public string Genre {get;set;}
        public string Year {get;set;}
        public string Comment {get;set;}
        public int TrackNumber1 {get;set;}
        public int TrackNumber2 {get;set;}
        public string TrackNumberString {get;set;}

        public System.Drawing.Image Artwork {get; set;} //最初に見つかった画像
        public List<System.Drawing.Image> Artworks {get; private set;} //すべて

        /// <summary>コンストラクタ</summary>
		public Tag()
		{
			// Strings start empty rather than null, so readers only need to set the fields they
			// find.
			FilePath = "";
			TagType = NTag.TagType.None;
			Title = "";
			Artist = "";
			Album = "";
			Genre = "";
			Year = "";
			Comment = "";
			TrackNumber1 = 0;
			TrackNumber2 = 0;
			TrackNumberString = "";
			Artwork = null;
			// Artworks is created once here; CopyFrom clears and refills this same list instead of
			// replacing it.
			Artworks = new List<System.Drawing.Image>();
		}
		
		/// <summary>コピーコンストラクタ（Deepcopy）</summary>
		/// <param name="src">コピー元データ</param>
		public Tag(Tag src)
			: this()
		{
			// this() runs first, so CopyFrom sees a null Artwork and an empty Artworks list and
			// has nothing to dispose.
			CopyFrom(src);
		}
		
		/// <summary>値を代入する（Deepcopy）</summary>
		/// <param name="src">コピー元データ</param>
		public void CopyFrom(Tag src)
		{
			this.FilePath = src.FilePath;
			this.TagType = src.TagType;
			this.Title = src.Title;
			this.Artist = src.Artist;
			this.Album = src.Album;
			this.Genre = src.Genre;
			this.Year = src.Year;
			this.Comment = src.Comment;
			this.TrackNumber1 = src.TrackNumber1;
			this.TrackNumber2 = src.TrackNumber2;
			this.TrackNumberString = src.TrackNumberString;
			// This tag's current image is disposed, then replaced by a copy of the source's
			// artwork or cleared when the source has none.
			if (this.Artwork != null)
			{
				this.Artwork.Dispose();
				this.Artwork = null;
			}
			if (src.Artwork != null)
			{
				// new Bitmap(image) makes a separate copy, so disposing the source image later
				// does not affect this tag.
				this.Artwork = new System.Drawing.Bitmap(src.Artwork);
			}
			// The old Artworks images are disposed before the list is cleared.
			this.Artworks.ForEach(img => img.Dispose());
			this.Artworks.Clear();
			foreach(System.Drawing.Image img in src.Artworks)
			{
				// The order is kept, so Artworks[0] remains the first image.
				this.Artworks.Add(new System.Drawing.Bitmap(img));
			}
		}
	}

    /// <summary>タグ情報リーダ</summary>
    public sealed class TagReader : ITagReader
    {
        /// <summary>拡張子テーブル</summary>
        public Dictionary<String, List<NTag.TagType>> ExtensionTable {get; private set;}

		/// <summary>読み込んだタグ情報</summary>
		public Tag Tag {get; private set;}
			
        /// <summary>ファイルのパス</summary>
		public string FilePath {get; private set;}
			
		/// <summary>タグ読み込み方法</summary>
		public NTag.ReadSelectType ReadSelectType {get;set;}


		/// <summary>コンストラクタ</summary>
		/// <param name="filePath">ファイルパス</param>
		public TagReader(string filePath)
		{
			FilePath = filePath;
			// Extension mode is the default; set ReadSelectType to FileStruct before calling
			// IsValidFile or Read to probe the file contents instead.
			ReadSelectType = NTag.ReadSelectType.Extension;
			ExtensionTable = new  Dictionary<string, List<NTag.TagType>>();
			// Keys must be lower case and include the dot, because GetTagReader lower-cases the
			// result of Path.GetExtension; for .mp3, ID3v2 is tried before ID3v1.
			ExtensionTable.Add(".mp3", new List<NTag.TagType> { NTag.TagType.ID3V2_x, NTag.TagType.ID3V1});
			ExtensionTable.Add(".m4a", new List<NTag.TagType> { NTag.TagType.AAC});
			ExtensionTable.Add(".aac", new List<NTag.TagType> { NTag.TagType.AAC});
		}

		/// <summary>ファイルが有効か確認を行う</summary>
		/// <returns>有効(true)/無効(false)</returns>
		public bool IsValidFile()
		{
			// Builds a fresh reader on each call, so IsValidFile and Read each open the file
			// again.
			ITagReader reader = GetTagReader();
			if (reader == null)
			{
				return false;
			}
			return true;
		}
        
        /// <summary>タグリーダの取得</summary>
        /// <returns>タグリーダ (該当無し場合はnull)</returns>
        private ITagReader GetTagReader()
        {
            ITagReader reader = null;
			
			// Content probing: MP3TagReader itself tries ID3v2 and then ID3v1, and AAC is tried
			// only if both fail.
			if (ReadSelectType == NTag.ReadSelectType.FileStruct)
			{
				//ファイル構造から推定
				// ========= MP3 ==============
				reader = new MP3.MP3TagReader(FilePath);
				if (!reader.IsValidFile())
				{
					// ========= AAC ==============
					reader = new MP4.AACTagReader(FilePath);
					if (!reader.IsValidFile())
					{
						// ========= その他のフォーマットは今のところサポート外 ==========
						return null;
					}
				}
			}
			else 
			{
				// A path without an extension gives an empty string, which has no entry, so reader
				// stays null.
				string ext = Path.GetExtension(FilePath).ToLower();
				if (ExtensionTable.ContainsKey(ext))
				{
					List<NTag.TagType> types = ExtensionTable[ext];
					// The first reader in the list that validates wins. If none validates, no
					// reader (null) is returned.
					foreach(NTag.TagType p in types)
					{
						// Each entry is matched by a bit test. Because the ID3V2_x bit is shared
						// by the 2.3 and 2.4 values, any of those three values in the list selects
						// ID3v2Reader.
						if ((p & NTag.TagType.AAC)== NTag.TagType.AAC)
						{				
							reader = new MP4.AACTagReader(FilePath);
							if (!reader.IsValidFile())
							{
								// A reader that fails validation is dropped and the next entry is
								// tried.
								reader = null;
								continue;
							}
							break;
						}
						if ((p & NTag.TagType.ID3V1)== NTag.TagType.ID3V1)
						{
							reader = new MP3.ID3v1.ID3v1Reader(FilePath);
							if (!reader.IsValidFile())
							{
								reader = null;
								continue;
							}
							break;
						}
						if ((p & NTag.TagType.ID3V2_x)== NTag.TagType.ID3V2_x)
						{
							reader = new MP3.ID3v2.ID3v2Reader(FilePath);
							if (!reader.IsValidFile())
							{
								reader = null;
								continue;
							}
							break;
						}
					}
				}
            }
			// Null when the extension is unknown or no listed reader validated.
			return reader;
		}
		
		/// <summary>ファイルタグを読み込む事を宣言する (最初に呼び出す必要あり)</summary>
		public void Read()
		{
			this.Tag = null;

			try
			{
				ITagReader reader = GetTagReader();
				if (reader == null)
				{
					// Having no usable reader is not an error: Read returns with Tag null.
					return;
				}
				reader.Read();
				// Tag refers to the same object the inner reader built; no copy is made.
				this.Tag = reader.Tag;
			}
			catch
			{
				// Exceptions from the inner reader propagate after Tag is cleared.
				this.Tag = null;
				throw;
			}
		}
	}
}
