// Stand-in for tolua's C# side (LuaInterface) on real Lua 5.4 from KeraLua: a LuaState that registers
// wrapped classes and enums, C# objects as userdata, and Lua functions called from C#.
// No Lua error is raised from a C# frame (on .NET under Linux that hangs the process): every C#
// function is wrapped in a Lua closure, and a failed call hands back a marker and the message, which
// the closure raises with error().
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;
using UnityEngine;

namespace LuaInterface
{
	public delegate int LuaCSFunction(IntPtr luaState);

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}

	public class LuaException : Exception
	{
		public LuaException(string message) : base(message) { }
	}

	public class LuaState : IDisposable
	{
		// A class table is the metatable of its objects and the global of its name; a lookup goes
		// through its functions, then its getters, then the base class.
		const string Boot = @"
local MARK, info = ..., {}
local function wrap(f)
  return function(...)
    local r = table.pack(f(...))
    if r[1] == MARK then error(r[2], 0) end
    return table.unpack(r, 1, r.n)
  end
end
local function class(name, base)
  local c, get, set = {}, {}, {}
  info[c] = {get = get, set = set, base = base}
  local function index(o, k)
    local t = c
    while t do
      local v = rawget(t, k)
      if v ~= nil then return v end
      local g = info[t].get[k]
      if g then return g(o) end
      t = info[t].base
    end
  end
  local function newindex(o, k, v)
    local t = c
    while t do
      local s = info[t].set[k]
      if s then return s(o, v) end
      t = info[t].base
    end
    error('field or property ' .. tostring(k) .. ' does not exist', 2)
  end
  c.__index, c.__newindex = index, newindex
  _G[name] = setmetatable(c, {__index = index, __newindex = newindex})
  return c, get, set
end
return wrap, class";

		static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
		internal readonly Lua lua = new Lua();
		readonly List<object> objects = new List<object>();
		readonly Dictionary<object, int> ids = new Dictionary<object, int>();
		readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
		readonly List<KeraLua.LuaFunction> alive = new List<KeraLua.LuaFunction>();
		readonly int cacheRef, wrapRef, classRef;
		internal readonly int markRef;

		public LuaState()
		{
			states[lua.Handle] = this;
			lua.NewTable();
			markRef = lua.Ref(LuaRegistry.Index);
			lua.NewTable();
			cacheRef = lua.Ref(LuaRegistry.Index);
			lua.LoadString(Boot, "tolua");
			lua.RawGetInteger(LuaRegistry.Index, markRef);
			Call(1, 2);
			classRef = lua.Ref(LuaRegistry.Index);
			wrapRef = lua.Ref(LuaRegistry.Index);
			BeginClass(typeof(object), null);
			EndClass();
		}

		public IntPtr L => lua.Handle;

		internal static LuaState Get(IntPtr L) => states[L];

		public void DoString(string chunk, string chunkName = "LuaState.cs")
		{
			if (lua.LoadString(chunk, chunkName) != LuaStatus.OK) throw Error();
			Call(0, 0);
		}

		/// <summary>
		/// Reads and writes only a global of exactly this name, whereas tolua's indexer also
		/// follows a dotted path into tables.
		/// </summary>
		public object this[string name]
		{
			get
			{
				lua.GetGlobal(name);
				var o = ToLua.ToObject(L, -1);
				lua.Pop(1);
				return o;
			}
			set
			{
				ToLua.Push(L, value);
				lua.SetGlobal(name);
			}
		}

		public LuaFunction GetFunction(string name)
		{
			if (lua.GetGlobal(name) == LuaType.Function) return new LuaFunction(this, lua.Ref(LuaRegistry.Index));
			lua.Pop(1);
			return null;
		}

		// Leaves the class table, its getters and its setters on the stack until EndClass.
		public void BeginClass(Type t, Type baseType)
		{
			lua.RawGetInteger(LuaRegistry.Index, classRef);
			lua.PushString(t.Name);
			if (baseType == null) lua.PushNil();
			else lua.RawGetInteger(LuaRegistry.Index, classes[Nearest(baseType)]);
			Call(2, 3);
			lua.PushCopy(-3);
			classes[t] = lua.Ref(LuaRegistry.Index);
			RegFunction("__tostring", ToLua.op_ToString);
		}

		public void EndClass() => lua.Pop(3);
		public void BeginEnum(Type t) => BeginClass(t, null);
		public void EndEnum() => EndClass();

		public void RegFunction(string name, LuaCSFunction func)
		{
			lua.PushString(name);
			PushFunction(func);
			lua.RawSet(-5);
		}

		public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
		{
			if (get != null)
			{
				PushFunction(get);
				lua.SetField(-3, name);
			}
			if (set != null)
			{
				PushFunction(set);
				lua.SetField(-2, name);
			}
		}

		void PushFunction(LuaCSFunction func)
		{
			KeraLua.LuaFunction f = l =>
			{
				try { return func(l); }
				catch (Exception e) { return LuaDLL.toluaL_exception(l, e); }
			};
			alive.Add(f);
			lua.RawGetInteger(LuaRegistry.Index, wrapRef);
			lua.PushCFunction(f);
			Call(1, 1);
		}

		Type Nearest(Type t)
		{
			while (!classes.ContainsKey(t)) t = t.BaseType;
			return t;
		}

		// One userdata per object (per value for enums), with its nearest registered type's metatable.
		internal void PushObject(object o)
		{
			if (!ids.TryGetValue(o, out int id))
			{
				ids[o] = id = objects.Count;
				objects.Add(o);
			}
			lua.RawGetInteger(LuaRegistry.Index, cacheRef);
			if (lua.RawGetInteger(-1, id) == LuaType.Nil)
			{
				lua.Pop(1);
				Marshal.WriteInt32(lua.NewUserData(4), id);
				lua.RawGetInteger(LuaRegistry.Index, classes[Nearest(o.GetType())]);
				lua.SetMetaTable(-2);
				lua.PushCopy(-1);
				lua.RawSetInteger(-3, id);
			}
			lua.Remove(-2);
		}

		internal object ToObject(int pos) => objects[Marshal.ReadInt32(lua.ToUserData(pos))];

		internal void Call(int reference, object[] args)
		{
			lua.RawGetInteger(LuaRegistry.Index, reference);
			foreach (var a in args) ToLua.Push(L, a);
			Call(args.Length, 0);
		}

		void Call(int args, int results)
		{
			if (lua.PCall(args, results, 0) != LuaStatus.OK) throw Error();
		}

		LuaException Error()
		{
			var message = lua.ToString(-1);
			lua.Pop(1);
			return new LuaException(message);
		}

		public void Dispose()
		{
			states.Remove(L);
			lua.Dispose();
		}
	}

	public class LuaFunction
	{
		readonly LuaState state;
		readonly int reference;

		internal LuaFunction(LuaState state, int reference)
		{
			this.state = state;
			this.reference = reference;
		}

		// A Lua error comes back as a LuaException.
		public void Call(params object[] args) => state.Call(reference, args);
	}

	public static class ToLua
	{
		public static void Push(IntPtr L, object o)
		{
			var state = LuaState.Get(L);
			var lua = state.lua;
			switch (o)
			{
				case null: lua.PushNil(); break;
				case bool b: lua.PushBoolean(b); break;
				case string s: lua.PushString(s); break;
				case Enum _: state.PushObject(o); break;
				// Every number, whatever its C# type, becomes a Lua float, so Lua 5.4 shows 3 as
				// 3.0. tolua pushes long and ulong as its own 64-bit integer types instead.
				case IConvertible n: lua.PushNumber(n.ToDouble(null)); break;
				// Becomes a plain table with x, y and z and no metatable, unlike tolua, which
				// gives it the Lua Vector3 class.
				case Vector3 v:
					lua.NewTable();
					lua.PushNumber(v.x);
					lua.SetField(-2, "x");
					lua.PushNumber(v.y);
					lua.SetField(-2, "y");
					lua.PushNumber(v.z);
					lua.SetField(-2, "z");
					break;
				default: state.PushObject(o); break;
			}
		}

		public static object ToObject(IntPtr L, int pos)
		{
			var state = LuaState.Get(L);
			var lua = state.lua;
			switch (lua.Type(pos))
			{
				case LuaType.Boolean: return lua.ToBoolean(pos);
				case LuaType.Number: return lua.ToNumber(pos);
				case LuaType.String: return lua.ToString(pos);
				case LuaType.UserData: return state.ToObject(pos);
				default: return null;
			}
		}

		public static object CheckObject<T>(IntPtr L, int pos)
		{
			var o = ToObject(L, pos);
			if (o is T) return o;
			throw new LuaException($"bad argument #{pos} ({typeof(T).Name} expected, got {LuaState.Get(L).lua.TypeName(pos)})");
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int top = LuaState.Get(L).lua.GetTop();
			if (top != count) throw new LuaException($"no overload for method takes '{top}' arguments");
		}

		public static int op_ToString(IntPtr L)
		{
			LuaState.Get(L).lua.PushString(ToObject(L, 1)?.ToString() ?? "null");
			return 1;
		}
	}

	public static class LuaDLL
	{
		static Lua Of(IntPtr L) => LuaState.Get(L).lua;

		public static void lua_pushboolean(IntPtr L, bool value) => Of(L).PushBoolean(value);
		public static void lua_pushnumber(IntPtr L, double number) => Of(L).PushNumber(number);
		public static double lua_tonumber(IntPtr L, int idx) => Of(L).ToNumber(idx);

		/// <summary>
		/// Throws a C# LuaException, which the PushFunction wrapper turns into a Lua error. Lua's
		/// own luaL_checknumber raises at once, and its message also names the function.
		/// </summary>
		public static double luaL_checknumber(IntPtr L, int stackPos)
		{
			if (!Of(L).IsNumber(stackPos)) throw ArgError(L, stackPos, "number");
			return Of(L).ToNumber(stackPos);
		}

		public static bool luaL_checkboolean(IntPtr L, int stackPos)
		{
			if (Of(L).Type(stackPos) != LuaType.Boolean) throw ArgError(L, stackPos, "boolean");
			return Of(L).ToBoolean(stackPos);
		}

		static LuaException ArgError(IntPtr L, int pos, string expected) =>
			new LuaException($"bad argument #{pos} ({expected} expected, got {Of(L).TypeName(pos)})");

		// Hands back the marker and the message; the function's Lua closure raises them. With the
		// object form, a nil object gets the given message.
		public static int toluaL_exception(IntPtr L, Exception e, object o = null, string msg = null)
		{
			var state = LuaState.Get(L);
			state.lua.RawGetInteger(LuaRegistry.Index, state.markRef);
			state.lua.PushString(o == null && msg != null ? msg : e.Message);
			return 2;
		}
	}

	public static class TypeTraits<T>
	{
		public static Func<IntPtr, int, bool> Check;
	}

	public static class StackTraits<T>
	{
		public static Action<IntPtr, T> Push;
	}

	public static class TypeChecker
	{
		public static bool CheckEnumType(Type type, IntPtr L, int pos) => ToLua.ToObject(L, pos)?.GetType() == type;
	}
}
