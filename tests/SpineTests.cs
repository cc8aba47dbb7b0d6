/*
 * Checks the Spine components that report to Lua. LuaSpineSkeletonGraphic plays, fades, shrinks
 * and delays before calling the Lua end function, LuaSpineSkeletonGraphicList chains animations,
 * and SpineSkeletonGraphicCall drives every child skeleton. The constructor defines onStart and
 * onEnd, which append to the global heard that each assertion reads. Skeletons carry idle (1 s),
 * attack and animation (0.5 s each), and each frame advances 0.25 s.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class SpineTests : SceneTest, IDisposable
{
	readonly LuaState lua = new LuaState();

	public SpineTests()
	{
		lua.DoString(@"heard = ''
function onStart(c, name, arg) heard = heard .. 'start ' .. name .. ' ' .. arg .. ' ' .. tostring(c) .. ', ' end
function onEnd(c, name, arg) heard = heard .. 'end ' .. name .. ' ' .. arg .. ', ' end");
	}

	public void Dispose() => lua.Dispose();

	string Heard => (string)lua["heard"];

	static SkeletonGraphic Skeleton(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		return SkeletonGraphic.AddSkeletonGraphicComponent(go, new SkeletonDataAsset(
			new Spine.Animation("idle", 1), new Spine.Animation("attack", 0.5f), new Spine.Animation("animation", 0.5f)));
	}

	LuaSpineSkeletonGraphic Player(bool isFade = false, bool isScale = false, float delay = 0)
	{
		var player = Skeleton("hero").gameObject.AddComponent<LuaSpineSkeletonGraphic>();
		// Wires the Lua start and end functions with their arguments, the end delay and a 0.5 s
		// fade or shrink.
		player.StartCallBack(lua.GetFunction("onStart"), "a");
		player.EndCallBack(lua.GetFunction("onEnd"), "b", delay);
		player.InitFadeOrScale(isFade, isScale, 0.5f);
		return player;
	}

	[Fact]
	public void LuaSpineSkeletonGraphic_ReportsStartAndEndToLua()
	{
		var player = Player();
		Assert.Equal(new[] { "idle", "attack", "animation" }, player.GetAnimationNameList());
		player.PlayAnimation("attack");
		Assert.Equal("start attack b hero (LuaSpineSkeletonGraphic), ", Heard);
		// Attack lasts 0.5 s, so two 0.25 s frames reach its end.
		Frames(2);
		Assert.EndsWith("end attack b, ", Heard);
		// An empty name falls back to idle.
		player.PlayAnimation("");
		Assert.EndsWith("start idle b hero (LuaSpineSkeletonGraphic), ", Heard);
	}

	[Fact]
	public void LuaSpineSkeletonGraphic_FadesOrShrinksBeforeTheEnd()
	{
		var fading = Player(isFade: true);
		fading.PlayAnimation("attack");
		// After 0.75 s alpha is 0.5, and at 1.0 s it reaches 0 and only then is the end reported;
		// playing again restores 1.
		Frames(3);
		var group = fading.GetComponent<CanvasGroup>();
		Assert.Equal((0.5f, false), (group.alpha, Heard.Contains("end")));
		Frames(1);
		Assert.Equal((0f, true), (group.alpha, Heard.EndsWith("end attack b, ")));
		fading.PlayAnimation("attack");
		Assert.Equal(1, group.alpha);

		var shrinking = Player(isScale: true);
		shrinking.transform.localScale = new Vector3(2, 2, 2);
		shrinking.PlayAnimation("attack");
		// Scale follows the same 1-to-0 curve as alpha and does not start from the set 2.
		Frames(3);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), shrinking.transform.localScale);
		Frames(1);
		Assert.Equal(Vector3.zero, shrinking.transform.localScale);
		Assert.EndsWith("end attack b, end attack b, ", Heard);
	}

	[Fact]
	public void LuaSpineSkeletonGraphic_DelaysTheEndAndReenablingDropsAPendingOne()
	{
		var player = Player(delay: 0.5f);
		player.PlayAnimation("attack");
		// With a 0.5 s delay the end comes at 1.0 s, not 0.5 s.
		Frames(3);
		Assert.DoesNotContain("end", Heard);
		Frames(1);
		Assert.EndsWith("end attack b, ", Heard);

		var fading = Player(isFade: true);
		fading.isAcitiveRestart = true;
		fading.PlayAnimation("attack");
		Frames(2);
		// Re-enabling with isAcitiveRestart resets alpha and restarts idle, and the pending attack
		// end is dropped, so only the first player's end is ever heard.
		fading.gameObject.SetActive(false);
		fading.gameObject.SetActive(true);
		Assert.Equal(1, fading.GetComponent<CanvasGroup>().alpha);
		Assert.EndsWith("start idle b hero (LuaSpineSkeletonGraphic), ", Heard);
		Frames(3);
		Assert.Equal(1, Heard.Split("end").Length - 1);
	}

	[Fact]
	public void LuaSpineSkeletonGraphicList_PlaysTheEntriesInOrder()
	{
		var skeleton = Skeleton("dancer");
		var list = skeleton.gameObject.AddComponent<LuaSpineSkeletonGraphicList>();
		foreach (var name in new[] { "idle", "attack" })
			list.ListGraphicListDatas.Add(new LuaSpineSkeletonGraphicList.GraphicListData { animationName = name });
		var played = new List<string>();
		skeleton.AnimationState.Start += entry => played.Add(entry.Animation.Name + " at " + Time.time);
		// Idle runs its full 1 s before attack starts.
		list.PlayAnimation(0);
		Frames(8);
		Assert.Equal(new[] { "idle at 0", "attack at 1" }, played);
	}

	[Fact]
	public void SpineSkeletonGraphicCall_PlaysEveryChildAndReportsToLua()
	{
		var troop = new GameObject("troop");
		var played = new List<string>();
		foreach (var name in new[] { "first", "second" })
			Skeleton(name, troop.transform).AnimationState.Start += entry => played.Add(name + " " + entry.Animation.Name);
		var call = troop.AddComponent<SpineSkeletonGraphicCall>();
		call.StartCallBack(lua.GetFunction("onStart"), "a");
		call.EndCallBack(lua.GetFunction("onEnd"), "b", 0.5f);
		call.InitFadeOrScale(true, false, 0.5f);
		// An empty name plays animation on each child, while start is reported once, with the
		// parent component.
		call.RestartPlayAllAnimation("");
		Assert.Equal(new[] { "first animation", "second animation" }, played);
		Assert.Equal("start animation b troop (SpineSkeletonGraphicCall), ", Heard);
		// 0.5 s of animation, 0.5 s of delay and a 0.5 s fade give alpha 0.5 at 1.25 s and the end
		// at 1.5 s.
		Frames(5);
		Assert.Equal(0.5f, troop.GetComponent<CanvasGroup>().alpha);
		Assert.DoesNotContain("end", Heard);
		Frames(1);
		Assert.EndsWith("end animation b, ", Heard);
		Assert.Equal(0, troop.GetComponent<CanvasGroup>().alpha);
	}
}
