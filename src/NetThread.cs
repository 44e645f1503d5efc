/*
 * Runs one sending and one receiving thread per connected socket, and talks to the caller only
 * through two ring buffers. The send thread pops SendMsg items, frames each with a ConnFrameHead
 * and writes it. The receive thread reads header-then-body frames and pushes RecvMsg items for the
 * caller to pop. Sending polls every 5 ms while receiving blocks in Receive; either ends on a
 * failed socket call or after Stop.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using UnityEngine;

// 环形缓冲队列
public class RingBuffer<T> {
    /// <summary>
    /// head is the next slot to read and tail the next to write; head == tail means empty.
    /// </summary>
    private int head;
    private int tail;
    private int size;
    private T[] buff;
    public RingBuffer(int size){
        this.size = size;
        buff = new T[size];
    }

    public bool Push(T t){
        // One slot always stays free so that full differs from empty: with size 256 at most 255
        // items fit.
        bool full = ((tail + 1) % size == head);
        if (full) {
            return false;
        }
        buff[tail] = t;
        tail = (tail + 1) % size;
        return true;
    }
    public T Pop() {
        if (head == tail) {
            return default(T);
        }
        T res = buff[head];
        head = (head + 1) % size;
        return res;
    }
}

// 网络线程，用于处理收发封包的任务
public class NetThread
{
    private Socket socket;
    private int seqId;
    private bool continueSending = true;
    private bool continueRecving = true;

    public RingBuffer<SendMsg> sendQ = new RingBuffer<SendMsg>(256);
    public RingBuffer<RecvMsg> recvQ = new RingBuffer<RecvMsg>(512);
    /// <summary>
    /// Cleared only when the receive loop ends; NetMgr.IsConnected reads it.
    /// </summary>
    public bool isConnected = true;
    public NetThread(Socket socket)
    {
        this.socket = socket;
        new Thread(SendRoutine).Start();
        new Thread(RecvRoutine).Start();
    }

    public void Stop()
    {
        continueSending = false;
        continueRecving = false;
    }
    // 发送线程
    private void SendRoutine()
    {
        Debug.Log("Start Send Thread, id " + Thread.CurrentThread.ManagedThreadId);
        int ret = 0;
        SocketError err = SocketError.HostNotFound;
        int headLen = ConnFrameHead.ByteSize;
        byte[] buffer = new byte[1024];

        ConnFrameHead head = new ConnFrameHead();
        while (continueSending)
        {
            SendMsg msg = sendQ.Pop();
            if (msg == null)
            {
                Thread.Sleep(5);
                continue;
            }
            // Sent ids run 1, 2, ... up to Int32.MaxValue - 1, then 0, then 1 again.
            if ((++seqId) >= Int32.MaxValue)
            {
                seqId = 0;
            }
            head.seqid = seqId;
            // Only the low 16 bits of cmd are sent, so 70000 goes out as 4464.
            head.cmd = (ushort)msg.cmd;
            head.magic = 0x12345678;
            head.reserved = 0;
            head.bodylen = NetBizMsg.ByteSize(msg.head, msg.body);

            int totalLen = headLen + head.bodylen;
            // The buffer is kept between messages and only grows: after a 3000-byte frame, all
            // later sends use the 3000-byte array.
            if (totalLen > buffer.Length)
            {
                buffer = new byte[totalLen];
            }
            head.Pack(buffer);
            NetBizMsg.Pack(buffer, headLen, msg.head, msg.body);
            ret = socket.Send(buffer, 0, totalLen, SocketFlags.None, out err);
            if (ret <= 0)
            {
                break;
            }
        }
        Debug.Log("End Send Thread ret: " + ret + " error: " + Thread.CurrentThread.ManagedThreadId + err.ToString());
    }

    /// <summary>
    /// One Receive may return fewer bytes than asked, so this loops until expectedSize bytes fill
    /// the front of buffer. A zero or negative result is returned at once.
    /// </summary>
    private int _Recv(Socket socket, byte[] buffer, int expectedSize, out SocketError error)
    {
        int received = 0;
        do
        {
            int ret = socket.Receive(buffer, received, expectedSize - received, SocketFlags.None, out error);
            if (ret <= 0)
            {
                return ret;
            }
            received += ret;
        } while (received < expectedSize);
        return received;
    }

    private byte[] _RecvBody(Socket socket, int bodyLen, out int ret, out SocketError error)
    {
        // The body array starts at no more than 4096 bytes and doubles only as data arrives,
        // capped at bodyLen. For 10000 bytes it goes 4096, 8192, 10000, so a large declared length
        // costs memory only as its bytes come in.
        byte[] body = new byte[Math.Min(bodyLen, 4096)];
        int received = 0;
        error = SocketError.Success;
        // A frame may carry no body: then nothing is read.
        while (received < bodyLen)
        {
            if (received == body.Length)
            {
                Array.Resize(ref body, (int)Math.Min((long)bodyLen, (long)body.Length * 2));
            }
            ret = socket.Receive(body, received, body.Length - received, SocketFlags.None, out error);
            if (ret <= 0)
            {
                // null tells RecvRoutine to stop, and ret then holds the failed Receive result.
                return null;
            }
            received += ret;
        }
        ret = received;
        return body;
    }

    // 接收线程
    private void RecvRoutine()
    {
        Debug.Log("Start Recv Thread, id " + Thread.CurrentThread.ManagedThreadId);
        int ret = 0;
        SocketError err = SocketError.HostNotFound;

        // 接收head
        int headLen = ConnFrameHead.ByteSize;
        byte[] headBuf = new byte[headLen];
        ConnFrameHead head = new ConnFrameHead();

        while (continueRecving)
        {
            ret = _Recv(socket, headBuf, headBuf.Length, out err);
            if (ret <= 0)
            {
                break;
            }
            head.Unpack(headBuf);

            // 根据head.bodylen接收body
            if (head.bodylen < 0)
            {
                break;
            }
            byte[] bodyBuf = _RecvBody(socket, head.bodylen, out ret, out err);
            if (bodyBuf == null)
            {
                break;
            }
            // 将body加入到recvQ中
            recvQ.Push(new RecvMsg(head.cmd, bodyBuf));
        }
        // Reached after a failed read, a negative bodylen, or Stop once the current frame
        // finishes.
        isConnected = false;
        Debug.Log("End Recv Thread ret: " + ret + " error: " + Thread.CurrentThread.ManagedThreadId + err.ToString());
    }
};
