/*
 * Exposes the Terromino MonoBehaviour component to Lua through ToLua. Register declares the class
 * with MonoBehaviour as its base, binds Lua equality and tostring, and maps the cdTime,
 * allowRotation and limitRotation fields to getter and setter callbacks. Each callback takes the
 * target object from Lua stack slot 1 and returns how many values it pushed. Exceptions are turned
 * into Lua errors instead of escaping into native code.
 */
using System;
using LuaInterface;

public class TerrominoWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Terromino), typeof(UnityEngine.MonoBehaviour));
		// Equality goes through UnityEngine.Object's overloaded ==, so a destroyed component
		// compares equal to null instead of only being compared by reference.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("cdTime", get_cdTime, set_cdTime);
		L.RegVar("allowRotation", get_allowRotation, set_allowRotation);
		L.RegVar("limitRotation", get_limitRotation, set_limitRotation);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object obj = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object obj2 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			bool o = obj == obj2;
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_cdTime(IntPtr L)
	{
		// Declared outside the try so the catch block can pass the object it read to the error
		// handler.
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			// A value that is not a Terromino makes this cast throw; a null object throws when the
			// field is read, and the handler reports it with the nil-index message.
			Terromino obj = (Terromino)o;
			float ret = obj.cdTime;
			// The getter pushes one value and returns 1.
			LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index cdTime on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_allowRotation(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Terromino obj = (Terromino)o;
			bool ret = obj.allowRotation;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index allowRotation on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_limitRotation(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Terromino obj = (Terromino)o;
			bool ret = obj.limitRotation;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index limitRotation on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_cdTime(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Terromino obj = (Terromino)o;
			// The Lua number arrives as a double and is narrowed to float, so 0.1 is stored as the
			// nearest float value.
			float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			obj.cdTime = arg0;
			// The setter pushes nothing, so it returns 0.
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index cdTime on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_allowRotation(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Terromino obj = (Terromino)o;
			// Slot 2 holds the value being assigned, and slot 1 holds the object.
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.allowRotation = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index allowRotation on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_limitRotation(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Terromino obj = (Terromino)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			// Same pattern as set_allowRotation: read the object, check the boolean, assign,
			// return 0.
			obj.limitRotation = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index limitRotation on a nil value");
		}
	}
}
