/*
 * Creates one temporary root holding persistent, package and server folders and points Application
 * at them. It then starts an HTTP version server and a TCP game server on free loopback ports,
 * once, when the test module loads. Tests drive the engine by hand: Reset empties the folders,
 * Write places files, LoadScene, StartGame and Launch enter scenes, and Until and Frames call
 * Engine.Step in a loop because nothing else advances frames. Lua, Eval and Output run Lua code
 * and read back its results or its console text. All of this is static state shared by every test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Every test touches the engine's objects, the Lua state and NetConnMgr.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The player's scenes, the servers stand-in on free ports, and folders of this run.
static class Game
{
    public static string Persist, Package, ServerData;
    public static int TcpPort;
    static int httpPort;
    /// <summary>
    /// Holds whichever listener currently answers on httpPort, either the real version server or
    /// the error page.
    /// </summary>
    static HttpListener versionServer;

    /// <summary>
    /// A module initializer runs before any code in the test assembly uses Game, so the paths,
    /// ports and servers exist before the first test.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        string root = Directory.CreateTempSubdirectory("gameclient").FullName;
        Persist = Path.Combine(root, "persist");
        Package = Path.Combine(root, "package");
        ServerData = Path.Combine(root, "server");
        Application.persistentDataPath = Persist;
        Application.dataPath = Package;
        Application.isMobilePlatform = true;
        httpPort = FreePort();
        TcpPort = FreePort();
        // Points VERSIONSVRURL at the loopback port where StartVersionServer will listen.
        Environment.SetEnvironmentVariable("VERSIONSVRURL", "http://127.0.0.1:" + httpPort);
        // Reset runs before the servers start, so the server folder and its patches subfolder
        // already exist when serving begins.
        Reset();
        StartVersionServer();
        Servers.StartGameServer(TcpPort);
        Player.RegisterScenes();
    }

    static int FreePort()
    {
        // Binding to port 0 lets the OS pick a free port. The listener is stopped at once so the
        // port can be handed to a server.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public static void StartVersionServer()
    {
        versionServer = Servers.StartVersionServer(ServerData, httpPort);
    }

    public static void StopVersionServer()
    {
        // This stops whatever versionServer holds, which is why ServeErrorPage stores its own
        // listener there.
        versionServer.Stop();
    }

    // A proxy's error page in place of the version server, until it is stopped.
    public static void ServeErrorPage()
    {
        StopVersionServer();
        HttpListener page = versionServer = new HttpListener();
        page.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
        page.Start();
        // Every request, whatever its path, gets the same page with the default status 200. The
        // loop ends when Stop makes GetContext throw inside the task.
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext context = page.GetContext();
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<html>502 Bad Gateway</html>"));
                context.Response.Close();
            }
        });
    }

    // Empty folders: no patches installed, nothing served but "newest".
    public static void Reset()
    {
        // Deleting and recreating the folders removes the installed patches, the package files and
        // everything served, including any files a previous test left.
        foreach (string dir in new[] { Persist, Package, ServerData })
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
        }
        Directory.CreateDirectory(Path.Combine(ServerData, "patches"));
    }

    public static string Write(string dir, string file, string text)
    {
        string path = Path.Combine(dir, file);
        // Creating the parent folders lets callers pass nested names such as
        // "patches/AssetBundle/hero".
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    public static string Data(string file)
    {
        // Test data files are looked up in a data folder beside the test assembly.
        return Path.Combine(AppContext.BaseDirectory, "data", file);
    }

    /// <summary>
    /// The condition is checked before each step, so a condition that is already true returns
    /// without a frame. Each round steps one frame and sleeps 5 ms, which gives background fetches
    /// and sockets time to work. The test fails once the limit, 10 seconds by default, has passed.
    /// </summary>
    public static void Until(Func<bool> done, double seconds = 10)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
            Engine.Step();
            Thread.Sleep(5);
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
            Thread.Sleep(5);
        }
    }

    public static void LoadScene(string name)
    {
        AsyncOperation load = SceneManager.LoadSceneAsync(name);
        // The scene is built by a later Engine.Step, so waiting on isDone is needed before its
        // objects can be found.
        Until(() => load.isDone);
    }

    // The launcher's UI by path under Canvas, taken before SceneLaunch leaves.
    public static Dictionary<string, GameObject> Launch()
    {
        LoadScene("SceneLaunch");
        Transform canvas = GameObject.Find("Canvas").transform;
        Dictionary<string, GameObject> ui = new Dictionary<string, GameObject>();
        foreach (string path in new[] { "txtStatus", "txtVersion", "goDialog", "goDialog/txtContent", "goDialog/btnOk", "goAnnounce/txtAnnounce", "goAnnounce/btnOk" })
            ui[path] = canvas.Find(path).gameObject;
        return ui;
    }

    public static string Text(this Dictionary<string, GameObject> ui, string path)
    {
        return ui[path].GetComponent<Text>().text;
    }

    public static void Click(this Dictionary<string, GameObject> ui, string path)
    {
        ui[path].GetComponent<Button>().onClick.Invoke();
    }

    // SceneLogin's GameMain running this main.lua from the patch folder.
    public static void StartGame(string mainLua)
    {
        Write(Persist, "patches/main.lua", mainLua);
        // StartGame waits until a different LuaScriptMgr instance appears. This shows that
        // SceneLogin has set up a new Lua state with the written main.lua, not the previous test's
        // state.
        LuaScriptMgr before = LuaScriptMgr.Instance;
        LoadScene("SceneLogin");
        Until(() => LuaScriptMgr.Instance != before);
    }

    public static object[] Lua(string code)
    {
        return LuaScriptMgr.Instance.DoString(code);
    }

    public static object Eval(string expression)
    {
        // Prefixing return takes the expression's first value; in the tests a Lua number arrives
        // as a double and nil as null.
        return Lua("return " + expression)[0];
    }

    // What the code writes to standard output and error meanwhile.
    public static string Output(Action action)
    {
        // Both streams go into one writer so that text written to either ends up in one string.
        // The original writers are restored even if the action throws.
        TextWriter stdout = Console.Out, stderr = Console.Error;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        Console.SetError(captured);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
        return captured.ToString();
    }
}
