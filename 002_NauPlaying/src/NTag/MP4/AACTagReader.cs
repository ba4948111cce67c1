/*
 * Reads tag metadata from an MP4/AAC file into a Tag. After a header check, Read walks the file's
 * boxes with BoxData, descending into moov, then udta, then meta, and hands the meta payload to
 * AnalyzeMetaData. That method splits the payload into atoms with ReadAtoms and finds the ilst
 * atom. For each child of ilst, ReadAtomData pulls out the inner data atom for title, artist,
 * album, genre, year, comment, track number or cover art. Tag stays null when the file is not
 * recognised or when no meta box or ilst atom is found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NTag.MP4.Atom;
using System.Drawing;

namespace NTag.MP4
{
    public sealed class AACTagReader : ITagReader
    {
        public Tag Tag {get; private set;}
		public string FilePath {get; private set;}
		
		public AACTagReader(string filePath)
		{
			FilePath = filePath;
		}
    
        public bool IsValidFile()
        {
            using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
			{
				return IsValidAACFile(fs);
			}
        }
        
        /// <summary>ファイルが有効か確認を行う</summary>
        /// <param name="fs">入力ストリーム</param>
        /// <returns>有効(true)/無効(false)</returns>
        private bool IsValidAACFile(FileStream fs)
        {
			// Checks bytes 4 to 7 of the first box against the expected type and bytes 8 to 11
			// against two accepted brand values; anything else is rejected. A file shorter than 12
			// bytes leaves the end of the buffer zero and fails the comparison.
			byte[] headerBoxData = new byte[12];
			try
			{
                // Boxヘッダーチェック
				int readSize;
				fs.Seek(0, SeekOrigin.Begin);
				readSize = fs.Read(headerBoxData, 0, 12);
				if(!Function.ByteArrayCompare(headerBoxData,4, new byte[] {0x66, 0x74, 0x79, 0x70}, 0,4)) 
				{
					return false;
				}
				if (Function.ByteArrayCompare(headerBoxData,8, new byte[] {0x4D, 0x34, 0x41, 0x20}, 0, 4))
				{
					return true;
				}
				if (Function.ByteArrayCompare(headerBoxData,8, new byte[] {0x69, 0x73, 0x6F, 0x6D}, 0, 4))
				{
					return true;
				}
				
				return false;
			}
			finally
			{
				// The finally block rewinds the stream to 0 whether or not the check passes. Read
				// relies on this because BoxData.Read does not seek when the offset is 0.
				fs.Seek(0, SeekOrigin.Begin);
			}
		}
		
		/// <summary>ファイルタグを読み込む事を宣言する (最初に呼び出す必要あり)</summary>
		public void Read()
		{
			this.Tag = null;
			
			// The state records which box is being sought: moov at the top level, then udta inside
			// moov, then meta inside udta.
			BoxReadState state = BoxReadState.Search_moov;
			
			try
			{
				using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
				{
					int readSize;
					int offset = 0;
					// boxEnd bounds the current search level; it starts at the file length and
					// narrows to the end of each container entered.
					int boxEnd = (int)fs.Length;
					
					if (!IsValidAACFile(fs))
					{
						return;
					}
					
					BoxData box = new BoxData();
					// The loop stops once meta has been handled or the offset reaches the end of
					// the current container, so a missing udta or meta box leaves Tag null.
					do
					{
						// BoxData.Read loads the whole payload of each box, including a container
						// like moov, before the state decides whether to step over that box or
						// into it.
						readSize = box.Read(fs, offset);
						if (readSize < 0)
						{
							// A malformed box size ends the read quietly, with Tag still null.
							return;
						}
						switch (state)
						{
						case BoxReadState.Search_moov : 
							if (box.TypeStr == "moov")
							{
								// Entering a container: moov at offset 32 with size 1000 sets
								// boxEnd to 1032, and adding 8 skips its size and type fields so
								// the next read starts at its first child, at offset 40.
								boxEnd = offset + box.Size;
								offset +=8;
								state = BoxReadState.Search_udta;
							}
							else
							{
								// Sibling boxes are skipped by adding the box's full size.
								offset += box.Size;
							}
							break;
						case BoxReadState.Search_udta : 
							if (box.TypeStr == "udta") 
							{
								boxEnd = offset + box.Size;
								offset +=8;
								state = BoxReadState.Search_meta;
							}
							else
							{
								offset += box.Size;
							}
							break;
						case BoxReadState.Search_meta :
							if (box.TypeStr == "meta") 
							{
								// The meta payload is parsed from memory; no further file reads
								// happen after this call.
								AnalyzeMetaData(box.Data);
								state = BoxReadState.Finish;
							}
							else
							{
								offset += box.Size;
							}
							break;
						}
					}while ((state != BoxReadState.Finish) && (offset < boxEnd));
				}
			}
			catch
			{
				this.Tag = null;
				throw;
			}
		}
        
        private void AnalyzeMetaData(byte[] data)
        {
			AtomBasic ilstAtom = null;

			// Atomを列挙してみる
			List<AtomBasic> atoms0 = ReadAtoms(data);
			// Only the first ilst atom that has children is used.
			foreach(AtomBasic atom in atoms0)
			{
				if (Function.ByteArrayCompare(atom.Header.Name, Atom.Atom.ILST_ATOMNAME)
				&& atom.IsHaveChild())
				{
					ilstAtom = atom;
					break;
				}
			}
			
			// Without an ilst atom, Tag stays null and no exception is raised.
			if (ilstAtom == null)
			{
				return;
			}
            
			try
			{
				this.Tag = new Tag();
				this.Tag.FilePath = FilePath;
				this.Tag.TagType = NTag.TagType.AAC;
				// Atomを列挙して子ataｍを探す
				List<AtomBasic> atoms1 = ReadAtoms(ilstAtom.Data);
				foreach(AtomBasic atom in atoms1)
				{
					AtomData atomData = null;
					
					// Each child is tested against the fields in this order. ReadAtomData returns
					// null unless the child's name matches that field and it holds a non-empty
					// data atom, so at most one branch runs per child.
					if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.Title)) != null)
					{
						this.Tag.Title = atomData.GetText();
					}
					else if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.Artist)) != null)
					{
						this.Tag.Artist = atomData.GetText();
					}
					else if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.Album)) != null)
					{
						this.Tag.Album = atomData.GetText();
					}
					else if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.Genre)) != null)
					{
						this.Tag.Genre = atomData.GetText();
					}
					else if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.Year)) != null)
					{
						this.Tag.Year = atomData.GetText();
					}
					else if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.Comment)) != null)
					{
						this.Tag.Comment = atomData.GetText();
					}
					else if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.TrackNumber1)) != null)
					{
						// In the value bytes, byte 3 is the track and byte 5 is the total, each
						// read as a single byte; for example, 00 00 00 03 00 0C gives 3, 12 and
						// "03/12".
						this.Tag.TrackNumber1 = atomData.Data[3];
						this.Tag.TrackNumber2 = atomData.Data[5];
						this.Tag.TrackNumberString = String.Format("{0:D2}/{1:D2}", Tag.TrackNumber1, Tag.TrackNumber2);
					}
					else if ((atomData = ReadAtomData(atom, NTag.TagFieldFlags.Artwork)) != null)
					{
						// Artwork is overwritten by each cover found, so it ends up holding the
						// last one, while Artworks gets a separate Bitmap copy of every cover.
						this.Tag.Artwork = atomData.GetPicture();
						this.Tag.Artworks.Add(new Bitmap(this.Tag.Artwork));
					}
				}
			}
			catch
			{
				this.Tag = null;
				throw;
				
			}
        }
        
        private AtomData ReadAtomData(AtomBasic atom, NTag.TagFieldFlags flag)
        {
			// A field is read only from an atom whose name equals the table entry for that field
			// and that has a child atom.
			if(Function.ByteArrayCompare(atom.Header.Name, Atom.Atom.ATOM_NAME_TABLE[flag])
			&& atom.IsHaveChild())
			{
				List<AtomBasic> atoms = ReadAtoms(atom.Data);
				foreach(AtomBasic p in atoms)
				{
					// The first child named data that is a leaf is used; other children are
					// ignored.
					if(Function.ByteArrayCompare(p.Header.Name, Atom.Atom.DATA_ATOMNAME) 
					&& !(p.IsHaveChild()))
					{
						// A data atom with no value past its flags and locale is a field left empty.
						AtomData atomData = new AtomData(p);
						return (atomData.Data != null) ? atomData : null;
					}
				}
			}
	
			return null;
		}
		
		
		
		private List<AtomBasic> ReadAtoms(byte[] data)
		{
			int offset = 0;
			int dataSize = data.Length;
			//０が続いたら、4バイトを飛ばす
			if ((dataSize >= 4) && (data[offset] == 0x00) && (data[offset+1] == 0x00) && (data[offset+2] == 0x00) && (data[offset+3] == 0x00))
			{
				offset += 4;
			}
			
			List<AtomBasic> atoms = new List<AtomBasic>();
			// The do-while reads at least once, so an empty array makes AtomBasic.Read throw from
			// ReadHeader. Each atom advances the offset by its full size, which is at least 8, so
			// the loop always makes progress.
			do 
			{
				AtomBasic atom = new AtomBasic();
				int readSize = atom.Read(data, offset);
				atoms.Add(atom);
				offset += readSize;
			}while(offset < dataSize);
			return atoms;
			
		}
		
		
		
		
		
		
		
		/// <summary>
		/// Finish is set only after the meta box has been analysed.
		/// </summary>
		private enum BoxReadState
		{
			Search_moov,
			Search_udta,
			Search_meta,
			Finish,
		}
	}
}
