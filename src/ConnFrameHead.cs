/*
 * Converts between byte arrays and two wire layouts. ConnFrameHead is a fixed 20-byte frame header
 * made of two ushorts and four ints placed back to back. NetBizMsg frames a business message as a
 * one-byte header length, then the header bytes, then the body. Both use BitConverter, so
 * multi-byte fields follow the host's byte order. NetBizMsg.Unpack reverses Pack for a buffer that
 * begins at the length byte.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;


// <summary>
// 应用层定义协议包头结构（# 协议头最大为1024字节）
// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ConnFrameHead
{
    public ushort flag { get; set; }  //服务器端加的标识，用于过滤非法数据包
    public ushort cmd { get; set; }   // 命令码
    public int bodylen { get; set; }   //主体部分的长度
    public int magic { get; set; }    // 魔数, 魔数如果不等，则丢弃
    public int seqid { get; set; }    // 主要用于应答包， 当请求包与应答包不符时，丢弃该请求
    public int reserved { get; set; } // 保留

    public static int ByteSize
    {
        get { return 20; }
    }

    /// <summary>
    /// Returns -1 and leaves every field unchanged when fewer than 20 bytes are given, otherwise 0.
    /// Fields are read in declaration order at offsets 0, 2, 4, 8 and 12.
    /// </summary>
    public int Unpack(byte[] buffer)
    {
        if (buffer.Length < ByteSize)
        {
            return -1;
        }

        int offset = 0;

        flag = BitConverter.ToUInt16(buffer, offset);
        offset += sizeof(UInt16);
        cmd = BitConverter.ToUInt16(buffer, offset);
        offset += sizeof(UInt16);
        bodylen = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(Int32);
        magic = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(Int32);
        seqid = BitConverter.ToInt32(buffer, offset);
        offset += sizeof(Int32);

        return 0;
    }

    public void Pack(byte[] buffer)
    {
        int offset = 0;

        Buffer.BlockCopy(BitConverter.GetBytes(flag), 0, buffer, offset, sizeof(UInt16));
        offset += sizeof(UInt16);
        Buffer.BlockCopy(BitConverter.GetBytes(cmd), 0, buffer, offset, sizeof(UInt16));
        offset += sizeof(UInt16);
        Buffer.BlockCopy(BitConverter.GetBytes(bodylen), 0, buffer, offset, sizeof(Int32));
        offset += sizeof(Int32);
        Buffer.BlockCopy(BitConverter.GetBytes(magic), 0, buffer, offset, sizeof(Int32));
        offset += sizeof(Int32);
        Buffer.BlockCopy(BitConverter.GetBytes(seqid), 0, buffer, offset, sizeof(Int32));
        offset += sizeof(Int32);
    }
}


/**
 * body边界协议的打包与解包(定义仅供参考)
    / 协议结构
    // 字段（长度，单位Byte，0标识变长）
    // 内容

    / 1、协议头长度（1）
    / byte：true

    / 2、协议头（x）
    / byte[]: byte数组格式

    / 3、协议体（y） 可扩展
    / byte[]: byte数组格式
*/
public class NetBizMsg
{
    public static void Pack (byte[] buffer, int offset, byte[] head, byte[] body)
    {
        // The header length is stored in a single byte through a cast, so a header longer than 255
        // bytes cannot be recovered by Unpack. ByteSize gives the room this needs from offset.
        buffer[offset] = (byte)head.Length;
        Buffer.BlockCopy(head, 0, buffer, offset + 1, head.Length);
        Buffer.BlockCopy(body, 0, buffer, offset + 1 + head.Length, body.Length);
    }

    public static void Unpack (byte[] buffer, out byte[] head, out byte[] body)
    {
        // Reads from index 0 and ignores any offset, and the body is every byte after the header.
        // Example: a 9-byte buffer starting with 3 yields a 3-byte head and a 5-byte body.
        int headlen = buffer[0];

        head = new byte[headlen];
        body = new byte[buffer.Length - 1 - headlen];

        Buffer.BlockCopy(buffer, 1, head, 0, headlen);
        Buffer.BlockCopy(buffer, 1 + headlen, body, 0, body.Length);
    }

    public static int ByteSize (byte[] head, byte[] body)
    {
        return 1 + head.Length + body.Length;
    }
}
