/*
 * Exposes the delegate-building methods of DelegateFactory to Lua scripts as a library named
 * DelegateFactory. Register is given a Lua state pointer and binds each Lua-visible name to one of
 * the static callbacks below. When a script calls one of those names, the callback reads a Lua
 * function from the stack, has DelegateFactory wrap it in a typed .NET delegate, and pushes that
 * delegate back to Lua. Clear forwards to DelegateFactory.Clear, New raises a Lua error, and
 * GetClassType gives scripts the Type object for DelegateFactory. The only state held here is that
 * cached Type.
 */
using LuaInterface;

public class DelegateFactoryWrap
{
	public DelegateFactoryWrap()
	{
	}

	/// <summary>
	/// Read by GetClassType, so every call pushes this same Type for DelegateFactory.
	/// </summary>
	private static System.Type classType = typeof(DelegateFactory);

	public static void Register(System.IntPtr L)
	{
		// The string in each entry is the key scripts call, and it need not match the C# method
		// name: "New" is bound to _CreateDelegateFactory. A new delegate kind needs both a
		// callback below and an entry here, or scripts cannot reach it.
		LuaMethod[] regs =
		{
			new LuaMethod("Action_GameObject", Action_GameObject),
			new LuaMethod("Action", Action),
			new LuaMethod("UnityEngine_Events_UnityAction", UnityEngine_Events_UnityAction),
			new LuaMethod("Application_LogCallback", Application_LogCallback),
			new LuaMethod("Application_AdvertisingIdentifierCallback", Application_AdvertisingIdentifierCallback),
			new LuaMethod("AudioClip_PCMReaderCallback", AudioClip_PCMReaderCallback),
			new LuaMethod("AudioClip_PCMSetPositionCallback", AudioClip_PCMSetPositionCallback),
			new LuaMethod("Camera_CameraCallback", Camera_CameraCallback),
			new LuaMethod("GUI_WindowFunction", GUI_WindowFunction),
			new LuaMethod("RectTransform_ReapplyDrivenProperties", RectTransform_ReapplyDrivenProperties),
			new LuaMethod("System_Reflection_MemberFilter", System_Reflection_MemberFilter),
			new LuaMethod("System_Reflection_TypeFilter", System_Reflection_TypeFilter),
			new LuaMethod("UnityAction_float", UnityAction_float),
			new LuaMethod("UnityAction_string", UnityAction_string),
			new LuaMethod("UnityAction_BaseEventData", UnityAction_BaseEventData),
			new LuaMethod("InputField_OnValidateInput", InputField_OnValidateInput),
			new LuaMethod("Clear", Clear),
			new LuaMethod("New", _CreateDelegateFactory),
			new LuaMethod("GetClassType",GetClassType),
		};

		// After this, a script reaches each entry through the DelegateFactory name, for example
		// DelegateFactory.Action(fn).
		LuaScriptMgr.RegisterLib(L, "DelegateFactory", regs);
	}

	/// <summary>
	/// MonoPInvokeCallback marks a static method that native Lua code calls back into, which
	/// ahead-of-time compiled Mono targets require; every callback in this class carries it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateDelegateFactory(System.IntPtr L)
	{
		// luaL_error raises a Lua error and does not return normally, so a script calling
		// DelegateFactory.New gets an error rather than an instance, and the return below is never
		// reached in practice.
		LuaDLL.luaL_error(L, "DelegateFactory class does not have a constructor function");
		return 0;
	}

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetClassType(System.IntPtr L)
    {
        // A Lua C function returns how many values it pushed, here one: the Type.
        LuaScriptMgr.Push(L, classType);
        return 1;
    }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Action_GameObject(System.IntPtr L)
	{
		// Every delegate callback below repeats these steps: the argument count is checked against
		// exactly one, the argument at stack index 1 (Lua stacks count from 1) is read as a
		// LuaFunction, and the delegate DelegateFactory builds from it is pushed as the single
		// result.
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		// Declared as System.Delegate, so Push receives the base type whatever specific delegate
		// DelegateFactory builds.
		System.Delegate o = DelegateFactory.Action_GameObject(arg0);
		LuaScriptMgr.Push(L, o);
		// Returning 1 makes the pushed delegate the call's only result in Lua.
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Action(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.Action(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UnityEngine_Events_UnityAction(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.UnityEngine_Events_UnityAction(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Application_LogCallback(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.Application_LogCallback(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Application_AdvertisingIdentifierCallback(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.Application_AdvertisingIdentifierCallback(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AudioClip_PCMReaderCallback(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.AudioClip_PCMReaderCallback(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AudioClip_PCMSetPositionCallback(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.AudioClip_PCMSetPositionCallback(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Camera_CameraCallback(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.Camera_CameraCallback(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GUI_WindowFunction(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.GUI_WindowFunction(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RectTransform_ReapplyDrivenProperties(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.RectTransform_ReapplyDrivenProperties(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int System_Reflection_MemberFilter(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.System_Reflection_MemberFilter(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int System_Reflection_TypeFilter(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.System_Reflection_TypeFilter(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UnityAction_float(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		// For example, DelegateFactory.UnityAction_float(function(v) end) called from Lua leaves
		// one value on the stack, the delegate built around that Lua function.
		System.Delegate o = DelegateFactory.UnityAction_float(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UnityAction_string(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.UnityAction_string(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UnityAction_BaseEventData(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		System.Delegate o = DelegateFactory.UnityAction_BaseEventData(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int InputField_OnValidateInput(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		LuaFunction arg0 = LuaScriptMgr.GetLuaFunction(L, 1);
		// Built the same way as the others; what the delegate does when invoked is decided inside
		// DelegateFactory, not here.
		System.Delegate o = DelegateFactory.InputField_OnValidateInput(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Clear(System.IntPtr L)
	{
		// Clear takes no arguments, so the count is checked against zero.
		LuaScriptMgr.CheckArgsCount(L, 0);
		DelegateFactory.Clear();
		// Zero results, since nothing is pushed onto the Lua stack.
		return 0;
	}
}
