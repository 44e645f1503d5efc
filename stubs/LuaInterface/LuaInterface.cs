// Stands in for uLua's runtime (LuaInterface): the members this project calls, on KeraLua's Lua 5.4.
using System;
using KLua = KeraLua.Lua;
using LuaRegistry = KeraLua.LuaRegistry;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr L);

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    public enum LuaTypes
    {
        LUA_TNONE = -1, LUA_TNIL, LUA_TBOOLEAN, LUA_TLIGHTUSERDATA, LUA_TNUMBER, LUA_TSTRING, LUA_TTABLE,
        LUA_TFUNCTION, LUA_TUSERDATA, LUA_TTHREAD
    }

    // Thrown under a call from Lua; the runtime raises it as a Lua error on the Lua side.
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public class LuaDLL
    {
        public static int lua_gettop(IntPtr L)
        {
            return KLua.FromIntPtr(L).GetTop();
        }

        public static double lua_tonumber(IntPtr L, int index)
        {
            return KLua.FromIntPtr(L).ToNumber(index);
        }

        public static LuaTypes lua_type(IntPtr L, int index)
        {
            return (LuaTypes)KLua.FromIntPtr(L).Type(index);
        }

        // Does not return: the error leaves the C# function and is raised in Lua.
        public static int luaL_error(IntPtr L, string message)
        {
            throw new LuaException(message);
        }
    }

    // A Lua string as raw bytes, zeros kept.
    public class LuaStringBuffer
    {
        public byte[] buffer;

        public LuaStringBuffer(byte[] buffer)
        {
            this.buffer = buffer;
        }
    }

    // A Lua value held in the registry until Dispose.
    public class LuaBase : IDisposable
    {
        protected KLua lua;
        int reference;

        internal LuaBase(KLua lua, int reference)
        {
            this.lua = lua;
            this.reference = reference;
        }

        internal void PushSelf(KLua target)
        {
            target.RawGetInteger(LuaRegistry.Index, reference);
        }

        public void Dispose()
        {
            lock (LuaScriptMgr.sync)
            {
                if (reference != 0)
                    lua.Unref(LuaRegistry.Index, reference);
                reference = 0;
            }
        }
    }

    public class LuaFunction : LuaBase
    {
        internal LuaFunction(KLua lua, int reference) : base(lua, reference)
        {
        }

        // The function's results, or null when it fails (the error is logged).
        public object[] Call(params object[] args)
        {
            lock (LuaScriptMgr.sync)
            {
                int top = lua.GetTop();
                LuaScriptMgr.PushTraceback(lua);
                PushSelf(lua);
                foreach (object arg in args)
                    LuaScriptMgr.Push(lua, arg);
                return LuaScriptMgr.PCall(lua, top, args.Length);
            }
        }
    }

    public class LuaTable : LuaBase
    {
        internal LuaTable(KLua lua, int reference) : base(lua, reference)
        {
        }

        // The array part, 1 to #t, each value converted to T.
        public T[] ToArray<T>()
        {
            lock (LuaScriptMgr.sync)
            {
                PushSelf(lua);
                T[] array = new T[lua.RawLen(-1)];
                for (int i = 0; i < array.Length; i++)
                {
                    lua.RawGetInteger(-1, i + 1);
                    array[i] = (T)Convert.ChangeType(LuaScriptMgr.ToObject(lua, -1), typeof(T));
                    lua.Pop(1);
                }
                lua.Pop(1);
                return array;
            }
        }
    }
}
