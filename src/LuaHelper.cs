/*
 * Gives Lua scripts a flat set of static entry points, and nearly each one forwards in one line to
 * a game-side manager. They cover resource loading and cache control, the network connection, game
 * time, device and SDK queries, sound, and UI widgets. The few methods that do work here convert
 * between Lua byte buffers and 64-bit numbers, attach Lua functions to EventTrigger entries, or
 * adjust TweenPosition endpoints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LuaInterface;


/// <summary>
/// lua调用这些接口
/// </summary>
public class LuaHelper
{
    public static void LoadPrefab(string prefabName, LuaFunction function)
    {
        ResourceMgr.LoadPrefab(prefabName, function);
    }

    /// <summary>
    /// 资源加载
    /// </summary>
    /// <param name="sceneName"></param>
    public static void LoadScene(string sceneName, LuaFunction function)
    {
        ResourceMgr.LoadScene(sceneName, function);
    }

    public static void UnloadAsset(string assetName)
    {
        CachedAssetMgr.Remove(assetName);
    }

    /// <summary>
    /// 网络连接
    /// </summary>
    public static int StartLogin(string url, int port, LuaFunction function)
    {        
		return NetConnMgr.StartLogin(url, port, function);
    }

    public static int StartLogout()
    {
        return NetConnMgr.StartLogout();
    }

    public static int SendNetData(LuaStringBuffer head, LuaStringBuffer body)
    {
        // NetConnMgr sends this with the fixed command code 2, while SendConndNetData lets the
        // caller choose the code. Both need StartLogin to have run first, because NetConnMgr.Send
        // uses the connection object created there directly.
        return NetConnMgr.Send(head.buffer, body.buffer);
    }

    public static int SendConndNetData(int cmd, LuaStringBuffer head, LuaStringBuffer body)
    {
        return NetConnMgr.Send(cmd, head.buffer, body.buffer);
    }

    public static void LoadLuaFile(string filepath)
    {
        ResourceMgr.LoadLuaFile(filepath);
    }

    /// <summary>
    /// 时间相关
    /// </summary>
    /// <returns></returns>
    public static double CurrentSecondsSinceEpoch()
    {
        return GameTime.CurrentSecondsSinceEpoch();
    }

    /// <summary>
    /// 获取本地时间，以秒为单位
    /// </summary>
    /// <returns></returns>
    public static double CurrentLocalSeconds()
    {
        return GameTime.CurrentLocalSeconds();
    }

    /// <summary>
    /// 获取当前时间当天经过的时间
    /// </summary>
    /// <returns></returns>
    public static double CurrentDaySeconds()
    {
        return GameTime.CurrentDaySeconds();
    }

    /// <summary>
    /// 格式化时间 yyyy-MM-dd HH:mm:ss FFFFFFF
    /// </summary>
    /// <param name="seconds"></param>
    /// <returns></returns>
    public static string GetCurrentTime(int seconds)
    {
        return GameTime.GetCurrentTime(seconds);
    }

    public static int SetImageComponent(GameObject go, string imageFileName)
    {
        return GameSprite.SetImageComponent(go, imageFileName);
    }

    public static LuaStringBuffer GetFileRawData(string path)
    {
        // Wraps the raw bytes from ResourceMgr in a LuaStringBuffer, so Lua receives them as a
        // binary string.
        return new LuaStringBuffer(ResourceMgr.GetFileRawData(path));
    }

    /// <summary>
    /// 设备相关
    /// </summary>
    /// <returns></returns>
    public static int ApkRestart()
    {
        return Device.ApkRestart();
    }

    /// <summary>
    /// Runs the given text as Lua in the shared LuaScriptMgr instance.
    /// </summary>
    public static void ExecuteLuaCode(string code)
    {
        LuaScriptMgr.Instance.DoString(code);
    }

    public static void PrintCache()
    {
        // Writes three labelled dumps to the Unity console in a fixed order: the bundle cache, the
        // asset cache, then AssetBundleLoader's state.
        Debug.Log("CachedBundleMgr:");
        Debug.Log(CachedBundleMgr.DetailDebugInfo());

        Debug.Log("CachedAssetMgr:");
        Debug.Log(CachedAssetMgr.DetailDebugInfo());

        Debug.Log("LoadBundles:");
        Debug.Log(AssetBundleLoader.DetailDebugInfo());
    }

    public static string XI64ToStr(LuaStringBuffer buff)
    {
        // Reads the first 8 bytes as an unsigned 64-bit integer in host byte order and returns it
        // as decimal text. On a little-endian device, the bytes 01 00 00 00 00 00 00 00 give "1".
        // A buffer shorter than 8 bytes makes BitConverter throw.
        ulong xi64 = System.BitConverter.ToUInt64(buff.buffer, 0);
        return System.Convert.ToString(xi64);
    }

    public static LuaStringBuffer StrI64ToStr(string str)
    {
        // Does the inverse of XI64ToStr: it parses decimal text into a ulong and returns its 8
        // bytes in host byte order. Negative or too-large text throws OverflowException, and
        // non-numeric text throws FormatException.
        ulong xi64 = System.Convert.ToUInt64(str);
        byte[] bytes = System.BitConverter.GetBytes(xi64);
        return new LuaStringBuffer(bytes);
    }

    public static void SetAppBundleCache(LuaTable bundleNames)
    {
        // Turns the Lua array table of bundle names into a string[] before passing it on. The Set
        // and Reset methods that follow use the same pattern for the asset and sprite caches.
        CachedAssetMgr.SetAppCache(bundleNames.ToArray<string>());
    }

    public static void ResetSceneBundleCache(LuaTable bundleNames)
    {
        CachedAssetMgr.ResetSceneCache(bundleNames.ToArray<string>());
    }

    public static void SetSpriteAppCache(LuaTable bundleNames)
    {
        CachedSpriteMgr.SetAppCache(bundleNames.ToArray<string>());
    }

    public static void ResetSpriteSceneCache(LuaTable bundleNames)
    {
        CachedSpriteMgr.ResetSceneCache(bundleNames.ToArray<string>());
    }

    public static void UnloadUnusedAssets()
    {
        UnityWrap.UnloadUnusedAssets();
    }

    public static void LogError(string str)
    {
        // Writes to both the Unity console and GameLog, so errors raised from Lua show up in each.
        Debug.LogError(str);
        GameLog.Instance().LogError(str);
    }

    /// <summary>
    /// c# function 
    /// </summary>
    /// <param name="secondsSinceEpoch"></param>
    /// <param name="uSeconds"></param>
    /// <param name="timezone"></param>
    public static void SetCurrentServerTime(int secondsSinceEpoch, int uSeconds, int timezone)
    {
        GameTime.SetCurrentServerTime(secondsSinceEpoch, uSeconds, timezone);
    }
        
    public static string GetPackName()
    {
        return Device.GetPackName();
    }

    public static string GetIDFA()
    {
        return Device.GetIDFA();
    }

	public static string GetAndroidId()
	{
        return Device.GetAndroidId();
	}

    public static string GetOsType()
    {
        return Device.GetOsType();
    }

    public static string GetOsVersion()
    {
        return Device.GetOsVersion();
    }

    public static string GetAppVersion()
    {
        return Device.GetApptVersion();
    }

    public static string GetDeviceModel()
    {
        return Device.GetDeviceModel();
    }

    public static string GetIP()
    {
        return Device.GetIP();
    }

    public static string GetNetwork()
    {
        return Device.GetNetworkType();
    }
        
    // sounds
    public static void PlaySoundEffect(string soundEffectName)
    {
        GameSound.PlaySoundEffect(soundEffectName);
    }

    // event
    public static void SetEventTrigger(GameObject gameObject, EventTriggerType triggerType, LuaFunction function)
    {
        // Returns silently when the object is null or has no EventTrigger, and it never adds the
        // component. Each call appends a new entry, so registering the same type twice makes Lua
        // run twice per event. The Lua function gets no arguments, so the event data is dropped.
        if (gameObject == null) return;
        EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
        if (trigger == null) return;
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener((e) => {
            function.Call();
        });
        trigger.triggers.Add(entry);
    }

    public static bool IsConnected()
    {
        return NetConnMgr.IsConnected();
    }

    public static void ResetTweenPositionTo(GameObject gameObject, Vector3 toPos)
    {
        if (gameObject == null) return;        
        if (gameObject.GetComponent<garnoNor.UI.TweenPosition>() == null) return;
        garnoNor.UI.TweenPosition tweenPos = gameObject.GetComponent<garnoNor.UI.TweenPosition>();
        // Shifts both endpoints by the same amount, which keeps the path's length and direction
        // while making it end at toPos. Example: from (0,0,0), to (10,0,0) and toPos (15,5,0) give
        // from (5,5,0) and to (15,5,0). The tween then restarts and plays forward.
        tweenPos.from = toPos - tweenPos.to + tweenPos.from;
        tweenPos.to = toPos;
        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();
    }

    public static void ResetTweenPositionFromAndTo(GameObject gameObject, Vector3 FromPos, Vector3 ToPos, bool isWorldSpace)
    {
        if (gameObject == null) return;
        if (gameObject.GetComponent<garnoNor.UI.TweenPosition>() == null) return;
        garnoNor.UI.TweenPosition tweenPos = gameObject.GetComponent<garnoNor.UI.TweenPosition>();
        // Only sets the space and the endpoints; unlike ResetTweenPositionTo, it neither resets
        // nor plays the tween.
        tweenPos.worldSpace = isWorldSpace;
        tweenPos.from = FromPos;
        tweenPos.to = ToPos;
    }

    public static void DisableTweenPosition(GameObject gameObject)
    {
        if (gameObject == null) return;
        if (gameObject.GetComponent<garnoNor.UI.TweenPosition>() == null) return;
        garnoNor.UI.TweenPosition tweenPos = gameObject.GetComponent<garnoNor.UI.TweenPosition>();
        tweenPos.enabled = false;
    }

    /// <summary>
    /// Dropdown
    /// </summary>
    /// <param name="dropdown"></param>
    /// <param name="str"></param>
    public static void AddDropdownOptions(Dropdown dropdown, string str)
    {
        // Appends one option to the dropdown and keeps the existing options.
        List<string> options = new List<string>();
        options.Add(str);
        dropdown.AddOptions(options);
    }

    public static void sdkLogin()
    {
        AndroidPlugin.sdkLogin();
    }

    public static void sdkFacebook()
    {
        AndroidPlugin.sdkFacebook();
    }

    public static void sdkFacebookGround()
    {
        AndroidPlugin.sdkFacebookGround();
    }

    public static void sdkHelpShift()
    {
        AndroidPlugin.sdkHelpShift();
    }

    public static string getSdkUid()
    {
        // Returns whatever AndroidPlugin currently holds in this field; nothing is requested from
        // the SDK here.
        return AndroidPlugin.sdkUid;
    }

    public static string getSdkToken()
    {
        return AndroidPlugin.sdkToken;
    }

    public static void StaticBatch(GameObject goObj)
    {
        // Unity's StaticBatchingUtility combines the static-flagged meshes under goObj into
        // batches, and those objects must not move afterwards.
        StaticBatchingUtility.Combine(goObj);
    }

    
    public static void CheckIfHasUpdate(LuaFunction function)
    {
        // Runs the check as a coroutine on AsyncLoader's instance, so this call returns at once.
        // The outcome reaches Lua through the function handed to UpdateChecker.
        AsyncLoader.Instance().StartCoroutine(UpdateChecker.CheckAsync(function));
    }

    public static void ClearCachedSprites()
    {
        UnityWrap.ClearCachedSprites();
    }

    /// <summary>
    /// Sprite, Text, Image, slider等接口
    /// </summary>
    /// <param name="go"></param>
    /// <param name="function"></param>
    public static void SetButtonClickHandle(UnityEngine.GameObject go, LuaFunction function)
    {
        UnityWrap.SetButtonClickHandle(go, function);
    }

    public static void SetTextContent(UnityEngine.GameObject go, string text, int fontSize)
    {
        UnityWrap.SetTextContent(go, text, fontSize);
    }

    public static void SetImageFillAmount(UnityEngine.GameObject go, float value)
    {
        UnityWrap.SetImageFillAmount(go, value);
    }

    public static void SetSliderMaxValue(GameObject go, float value)
    {
        UnityWrap.SetSliderMaxValue(go, value);
    }

    public static void SetSliderMinValue(GameObject go, float value)
    {
        UnityWrap.SetSliderMinValue(go, value);
    }

    public static void SetSliderValue(GameObject go, float value)
    {
        UnityWrap.SetSliderValue(go, value);
    }

    public static void SetSliderOnValueChanged(GameObject go, LuaFunction function)
    {
        UnityWrap.SetSliderOnValueChanged(go, function);
    }

    public static float GetSliderValue(GameObject go)
    {
        return UnityWrap.GetSliderValue(go);
    }

    public static float GetSliderMinValue(GameObject go)
    {
        return UnityWrap.GetSliderMinValue(go);
    }

    public static float GetSliderMaxValue(GameObject go)
    {
        return UnityWrap.GetSliderMaxValue(go);
    }    


    public static void reportSdk(string reportname, string token, string arg1, string arg2, string arg3)
    {
        AndroidPlugin.reportSdk(reportname, token, arg1, arg2, arg3);
    }

}
