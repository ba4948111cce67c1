/*
 * Models MP4 metadata atoms held in memory. AtomHeader decodes an 8-byte header made of a
 * big-endian size and a 4-byte name, and AtomBasic uses it to cut an atom's payload out of a byte
 * array. AtomData splits a leaf atom's payload into a 4-byte flag field and its value bytes. The
 * static Atom class holds the name bytes that AACTagReader compares against to find fields, the
 * ilst atom and data atoms.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

namespace NTag.MP4.Atom
{
	public static class Atom
	{
		/// <summary>
		/// Maps each supported tag field to the 4-byte atom name its value is stored under; looking
		/// up a field with no entry, such as TrackNumber2, throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<NTag.TagFieldFlags, byte[]> ATOM_NAME_TABLE =  new Dictionary<NTag.TagFieldFlags, byte[]>() 
		{
			{ NTag.TagFieldFlags.Title,       new byte[] {0xA9, 0x6E, 0x61, 0x6D}},
			{ NTag.TagFieldFlags.Artist,      new byte[] {0xA9, 0x41, 0x52, 0x54}},
			{ NTag.TagFieldFlags.Album,       new byte[] {0xA9, 0x61, 0x6C, 0x62}},
			{ NTag.TagFieldFlags.Genre,       new byte[] {0xA9, 0x67, 0x65, 0x6E}},
			{ NTag.TagFieldFlags.Year,        new byte[] {0xA9, 0x64, 0x61, 0x79}},
			{ NTag.TagFieldFlags.Comment,     new byte[] {0xA9, 0x63, 0x6D, 0x74}},
			{ NTag.TagFieldFlags.TrackNumber1,new byte[] {0x74, 0x72, 0x6B, 0x6E}},
			{ NTag.TagFieldFlags.Artwork,     new byte[] {0x63, 0x6F, 0x76, 0x72}},
		};
		
		
		/// <summary>
		/// The all-zero name, used to tell a leaf atom's payload from a payload that starts with a
		/// child atom.
		/// </summary>
		public static readonly byte[] NULL_ATOMNAME = new byte[4];
		public static readonly byte[] ILST_ATOMNAME = new byte[4] {0x69, 0x6C, 0x73, 0x74};
		public static readonly byte[] DATA_ATOMNAME = new byte[4] {0x64, 0x61, 0x74, 0x61};
	}
	
	
	// Atom Basic クラス
	internal class AtomBasic
	{
		private AtomHeader _header;
		private int _atomDataSize;
		private byte[] _data;
		
		public AtomHeader Header 
		{
			get {return _header;}
			set {_header = value;}
		}
		public int AtomDataSize 
		{
			get {return _atomDataSize;}
			set {_atomDataSize = value;}
		}
		public byte[] Data
		{
			get {return _data;}
			set {_data = value;}
		}
		
		public AtomBasic()
		{
			Header = new AtomHeader();
			Data = null;
		}
		
		public int Read(byte[] data, int offset)
		{
			int readupSize = 0;
			
			//データサイズの読み込み
			readupSize = Header.ReadHeader(data, offset);
			// The size includes the 8-byte header, so it must be at least 8 and must not run past
			// the end of the array.
			if (Header.Size < readupSize || Header.Size > data.Length - offset)
			{
				throw new NTagException(Header.NameStr + " この Atom のサイズが不正です");
			}
			// For example, a size of 24 leaves 16 payload bytes, which are copied into a new Data
			// array.
			AtomDataSize = Header.Size - readupSize; //データの部分を引いたもの
			Data = new byte[AtomDataSize];
			Buffer.BlockCopy(data, offset+readupSize, Data, 0, AtomDataSize);
			// Returns the full atom size so the caller's offset moves to the next sibling.
			return Header.Size;
		}
		
		public bool IsHaveChild()
		{
			AtomHeader header = new AtomHeader();
			// Reads the first 8 payload bytes as if they were a child's header; a payload shorter
			// than 8 bytes makes ReadHeader throw.
			header.ReadHeader(Data, 0);
			// A zero name in payload bytes 4 to 7 marks a leaf; for a data atom these are the
			// bytes between its flags and its value.
			if (header.IsNullAtomName())
			{
				return false;
			}
			return true;
		}
	}
	
	internal sealed class AtomData
	{
		private AtomBasic _atom;
		private byte[] _flag;
		private int _realDataSize;
		private byte[] _data;
		
		public AtomBasic Atom
		{
			get {return _atom;}
			set {_atom = value;}
		}
		public AtomHeader Header {get{return Atom.Header;}}
		public byte[] Flag
		{
			get {return _flag;}
			set {_flag = value;}
		}
		public int RealDataSize
		{
			get {return _realDataSize;}
			set {_realDataSize = value;}
		}
		public byte[] Data
		{
			get {return _data;}
			set {_data = value;}
		}
		
		public AtomData(AtomBasic atom)
		{
			try
			{
				Atom = atom;
				_flag = new byte[4];
				_data = null;
				
				// Only leaf atoms carry values, so an atom with a child is rejected with an
				// exception.
				if (Atom.IsHaveChild())
				{
					throw new NTagException(Header.NameStr + " この Atom はデータを持っていません");
				}
				// Payload bytes 0 to 3 become Flag, and bytes 4 to 7 are skipped.
				if (Atom.AtomDataSize >= 4) 
				{
					Buffer.BlockCopy(Atom.Data, 0, _flag, 0, 4);
				}
				// Value bytes start at offset 8: a 20-byte payload gives a 12-byte value, while a
				// payload of 8 bytes or fewer leaves Data null.
				if (Atom.AtomDataSize > 8) 
				{
					_realDataSize = Atom.AtomDataSize - 8;
					_data = new byte[_realDataSize];
					Buffer.BlockCopy(Atom.Data, 8, _data, 0, _realDataSize);
				}
			}
			catch
			{
				throw;
			}
		}
		
		/// <summary>
		/// Decodes the value as UTF-8. Encoding.GetString throws on a null array, and AACTagReader
		/// avoids that by discarding data atoms with no value.
		/// </summary>
		public string GetText()
		{
			Encoding enc = Encoding.UTF8;
			return enc.GetString(_data);
		}
		
		/// <summary>
		/// ImageConverter builds an Image from the raw value bytes.
		/// </summary>
		public Image GetPicture()
		{
			ImageConverter c = new ImageConverter();
			return (Image)c.ConvertFrom(_data);
		}
	}

	
	//Atom ヘッダー
	internal sealed class AtomHeader
	{
		private int _size;
		private byte[] _name;
		
		public string NameStr;
		public int Size
		{
			get {return _size;}
			set {_size = value;}
		}
		public byte[] Name
		{
			get {return _name;}
			set {_name = value;}
		}
		
		public AtomHeader()
		{
			Name = new byte[4];
			NameStr = "";
		}
		
		/// <summary>Atomヘッダー読み込み</summary>
		/// <param name="data">読み込みデータ</param>
		/// <param name="offset">読み込みデータオフセット</param>
		/// <returns>読み込んだバイト数</returns>
		public int ReadHeader(byte[] data, int offset)
		{
			Encoding enc = Encoding.ASCII;
			// At least 8 bytes must remain from offset onward; otherwise NTagException is thrown.
			if (data == null || offset < 0 || data.Length - offset < 8)
			{
				throw new NTagException("Atom ヘッダーが不正です");
			}
			byte[] size = new byte[4];
			Buffer.BlockCopy(data, offset, size, 0, 4);
			// Reversing the bytes turns the big-endian size into the byte order BitConverter reads
			// on little-endian hosts; for example, 00 00 00 18 gives 24.
			Array.Reverse(size);
			Size = BitConverter.ToInt32(size, 0);
			
			Buffer.BlockCopy(data, offset+4, Name, 0, 4);
			NameStr = enc.GetString(Name);
			// The header length is always 8, and the caller treats this as where the payload
			// begins.
			return 8;
		}
		
		/// <summary>Atom Name が0か判定する</summary>
		/// <returns>0ならfalse</returns>
		public bool IsNullAtomName()
		{
			// True when all four name bytes are zero.
			return Function.ByteArrayCompare(Name, Atom.NULL_ATOMNAME);
		}
	}

}
