// Stands in for uLua's LuaScriptMgr: one Lua 5.4 state (KeraLua) that runs the scripts, and the
// calls the generated wraps make. C# objects travel to Lua as userdata and come back as the same
// object. A C# exception under a call from Lua is returned to a Lua-side wrapper that raises it,
// so no Lua error crosses C# frames.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using LuaInterface;
using UnityEngine;
using KLua = KeraLua.Lua;
using LuaRegistry = KeraLua.LuaRegistry;
using LuaStatus = KeraLua.LuaStatus;
using LuaType = KeraLua.LuaType;

public class LuaScriptMgr
{
    public static LuaScriptMgr Instance;

    // Every entry into Lua holds this lock: NetMgr calls back from a socket thread.
    internal static readonly object sync = new object();

    static readonly List<LuaCSFunction> functions = new List<LuaCSFunction>();
    static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
    static readonly Dictionary<Type, Dictionary<string, LuaField>> typeFields = new Dictionary<Type, Dictionary<string, LuaField>>();
    static readonly KeraLua.LuaFunction dispatch = Dispatch;
    static int lastObject;

    const string Init = @"
local E, log = ...
function print(...)
    local t = table.pack(...)
    for i = 1, t.n do t[i] = tostring(t[i]) end
    log(table.concat(t, '\t'))
end
return function(f)
    return function(...)
        local r = table.pack(f(...))
        if r[1] == E then error(r[2], 2) end
        return table.unpack(r, 1, r.n)
    end
end";

    KLua lua;

    public IntPtr L { get { return lua.Handle; } }

    public LuaScriptMgr()
    {
        lock (sync)
        {
            lua = new KLua();
            lua.LoadString(Init, "init");
            lua.NewTable();
            lua.PushCopy(-1);
            lua.SetField((int)LuaRegistry.Index, "cs_error");
            PushCFunction(lua, Log);
            lua.PCall(2, 1, 0);
            lua.SetField((int)LuaRegistry.Index, "cs_wrap");

            lua.NewMetaTable("cs_object");
            PushFunction(lua, Index);
            lua.SetField(-2, "__index");
            PushFunction(lua, NewIndex);
            lua.SetField(-2, "__newindex");
            PushFunction(lua, Gc);
            lua.SetField(-2, "__gc");
            PushFunction(lua, ToString);
            lua.SetField(-2, "__tostring");
            lua.Pop(1);
            Instance = this;
        }
    }

    public object[] DoBuffer(byte[] buffer, string chunkName)
    {
        lock (sync)
        {
            int top = lua.GetTop();
            PushTraceback(lua);
            if (lua.LoadBuffer(buffer, "@" + chunkName) != LuaStatus.OK)
            {
                Debug.LogError(ToStr(lua, -1));
                lua.SetTop(top);
                return null;
            }
            return PCall(lua, top, 0);
        }
    }

    public object[] DoString(string code)
    {
        return DoBuffer(Encoding.UTF8.GetBytes(code), "chunk");
    }

    public object[] CallLuaFunction(string name, params object[] args)
    {
        LuaFunction func = GetLuaFunction(name);
        if (func == null)
        {
            Debug.LogError("Lua function " + name + " not found");
            return null;
        }
        object[] results = func.Call(args);
        func.Dispose();
        return results;
    }

    // A global function, or one in nested tables such as "A.b"; null when there is none.
    public LuaFunction GetLuaFunction(string name)
    {
        lock (sync)
        {
            int top = lua.GetTop();
            lua.PushGlobalTable();
            foreach (string part in name.Split('.'))
            {
                if (!lua.IsTable(-1))
                {
                    lua.SetTop(top);
                    return null;
                }
                PushString(lua, part);
                lua.RawGet(-2);
                lua.Remove(-2);
            }
            LuaFunction func = lua.IsFunction(-1) ? new LuaFunction(lua, lua.Ref(LuaRegistry.Index)) : null;
            lua.SetTop(top);
            return func;
        }
    }

    internal static void PushTraceback(KLua lua)
    {
        lua.GetGlobal("debug");
        lua.GetField(-1, "traceback");
        lua.Remove(-2);
    }

    // Calls the function above the traceback at top + 1; its results, or null with the error logged.
    internal static object[] PCall(KLua lua, int top, int nargs)
    {
        if (lua.PCall(nargs, -1, top + 1) != LuaStatus.OK)
        {
            Debug.LogError(ToStr(lua, -1));
            lua.SetTop(top);
            return null;
        }
        object[] results = new object[lua.GetTop() - top - 1];
        for (int i = 0; i < results.Length; i++)
            results[i] = ToObject(lua, top + 2 + i);
        lua.SetTop(top);
        return results;
    }

    static int Dispatch(IntPtr L)
    {
        KLua lua = KLua.FromIntPtr(L);
        try
        {
            return functions[(int)lua.ToInteger(KLua.UpValueIndex(1))](L);
        }
        catch (Exception e)
        {
            lua.SetTop(0);
            lua.GetField(LuaRegistry.Index, "cs_error");
            PushString(lua, e is LuaException ? e.Message : e.GetType().Name + ": " + e.Message);
            return 2;
        }
    }

