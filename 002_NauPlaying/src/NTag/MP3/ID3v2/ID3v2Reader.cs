/*
 * Reads an ID3v2.3 or ID3v2.4 tag from an MP3 file into a Tag. Read parses the header with
 * ID3v2Header, then walks the frames from offset 10 up to the header's TagSize using
 * Frame.Frame.Read, sorting text frames and picture frames into two lists. The text list is
 * matched by frame ID against Frame.Frame.TEXTDATA_FRAMEID_TABLE to fill title, artist, album,
 * year, genre, comment and track number, and the picture list fills Artworks and Artwork. Both
 * lists are instance state that is cleared at the start of each Read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace NTag.MP3.ID3v2
{
    public sealed class ID3v2Reader : ITagReader
    {
		public Tag Tag {get; private set;}
        /// <summary>ファイルパス</summary>
		public string FilePath {get; private set;}
		/// <summary>テキストデータフレームリスト</summary>
		private List<Frame.Frame> _textFrames = new List<Frame.Frame>();
		/// <summary>画像データフレームリスト</summary>
		private List<Frame.Frame> _pictureFrames = new List<Frame.Frame>();
    	
		public ID3v2Reader(string filePath)
		{
			FilePath = filePath;
		}
    
        //===============================================================
        //  有効なファイルかどうか確認する
        //
        public bool IsValidFile()
        {
			// Only the header is read here; frames are not checked. A short file leaves the
			// header's ID zeroed, so IsValid returns false without an exception.
			ID3v2Header header = new ID3v2Header();
			
			using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
			{
				header.Read(fs);
				return header.IsValid();
			}
        }

        public void Read()
        {
			this.Tag = null;
			
			// Clearing first keeps frames from an earlier Read on this instance out of the new
			// Tag.
			_textFrames.Clear();
			_pictureFrames.Clear();
			
			try
			{
				ID3v2Header header = new ID3v2Header();
				int size = 0;
				int readSize = 0;

				Frame.Frame frame;
				
				using(var fs =  new FileStream(FilePath, FileMode.Open, FileAccess.Read))
				{
					readSize = header.Read(fs);
					if (readSize < 0)
					{
						throw new NTagException(FilePath + " は ID3V2 ファイルではありません。");
					}
					// size tracks the file offset of the next frame, starting right after the
					// 10-byte header.
					size = readSize;
					
					if (!header.IsValid())
					{
						throw new NTagException(FilePath + " は ID3V2 ファイルではありません。");
					}
					
					Tag = new Tag();
					Tag.FilePath = FilePath;
					// The version is tested again so that TagType records 2.3 or 2.4; IsValid
					// already limits it to these two.
					if (header.MajarVer == 3)
					{
						Tag.TagType = NTag.TagType.ID3V2_3;
					}
					else if (header.MajarVer == 4)
					{
						Tag.TagType = NTag.TagType.ID3V2_4;
					}
					else
					{
						throw new NTagException(FilePath + " は ID3V2 ファイルではありません。");
					}
					do
					{
						// Each call reads the frame at the current offset and returns the number
						// of bytes it consumed. A negative result stops the walk, frames returned
						// as null are skipped, and frame kinds other than text and picture are
						// dropped.
						readSize = Frame.Frame.Read(fs, size, out frame);
						if (readSize < 0) break;
						if (frame != null)
						{
							switch (frame.FrameTpey)
							{
							case ID3v2.FrameTpey.Text:
								_textFrames.Add(frame);
								break;
							case ID3v2.FrameTpey.Picture:
								_pictureFrames.Add(frame);
								break;
							}
						}
						// The loop ends once the offset reaches TagSize (for example 267 for a tag
						// size of 257), so data after the tag is not read as frames.
						size += readSize;
					} while(size < header.TagSize);
				}
				
				// Frames are applied in file order, so when a frame ID repeats, the later frame's
				// text overwrites the earlier one.
				foreach(Frame.Frame f in _textFrames)
				{
					Frame.TextFrame textFrame = (Frame.TextFrame)f;
					if (textFrame.FreamHeader.ID == Frame.Frame.TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Title])
					{
						this.Tag.Title = textFrame.GetText();
					}
					else if  (textFrame.FreamHeader.ID == Frame.Frame.TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Artist])
					{
						this.Tag.Artist = textFrame.GetText();
					}
					else if  (textFrame.FreamHeader.ID == Frame.Frame.TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Album])
					{
						this.Tag.Album = textFrame.GetText();
					}
					else if  (textFrame.FreamHeader.ID == Frame.Frame.TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Year])
					{
						this.Tag.Year = textFrame.GetText();
					}
					else if  (textFrame.FreamHeader.ID == Frame.Frame.TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Genre])
					{
						this.Tag.Genre = textFrame.GetText();
					}
					else if  (textFrame.FreamHeader.ID == Frame.Frame.TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Comment])
					{
						// Comment frames are read through GetCommentText rather than GetText.
						this.Tag.Comment = textFrame.GetCommentText();
					}
					else if  (textFrame.FreamHeader.ID == Frame.Frame.TEXTDATA_FRAMEID_TABLE[NTag.TagFieldFlags.TrackNumber1])
					{
						this.Tag.TrackNumberString = textFrame.GetText();
						int trackNumber;
						// TryParse accepts only a plain integer, so a value like "3/12" is kept in
						// TrackNumberString but leaves TrackNumber1 at 0; TrackNumber2 is never
						// set here.
						if (Int32.TryParse(this.Tag.TrackNumberString, out trackNumber))
						{
							this.Tag.TrackNumber1 = trackNumber;
						}
					}
				}			
				
				foreach(Frame.Frame f in _pictureFrames)
				{
					Frame.PictureFrame pictureFrame = (Frame.PictureFrame)f;
					if (pictureFrame.FreamHeader.ID == Frame.Frame.PICDATA_FRAMEID_TABLE[NTag.TagFieldFlags.Artwork])
					{
						// Images for which GetPicture returns null are left out of Artworks.
						Image image = pictureFrame.GetPicture();
						if (image != null)
						{
							this.Tag.Artworks.Add(image);
						}
					}
				}		
				if (this.Tag.Artworks.Count > 0)
				{
					// Artwork is a separate Bitmap copy of the first image in file order, not the
					// same object as Artworks[0].
					this.Tag.Artwork = new Bitmap(this.Tag.Artworks[0]);
				}
			}
			catch
			{
				// On any failure Tag is reset to null before rethrowing, so callers never see a
				// partly filled Tag.
				this.Tag = null;
				throw;
			}
        }
    }
}
