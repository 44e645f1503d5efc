/// <summary>
/// Exposes the UnityEngine.UI.GridLayoutGroup.Constraint enum to Lua. Register passes
/// LuaScriptMgr.RegisterLib the Lua name, the enum type and a table of callbacks, and each getter
/// pushes one enum value onto the Lua stack. IntToEnum turns a numeric Lua argument into the enum.
/// </summary>
public class GridLayoutGroup_ConstraintWrap
{
	public GridLayoutGroup_ConstraintWrap() {}

	/// <summary>
	/// Each entry binds a name seen by Lua scripts to the callback that produces that value.
	/// </summary>
	static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Flexible", GetFlexible),
		new LuaMethod("FixedColumnCount", GetFixedColumnCount),
		new LuaMethod("FixedRowCount", GetFixedRowCount),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(System.IntPtr L) {
		LuaScriptMgr.RegisterLib(L, "UnityEngine.UI.GridLayoutGroup.Constraint", typeof(UnityEngine.UI.GridLayoutGroup.Constraint),enums);
	}

	/// <summary>
	/// The return value 1 tells Lua that one result was left on the stack.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]	static int GetFlexible(System.IntPtr L) {
		LuaScriptMgr.Push(L, UnityEngine.UI.GridLayoutGroup.Constraint.Flexible);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]	static int GetFixedColumnCount(System.IntPtr L) {
		LuaScriptMgr.Push(L, UnityEngine.UI.GridLayoutGroup.Constraint.FixedColumnCount);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]	static int GetFixedRowCount(System.IntPtr L) {
		LuaScriptMgr.Push(L, UnityEngine.UI.GridLayoutGroup.Constraint.FixedRowCount);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]	static int IntToEnum(System.IntPtr L)
	{
		// lua_tonumber yields a double, and the cast to int truncates it, so 1.9 becomes 1.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		UnityEngine.UI.GridLayoutGroup.Constraint o=(UnityEngine.UI.GridLayoutGroup.Constraint)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
