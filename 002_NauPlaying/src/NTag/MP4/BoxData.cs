/*
 * Reads one MP4 box from a FileStream: a 4-byte big-endian size, a 4-byte type and the payload
 * that follows. AACTagReader calls it repeatedly to walk the file box by box.
 */
using System;
using System.Text;
using System.IO;

namespace NTag.MP4
{
	//BOXとは allow to put Meta Data for MPEG-4 files.
	internal sealed class BoxData
	{
		private int _size;
		private byte[] _type;
		private byte[] _data;
		
		public int Size
		{
			get {return _size;}
			set {_size = value;}
		}
		public byte[] Type
		{
			get {return _type;}
			set {_type = value;}
		}
		public string TypeStr;
		public byte[] Data
		{
			get {return _data;}
			set {_data = value;}
		}
		
		public BoxData()
		{
			Type = new byte[4];
			TypeStr = "";
			Data = null;
		}
		
		
		public int Read(FileStream fs, int offset)
		{
			Encoding enc = Encoding.ASCII;
			int readSize = 0;
			// An offset of 0 does not seek, so the stream must already be at the start of the
			// file.
			if (offset > 0)
			{
				fs.Seek(offset, SeekOrigin.Begin);
			}
			byte[] size = new byte[4];
			readSize += fs.Read(size, 0, 4);
			Array.Reverse(size);
			Size = BitConverter.ToInt32(size,0);
			readSize += fs.Read(Type, 0, 4);
			TypeStr = enc.GetString(Type);
			
			int dataSize = Size - 8;
			// A size below 8, or a payload longer than what remains in the file, returns -1 and
			// leaves Data unchanged.
			if (dataSize < 0)
			{
				return -1;
			}
			if (dataSize > (fs.Length-fs.Position))
			{
				return -1;
			}
			Data = new byte[dataSize];
			readSize += fs.Read(Data, 0, dataSize);
			// Normally 8 plus the payload length; AACTagReader only checks whether it is negative.
			return readSize;
		}
		
	}
	
}
