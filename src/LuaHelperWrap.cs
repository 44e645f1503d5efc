/*
 * Registers LuaHelper's static methods as a Lua library named LuaHelper, with one natively
 * callable wrapper per exposed name. When Lua calls a wrapper, it checks the argument count and
 * reads the arguments from the Lua stack by 1-based slot. It then converts them (Lua numbers
 * arrive as double and are cast to int or float), calls the matching LuaHelper method and pushes
 * any result. Each wrapper returns how many values it left on the stack, as the Lua C function
 * convention requires. Register must run against a Lua state before scripts call these functions,
 * and the names in its table are what scripts see.
 */
using System;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LuaHelperWrap
{
	/// <summary>
	/// Computed once when the type is initialised and pushed to Lua by GetClassType.
	/// </summary>
	private static Type classType = typeof(LuaHelper);

	/// <summary>
	/// L is the native Lua state pointer. Each LuaMethod pairs the name scripts use with a wrapper
	/// below, so renaming an entry changes what Lua must call, and a LuaHelper method left out of
	/// this table cannot be reached from Lua. New and GetClassType are bound to wrappers of this
	/// class rather than to LuaHelper methods.
	/// </summary>
	public static void Register(IntPtr L)
	{
		LuaMethod[] regs = new LuaMethod[]
		{
			new LuaMethod("LoadPrefab", LoadPrefab),
			new LuaMethod("LoadScene", LoadScene),
			new LuaMethod("UnloadAsset", UnloadAsset),
			new LuaMethod("StartLogin", StartLogin),
			new LuaMethod("StartLogout", StartLogout),
			new LuaMethod("SendNetData", SendNetData),
			new LuaMethod("SendConndNetData", SendConndNetData),
			new LuaMethod("LoadLuaFile", LoadLuaFile),
			new LuaMethod("CurrentSecondsSinceEpoch", CurrentSecondsSinceEpoch),
			new LuaMethod("CurrentLocalSeconds", CurrentLocalSeconds),
			new LuaMethod("CurrentDaySeconds", CurrentDaySeconds),
			new LuaMethod("GetCurrentTime", GetCurrentTime),
			new LuaMethod("SetImageComponent", SetImageComponent),
			new LuaMethod("GetFileRawData", GetFileRawData),
			new LuaMethod("ApkRestart", ApkRestart),
			new LuaMethod("ExecuteLuaCode", ExecuteLuaCode),
			new LuaMethod("PrintCache", PrintCache),
			new LuaMethod("XI64ToStr", XI64ToStr),
			new LuaMethod("StrI64ToStr", StrI64ToStr),
			new LuaMethod("SetAppBundleCache", SetAppBundleCache),
			new LuaMethod("ResetSceneBundleCache", ResetSceneBundleCache),
			new LuaMethod("SetSpriteAppCache", SetSpriteAppCache),
			new LuaMethod("ResetSpriteSceneCache", ResetSpriteSceneCache),
			new LuaMethod("UnloadUnusedAssets", UnloadUnusedAssets),
			new LuaMethod("LogError", LogError),
			new LuaMethod("SetCurrentServerTime", SetCurrentServerTime),
			new LuaMethod("GetPackName", GetPackName),
			new LuaMethod("GetIDFA", GetIDFA),
			new LuaMethod("GetAndroidId", GetAndroidId),
			new LuaMethod("GetOsType", GetOsType),
			new LuaMethod("GetOsVersion", GetOsVersion),
			new LuaMethod("GetAppVersion", GetAppVersion),
			new LuaMethod("GetDeviceModel", GetDeviceModel),
			new LuaMethod("GetIP", GetIP),
			new LuaMethod("GetNetwork", GetNetwork),
			new LuaMethod("PlaySoundEffect", PlaySoundEffect),
			new LuaMethod("SetEventTrigger", SetEventTrigger),
			new LuaMethod("IsConnected", IsConnected),
			new LuaMethod("ResetTweenPositionTo", ResetTweenPositionTo),
			new LuaMethod("ResetTweenPositionFromAndTo", ResetTweenPositionFromAndTo),
			new LuaMethod("DisableTweenPosition", DisableTweenPosition),
			new LuaMethod("AddDropdownOptions", AddDropdownOptions),
			new LuaMethod("sdkLogin", sdkLogin),
			new LuaMethod("sdkFacebook", sdkFacebook),
			new LuaMethod("sdkFacebookGround", sdkFacebookGround),
			new LuaMethod("sdkHelpShift", sdkHelpShift),
			new LuaMethod("getSdkUid", getSdkUid),
			new LuaMethod("getSdkToken", getSdkToken),
			new LuaMethod("StaticBatch", StaticBatch),
			new LuaMethod("CheckIfHasUpdate", CheckIfHasUpdate),
			new LuaMethod("ClearCachedSprites", ClearCachedSprites),
			new LuaMethod("SetButtonClickHandle", SetButtonClickHandle),
			new LuaMethod("SetTextContent", SetTextContent),
			new LuaMethod("SetImageFillAmount", SetImageFillAmount),
			new LuaMethod("SetSliderMaxValue", SetSliderMaxValue),
			new LuaMethod("SetSliderMinValue", SetSliderMinValue),
			new LuaMethod("SetSliderValue", SetSliderValue),
			new LuaMethod("SetSliderOnValueChanged", SetSliderOnValueChanged),
			new LuaMethod("GetSliderValue", GetSliderValue),
			new LuaMethod("GetSliderMinValue", GetSliderMinValue),
			new LuaMethod("GetSliderMaxValue", GetSliderMaxValue),
			new LuaMethod("reportSdk", reportSdk),
			new LuaMethod("New", _CreateLuaHelper),
			new LuaMethod("GetClassType", GetClassType),
		};

		// No fields or properties are exposed to Lua, so the field list is empty.
		LuaField[] fields = new LuaField[0];

		// Registers the method table under the library name LuaHelper, with object as the declared
		// base type.
		LuaScriptMgr.RegisterLib(L, "LuaHelper", typeof(LuaHelper), regs, fields, typeof(object));
	}

	/// <summary>
	/// MonoPInvokeCallback marks the method as a target for native callbacks. Ahead-of-time
	/// compiled platforms such as iOS need this for static methods that Lua calls through function
	/// pointers.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateLuaHelper(IntPtr L)
	{
		// lua_gettop gives the number of arguments Lua passed.
		int count = LuaDLL.lua_gettop(L);

		// Only a call with no arguments creates an object. Pushing it and returning 1 hands Lua a
		// reference to the new LuaHelper.
		if (count == 0)
		{
			LuaHelper obj = new LuaHelper();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}

		// Any argument makes the call fail with a Lua error naming LuaHelper.New.
		LuaDLL.luaL_error(L, "invalid arguments to method: LuaHelper.New");
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// The cached Type object is the single return value.
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int LoadPrefab(IntPtr L)
	{
		// Slot 1 holds the asset name and slot 2 the callback. Returning 0 tells Lua the function
		// has no results, the same for every wrapper that ends with return 0.
		LuaScriptMgr.CheckArgsCount(L, 2);
		string assetName = LuaScriptMgr.GetLuaString(L, 1);
		LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 2);
		LuaHelper.LoadPrefab(assetName, func);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int LoadScene(IntPtr L)
	{
		// Same shape as LoadPrefab; the string in slot 1 is the scene name.
		LuaScriptMgr.CheckArgsCount(L, 2);
		string sceneName = LuaScriptMgr.GetLuaString(L, 1);
		LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 2);
		LuaHelper.LoadScene(sceneName, func);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int UnloadAsset(IntPtr L)
	{
		// One string argument and no results.
		LuaScriptMgr.CheckArgsCount(L, 1);
		string assetName = LuaScriptMgr.GetLuaString(L, 1);
		LuaHelper.UnloadAsset(assetName);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int StartLogin(IntPtr L)
	{
		// The port arrives as a double, and the cast truncates toward zero, so 8080.7 becomes
		// 8080. Values beyond the int range do not convert predictably.
		LuaScriptMgr.CheckArgsCount(L, 3);
		string ip = LuaScriptMgr.GetLuaString(L, 1);
		int port = (int)LuaScriptMgr.GetNumber(L, 2);
		LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 3);
		int result = LuaHelper.StartLogin(ip, port, func);
		// LuaHelper.StartLogin's integer status becomes the single return value.
		LuaScriptMgr.Push(L, result);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int StartLogout(IntPtr L)
	{
		// Expects no arguments and returns AppFacade's logout status.
		LuaScriptMgr.CheckArgsCount(L, 0);
		int result = LuaHelper.StartLogout();
		LuaScriptMgr.Push(L, result);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SendNetData(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// Both arguments are read as byte buffers rather than strings, so the network layer
		// receives bytes, not decoded text. Slot 1 is the message name and slot 2 the payload.
		LuaStringBuffer head = LuaScriptMgr.GetStringBuffer(L, 1);
		LuaStringBuffer body = LuaScriptMgr.GetStringBuffer(L, 2);
		int result = LuaHelper.SendNetData(head, body);
		LuaScriptMgr.Push(L, result);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SendConndNetData(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		// The command is truncated to int the same way as the port in StartLogin.
		int cmd = (int)LuaScriptMgr.GetNumber(L, 1);
		// Slots 2 and 3 carry the same name and payload as in SendNetData, shifted by one slot
		// because of the leading number.
		LuaStringBuffer head = LuaScriptMgr.GetStringBuffer(L, 2);
		LuaStringBuffer body = LuaScriptMgr.GetStringBuffer(L, 3);
		// cmd is passed as LuaHelper's nConnd parameter.
		int result = LuaHelper.SendConndNetData(cmd, head, body);
		LuaScriptMgr.Push(L, result);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int LoadLuaFile(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The filename goes through LuaHelper to AppFacade.LoadLuaFile.
		string filename = LuaScriptMgr.GetLuaString(L, 1);
		LuaHelper.LoadLuaFile(filename);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CurrentSecondsSinceEpoch(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// The double is pushed unchanged, so Lua keeps any fractional seconds.
		double seconds = LuaHelper.CurrentSecondsSinceEpoch();
		LuaScriptMgr.Push(L, seconds);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CurrentLocalSeconds(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// Same pattern as CurrentSecondsSinceEpoch, backed by MathS.CurrentLocalSeconds.
		double seconds = LuaHelper.CurrentLocalSeconds();
		LuaScriptMgr.Push(L, seconds);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CurrentDaySeconds(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// Same pattern again, backed by MathS.CurrentDaySeconds.
		double seconds = LuaHelper.CurrentDaySeconds();
		LuaScriptMgr.Push(L, seconds);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetCurrentTime(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The seconds value is truncated before formatting, so 59.9 becomes 59.
		int second = (int)LuaScriptMgr.GetNumber(L, 1);
		string time = LuaHelper.GetCurrentTime(second);
		LuaScriptMgr.Push(L, time);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetImageComponent(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// The cast requires slot 1 to hold a GameObject; slot 2 is the image file name passed to
		// GameTools.
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		string imageFileName = LuaScriptMgr.GetLuaString(L, 2);
		int result = LuaHelper.SetImageComponent(go, imageFileName);
		LuaScriptMgr.Push(L, result);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetFileRawData(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		string filepath = LuaScriptMgr.GetLuaString(L, 1);
		// The file's bytes come back as a LuaStringBuffer and are pushed as one value.
		LuaStringBuffer data = LuaHelper.GetFileRawData(filepath);
		LuaScriptMgr.Push(L, data);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ApkRestart(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// GameTools' integer result becomes the single return value.
		int result = LuaHelper.ApkRestart();
		LuaScriptMgr.Push(L, result);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ExecuteLuaCode(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The string is passed on as Lua source text to AppFacade.ExecuteLuaCode.
		string code = LuaScriptMgr.GetLuaString(L, 1);
		LuaHelper.ExecuteLuaCode(code);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int PrintCache(IntPtr L)
	{
		// Takes no arguments and returns nothing to Lua.
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaHelper.PrintCache();
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int XI64ToStr(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Returns the bytes as a string with one char per byte. The eight bytes from StrI64ToStr
		// give an eight-char string, not the decimal text.
		LuaStringBuffer data = LuaScriptMgr.GetStringBuffer(L, 1);
		string text = LuaHelper.XI64ToStr(data);
		LuaScriptMgr.Push(L, text);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int StrI64ToStr(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Takes decimal text and returns its eight-byte encoding. UInt64.Parse exceptions are
		// raised while this wrapper runs.
		string text = LuaScriptMgr.GetLuaString(L, 1);
		LuaStringBuffer data = LuaHelper.StrI64ToStr(text);
		LuaScriptMgr.Push(L, data);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetAppBundleCache(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The Lua table is passed to ResourceManager as a LuaTable handle.
		LuaTable cache = LuaScriptMgr.GetLuaTable(L, 1);
		LuaHelper.SetAppBundleCache(cache);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ResetSceneBundleCache(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Same as SetAppBundleCache, but it forwards to ResourceManager.ResetSceneBundleCache.
		LuaTable cache = LuaScriptMgr.GetLuaTable(L, 1);
		LuaHelper.ResetSceneBundleCache(cache);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetSpriteAppCache(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Same pattern, forwarding to ResourceManager.SetSpriteAppCache.
		LuaTable cache = LuaScriptMgr.GetLuaTable(L, 1);
		LuaHelper.SetSpriteAppCache(cache);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ResetSpriteSceneCache(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Same pattern, forwarding to ResourceManager.ResetSpriteSceneCache.
		LuaTable cache = LuaScriptMgr.GetLuaTable(L, 1);
		LuaHelper.ResetSpriteSceneCache(cache);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int UnloadUnusedAssets(IntPtr L)
	{
		// Takes no arguments; the unload itself runs inside Unity after this returns.
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaHelper.UnloadUnusedAssets();
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int LogError(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The string becomes LuaHelper.LogError's format argument, which goes to LuaGlobal.Error.
		string str = LuaScriptMgr.GetLuaString(L, 1);
		LuaHelper.LogError(str);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetCurrentServerTime(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		// All three numbers are truncated to int and forwarded by position. The first, second and
		// third Lua arguments become LuaHelper's localSecond, serverSecond and heartBeatInterval.
		int secondsSinceEpoch = (int)LuaScriptMgr.GetNumber(L, 1);
		int uSeconds = (int)LuaScriptMgr.GetNumber(L, 2);
		int timezone = (int)LuaScriptMgr.GetNumber(L, 3);
		LuaHelper.SetCurrentServerTime(secondsSinceEpoch, uSeconds, timezone);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetPackName(IntPtr L)
	{
		// This and each device query below take no arguments and push the single string GameTools
		// returns.
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetPackName();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetIDFA(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetIDFA();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetAndroidId(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetAndroidId();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetOsType(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetOsType();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetOsVersion(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetOsVersion();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetAppVersion(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetAppVersion();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetDeviceModel(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetDeviceModel();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetIP(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetIP();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetNetwork(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		string value = LuaHelper.GetNetwork();
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int PlaySoundEffect(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The sound effect name goes to LoadManager's GameAudio through LuaHelper.
		string effect = LuaScriptMgr.GetLuaString(L, 1);
		LuaHelper.PlaySoundEffect(effect);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetEventTrigger(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// GetNetObject returns the boxed object in slot 2, and the cast unboxes it to
		// EventTriggerType.
		EventTriggerType evt = (EventTriggerType)LuaScriptMgr.GetNetObject(L, 2, typeof(EventTriggerType));
		LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 3);
		// LuaHelper keeps func inside the listener it adds, so the Lua function is called with go
		// on every matching event.
		LuaHelper.SetEventTrigger(go, evt, func);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsConnected(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// The bool is pushed as a Lua boolean.
		bool connected = LuaHelper.IsConnected();
		LuaScriptMgr.Push(L, connected);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ResetTweenPositionTo(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// GetVector3 reads the target position from slot 2.
		Vector3 to = LuaScriptMgr.GetVector3(L, 2);
		LuaHelper.ResetTweenPositionTo(go, to);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ResetTweenPositionFromAndTo(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 4);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		Vector3 from = LuaScriptMgr.GetVector3(L, 2);
		Vector3 to = LuaScriptMgr.GetVector3(L, 3);
		// Slot 4 is read as a boolean and forwarded as LuaHelper's autoDisable parameter.
		bool isWorldSpace = LuaScriptMgr.GetBoolean(L, 4);
		LuaHelper.ResetTweenPositionFromAndTo(go, from, to, isWorldSpace);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int DisableTweenPosition(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The GameObject alone identifies which tween LuaHelper disables.
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		LuaHelper.DisableTweenPosition(go);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int AddDropdownOptions(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// Slot 1 must hold the Dropdown component itself rather than its GameObject; slot 2 is the
		// comma-separated option text.
		Dropdown dropdown = (Dropdown)LuaScriptMgr.GetUnityObject(L, 1, typeof(Dropdown));
		string text = LuaScriptMgr.GetLuaString(L, 2);
		LuaHelper.AddDropdownOptions(dropdown, text);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int sdkLogin(IntPtr L)
	{
		// Takes no arguments and returns nothing, as do the three sdk wrappers that follow.
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaHelper.sdkLogin();
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int sdkFacebook(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaHelper.sdkFacebook();
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int sdkFacebookGround(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaHelper.sdkFacebookGround();
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int sdkHelpShift(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaHelper.sdkHelpShift();
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int getSdkUid(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// Pushes the string from LuaHelper.getSdkUid as the single result.
		string uid = LuaHelper.getSdkUid();
		LuaScriptMgr.Push(L, uid);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int getSdkToken(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// Pushes the string from LuaHelper.getSdkToken as the single result.
		string token = LuaHelper.getSdkToken();
		LuaScriptMgr.Push(L, token);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int StaticBatch(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The GameObject is handed to UnityEx.MakeStaticBatchCombine through LuaHelper.
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		LuaHelper.StaticBatch(go);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int CheckIfHasUpdate(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The callback is passed on to CheckUpdateLua.CheckIfHasUpdate, and nothing is returned to
		// Lua directly.
		LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 1);
		LuaHelper.CheckIfHasUpdate(func);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ClearCachedSprites(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaHelper.ClearCachedSprites();
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetButtonClickHandle(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 2);
		// LuaHelper.SetButtonClickHandle delegates to SetButtonOnClickEvent with the same object
		// and function.
		LuaHelper.SetButtonClickHandle(go, func);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetTextContent(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		string text = LuaScriptMgr.GetLuaString(L, 2);
		// The font size is truncated to int.
		int fontSize = (int)LuaScriptMgr.GetNumber(L, 3);
		// The truncated number reaches LuaHelper.SetTextContent as limitW and is passed on to
		// SubString.SetText.
		LuaHelper.SetTextContent(go, text, fontSize);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetImageFillAmount(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// The Lua double is narrowed to float, so 0.1 becomes the nearest float value. The same
		// narrowing applies to each slider setter below.
		float value = (float)LuaScriptMgr.GetNumber(L, 2);
		LuaHelper.SetImageFillAmount(go, value);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetSliderMaxValue(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// Sets the slider's maximum; nothing happens when the object has no Slider.
		float value = (float)LuaScriptMgr.GetNumber(L, 2);
		LuaHelper.SetSliderMaxValue(go, value);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetSliderMinValue(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// Sets the slider's minimum under the same missing-component rule.
		float value = (float)LuaScriptMgr.GetNumber(L, 2);
		LuaHelper.SetSliderMinValue(go, value);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetSliderValue(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// Sets the current slider value under the same missing-component rule.
		float value = (float)LuaScriptMgr.GetNumber(L, 2);
		LuaHelper.SetSliderValue(go, value);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int SetSliderOnValueChanged(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 2);
		// Registers the Lua function through LuaHelper's two-argument overload.
		LuaHelper.SetSliderOnValueChanged(go, func);
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetSliderValue(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// The float is pushed as a Lua number, and 0 comes back when the object has no Slider.
		float value = LuaHelper.GetSliderValue(go);
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetSliderMinValue(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// Same as GetSliderValue, but reads the minimum.
		float value = LuaHelper.GetSliderMinValue(go);
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetSliderMaxValue(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		GameObject go = (GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(GameObject));
		// Same as GetSliderValue, but reads the maximum.
		float value = LuaHelper.GetSliderMaxValue(go);
		LuaScriptMgr.Push(L, value);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int reportSdk(IntPtr L)
	{
		// Expects exactly five string arguments.
		LuaScriptMgr.CheckArgsCount(L, 5);
		string eventName = LuaScriptMgr.GetLuaString(L, 1);
		string token = LuaScriptMgr.GetLuaString(L, 2);
		string arg1 = LuaScriptMgr.GetLuaString(L, 3);
		string arg2 = LuaScriptMgr.GetLuaString(L, 4);
		string arg3 = LuaScriptMgr.GetLuaString(L, 5);
		// eventName, token, arg1, arg2 and arg3 map by position to LuaHelper's a, b, c, d and e,
		// and a is compared against event names such as createRole.
		LuaHelper.reportSdk(eventName, token, arg1, arg2, arg3);
		return 0;
	}
}
