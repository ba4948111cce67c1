using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using NTag;
using Xunit;

namespace NauPlaying.Tests
{
    public class NTagTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder, which
        /// Dispose removes with everything in it.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ntag-" + Guid.NewGuid().ToString("N"));

        public NTagTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>
        /// Only pixel (0,0) is set. The 3x2 size lets a test check the decoded image, not just that
        /// one is present.
        /// </summary>
        internal static byte[] Png(Color color)
        {
            using (var bmp = new Bitmap(3, 2))
            using (var ms = new MemoryStream())
            {
                bmp.SetPixel(0, 0, color);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        static byte[] Cat(params byte[][] parts) { return parts.SelectMany(p => p).ToArray(); }
        static byte[] Ascii(string s) { return Encoding.ASCII.GetBytes(s); }
        static byte[] BE(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        /// <summary>
        /// Seven bits per byte with the high bit clear: 200 gives 00 00 01 48.
        /// </summary>
        static byte[] Synchsafe(int v) { return new[] { (byte)((v >> 21) & 0x7f), (byte)((v >> 14) & 0x7f), (byte)((v >> 7) & 0x7f), (byte)(v & 0x7f) }; }

        static byte[] Frame(int ver, string id, byte[] body)
        {
            // Frame header: a 4-byte id, the size of the body alone (synchsafe for v2.4, plain
            // big-endian otherwise), then 2 flag bytes.
            return Cat(Ascii(id), ver == 4 ? Synchsafe(body.Length) : BE(body.Length), new byte[2], body);
        }

        static byte[] Id3v2(int ver, params byte[][] frames)
        {
            byte[] body = Cat(Cat(frames), new byte[16]); // padding
            // Header: "ID3", major version, revision 0, flags 0, then the synchsafe size of the
            // frames plus padding. The 64 trailing bytes lie outside the tag.
            return Cat(Ascii("ID3"), new byte[] { (byte)ver, 0, 0 }, Synchsafe(body.Length), body, new byte[64]);
        }

        string Write(string name, byte[] data)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        static Tag Read(string path)
        {
            var reader = new TagReader(path);
            Assert.True(reader.IsValidFile());
            reader.Read();
            return reader.Tag;
        }

        [Fact]
        public void Id3v1OnlyMp3IsReadFromItsTrailer()
        {
            // The last 128 bytes hold the title at 3, artist at 33, album at 63, year at 93 and
            // comment from 97. Byte 125 stays zero, so byte 126 is read as the track number.
            byte[] tag = new byte[128];
            Ascii("TAG").CopyTo(tag, 0);
            Ascii("Title1").CopyTo(tag, 3);
            Ascii("Artist1").CopyTo(tag, 33);
            Ascii("Album1").CopyTo(tag, 63);
            Ascii("1999").CopyTo(tag, 93);
            Ascii("note").CopyTo(tag, 97);
            tag[126] = 7;
            tag[127] = 13;
            // The 500 leading bytes mean there is no ID3v2 header at the start, so the tag must be
            // read from the file's end.
            Tag t = Read(Write("v1.mp3", Cat(new byte[500], tag)));
            Assert.Equal(global::NTag.NTag.TagType.ID3V1, t.TagType);
            Assert.Equal(new[] { "Title1", "Artist1", "Album1", "1999", "note", "13" }, new[] { t.Title, t.Artist, t.Album, t.Year, t.Comment, t.Genre });
            Assert.Equal(7, t.TrackNumber1);
        }

        [Fact]
        public void Id3v23TextFramesAndPictureAreRead()
        {
            byte[] png = Png(Color.Red);
            // Encoding byte 1 is UTF-16 with a little-endian BOM, and the text ends with a
            // two-byte null.
            byte[] utf16 = Cat(new byte[] { 1, 0xFF, 0xFE }, Encoding.Unicode.GetBytes("曲名"), new byte[2]);
            // Each text frame starts with an encoding byte. COMM holds the language and a
            // null-ended description before its text. APIC holds a MIME type, a picture-type byte
            // and a null-ended description before the image. PRIV maps to no field, so reading
            // must pass over it.
            string path = Write("v23.mp3", Cat(Id3v2(3,
                Frame(3, "TIT2", utf16),
                Frame(3, "TPE1", Cat(new byte[] { 3 }, Encoding.UTF8.GetBytes("Artist2"))),
                Frame(3, "TALB", Cat(new byte[] { 0 }, Ascii("Album2"))),
                Frame(3, "TYER", Cat(new byte[] { 0 }, Ascii("2003"))),
                Frame(3, "TRCK", Cat(new byte[] { 0 }, Ascii("4"))),
                Frame(3, "COMM", Cat(new byte[] { 0 }, Ascii("eng"), Ascii("desc"), new byte[1], Ascii("comment2"))),
                Frame(3, "PRIV", Ascii("ignored")),
                Frame(3, "APIC", Cat(new byte[] { 0 }, Ascii("image/png"), new byte[] { 0, 3 }, Ascii("cover"), new byte[1], png))),
                new byte[200]));
            Tag t = Read(path);
            Assert.Equal(global::NTag.NTag.TagType.ID3V2_3, t.TagType);
            Assert.Equal(new[] { "曲名", "Artist2", "Album2", "2003", "comment2", "4" }, new[] { t.Title, t.Artist, t.Album, t.Year, t.Comment, t.TrackNumberString });
            Assert.Equal(4, t.TrackNumber1);
            Assert.NotNull(t.Artwork);
            Assert.Equal(new Size(3, 2), t.Artwork.Size);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)t.Artwork).GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void Id3v24UsesSynchsafeFrameSizesAndTdrc()
        {
            // A 200-byte title needs a synchsafe size (0x01 0x48), which differs from plain 0xC8.
            string title = new string('x', 199);
            // The title body is 1 encoding byte plus 199 characters, 200 bytes in all. Encoding 2
            // is UTF-16 big-endian with no BOM.
            string path = Write("v24.mp3", Cat(Id3v2(4,
                Frame(4, "TIT2", Cat(new byte[] { 3 }, Ascii(title))),
                Frame(4, "TDRC", Cat(new byte[] { 3 }, Ascii("2010"))),
                Frame(4, "TPE1", Cat(new byte[] { 2 }, Encoding.BigEndianUnicode.GetBytes("BE")))),
                new byte[100]));
            Tag t = Read(path);
            Assert.Equal(global::NTag.NTag.TagType.ID3V2_4, t.TagType);
            Assert.Equal(title, t.Title);
            Assert.Equal("2010", t.Year);
            Assert.Equal("BE", t.Artist);
        }

        static byte[] Box(string type, params byte[][] body)
        {
            byte[] b = Cat(body);
            return Cat(BE(b.Length + 8), Encoding.GetEncoding("ISO-8859-1").GetBytes(type), b);
        }

        /// <summary>
        /// A data atom holds a 4-byte type, 4 zero bytes, then the value.
        /// </summary>
        static byte[] Data(int type, byte[] value) { return Box("data", BE(type), new byte[4], value); }

        [Fact]
        public void M4aIlstIsRead()
        {
            byte[] png = Png(Color.Blue);
            // The trkn value is two zero bytes, then a 16-bit track 3 and total 12, read back as
            // "03/12".
            byte[] ilst = Box("ilst",
                Box("\u00a9nam", Data(1, Encoding.UTF8.GetBytes("タイトル"))),
                Box("\u00a9ART", Data(1, Ascii("Artist3"))),
                Box("\u00a9cmt", Data(1, new byte[0])), // an empty field is skipped
                Box("trkn", Data(0, new byte[] { 0, 0, 0, 3, 0, 12, 0, 0 })),
                Box("covr", Data(14, png)));
            // meta starts with 4 bytes of version and flags before its children.
            byte[] meta = Box("meta", new byte[4], Box("hdlr", new byte[25]), ilst);
            byte[] file = Cat(Box("ftyp", Ascii("M4A "), new byte[4]), Box("moov", Box("mvhd", new byte[20]), Box("udta", meta)), Box("mdat", new byte[40]));
            Tag t = Read(Write("a.m4a", file));
            Assert.Equal(global::NTag.NTag.TagType.AAC, t.TagType);
            Assert.Equal("タイトル", t.Title);
            Assert.Equal("Artist3", t.Artist);
            Assert.Equal("", t.Comment);
            Assert.Equal("03/12", t.TrackNumberString);
            Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)t.Artwork).GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void FilesWithoutAValidTagAreRejected()
        {
            // No tag at all: no reader validates, so the file is not valid and Read leaves no tag.
            var none = new TagReader(Write("none.mp3", new byte[1000]));
            Assert.False(none.IsValidFile());
            none.Read();
            Assert.Null(none.Tag);

            // An ID3v2 header whose size runs past the end of the file passes the header check,
            // but reading it fails.
            byte[] truncated = Id3v2(3, Frame(3, "TIT2", Cat(new byte[] { 0 }, Ascii("t"))));
            // 20 bytes keep the 10-byte header and part of the frame, while the header still
            // claims the full size.
            var cut = new TagReader(Write("cut.mp3", truncated.Take(20).ToArray()));
            Assert.True(cut.IsValidFile());
            Assert.Throws<NTagException>(() => cut.Read());

            // ID3v2.2 is refused by the version check.
            byte[] v22 = Id3v2(3, Frame(3, "TIT2", Cat(new byte[] { 0 }, Ascii("t"))));
            // Byte 3 is the major version.
            v22[3] = 2;
            Assert.False(new TagReader(Write("v22.mp3", v22)).IsValidFile());

            // An m4a whose ilst child claims more bytes than it has throws from the atom reader.
            byte[] bad = Box("ilst", Cat(BE(400), Ascii("\u00a9nam"), new byte[8]));
            byte[] file = Cat(Box("ftyp", Ascii("M4A "), new byte[4]), Box("moov", Box("udta", Box("meta", new byte[4], bad))));
            var reader = new TagReader(Write("bad.m4a", file));
            Assert.True(reader.IsValidFile());
            Assert.Throws<NTagException>(() => reader.Read());
            Assert.Null(reader.Tag);
        }
    }
}
