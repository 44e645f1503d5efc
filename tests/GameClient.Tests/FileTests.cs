/*
 * Checks file helpers. RBinReader reads typed fields from a file in the persistent patches folder.
 * Uncompress counts the entries of a 7z archive and extracts a zip archive from a path or from a
 * byte buffer. Bytes that are not an archive give a negative result.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using static Game;

public class FileTests
{
    [Fact]
    public void RBinReaderReadsAFileInThePatchFolder()
    {
        Reset();
        // Layout: a 4-byte int -7, a 2-byte short -2, one byte 200, a 4-byte float 1.5, then
        // "héros" in UTF-8, which is 6 bytes because é takes two.
        MemoryStream data = new MemoryStream();
        data.Write(BitConverter.GetBytes(-7));
        data.Write(BitConverter.GetBytes((short)-2));
        data.WriteByte(200);
        data.Write(BitConverter.GetBytes(1.5f));
        data.Write(Encoding.UTF8.GetBytes("héros"));
        Directory.CreateDirectory(Path.Combine(Persist, "patches"));
        File.WriteAllBytes(Path.Combine(Persist, "patches/table.rbin"), data.ToArray());

        RBinReader reader = new RBinReader();
        // Open takes a name relative to the patches folder, not a full path.
        Assert.True(reader.Open("table.rbin"));
        Assert.Equal(-7, reader.ReadInt(4));
        Assert.Equal(-2, reader.ReadInt(2));
        // 200 reads back as 200 rather than -56, so a one-byte read is unsigned while the 2- and
        // 4-byte reads come back negative.
        Assert.Equal(200, reader.ReadInt(1));
        Assert.Equal(1.5f, reader.ReadFloat());
        Assert.Equal("héros", reader.ReadString(6));
    }

    [Fact]
    public void SevenZipFileCount()
    {
        // files.7z holds two entries; text that is not an archive gives a negative count instead
        // of an exception.
        Assert.Equal(2, Uncompress.getTotalFilesNum(File.ReadAllBytes(Data("files.7z"))));
        Assert.True(Uncompress.getTotalFilesNum(Encoding.ASCII.GetBytes("no archive")) < 0);
    }

    [Fact]
    public void ZipFromFileAndFromBuffer()
    {
        Reset();
        string fromFile = Path.Combine(Persist, "file"), fromBuffer = Path.Combine(Persist, "buffer");
        // Both calls return 1 on success, and each must produce a.txt and sub/b.txt under its own
        // target folder.
        Assert.Equal(1, Uncompress.DoDecompression(Data("files.zip"), fromFile));
        Assert.Equal(1, Uncompress.DecompressBuffer(File.ReadAllBytes(Data("files.zip")), fromBuffer));
        foreach (string dir in new[] { fromFile, fromBuffer })
            Assert.Equal(("alpha", "beta"), (File.ReadAllText(Path.Combine(dir, "a.txt")), File.ReadAllText(Path.Combine(dir, "sub/b.txt"))));
        Assert.True(Uncompress.DecompressBuffer(Encoding.ASCII.GetBytes("no archive"), fromBuffer) < 0);
    }
}
