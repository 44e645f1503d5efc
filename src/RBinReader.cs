/*
 * Reads values in sequence from a file's bytes, which Open loads whole. Each read advances a
 * shared cursor by the value's width, SetCurPos moves the cursor directly, and Close drops the
 * buffer.
 */
using UnityEngine;

using System;
using System.Text;

public class RBinReader {
    byte[] buffer;
    int   pos;
	public RBinReader () {
	}
	
    /// <summary>
    /// Only widths 1, 2 and 4 are decoded; any other width yields 0 but still moves pos, so
    /// ReadInt(3) skips three bytes. Width 1 is unsigned, so byte 0xFF gives 255, while width 2 is
    /// sign-extended.
    /// </summary>
    public int ReadInt(int size){
        int value = 0;
        switch(size){
            case 1:
                value = buffer[pos];
                break;
            case 2:
                // BitConverter uses the machine's byte order.
                value = BitConverter.ToInt16(buffer, pos);
                break;
            case 4:
                value = BitConverter.ToInt32(buffer, pos);
                break;
            default:
                break;
        }
        pos += size;
        return value;
    }

    public uint ReadUInt(int size){
        uint value = 0;
        switch(size){
            case 1:
                value = buffer[pos];
                break;
            case 2:
                value = BitConverter.ToUInt16(buffer, pos);
                break;
            case 4:
                value = BitConverter.ToUInt32(buffer, pos);
                break;
            default:
                break;
        }
        pos += size;
        return value;
    }


    public float ReadFloat() {
        float value = BitConverter.ToSingle(buffer, pos);
        pos += 4;
        return value;
    }

    public double ReadInt64() {
        double value = BitConverter.ToDouble(buffer, pos);
        pos += 8;
        return value;
    }

    /// <summary>
    /// Decodes exactly size bytes as UTF-8, with no terminator handling.
    /// </summary>
    public string ReadString(int size){
        byte[] str = new byte[size];
        Array.Copy(buffer, pos, str, 0, size);
        pos += size;

        return Encoding.UTF8.GetString(str);
    }
    public bool Open(string rbinFileName){
        // False when the file is in neither the patches nor the resources.
        buffer = ResourceMgr.GetFileRawData(rbinFileName);
        pos    = 0;
        return buffer != null;
    }
    public void Close(){
        buffer = null;
        pos    = 0;
    }

    public void SetCurPos(int pos){
        this.pos = pos;
    }
}
