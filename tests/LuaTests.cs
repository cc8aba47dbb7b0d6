/*
 * Checks the Lua bindings from the Lua side: Terromino fields, errors surfacing as LuaException,
 * UIBehaviour state, EventType conversion and stack hooks, MonoStateCallBack lifecycle calls and
 * OnMouseDragCs callbacks. Each test owns a LuaState that is bound in the constructor and disposed
 * afterwards, and Eval carries Lua values back to C# through a global.
 */
using System;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LuaTests : SceneTest, IDisposable
{
	readonly LuaState lua = new LuaState();

	public LuaTests()
	{
		LuaBinder.Bind(lua);
	}

	public void Dispose() => lua.Dispose();

	/// <summary>
	/// Assigns the expression to the global result and reads it back, so any earlier result is
	/// overwritten.
	/// </summary>
	object Eval(string expression)
	{
		lua.DoString("result = " + expression);
		return lua["result"];
	}

	[Fact]
	public void Terromino_FieldsAreReadAndWrittenFromLua()
	{
		var piece = new GameObject("piece").AddComponent<Terromino>();
		lua["piece"] = piece;
		lua.DoString("piece.cdTime = 0.5 piece.allowRotation = true piece.limitRotation = true");
		Assert.Equal((0.5f, true, true), (piece.cdTime, piece.allowRotation, piece.limitRotation));
		// Lua holds the same component, so C# writes show up there without setting the global
		// again.
		piece.cdTime = 2;
		piece.allowRotation = false;
		Assert.Equal("2.0 false true", Eval("string.format('%s %s %s', piece.cdTime, piece.allowRotation, piece.limitRotation)"));
		Assert.Equal("true piece (Terromino)", Eval("tostring(piece == piece) .. ' ' .. tostring(piece)"));
	}

	[Fact]
	public void WrapErrors_ReachCSharpAsLuaExceptionsAndLuaGoesOn()
	{
		lua["piece"] = new GameObject("piece").AddComponent<Terromino>();
		lua["image"] = new GameObject("image").AddComponent<Image>();
		Assert.Contains("number expected", Assert.Throws<LuaException>(() => lua.DoString("piece.cdTime = 'slow'")).Message);
		Assert.Throws<LuaException>(() => lua.DoString("local same = piece == EventType.MouseDown"));
		Assert.Contains("arguments", Assert.Throws<LuaException>(() => lua.DoString("image:IsActive(1)")).Message);
		Assert.Equal(true, Eval("image:IsActive()"));
	}

	[Fact]
	public void UIBehaviour_IsActiveAndIsDestroyedFollowTheObject()
	{
		var image = new GameObject("image").AddComponent<Image>();
		lua["image"] = image;
		Assert.Equal(true, Eval("image:IsActive()"));
		image.gameObject.SetActive(false);
		Assert.Equal(false, Eval("image:IsActive()"));
		Assert.Equal(false, Eval("image:IsDestroyed()"));
		UnityEngine.Object.Destroy(image.gameObject);
		// Destroy only takes effect after a frame, so IsDestroyed stays false until one is
		// stepped.
		Frames(1);
		Assert.Equal(true, Eval("image:IsDestroyed()"));
	}

	[Fact]
	public void EventType_MembersAndIntToEnumFromLua()
	{
		Assert.Equal("MouseDown DragExited MouseLeaveWindow", Eval("string.format('%s %s %s', EventType.MouseDown, EventType.DragExited, EventType.MouseLeaveWindow)"));
		// IntToEnum truncates toward zero: 2.9 gives 2, MouseMove, and -1.5 gives -1, which has no
		// named member but still converts.
		Assert.Equal(EventType.MouseMove, Eval("EventType.IntToEnum(2.9)"));
		Assert.Equal((EventType)(-1), Eval("EventType.IntToEnum(-1.5)"));
		Assert.Equal(true, Eval("EventType.IntToEnum(21) == EventType.MouseLeaveWindow"));
	}

	[Fact]
	public void EventType_CheckAndPushHooks()
	{
		lua["used"] = EventType.Used;
		lua["number"] = 12;
		var state = KeraLua.Lua.FromIntPtr(lua.L);
		state.GetGlobal("used");
		state.GetGlobal("number");
		StackTraits<EventType>.Push(lua.L, EventType.Used);
		// The stack holds, from -3 up, the global enum, the number 12 and the pushed enum. Check
		// accepts only the enum, and RawEqual shows a pushed value matches the global.
		Assert.True(TypeTraits<EventType>.Check(lua.L, -3));
		Assert.False(TypeTraits<EventType>.Check(lua.L, -2));
		Assert.True(state.RawEqual(-1, -3));
	}

	[Fact]
	public void MonoStateCallBack_CallsLuaWithTheComponentAtEachStep()
	{
		var holder = new GameObject("holder");
		holder.SetActive(false);
		var steps = holder.AddComponent<MonoStateCallBack>();
		lua["callBack"] = steps;
		// Each closure appends its step name, followed by '? ' instead of a space when the
		// argument is not the component.
		lua.DoString("steps = '' function step(name) return function(c) steps = steps .. name .. (c == callBack and ' ' or '? ') end end");
		LuaFunction Step(string name)
		{
			lua.DoString($"f = step('{name}')");
			return lua.GetFunction("f");
		}
		steps.SetAwakeFunction(Step("Awake"));
		steps.SeOnEnableFunction(Step("OnEnable"));
		steps.SetStartFunction(Step("Start"));
		steps.SetFixedUpdateFunction(Step("FixedUpdate"));
		steps.SetUpdateFunction(Step("Update"));
		steps.SetLateUpdateFunction(Step("LateUpdate"));
		steps.SetOnDisableFunction(Step("OnDisable"));
		steps.SetOnDestroyFunction(Step("OnDestroy"));
		// The holder was inactive while the functions were set, so Awake waits for this. Two
		// frames give Start once and two update rounds before OnDisable and the deferred
		// OnDestroy.
		holder.SetActive(true);
		Frames(2);
		holder.SetActive(false);
		UnityEngine.Object.Destroy(holder);
		Frames(1);
		Assert.Equal("Awake OnEnable Start FixedUpdate Update LateUpdate FixedUpdate Update LateUpdate OnDisable OnDestroy ", lua["steps"]);
	}

	[Fact]
	public void OnMouseDragCs_OnlyOutPositionHandsThePositionToLua()
	{
		var drag = GrabbedPiece();
		lua.DoString("function onDrag(c, pos, t) dragged = string.format('%.2f %.2f %.2f ', pos.x, pos.y, pos.z) .. tostring(t) end");
		drag.isOnlyOutPosition = true;
		drag.SetFunction(lua.GetFunction("onDrag"));
		// The piece at (1, 1, 2) was grabbed at (1, 0), so dragging to (2, 1) keeps the offset (0,
		// 1) and yields (2, 2, 2). That position only goes to Lua, with the Transform, and the
		// piece stays put.
		DragTo(drag, 2, 1);
		Assert.Equal("2.00 2.00 2.00 piece (UnityEngine.Transform)", lua["dragged"]);
		Assert.Equal("(1.00, 1.00, 2.00)", drag.transform.position.ToString());
	}
}
