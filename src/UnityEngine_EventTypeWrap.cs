/*
 * Exposes UnityEngine.EventType to Lua as an enum table with one getter callback per named field
 * and an IntToEnum function that turns a number into the enum. Register must run against the
 * LuaState before scripts read the table. Besides filling the table, it installs Push and
 * CheckType in the generic TypeTraits and StackTraits slots for EventType.
 */
using System;
using LuaInterface;

public class UnityEngine_EventTypeWrap
{
	public static void Register(LuaState L)
	{
		L.BeginEnum(typeof(UnityEngine.EventType));
		// Each name is bound with a getter and a null setter, so reading the field runs the
		// matching get_ function and no setter is supplied.
		L.RegVar("MouseDown", new LuaCSFunction(get_MouseDown), null);
		L.RegVar("MouseUp", new LuaCSFunction(get_MouseUp), null);
		L.RegVar("MouseMove", new LuaCSFunction(get_MouseMove), null);
		L.RegVar("MouseDrag", new LuaCSFunction(get_MouseDrag), null);
		L.RegVar("KeyDown", new LuaCSFunction(get_KeyDown), null);
		L.RegVar("KeyUp", new LuaCSFunction(get_KeyUp), null);
		L.RegVar("ScrollWheel", new LuaCSFunction(get_ScrollWheel), null);
		L.RegVar("Repaint", new LuaCSFunction(get_Repaint), null);
		L.RegVar("Layout", new LuaCSFunction(get_Layout), null);
		L.RegVar("DragUpdated", new LuaCSFunction(get_DragUpdated), null);
		L.RegVar("DragPerform", new LuaCSFunction(get_DragPerform), null);
		L.RegVar("DragExited", new LuaCSFunction(get_DragExited), null);
		L.RegVar("Ignore", new LuaCSFunction(get_Ignore), null);
		L.RegVar("Used", new LuaCSFunction(get_Used), null);
		L.RegVar("ValidateCommand", new LuaCSFunction(get_ValidateCommand), null);
		L.RegVar("ExecuteCommand", new LuaCSFunction(get_ExecuteCommand), null);
		L.RegVar("ContextClick", new LuaCSFunction(get_ContextClick), null);
		L.RegVar("MouseEnterWindow", new LuaCSFunction(get_MouseEnterWindow), null);
		L.RegVar("MouseLeaveWindow", new LuaCSFunction(get_MouseLeaveWindow), null);
		// IntToEnum lets a script holding a raw number get the corresponding enum value without
		// going through a named field.
		L.RegFunction("IntToEnum", new LuaCSFunction(IntToEnum));
		L.EndEnum();
		// These assignments run after EndEnum, so the trait slots for EventType are set only once
		// Register has completed.
		TypeTraits<UnityEngine.EventType>.Check = CheckType;
		StackTraits<UnityEngine.EventType>.Push = Push;
	}

	static void Push(IntPtr L, UnityEngine.EventType arg)
	{
		ToLua.Push(L, arg);
	}

	/// <summary>
	/// CheckType leaves the test of whether stack index pos holds an acceptable EventType entirely
	/// to TypeChecker.CheckEnumType.
	/// </summary>
	static bool CheckType(IntPtr L, int pos)
	{
		return TypeChecker.CheckEnumType(typeof(UnityEngine.EventType), L, pos);
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MouseDown(IntPtr L)
	{
		// Every getter has this shape: it reads no arguments, pushes one constant enum value and
		// returns 1, the number of results left on the Lua stack.
		ToLua.Push(L, UnityEngine.EventType.MouseDown);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MouseUp(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.MouseUp);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MouseMove(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.MouseMove);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MouseDrag(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.MouseDrag);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_KeyDown(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.KeyDown);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_KeyUp(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.KeyUp);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ScrollWheel(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.ScrollWheel);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Repaint(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.Repaint);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Layout(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.Layout);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_DragUpdated(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.DragUpdated);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_DragPerform(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.DragPerform);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_DragExited(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.DragExited);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Ignore(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.Ignore);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Used(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.Used);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValidateCommand(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.ValidateCommand);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ExecuteCommand(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.ExecuteCommand);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ContextClick(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.ContextClick);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MouseEnterWindow(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.MouseEnterWindow);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_MouseLeaveWindow(IntPtr L)
	{
		ToLua.Push(L, UnityEngine.EventType.MouseLeaveWindow);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// lua_tonumber yields a double and the int cast truncates toward zero, so 3.7 becomes 3
		// and -3.7 becomes -3. A non-numeric argument reads as 0 under the standard Lua C API.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		// The enum cast performs no range check, so 999 produces an EventType holding 999 that
		// matches none of the registered names, and that value is pushed unchanged.
		UnityEngine.EventType o = (UnityEngine.EventType)arg0;
		ToLua.Push(L, o);
		return 1;
	}
}
