/*
 * Selects a tag reader for an MP3 file, preferring ID3v2 and falling back to ID3v1 when the ID3v2
 * header check fails, then delegates IsValidFile and Read to that reader and exposes its result as
 * Tag.
 */
using NTag.MP3.ID3v2;
using NTag.MP3.ID3v1;

namespace NTag.MP3
{
    public sealed class MP3TagReader :ITagReader
    {
		public Tag Tag {get; private set;}
        /// <summary>ファイルパス</summary>
		public string FilePath {get; private set;}


		public MP3TagReader(string filePath)
		{
			FilePath = filePath;
		}
    
        public bool IsValidFile()
        {
			ITagReader reader = GetTagReader();
			if (reader == null)
			{
				return false;
			}
			return true;
        }

        private ITagReader GetTagReader()
        {
            ITagReader reader = null;
			
			reader = new ID3v2Reader(FilePath);
			if (!reader.IsValidFile())
			{
				reader = new ID3v1Reader(FilePath);
				if (!reader.IsValidFile())
				{
					return null;
				}
			}
			return reader;
		}
		
        public void Read()
        {
			this.Tag = null;

			try
			{
				ITagReader reader = GetTagReader();
				if (reader == null)
				{
					// When neither tag kind validates, Read returns normally and leaves Tag null.
					return;
				}
				reader.Read();
				this.Tag = reader.Tag;
			}
			catch
			{
				this.Tag = null;
				throw;
			}
		}
	}
}
