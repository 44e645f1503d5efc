/*
 * Starts the game with small main.lua scripts and checks the Lua bindings from the C# side. It
 * covers LuaHelper's file, 64-bit string, time and UI helpers, logging and sound, tweens,
 * delegates made by DelegateFactory, enums, C# exceptions turned into Lua errors, and event
 * triggers. It ends with a TCP session against the local game server and an IPv6 listener that the
 * test feeds by hand. Results come back through Eval, so Lua numbers are compared as doubles.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using garnoNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game;

public class LuaTests
{
    [Fact]
    public void MainLuaCallsLuaHelperOfEveryGroup()
    {
        Reset();
        Write(Persist, "patches/more.lua", "more = 'loaded'");
        // The zero byte in the middle checks that GetFileRawData keeps embedded NULs in the Lua
        // string.
        File.WriteAllBytes(Path.Combine(Persist, "patches/raw.bin"), new byte[] { 1, 0, 2 });
        StartGame(@"
            LuaHelper.LoadLuaFile('more.lua')
            raw = LuaHelper.GetFileRawData('raw.bin')
            big = LuaHelper.XI64ToStr(LuaHelper.StrI64ToStr('18446744073709551615'))
            LuaHelper.SetCurrentServerTime(1700000000, 500000, 8)
            time = LuaHelper.GetCurrentTime(1700000000)
            day = LuaHelper.CurrentDaySeconds()
            function ui(go, dropdown)
                LuaHelper.SetTextContent(go, 'hi', 20)
                LuaHelper.SetImageFillAmount(go, 1.5)
                LuaHelper.SetSliderMaxValue(go, 10)
                LuaHelper.SetSliderOnValueChanged(go, function(v) changed = v end)
                LuaHelper.SetSliderValue(go, 12)
                LuaHelper.SetButtonClickHandle(go, function() clicked = true end)
                LuaHelper.AddDropdownOptions(dropdown, 'easy')
                return LuaHelper.GetSliderValue(go)
            end");
        Assert.Equal("loaded", Eval("more"));
        Assert.Equal("\x01\0\x02", Eval("raw"));
        Assert.Equal("18446744073709551615", Eval("big"));
        // 1700000000 is 2023-11-14 22:13:20 UTC. The offset of 8 set above moves it to 06:13:20
        // the next day, and the string keeps its trailing space.
        Assert.Equal("2023-11-15 06:13:20 ", Eval("time"));
        // 06:13:20 is 21600+780+20 = 22400 seconds. The 500000 passed above adds 0.5, and the
        // upper bound leaves room for time passing after the set.
        Assert.InRange((double)Eval("day"), 22400.5, 22402);

        GameObject go = new GameObject("ui");
        Text text = go.AddComponent<Text>();
        Image image = go.AddComponent<Image>();
        // The fill starts at 0, so the later check sees the change made from Lua.
        image.fillAmount = 0;
        go.AddComponent<Slider>();
        Button button = go.AddComponent<Button>();
        Dropdown dropdown = go.AddComponent<Dropdown>();
        // The maximum is 10, so a value of 12 is clamped to 10 by the Slider. That clamp fires
        // onValueChanged with 10, and GetSliderValue returns 10.
        Assert.Equal(10.0, LuaScriptMgr.Instance.CallLuaFunction("ui", go, dropdown)[0]);
        // The Image keeps fillAmount as a plain field, so 1.5 ending as 1 shows that
        // SetImageFillAmount limits the value itself.
        Assert.Equal(("hi", 20, 1f), (text.text, text.fontSize, image.fillAmount));
        Assert.Equal(10.0, Eval("changed"));
        Assert.Equal("easy", dropdown.options[0].text);
        button.onClick.Invoke();
        Assert.Equal(true, Eval("clicked"));
    }

    [Fact]
    public void LogErrorSoundDeviceAndSdkCalls()
    {
        StartGame("");
        Write(Package, "Resources/click.wav", "");
        // The empty click.wav under Resources counts as found and logs "PlayOneShot click" through
        // the AudioSource stub, while "none" has no file and is reported as a failure.
        string output = Output(() => Lua("LuaHelper.LogError('boom'); LuaHelper.PlaySoundEffect('click'); LuaHelper.PlaySoundEffect('none')"));
        Assert.Contains("PlayOneShot click", output);
        Assert.Contains("Failed to load sound effect none", output);
        // The log file line must begin with a date and time stamp followed by the message.
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d boom", File.ReadAllText(Path.Combine(Persist, "log.txt")));

        Assert.Equal(SystemInfo.operatingSystemFamily.ToString(), Eval("LuaHelper.GetOsType()"));
        string ip = (string)Eval("LuaHelper.GetIP()");
        // GetIP may give an empty string; otherwise the result must parse as an IPv4 address.
        Assert.True(ip == "" || System.Net.IPAddress.Parse(ip).AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
        // Lua's or keeps sdkLogin's result unless it is nil or false, so this passes when either
        // call ends in an empty string.
        Assert.Equal("", Eval("(LuaHelper.sdkLogin() or LuaHelper.getSdkUid())"));
    }

    [Fact]
    public void TweenMovesTheObjectOverFrames()
    {
        StartGame("function tween(go) LuaHelper.ResetTweenPositionTo(go, {x = 10, y = 0, z = 0}) end");
        GameObject go = new GameObject("tweened");
        TweenPosition tween = go.AddComponent<TweenPosition>();
        tween.to = new Vector3(5, 0, 0);
        tween.duration = 0.3f;
        Frames(2);
        LuaScriptMgr.Instance.CallLuaFunction("tween", go);
        // Right after the call the object stands at 5, the tween's earlier target, and it moves
        // toward 10 only on later frames.
        Assert.Equal(5f, go.transform.localPosition.x);
        Frames(2);
        // Strictly between 5 and 10 means the tween is moving but has not finished after two
        // frames.
        Assert.InRange(go.transform.localPosition.x, 5.001f, 9.999f);
        // Waiting for exactly 10 requires the tween to end precisely on its target.
        Until(() => go.transform.localPosition.x == 10f);
    }

    [Fact]
    public void DelegatesEnumsAndEventData()
    {
        StartGame(@"
            act = DelegateFactory.Action_GameObject(function(go) seen = go end)
            onEvent = DelegateFactory.UnityAction_BaseEventData(function(e) before = e.used; e:Use(); after = e.used end)
            validate = DelegateFactory.InputField_OnValidateInput(function(text, i, c) return c + 1 end)
            column = tostring(UnityEngine.UI.GridLayoutGroup.Constraint.FixedColumnCount())
            row = tostring(UnityEngine.UI.GridLayoutGroup.Constraint.IntToEnum(2))");
        GameObject go = new GameObject("target");
        ((Action<GameObject>)Eval("act"))(go);
        Assert.Same(go, Eval("seen"));
        ((UnityEngine.Events.UnityAction<BaseEventData>)Eval("onEvent"))(new PointerEventData());
        // used is false before Use and true after it, both read on the same event object.
        Assert.Equal((false, true), ((bool)Eval("before"), (bool)Eval("after")));
        Assert.Equal('b', ((InputField.OnValidateInput)Eval("validate"))("", 0, 'a'));
        Assert.Equal(("FixedColumnCount", "FixedRowCount"), ((string)Eval("column"), (string)Eval("row")));

        // After Clear the delegate taken earlier no longer reaches its Lua function and returns
        // the default char '\0'.
        Lua("DelegateFactory.Clear()");
        Assert.Equal('\0', ((InputField.OnValidateInput)Eval("validate"))("", 0, 'a'));
    }

    [Fact]
    public void CSharpErrorsBecomeLuaErrors()
    {
        StartGame("");
        Lua(@"
            ok, err = pcall(LuaHelper.StrI64ToStr, 'x')
            okArgs, errArgs = pcall(LuaHelper.GetIP, 1)
            okNew, errNew = pcall(DelegateFactory.New)
            okSelf = pcall(UnityEngine.EventSystems.AbstractEventData.Use)");
        Assert.Equal(false, Eval("ok"));
        Assert.Contains("FormatException", (string)Eval("err"));
        Assert.Equal(false, Eval("okArgs"));
        Assert.Contains("DelegateFactory class does not have a constructor function", (string)Eval("errNew"));
        Assert.Equal(false, Eval("okSelf"));
        // The Lua state still works after the caught errors.
        Assert.Equal(3.0, Eval("1 + 2"));
    }

    [Fact]
    public void InputReachesEventTriggersAndScrollHandler()
    {
        StartGame(@"
            function bottom() atBottom = (atBottom or 0) + 1 end
            function trigger(go) LuaHelper.SetEventTrigger(go, 4, function() clicks = (clicks or 0) + 1 end) end");
        GameObject go = new GameObject("list");
        go.AddComponent<EventTrigger>();
        ScrollRectHandler handler = go.AddComponent<ScrollRectHandler>();
        handler.ScrollRectcomp = go.AddComponent<ScrollRect>();
        // Init hands the handler the Lua function bottom to call.
        handler.Init(LuaScriptMgr.Instance.GetLuaFunction("bottom"));
        LuaScriptMgr.Instance.CallLuaFunction("trigger", go);

        // Of the two EndDrag events only one reaches bottom, with ContentMoveBottom between them.
        // The trigger registered for type 4, PointerClick in Unity's EventTriggerType, counts the
        // click but not the PointerDown.
        Engine.SendEvent(go, EventTriggerType.EndDrag);
        handler.ContentMoveBottom();
        Engine.SendEvent(go, EventTriggerType.EndDrag);
        Engine.SendEvent(go, EventTriggerType.PointerClick);
        Engine.SendEvent(go, EventTriggerType.PointerDown);
        Assert.Equal((1.0, 1.0), ((double)Eval("atBottom"), (double)Eval("clicks")));
    }

    [Fact]
    public void SessionWithTheGameServer()
    {
        Reset();
        StartGame(@"
            function NetHandleMsg(head, headLen, body, bodyLen) got = head .. '|' .. body .. '|' .. bodyLen end
            LuaHelper.StartLogin('127.0.0.1', " + TcpPort + @", function(ok) connected = ok end)
            LuaHelper.CheckIfHasUpdate(function(has) update = has end)");
        Until(() => Eval("connected") is true && Eval("update") is false);
        // In Lua, \0 is a NUL byte, so the body "there\0x" is 7 bytes long. The reply arrives with
        // the NUL kept and a length of 7.
        Lua("LuaHelper.SendNetData('hi', 'there\\0x')");
        Until(() => Eval("got") != null);
        Assert.Equal("hi|there\0x|7", Eval("got"));
        Assert.Equal(true, Eval("LuaHelper.IsConnected()"));

        string log = Output(() =>
        {
            // Sending with code 3 is expected to end the connection and make the send thread log
            // its end.
            Lua("LuaHelper.SendConndNetData(3, '', '')");
            Until(() => Eval("LuaHelper.IsConnected()") is false);
            // Twenty frames give the send thread time to log before Output stops capturing.
            Frames(20);
        });
        Assert.Contains("End Send Thread", log);

        // Over IPv6, a first frame with no body; Lua hears of the connect on a frame, not at once.
        TcpListener v6 = new TcpListener(IPAddress.IPv6Loopback, 0);
        v6.Start();
        Lua("connected, got = nil, nil LuaHelper.StartLogin('::1', " + ((IPEndPoint)v6.LocalEndpoint).Port + ", function(ok) connected = ok end)");
        // SpinUntil waits up to 5 seconds for the client's connect to reach the listener.
        Assert.True(SpinWait.SpinUntil(v6.Pending, 5000));
        using (Socket server = v6.AcceptSocket())
        {
            // No Engine.Step runs during the sleep, so connected stays nil even though the socket
            // is open.
            Thread.Sleep(100);
            Assert.Null(Eval("connected"));
            // A header-only frame with command 4 produces no message for Lua. The next body of 4
            // bytes reads as a head length of 2, the head "hi", then the body "x" of length 1.
            server.Send(Frame(4));
            server.Send(Frame(2, 2, (byte)'h', (byte)'i', (byte)'x'));
            Until(() => Eval("got") != null);
        }
        v6.Stop();
        // connected turns true only after the frames stepped by Until.
        Assert.Equal((true, "hi|x|1"), (Eval("connected"), Eval("got")));

        // Once a patch is on the server, CheckIfHasUpdate is expected to report true; with the
        // error page serving, it reports false.
        File.Copy(Data("patch.7z"), Path.Combine(ServerData, "patches/patch_1.7z"));
        Lua("LuaHelper.CheckIfHasUpdate(function(has) update = has end)");
        Until(() => Eval("update") is true);
        ServeErrorPage();
        try
        {
            Lua("LuaHelper.CheckIfHasUpdate(function(has) update = has end)");
            Until(() => Eval("update") is false);
        }
        finally
        {
            StopVersionServer();
            StartVersionServer();
        }
    }

    /// <summary>
    /// Frame packs a ConnFrameHead with the command and body length into the first ByteSize bytes,
    /// then copies the body right after it.
    /// </summary>
    static byte[] Frame(ushort cmd, params byte[] body)
    {
        byte[] frame = new byte[ConnFrameHead.ByteSize + body.Length];
        new ConnFrameHead { cmd = cmd, bodylen = body.Length }.Pack(frame);
        body.CopyTo(frame, ConnFrameHead.ByteSize);
        return frame;
    }
}
