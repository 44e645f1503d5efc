/*
 * Exposes static engine, network, time, device and UI helpers to Lua scripts. Most of them forward
 * straight to singletons such as ResourceManager, AppFacade, MathS, GameTools and LoadManager, and
 * return those results unchanged. The few with logic of their own convert between Lua byte
 * buffers, strings and 64-bit numbers, or attach Lua callbacks to Unity event components. Others
 * read or write Image and Slider values, and these skip the work or return zero when the component
 * is absent.
 */
using System.Text;
using System;
using LuaInterface;
using AppConst = CliFramework.AppConst;
using CliFramework;
using commonPb;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public partial class LuaHelper {
	/// <summary>
	/// The Lua callback is not invoked here; it is handed to ResourceManager's asynchronous load
	/// together with the asset name.
	/// </summary>
	public static void LoadPrefab(string assetName, LuaFunction func)	{
		ResourceManager.Instance.LoadPrefabAsync (assetName, func);
	}
	/// <summary>
	/// Same hand-off as LoadPrefab, using ResourceManager's scene loader.
	/// </summary>
	public static void LoadScene(string assetName, LuaFunction func)	{
		ResourceManager.Instance.LoadSceneAsync (assetName, func);
	}

	public static void UnloadAsset(string assetName)	{
		ResourceManager.Instance.UnloadAsset (assetName);
	}

	/// <summary>
	/// AppFacade's integer status is returned to Lua unchanged, and func is passed along for
	/// AppFacade to keep.
	/// </summary>
	public static int StartLogin(string ip, int port, LuaFunction func)
	{
		return AppFacade.Instance.StartLogin (ip, port, func);
	}
	public static int StartLogout()
	{
		return AppFacade.Instance.StartLogout ();
	}

	/// <summary>
	/// Only the .buffer byte arrays of the two LuaStringBuffer objects are forwarded. A null buffer
	/// object throws here before AppFacade is reached.
	/// </summary>
	public static int SendNetData(LuaStringBuffer sMsgName, LuaStringBuffer data)
	{
		return AppFacade.Instance.SendNetData (sMsgName.buffer, data.buffer);
	}
	/// <summary>
	/// Same as SendNetData, but it routes through the AppFacade overload that takes nConnd as its
	/// first argument.
	/// </summary>
	public static int SendConndNetData(int nConnd, LuaStringBuffer sMsgName, LuaStringBuffer data)
	{
		return AppFacade.Instance.SendNetData (nConnd, sMsgName.buffer, data.buffer);
	}

	public static void	LoadLuaFile(string filename) 
	{
		AppFacade.Instance.LoadLuaFile (filename);
	}

	public static double CurrentSecondsSinceEpoch()
	{
		return MathS.CurrentSecondsSinceEpoch ();
	}

	public static double CurrentLocalSeconds()
	{
		return MathS.CurrentLocalSeconds ();
	}

	public static double CurrentDaySeconds()
	{
		return MathS.CurrentDaySeconds ();
	}

	public static string GetCurrentTime(int nSecond)
	{
		return MathS.GetCurrentTime (nSecond);
	}

	public static int SetImageComponent(GameObject go, string text)
	{
		return GameTools.SetImageComponent (go, text);
	}
	/// <summary>
	/// Wraps the bytes from GetFileRawDataByte in a LuaStringBuffer, so Lua receives a byte string
	/// rather than decoded text.
	/// </summary>
	public static LuaStringBuffer GetFileRawData(string filepath)
	{
		return new LuaStringBuffer(GetFileRawDataByte (filepath));
	}
	public static int ApkRestart()
	{
		return GameTools.GameApkRestart ();
	}

	public static void ExecuteLuaCode(string text)
	{
		AppFacade.Instance.ExecuteLuaCode (text);
	}

	public static void PrintCache()
	{
		Prime31.GoogleAnalytics.sharedInstance.printCache ();
	}

	/// <summary>
	/// Widens each byte to the char with the same code value (0 to 255), so the string has exactly
	/// one char per byte and no text decoding happens. For bytes {0x41, 0x42} the result is "AB". A
	/// null pData or buffer throws NullReferenceException.
	/// </summary>
	public static string XI64ToStr(LuaStringBuffer pData)
	{
		char[] sData = new char[pData.buffer.Length];
		for (int i = 0; i < pData.buffer.Length; ++i) {
			sData [i] = (char)pData.buffer [i];
		}
		string sVal = new string (sData);
		return sVal;
	}
		
	/// <summary>
	/// UInt64.Parse throws FormatException for non-numeric text and OverflowException for values
	/// outside 0 to UInt64.MaxValue. BitConverter.GetBytes always yields eight bytes in the
	/// platform's byte order. On a little-endian device, "258" becomes {0x02, 0x01, 0, 0, 0, 0, 0,
	/// 0}.
	/// </summary>
	public static LuaStringBuffer  StrI64ToStr(string text)
	{
		UInt64 nVal = UInt64.Parse (text);
		byte[] pData = BitConverter.GetBytes (nVal);
		return  new LuaStringBuffer(pData);
	}
	public static void SetAppBundleCache(LuaTable cache)
	{
		ResourceManager.Instance.SetAppBundleCache (cache);
	}
	public static void ResetSceneBundleCache(LuaTable cache)
	{
		ResourceManager.Instance.ResetSceneBundleCache (cache);
	}
	public static void SetSpriteAppCache(LuaTable cache)
	{
		ResourceManager.Instance.SetSpriteAppCache (cache);
	}
	public static void ResetSpriteSceneCache(LuaTable cache)
	{
		ResourceManager.Instance.ResetSpriteSceneCache (cache);
	}
	public static void UnloadUnusedAssets()
	{
		// Resources.UnloadUnusedAssets starts Unity's asynchronous sweep of unreferenced assets,
		// and the returned AsyncOperation is discarded.
		Resources.UnloadUnusedAssets();
	}


	public static void LogError(string format )
	{
		LoadManager.Instance.LuaGlobal.Error (format);
	}
	 
	public static void SetCurrentServerTime(int localSecond, int serverSecond, int heartBeatInterval)
	{
		MathS.SetCurrentServerTime (localSecond, serverSecond, heartBeatInterval);
	}

	public static string GetPackName()
	{
		return GameTools.GetPackName ();
	}

	public static string GetIDFA()
	{
		return GameTools.GetIDFA ();
	}

	public static string GetAndroidId()
	{
		return GameTools.GetAndroidId ();
	}

	public static string GetOsType()
	{
		return GameTools.GetOsType ();
	}

	public static string GetOsVersion()
	{
		return GameTools.GetOsVersion ();
	}

	public static string GetAppVersion()
	{
		return GameTools.GetAppVersion ();
	}

	public static string GetDeviceModel()
	{
		return GameTools.GetDeviceModel ();
	}

	public static string GetIP()
	{
		return GameTools.GetIP ();
	}

	public static string GetNetwork()
	{
		return GameTools.GetNetwork ();
	}

	public static void PlaySoundEffect(string sEff)
	{
		LoadManager.Instance.GameAudio.PlayBtnSoundEffect (sEff);
	}

	/// <summary>
	/// Reuses an EventTrigger already on go, or adds one, and then appends a new entry on every
	/// call. Calling it twice for the same event type registers two entries, so the Lua function
	/// runs twice per event. The event data is ignored, and the Lua function always receives go.
	/// </summary>
	public static void SetEventTrigger(GameObject go, EventTriggerType evt, LuaFunction func)
	{
		EventTrigger trigger = go.GetComponent<EventTrigger> ();
		if (trigger == null) {
			trigger = go.AddComponent<EventTrigger> ();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = evt;
		entry.callback.AddListener ((data) => { func.Call (go); });
		trigger.triggers.Add (entry);
	}
	public static bool IsConnected()
	{
		return true;
	}

	public static void ResetTweenPositionTo(GameObject go, Vector3 to)
	{
		NfTweenPosition.TweenPositionAt (go, to);
	}

	public static void ResetTweenPositionFromAndTo(GameObject go, Vector3 from, Vector3 to, bool autoDisable)
	{
		NfTweenPosition.TweenPositionAt (go, from, to, autoDisable);
	}

	public static void DisableTweenPosition(GameObject go)
	{
		NfTweenPosition.DisableTweenPosition (go);
	}

	/// <summary>
	/// Splits on commas and appends one option per piece to the existing list without clearing it.
	/// "a,,b" adds three options with an empty middle one, an empty string adds one empty option,
	/// and null text throws.
	/// </summary>
	public static void AddDropdownOptions(Dropdown dropdown, string text ) 
	{
		var strings = text.Split (',');
		for (int i = 0; i < strings.Length; ++i) {
			var strTtemp = strings [i];
			var iOptionDataTemp = new UnityEngine.UI.Dropdown.OptionData (strTtemp);
			dropdown.options.Add(iOptionDataTemp);
		}
	}
	public static void sdkLogin () {
	}
	public static void sdkFacebook () {
	}
	public static void sdkFacebookGround () {
	}
	public static void sdkHelpShift () {
	}
	public static string getSdkUid () {
		return "";
	}
	public static string getSdkToken () {
		return "";
	}

	public static void StaticBatch(GameObject go) 
	{
		UnityEx.MakeStaticBatchCombine (go);
	}

	public static void CheckIfHasUpdate(LuaFunction func) 
	{
		CheckUpdateLua.CheckIfHasUpdate (func);
	}

	public static void ClearCachedSprites()
	{
		LoadManager.Instance.LuaGlobal.ClearCachedSprites ();
	}

	public static void SetButtonClickHandle(GameObject go, LuaFunction func)
	{
		LuaHelper.SetButtonOnClickEvent (go, func);
	}

	public static void SetTextContent(GameObject go, string text, int limitW)
	{		
		UnityEx.Instance.SubString.SetText (go, text, limitW);
	}

	/// <summary>
	/// Does nothing when go has no Image. Unity's overloaded != also treats a destroyed component
	/// as null.
	/// </summary>
	public static void SetImageFillAmount(GameObject go, float value)
	{
		Image img = go.GetComponent<Image> ();
		if (img != null) {
			img.fillAmount = value;
		}
	}

	/// <summary>
	/// The implicit bool test on a Unity object is false for a missing or destroyed Slider, and
	/// then the call is silently skipped. The same check guards every slider setter and getter
	/// below.
	/// </summary>
	public static void SetSliderMaxValue(GameObject go, float value)
	{
		Slider slider = go.GetComponent<Slider> ();
		if (slider) {
			slider.maxValue = value;
		}
	}

	public static void SetSliderMinValue(GameObject go, float value)
	{
		Slider slider = go.GetComponent<Slider> ();
		if (slider) {
			slider.minValue = value;
		}
	}

	public static void SetSliderValue(GameObject go, float value)
	{
		Slider slider = go.GetComponent<Slider> ();
		if (slider) {
			slider.value = value;
		}
	}
	/// <summary>
	/// Forwards to the three-argument overload and supplies a C# callback that does nothing.
	/// </summary>
	public static void SetSliderOnValueChanged(GameObject go, LuaInterface.LuaFunction func)
	{
		LuaHelper.SetSliderOnValueChanged (go, func, (value) =>{});
	}
	/// <summary>
	/// Returns 0 when go has no Slider, which Lua cannot tell apart from a slider whose value
	/// really is 0. The min and max getters below behave the same way.
	/// </summary>
	public static float GetSliderValue(GameObject go)
	{
		Slider slider = go.GetComponent<Slider> ();
		if (slider) {
			return slider.value;
		}
		return 0.0f;
	}
	public static float GetSliderMinValue(GameObject go)
	{
		Slider slider = go.GetComponent<Slider> ();
		if (slider) {
			return slider.minValue ;
		}
		return 0.0f;
	}

	public static float GetSliderMaxValue(GameObject go)
	{
		Slider slider = go.GetComponent<Slider> ();
		if (slider) {			
			return slider.maxValue;
		}
		return 0.0f;
	}

	public static void reportSdk(string a, string b, string c, string d, string e) {
		ReportData reportData = new ReportData ();

		if (a == "payStart") {
		} else if ( a == "createRole" ) {
			reportData.roleId = b;
			reportData.roleName = c;
		} else if ( a == "enterGameUi" ) {
		} 
	}
}
