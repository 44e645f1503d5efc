/*
 * Connects a TCP socket asynchronously and, once it is connected, hands it to a NetThread whose
 * queues carry the messages. Callers then push outgoing messages and poll incoming ones without
 * touching the socket. StartConnect must come first: until its callback sees a connected socket
 * there is no NetThread, so SendMessage and RecvMessage return -1.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;

public class NetMgr {
    Socket socket;
    public delegate void ConnectCallback(bool success);
    ConnectCallback usrConnectCb;
    NetThread netThread;
    public NetMgr(){
    }
    /// <summary>
    /// Returns a literal IP as written, otherwise the first address DNS gives for the name; any
    /// failure surfaces from StartConnect as a plain Exception.
    /// </summary>
    string hostName2ip(string hostname){
        try
        {
            IPAddress ip;
            if (IPAddress.TryParse(hostname, out ip))
                return ip.ToString();
            return Dns.GetHostEntry(hostname).AddressList[0].ToString();
        }
        catch (System.Exception)
        {
            throw new System.Exception("IP Address Error");
        }
    }
    public int StartConnect(string url, int port, ConnectCallback cb){
        usrConnectCb = cb;
        url = hostName2ip(url);
        // The socket family comes from the resolved address, so an IPv6 result gets an IPv6
        // socket.
        IPEndPoint address = new IPEndPoint(IPAddress.Parse(url), port);

        socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        socket.BeginConnect(address, new System.AsyncCallback(ConnectCb), null);
        // 0 only means the attempt started; the outcome arrives through cb.
        return 0;
    }

    private void ConnectCb(System.IAsyncResult ret){
        try
        {
            // A refused or failed connect is swallowed here and reported through socket.Connected
            // below.
            socket.EndConnect(ret);
        }
        catch (SocketException)
        {
        }
        if(socket.Connected){
            netThread = new NetThread(socket);
        }
        // Runs on the socket's callback thread, not the main thread: NetConnMgr's callback only
        // queues the Lua call for the main thread.
        usrConnectCb(socket.Connected);
    }
    // 断开
    public void Disconnect(){
        if (socket == null) return ;
        // The receive thread ends when its blocking call fails on the closed socket; the polling
        // send thread is stopped.
        socket.Close();
        if (netThread != null)
            netThread.Stop();
        socket = null;
    }
    // 发送消息
    public int SendMessage(int cmd, byte[] head, byte[] body){
        if(netThread == null) return -1;
        // Push fails, giving -1, once 255 messages are pending in the 256-slot queue.
        bool ret = netThread.sendQ.Push(new SendMsg(cmd, head, body));
        return ret ? 0 : -1;
    }
    // 接收消息
    public int RecvMessage(ref int cmd, ref byte[] msg){
        if(netThread == null) return -1;
        RecvMsg ret = netThread.recvQ.Pop();
        if(ret == null) return -1;
        cmd = ret.cmd;
        msg = ret.msg;
        return 0;
    }
    // 网络状态
    public bool IsConnected(){
        return netThread != null && netThread.isConnected;
    }
}

// 发送队列存储对象
public class SendMsg {
    public int cmd;
    public byte[] head;
    public byte[] body;
    public SendMsg(int cmd, byte[] head, byte[] body)
    {
        this.cmd = cmd;
        this.head = head;
        this.body = body;
    }
};

// 接收队列存储对象
public class RecvMsg {
    public int cmd;
    public byte[] msg;
    public RecvMsg(int cmd, byte[] msg)
    {
        this.cmd = cmd;
        this.msg = msg;
    }
};