    static void PushCFunction(KLua lua, LuaCSFunction func)
    {
        functions.Add(func);
        lua.PushInteger(functions.Count - 1);
        lua.PushCClosure(dispatch, 1);
    }

    // The C# function inside the Lua wrapper that raises its errors.
    static void PushFunction(KLua lua, LuaCSFunction func)
    {
        lua.GetField(LuaRegistry.Index, "cs_wrap");
        PushCFunction(lua, func);
        lua.PCall(1, 1, 0);
    }

    static int Log(IntPtr L)
    {
        Debug.Log(GetLuaString(L, 1));
        return 0;
    }

    public static void RegisterLib(IntPtr L, string libName, LuaMethod[] regs)
    {
        KLua lua = KLua.FromIntPtr(L);
        PushLib(lua, libName, regs);
        lua.Pop(1);
    }

    public static void RegisterLib(IntPtr L, string libName, Type t, LuaMethod[] regs)
    {
        RegisterLib(L, libName, t, regs, new LuaField[0], typeof(object));
    }

    // The lib's functions are also the methods of t's objects in Lua, and its fields their members.
    public static void RegisterLib(IntPtr L, string libName, Type t, LuaMethod[] regs, LuaField[] fields, Type baseType)
    {
        KLua lua = KLua.FromIntPtr(L);
        PushLib(lua, libName, regs);
        lua.SetField((int)LuaRegistry.Index, "cs_lib:" + t.FullName);
        Dictionary<string, LuaField> map = new Dictionary<string, LuaField>();
        foreach (LuaField field in fields)
            map[field.name] = field;
        typeFields[t] = map;
    }

    // Dotted names make nested tables; the lib's table is left on the stack.
    static void PushLib(KLua lua, string libName, LuaMethod[] regs)
    {
        lua.PushGlobalTable();
        foreach (string part in libName.Split('.'))
        {
            lua.GetSubTable(-1, part);
            lua.Remove(-2);
        }
        foreach (LuaMethod method in regs)
        {
            PushFunction(lua, method.func);
            lua.SetField(-2, method.name);
        }
    }

    // The registered field of the object at 1 named by the key at 2; else, for a read, the lib's
    // function of that name is pushed.
    static LuaField? FindMember(KLua lua, bool read)
    {
        object o = GetObject(lua, 1);
        string key = ToStr(lua, 2);
        for (Type t = o == null ? null : o.GetType(); t != null && key != null; t = t.BaseType)
        {
            Dictionary<string, LuaField> fields;
            LuaField field;
            if (!typeFields.TryGetValue(t, out fields))
                continue;
            if (fields.TryGetValue(key, out field))
                return field;
            if (!read)
                continue;
            lua.GetField(LuaRegistry.Index, "cs_lib:" + t.FullName);
            PushString(lua, key);
            lua.RawGet(-2);
            if (!lua.IsNil(-1))
                return null;
            lua.Pop(2);
        }
        if (read)
            lua.PushNil();
        return null;
    }

    static int Index(IntPtr L)
    {
        KLua lua = KLua.FromIntPtr(L);
        LuaField? field = FindMember(lua, true);
        if (field != null && field.Value.getter != null)
            return field.Value.getter(L);
        if (field != null)
            lua.PushNil();
        return 1;
    }

    static int NewIndex(IntPtr L)
    {
        LuaField? field = FindMember(KLua.FromIntPtr(L), false);
        if (field == null || field.Value.setter == null)
            throw new LuaException("no field " + GetLuaString(L, 2) + " to set");
        return field.Value.setter(L);
    }

    static int Gc(IntPtr L)
    {
        objects.Remove(Marshal.ReadInt32(KLua.FromIntPtr(L).ToUserData(1)));
        return 0;
    }

    static int ToString(IntPtr L)
    {
        PushString(KLua.FromIntPtr(L), Convert.ToString(GetLuaObject(L, 1)));
        return 1;
    }

    static string ToStr(KLua lua, int index)
    {
        byte[] bytes = lua.ToBuffer(index, false);
        return bytes == null ? null : Encoding.UTF8.GetString(bytes);
    }

    static void PushString(KLua lua, string s)
    {
        lua.PushBuffer(Encoding.UTF8.GetBytes(s));
    }

    static object GetObject(KLua lua, int index)
    {
        object o = null;
        IntPtr p = lua.TestUserData(index, "cs_object");
        if (p != IntPtr.Zero)
            objects.TryGetValue(Marshal.ReadInt32(p), out o);
        return o;
    }

    internal static object ToObject(KLua lua, int index)
    {
        switch (lua.Type(index))
        {
            case LuaType.Boolean: return lua.ToBoolean(index);
            case LuaType.Number: return lua.ToNumber(index);
            case LuaType.String: return ToStr(lua, index);
            case LuaType.UserData: return GetObject(lua, index);
            case LuaType.Table: return new LuaTable(lua.MainThread, Ref(lua, index));
            case LuaType.Function: return new LuaFunction(lua.MainThread, Ref(lua, index));
            default: return null;
        }
    }

