// Stands in for the game's servers, which are not rebuilt: the version server (HTTP) serving a
// data folder, and the game server (TCP), which sends each frame back as it came. 127.0.0.1 only.
// Usage: Servers <data folder> [http port, 7051] [tcp port, 7052]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class Servers
{
    public static void Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : ".";
        int httpPort = args.Length > 1 ? int.Parse(args[1]) : 7051;
        int tcpPort = args.Length > 2 ? int.Parse(args[2]) : 7052;
        StartVersionServer(data, httpPort);
        StartGameServer(tcpPort);
        Console.WriteLine("version server on http://127.0.0.1:{0}, game server on 127.0.0.1:{1}, data in {2}", httpPort, tcpPort, Path.GetFullPath(data));
        Thread.Sleep(Timeout.Infinite);
    }

    // /cgi-bin/announce.py, /cgi-bin/maintain.py, /cgi-bin/version.py?version=V, /patches/<file>
    public static HttpListener StartVersionServer(string data, int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, data, port);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
                context.Response.Close();
            }
        });
        return listener;
    }

    static string Text(string data, string file)
    {
        string path = Path.Combine(data, file);
        return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
    }

    static void Answer(HttpListenerContext context, string data, int port)
    {
        string path = context.Request.Url.AbsolutePath;
        string patch = Path.Combine(data, "patches", Path.GetFileName(path));
        object answer;
        if (path == "/cgi-bin/announce.py")
            answer = new { announcement = Text(data, "announce.txt") };
        else if (path == "/cgi-bin/maintain.py")
            answer = new { maintain = Text(data, "maintain.txt") };
        else if (path == "/cgi-bin/version.py")
            answer = Version(data, port, int.Parse(context.Request.QueryString["version"]));
        else if (path.StartsWith("/patches/") && File.Exists(patch))
        {
            byte[] file = File.ReadAllBytes(patch);
            context.Response.ContentLength64 = file.Length;
            context.Response.OutputStream.Write(file, 0, file.Length);
            return;
        }
        else
        {
            context.Response.StatusCode = 404;
            return;
        }
        byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
    }

    // "fail" below min_version.txt; else the patches patch_N.7z with N above the version, in order.
    static object Version(string data, int port, int version)
    {
        int min;
        if (int.TryParse(Text(data, "min_version.txt"), out min) && version < min)
            return new { status = "fail" };
        string dir = Path.Combine(data, "patches");
        var patches = (Directory.Exists(dir) ? Directory.GetFiles(dir, "patch_*.7z") : new string[0])
            .Select(f => new { file = f, number = int.Parse(Path.GetFileNameWithoutExtension(f).Substring(6)) })
            .Where(p => p.number > version).OrderBy(p => p.number)
            .Select(p => new { link = "http://127.0.0.1:" + port + "/patches/" + Path.GetFileName(p.file), size = new FileInfo(p.file).Length })
            .ToArray();
        if (patches.Length == 0)
            return new { status = "newest" };
        return new { status = "upgrade", url_list = patches };
    }

    // Each frame: a 20-byte head whose bytes 4 to 7 give the body's length, then the body.
    public static void StartGameServer(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Echo(client));
            }
        });
    }

    static void Echo(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            byte[] head = new byte[20];
            while (ReadAll(stream, head))
            {
                byte[] body = new byte[BitConverter.ToInt32(head, 4)];
                if (!ReadAll(stream, body))
                    break;
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }

    static bool ReadAll(NetworkStream stream, byte[] buffer)
    {
        try
        {
            stream.ReadExactly(buffer, 0, buffer.Length);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
