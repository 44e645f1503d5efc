/*
 * Wraps the lzip and lzma plugins, logging each return code and passing it on unchanged.
 */
using System;

using UnityEngine;

public class Uncompress {
    public Uncompress() { 
    }

    public static int DoDecompression(string zipFile, string outPath)
    {
        int[] solidstart = new int[1];
        int[] solidsize = new int[1];
        // The archive comes from a path here; DecompressBuffer makes the same call with the path
        // null and the bytes supplied.
        int retval = lzip.decompress_File(zipFile, outPath, solidstart, null, solidsize);
        Debug.Log("decompress: " + retval);
        return retval;
    }

    public static int DecompressBuffer(byte[] zipFileBuffer, string outPath)
    {
        int[] solidstart = new int[1];
        int[] solidsize = new int[1];
        int retval = lzip.decompress_File(null, outPath, solidstart, zipFileBuffer, solidsize);
        Debug.Log("decompress: " + retval);
        return retval;
    }
    public static int getTotalFilesNum(byte[] FileBuffer)
    {
        // A negative result is an error code and is returned as one. Otherwise the count is read
        // from the library's trueTotalFiles field after this call.
        Int64 retval = lzma.get7zInfo(null, null, FileBuffer);
        if (retval < 0)
        {
            return (int)retval;
        }
        else
        {
            return lzma.trueTotalFiles;
        }
    }
}
