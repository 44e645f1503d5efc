// Stands in for the native lzma and lzip plugins: 7z and zip archives unpacked by SharpCompress.
using System;
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;
using SharpCompress.Readers;

public class lzma
{
    public static int trueTotalFiles;

    // The unpacked size of the 7z archive in buffer, its file count in trueTotalFiles; negative
    // when the buffer is no 7z archive.
    public static long get7zInfo(string file, string tempPath, byte[] buffer)
    {
        try
        {
            using (IArchive archive = SevenZipArchive.Open(new MemoryStream(buffer)))
            {
                long size = 0;
                int files = 0;
                foreach (IArchiveEntry entry in archive.Entries)
                {
                    if (entry.IsDirectory)
                        continue;
                    files++;
                    size += entry.Size;
                }
                trueTotalFiles = files;
                return size;
            }
        }
        catch (Exception)
        {
            return -1;
        }
    }

    // Unpacks the 7z archive in buffer under outPath, counting files into progress[0]: 1 on
    // success, negative on failure.
    public static int doDecompress7zip(string file, string outPath, int[] progress, bool largeFiles, bool fullPaths, string entry, byte[] buffer)
    {
        return Extract(() => SevenZipArchive.Open(new MemoryStream(buffer)).ExtractAllEntries(), outPath, progress, fullPaths);
    }

    internal static int Extract(Func<IReader> open, string outPath, int[] progress, bool fullPaths)
    {
        try
        {
            Directory.CreateDirectory(outPath);
            using (IReader reader = open())
            {
                ExtractionOptions options = new ExtractionOptions { ExtractFullPath = fullPaths, Overwrite = true };
                while (reader.MoveToNextEntry())
                {
                    if (reader.Entry.IsDirectory)
                        continue;
                    reader.WriteEntryToDirectory(outPath, options);
                    progress[0]++;
                }
            }
            return 1;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("decompress failed: " + e.Message);
            return -1;
        }
    }
}

public class lzip
{
    // Unpacks the zip file, or the buffer when the file is null, under outPath: 1 on success,
    // negative on failure.
    public static int decompress_File(string zipFile, string outPath, int[] progress, byte[] buffer, int[] proc)
    {
        return lzma.Extract(() => ReaderFactory.Open(zipFile != null ? File.OpenRead(zipFile) : (Stream)new MemoryStream(buffer)), outPath, progress, true);
    }
}