    static int Ref(KLua lua, int index)
    {
        lua.PushCopy(index);
        return lua.Ref(LuaRegistry.Index);
    }

    static LuaException ArgError(KLua lua, int index, string expected)
    {
        return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", index, expected, lua.TypeName(index)));
    }

    public static void CheckArgsCount(IntPtr L, int count)
    {
        int n = LuaDLL.lua_gettop(L);
        if (n != count)
            throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
    }

    public static string GetLuaString(IntPtr L, int index)
    {
        return ToStr(KLua.FromIntPtr(L), index);
    }

    public static double GetNumber(IntPtr L, int index)
    {
        KLua lua = KLua.FromIntPtr(L);
        if (!lua.IsNumber(index))
            throw ArgError(lua, index, "number");
        return lua.ToNumber(index);
    }

    public static bool GetBoolean(IntPtr L, int index)
    {
        return KLua.FromIntPtr(L).ToBoolean(index);
    }

    public static LuaStringBuffer GetStringBuffer(IntPtr L, int index)
    {
        return new LuaStringBuffer(KLua.FromIntPtr(L).ToBuffer(index, false));
    }

    public static LuaFunction GetLuaFunction(IntPtr L, int index)
    {
        KLua lua = KLua.FromIntPtr(L);
        if (lua.IsNil(index))
            return null;
        if (!lua.IsFunction(index))
            throw ArgError(lua, index, "function");
        return new LuaFunction(lua.MainThread, Ref(lua, index));
    }

    public static LuaTable GetLuaTable(IntPtr L, int index)
    {
        KLua lua = KLua.FromIntPtr(L);
        if (!lua.IsTable(index))
            throw ArgError(lua, index, "table");
        return new LuaTable(lua.MainThread, Ref(lua, index));
    }

    // A Lua table with the fields x, y and z.
    public static Vector3 GetVector3(IntPtr L, int index)
    {
        KLua lua = KLua.FromIntPtr(L);
        if (!lua.IsTable(index))
            throw ArgError(lua, index, "Vector3");
        float[] v = new float[3];
        for (int i = 0; i < 3; i++)
        {
            PushString(lua, "xyz".Substring(i, 1));
            lua.RawGet(index);
            v[i] = (float)lua.ToNumber(-1);
            lua.Pop(1);
        }
        return new Vector3(v[0], v[1], v[2]);
    }

    public static object GetLuaObject(IntPtr L, int index)
    {
        return GetObject(KLua.FromIntPtr(L), index);
    }

    public static object GetUnityObject(IntPtr L, int index, Type type)
    {
        // type is ignored in this stub, which returns whatever object is at that index. uLua's own
        // GetUnityObject checks the object against type and raises a Lua error when it does not
        // match.
        return GetLuaObject(L, index);
    }

    // An enum may also come as its number.
    public static object GetNetObject(IntPtr L, int index, Type type)
    {
        KLua lua = KLua.FromIntPtr(L);
        if (type.IsEnum && lua.Type(index) == LuaType.Number)
            return Enum.ToObject(type, (int)lua.ToNumber(index));
        // Apart from an enum given as a number, nothing here checks the object against type.
        // uLua's GetNetObject raises a Lua error when the object is of another type.
        return GetObject(lua, index);
    }

    public static object GetNetObjectSelf(IntPtr L, int index, string typeName)
    {
        object o = GetLuaObject(L, index);
        if (o == null)
            throw new LuaException("expected " + typeName + " as self, call it with ':'");
        return o;
    }

    public static void Push(IntPtr L, object o)
    {
        Push(KLua.FromIntPtr(L), o);
    }

    internal static void Push(KLua lua, object o)
    {
        switch (o)
        {
            case null: lua.PushNil(); break;
            case string s: PushString(lua, s); break;
            case bool b: lua.PushBoolean(b); break;
            case LuaStringBuffer sb: lua.PushBuffer(sb.buffer); break;
            case LuaBase r: r.PushSelf(lua); break;
            case int or long or short or byte or uint or ushort or char: lua.PushInteger(Convert.ToInt64(o)); break;
            case float or double: lua.PushNumber(Convert.ToDouble(o)); break;
            default: PushObject(lua, o); break;
        }
    }

    public static void PushObject(IntPtr L, object o)
    {
        PushObject(KLua.FromIntPtr(L), o);
    }

    static void PushObject(KLua lua, object o)
    {
        if (o == null)
        {
            lua.PushNil();
            return;
        }
        objects[++lastObject] = o;
        Marshal.WriteInt32(lua.NewUserData(4), lastObject);
        lua.SetMetaTable("cs_object");
    }
}

// In the global namespace: the wraps name them without one.
public struct LuaMethod
{
    public string name;
    public LuaCSFunction func;

    public LuaMethod(string name, LuaCSFunction func)
    {
        this.name = name;
        this.func = func;
    }
}

public struct LuaField
{
    public string name;
    public LuaCSFunction getter;
    public LuaCSFunction setter;

    public LuaField(string name, LuaCSFunction getter, LuaCSFunction setter)
    {
        this.name = name;
        this.getter = getter;
        this.setter = setter;
    }
}
