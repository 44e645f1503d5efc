using System.Collections.Concurrent;
using System.Net.Sockets;
using UnityEngine;
using LuaInterface;

public class NetConnMgr
{
	private static NetMgr mgr = null;

	public static int StartLogin(string url, int port, LuaFunction function)
	{
        // Wraps the Lua function so the connection layer reports success as a plain bool. The
        // outcome comes on a socket thread, so the call waits for TakeMsg on the main thread.
        NetMgr.ConnectCallback callback = (success =>
        {      
            connectCalls.Enqueue(() => function.Call(success));
        });

        // Drops any earlier connection first, so only one NetMgr is ever live.
        if (mgr != null)
            mgr.Disconnect();
        
        mgr = new NetMgr();
        mgr.StartConnect(url, port, callback);
        // Looks up the handler after each connect, so a NetHandleMsg redefined in Lua is picked up
        // on the next login.
        netHandleMsgFunction = LuaScriptMgr.Instance.GetLuaFunction("NetHandleMsg");
        return 0;
	}

    public static int StartLogout()
    {
        if (mgr != null)
            mgr.Disconnect();
        return 0;
    }

    private static LuaFunction netHandleMsgFunction;
    private static ConcurrentQueue<System.Action> connectCalls = new ConcurrentQueue<System.Action>();

    public static int Send(byte[] head, byte[] body)
    {
        // Command 2 is the default for business messages. Sending before the first StartLogin
        // throws, because mgr is still null.
        return mgr.SendMessage(2, head, body);
    }

    public static int Send(int cmd, byte[] head, byte[] body)
    {
        return mgr.SendMessage(cmd, head, body);
    }

    public static int Send(int cmd, byte[] body)
    {
        return mgr.SendMessage(cmd, new byte[0], body);
    }

    /// <summary>
    /// Calls Lua back with the connects' outcomes, then drains every queued message until
    /// RecvMessage reports a non-zero result. Always returns 0.
    /// </summary>
    public static int TakeMsg()
    {
        int cmd = 0;
        byte[] body = null;
        System.Action connectCall;
        while (connectCalls.TryDequeue(out connectCall))
            connectCall();

        while (mgr != null)
        {
            int ret = mgr.RecvMessage(ref cmd, ref body);
            if (ret != 0)
                break;

            switch (cmd)
            {
                case 1:
                case 2:
                    // Skips bodies that are empty or whose head-length byte exceeds the remaining
                    // bytes, which guards the Unpack call.
                    if (body == null || body.Length < 1 || body[0] > body.Length - 1)
                        break;
                    byte[] head, bizBody;
                    NetBizMsg.Unpack(body, out head, out bizBody);
                    netHandleMsgFunction.Call(new LuaStringBuffer(head), head.Length, new LuaStringBuffer(bizBody), bizBody.Length);
                    break;

                case 4:
                    continue;

                case 3:
                    // Command 3 disconnects, but the loop keeps polling until RecvMessage returns
                    // non-zero.
                    StartLogout();
                    break;
                default:
                    break;
            }
        }
        return 0;
    }
    
    public static bool IsConnected()
    {
        return mgr != null && mgr.IsConnected();
    }
}
