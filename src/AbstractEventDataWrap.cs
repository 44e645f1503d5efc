/*
 * Exposes UnityEngine.EventSystems.AbstractEventData to Lua. Register publishes Reset, Use, a
 * read-only used field, GetClassType, and a New entry that always raises a Lua error. Each
 * callback reads its arguments from the Lua stack at L and returns the number of values it pushed.
 */
using System;
using LuaInterface;
using UnityEngine.EventSystems;

public class AbstractEventDataWrap
{
	private static Type classType = typeof(AbstractEventData);

	public static void Register(IntPtr L)
	{
		LuaMethod[] regs = new LuaMethod[]
		{
			new LuaMethod("Reset", Reset),
			new LuaMethod("Use", Use),
			new LuaMethod("New", _CreateAbstractEventData),
			new LuaMethod("GetClassType", GetClassType),
		};

		// The null setter leaves used readable but not assignable from Lua.
		LuaField[] fields = new LuaField[]
		{
			new LuaField("used", get_used, null),
		};

		LuaScriptMgr.RegisterLib(L, "UnityEngine.EventSystems.AbstractEventData", typeof(AbstractEventData), regs, fields, typeof(object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateAbstractEventData(IntPtr L)
	{
		LuaDLL.luaL_error(L, "AbstractEventData class does not have a constructor function");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_used(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		AbstractEventData obj = (AbstractEventData)o;

		// A table at index 1 means a lookup of an unknown member, while any other value means
		// indexing nil; luaL_error does not return, so obj.used is reached only with an object.
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name used");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index used on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.used);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Reset(IntPtr L)
	{
		// Only the self argument is accepted.
		LuaScriptMgr.CheckArgsCount(L, 1);
		AbstractEventData obj = (AbstractEventData)LuaScriptMgr.GetNetObjectSelf(L, 1, "AbstractEventData");
		obj.Reset();
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Use(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		AbstractEventData obj = (AbstractEventData)LuaScriptMgr.GetNetObjectSelf(L, 1, "AbstractEventData");
		obj.Use();
		return 0;
	}
}
