/*
 * Each factory method records the Lua function it is given and returns a delegate of one fixed
 * Unity or .NET delegate type, whose body passes its arguments on to LuaFunction.Call. Delegates
 * with a return value turn the Lua function's first result into that type through Result; the
 * others discard the results. Clear disposes every recorded function and empties the list, and
 * nothing else here releases them. Recording the same function twice keeps two entries.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LuaInterface;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Makes delegates that call a Lua function with the delegate's arguments. The factory holds the
/// Lua functions until Clear releases them.
/// </summary>
public static class DelegateFactory
{
	/// <summary>
	/// This list holds every function handed to any factory method since the last Clear, including
	/// duplicates.
	/// </summary>
	static List<LuaFunction> funcs = new List<LuaFunction>();

	static void Hold(LuaFunction func)
	{
		funcs.Add(func);
	}

	// The Lua function's first result as T, or T's default when there is none.
	static T Result<T>(object[] ret)
	{
		// A null ret, an empty ret or a nil first value all give the default: false for the filter
		// delegates and 0 for the input validator.
		if (ret == null || ret.Length == 0 || ret[0] == null)
			return default(T);
		// A Lua number that arrives as a double is converted here, so 65.0 becomes the int 65. A
		// value that cannot be converted makes Convert.ChangeType throw inside the delegate.
		return (T)Convert.ChangeType(ret[0], typeof(T));
	}

	public static Delegate Action_GameObject(LuaFunction func)
	{
		Hold(func);
		// This delegate has no return value, so the results of Call are ignored.
		Action<GameObject> d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate Action(LuaFunction func)
	{
		Hold(func);
		Action d = () => func.Call();
		return d;
	}

	public static Delegate UnityEngine_Events_UnityAction(LuaFunction func)
	{
		Hold(func);
		UnityAction d = () => func.Call();
		return d;
	}

	public static Delegate Application_LogCallback(LuaFunction func)
	{
		Hold(func);
		Application.LogCallback d = (param0, param1, param2) => func.Call(param0, param1, param2);
		return d;
	}

	public static Delegate Application_AdvertisingIdentifierCallback(LuaFunction func)
	{
		Hold(func);
		Application.AdvertisingIdentifierCallback d = (param0, param1, param2) => func.Call(param0, param1, param2);
		return d;
	}

	public static Delegate AudioClip_PCMReaderCallback(LuaFunction func)
	{
		Hold(func);
		AudioClip.PCMReaderCallback d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate AudioClip_PCMSetPositionCallback(LuaFunction func)
	{
		Hold(func);
		AudioClip.PCMSetPositionCallback d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate Camera_CameraCallback(LuaFunction func)
	{
		Hold(func);
		Camera.CameraCallback d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate GUI_WindowFunction(LuaFunction func)
	{
		Hold(func);
		GUI.WindowFunction d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate RectTransform_ReapplyDrivenProperties(LuaFunction func)
	{
		Hold(func);
		RectTransform.ReapplyDrivenProperties d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate System_Reflection_MemberFilter(LuaFunction func)
	{
		Hold(func);
		// The filter's bool is taken from Lua's first result. Any nonzero number converts to true.
		MemberFilter d = (param0, param1) => Result<bool>(func.Call(param0, param1));
		return d;
	}

	public static Delegate System_Reflection_TypeFilter(LuaFunction func)
	{
		Hold(func);
		TypeFilter d = (param0, param1) => Result<bool>(func.Call(param0, param1));
		return d;
	}

	public static Delegate UnityAction_float(LuaFunction func)
	{
		Hold(func);
		UnityAction<float> d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate UnityAction_string(LuaFunction func)
	{
		Hold(func);
		UnityAction<string> d = (param0) => func.Call(param0);
		return d;
	}

	public static Delegate UnityAction_BaseEventData(LuaFunction func)
	{
		Hold(func);
		UnityAction<BaseEventData> d = (param0) => func.Call(param0);
		return d;
	}

	// Lua numbers the characters: the one returned comes back as its code.
	public static Delegate InputField_OnValidateInput(LuaFunction func)
	{
		Hold(func);
		// For example, a Lua result of 65 gives 'A', and a nil result gives the character 0.
		InputField.OnValidateInput d = (param0, param1, param2) => (char)Result<int>(func.Call(param0, param1, param2));
		return d;
	}

	public static void Clear()
	{
		foreach (LuaFunction func in funcs)
			func.Dispose();
		funcs.Clear();
	}
}
