/*
 * Exercises the game's small behaviour scripts against the stub engine: each test builds objects,
 * drives them by stepping the player loop or sending messages, and asserts on positions, scales,
 * sorting orders, destruction and callbacks. Destruction is checked with == null, which the stub's
 * Object equality makes true once an object is destroyed. Timed expectations rest on Time.time,
 * which only PlayerLoop.Step advances.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineJobTests : SceneTest
{
	/// <summary>
	/// Records at LateUpdate, before Step processes pending destroys, which watched objects already
	/// compare equal to null.
	/// </summary>
	class LateProbe : MonoBehaviour
	{
		public Object[] watched;
		public bool[] goneAtLateUpdate;
		void LateUpdate() => goneAtLateUpdate = watched.Select(o => o == null).ToArray();
	}

	[Fact]
	public void DelayDestoryObject_StartsOnlyWhenAskedAndDestroysAfterTheDelay()
	{
		var timed = new GameObject("timed").AddComponent<DelayDestoryObject>();
		timed.delayDestoryTime = 1;
		timed.isActiveStartDestory = true;
		var idle = new GameObject("idle").AddComponent<DelayDestoryObject>();
		idle.delayDestoryTime = 1;
		Frames(4);
		Assert.True(timed != null);
		Frames(1);
		Assert.True(timed == null);
		// idle never had isActiveStartDestory set, so it survives well past its one-second delay.
		Frames(8);
		Assert.True(idle != null);
	}

	[Fact]
	public void DelayDestoryObject_LastCallWinsNegativeIsZeroAndImmediateIsAtOnce()
	{
		var twice = new GameObject("twice").AddComponent<DelayDestoryObject>();
		twice.SetDelayTime(0.5f);
		twice.SetDelayTime(2);
		var now = new GameObject("now").AddComponent<DelayDestoryObject>();
		now.SetDelayTime(-3, true);
		var later = new GameObject("later").AddComponent<DelayDestoryObject>();
		later.SetDelayTime(-3);
		var probe = new GameObject("probe").AddComponent<LateProbe>();
		probe.watched = new Object[] { now, later };
		// At LateUpdate only the immediate one is gone; later, with its negative delay, goes when
		// Step processes pending destroys at the end of that same frame.
		Frames(1);
		Assert.Equal(new[] { true, false }, probe.goneAtLateUpdate);
		Assert.True(later == null);
		// Only the last SetDelayTime call, two seconds, counts for twice, so it outlives the
		// half-second one.
		Frames(6);
		Assert.True(twice != null);
		Frames(1);
		Assert.True(twice == null);
	}

	[Fact]
	public void FeiJiUIRoll_ScrollsTheRawImageOffsetWithTime()
	{
		var background = new GameObject("background");
		var image = background.AddComponent<RawImage>();
		background.AddComponent<FeiJiUIRoll>().rollTime = 2;
		Frames(3);
		// The offset is read back from the RawImage's material, under the _MainTex name.
		Assert.Equal(new Vector2(0, 0.375f), image.material.GetTextureOffset("_MainTex"));
	}

	[Fact]
	public void BatteryBullet_StayFiresOncePerQuarterSecondKeepingTheLeftover()
	{
		var bullet = new GameObject("bullet").AddComponent<BatteryBullet>();
		var enemy = new GameObject("enemy").AddComponent<PolygonCollider2D>();
		var stays = new List<float>();
		bullet.OnTriggerStayCallBack = () => stays.Add(Time.time);
		// Steps of 0.125 are exact in binary floating point, so Time.time sums exactly and the
		// recorded times can be compared for equality.
		for (int i = 0; i < 8; i++)
		{
			PlayerLoop.Step(0.125f);
			bullet.gameObject.SendMessage("OnTriggerStay2D", enemy);
		}
		Assert.Equal(new[] { 0.5f, 0.875f }, stays);
	}

	[Fact]
	public void BatteryBullet_EnterPassesTheNameAndEachCallbackHonoursItsFlag()
	{
		var bullet = new GameObject("bullet").AddComponent<BatteryBullet>();
		var enemy = new GameObject("enemy").AddComponent<PolygonCollider2D>();
		var calls = new List<string>();
		bullet.OnTriggerEnterCallBack = name => calls.Add("enter " + name);
		bullet.OnTriggerStayCallBack = () => calls.Add("stay");
		bullet.OnTriggerExitCallBack = () => calls.Add("exit");
		for (int pass = 0; pass < 2; pass++)
		{
			foreach (var message in new[] { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerStay2D", "OnTriggerExit2D" })
			{
				PlayerLoop.Step(0.3f);
				bullet.gameObject.SendMessage(message, enemy);
			}
			// Clearing the three flags before the second pass must silence every callback, so that
			// pass adds nothing to calls.
			bullet.enter = bullet.stay = bullet.exit = false;
		}
		Assert.Equal(new[] { "enter enemy", "stay", "exit" }, calls);
	}

	[Fact]
	public void NonRectangularButtonImage_HitsOnlyInsideItsPolygon()
	{
		var camera = new GameObject("camera").AddComponent<Camera>();
		var button = new GameObject("button").AddComponent<NonRectangularButtonImage>();
		button.transform.position = new Vector3(1, 0);
		button.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2) };
		// Camera at the origin, size 5, screen 1280 by 720: one pixel is 10/720 = 1/72 unit, so
		// (748,396) maps to (1.5,0.5), or (0.5,0.5) from the button, inside the triangle;
		// (838,486) gives (1.75,1.75) and (676,396) gives (-0.5,0.5) from the button, both
		// outside.
		Assert.True(button.IsRaycastLocationValid(new Vector2(748, 396), camera));
		Assert.False(button.IsRaycastLocationValid(new Vector2(838, 486), camera));
		Assert.False(button.IsRaycastLocationValid(new Vector2(676, 396), camera));
		// An overlay canvas passes no camera: the screen point is the world point.
		Assert.Equal((true, false), (button.IsRaycastLocationValid(new Vector2(1.5f, 0.5f), null), button.IsRaycastLocationValid(new Vector2(2.5f, 1.5f), null)));
	}

	[Fact]
	public void OnMouseDragCs_MovesWithTheGrabOffsetKept()
	{
		var drag = GrabbedPiece();
		DragTo(drag, 2, 1);
		// Positions are compared as strings rounded to two decimals, so float error below that
		// cannot fail the test.
		Assert.Equal("(2.00, 2.00, 2.00)", drag.transform.position.ToString());
	}

	[Fact]
	public void OnMouseDragCs_ClampsToTheMarkers()
	{
		var drag = GrabbedPiece();
		// One marker serves as both the left and down bound at (-1,-1), the other as both the
		// right and up bound at (1.5,0.5).
		drag.rectLeft = new GameObject("left").transform;
		drag.rectLeft.position = new Vector3(-1, -1);
		drag.rectDown = drag.rectLeft;
		drag.rectRight = new GameObject("right").transform;
		drag.rectRight.position = new Vector3(1.5f, 0.5f);
		drag.rectUp = drag.rectRight;
		drag.isRightAndLeft = true;
		DragTo(drag, 3, 3);
		Assert.Equal("(1.50, 1.00, 2.00)", drag.transform.position.ToString());
		drag.isRightAndLeft = false;
		drag.isUpAndDown = true;
		DragTo(drag, 3, 3);
		Assert.Equal("(1.00, 0.50, 2.00)", drag.transform.position.ToString());
		drag.isUpAndDown = false;
		drag.isAroundRect = true;
		DragTo(drag, -3, -3);
		Assert.Equal("(-1.00, -1.00, 2.00)", drag.transform.position.ToString());
	}

	[Fact]
	public void PSScale_ScalesTheObjectAndItsParticleSystemsUnlessNegative()
	{
		var effect = new GameObject("effect");
		var spark = Child<ParticleSystem>(effect, "spark");
		var scale = effect.AddComponent<PSScale>();
		scale.particleScale = 2;
		Frames(1);
		Assert.Equal(new Vector3(2, 2, 2), effect.transform.localScale);
		Assert.Equal(new Vector3(2, 2, 2), spark.transform.localScale);
		Assert.Equal(ParticleSystemScalingMode.Local, spark.main.scalingMode);
		// A negative scale must leave the earlier scale of 2 in place.
		scale.particleScale = -1;
		Frames(1);
		Assert.Equal(new Vector3(2, 2, 2), spark.transform.localScale);
	}

	[Fact]
	public void ParticleSortingOrder_SetsTheActiveChildRenderersOnAwake()
	{
		var group = new GameObject("group");
		// The group starts inactive so Awake is held back until SetActive(true), after order and
		// layer are set; the hidden child stays inactive and keeps the Renderer defaults.
		group.SetActive(false);
		var shown = Child<Renderer>(group, "shown");
		var hidden = Child<Renderer>(group, "hidden");
		hidden.gameObject.SetActive(false);
		var sorting = group.AddComponent<ParticleSortingOrder>();
		sorting.order = 30;
		sorting.layername = "Effect";
		group.SetActive(true);
		Assert.Equal((30, "Effect"), (shown.sortingOrder, shown.sortingLayerName));
		Assert.Equal((0, "Default"), (hidden.sortingOrder, hidden.sortingLayerName));
	}

	[Fact]
	public void UIParticleScale_ShrinksOnlyOnScreensNarrowerThanTheDesign()
	{
		ParticleSystem Glow(string name)
		{
			var effect = new GameObject(name);
			var glow = Child<ParticleSystem>(effect, "glow");
			glow.transform.localScale = new Vector3(2, 2, 2);
			// The glow is inactive yet is expected to be scaled on the narrow screen, so inactive
			// children count.
			glow.gameObject.SetActive(false);
			effect.AddComponent<UIParticleScale>();
			Frames(1);
			return glow;
		}
		try
		{
			// At 1024 by 768 the expected 1.5 is three quarters of the glow's scale of 2; the wide
			// screen leaves it unchanged.
			Screen.SetResolution(1024, 768);
			Assert.Equal("(1.50, 1.50, 1.50)", Glow("narrow").transform.localScale.ToString());
			Screen.SetResolution(2560, 1080);
			Assert.Equal("(2.00, 2.00, 2.00)", Glow("wide").transform.localScale.ToString());
		}
		finally
		{
			// Screen is static, so the default 1280 by 720 is put back for the other tests, such
			// as the raycast one that depends on it.
			Screen.SetResolution(1280, 720);
		}
	}

	[Fact]
	public void UIUpperQ_SortsAboveTheNearestRootUICanvas()
	{
		var outer = new GameObject("outer").AddComponent<UICanvas>();
		outer.SortingOrder = 300;
		outer.IsRoot = true;
		var root = Child<UICanvas>(outer.gameObject, "root");
		root.SortingOrder = 100;
		root.IsRoot = true;
		var layer = Child<UICanvas>(root.gameObject, "layer");
		layer.SortingOrder = 900;
		var panel = new GameObject("panel");
		panel.transform.SetParent(layer.transform);
		// The panel is deactivated before UIUpperQ is added, so its Awake and OnEnable run only
		// once mOrderOffset is set.
		panel.SetActive(false);
		var upper = panel.AddComponent<UIUpperQ>();
		upper.mOrderOffset = 5;
		panel.SetActive(true);
		// 105 is the nearest root canvas, root at 100, plus the offset of 5; outer's 300 and the
		// non-root layer's 900 are passed over. SetAddOrder(10) then gives 110, so it replaces the
		// offset rather than adding to it.
		Assert.Equal((true, 105), (upper.canvas.overrideSorting, upper.canvas.sortingOrder));
		upper.SetAddOrder(10);
		Assert.Equal(110, upper.canvas.sortingOrder);
		upper.isUserselfOrder = true;
		upper.selfOrder = 7;
		Frames(1);
		Assert.Equal(7, upper.canvas.sortingOrder);
	}

	[Fact]
	public void UIUpperQ_AddsNoCanvasWithoutARootUICanvas()
	{
		var upper = new GameObject("panel").AddComponent<UIUpperQ>();
		Frames(1);
		Assert.True(upper.GetComponent<Canvas>() == null);
	}

	[Fact]
	public void UIGraphicRaycaster_BlockingMaskIsAnInt()
	{
		var raycaster = new GameObject("raycaster").AddComponent<UIGraphicRaycaster>();
		raycaster.BlockingMask = 1 << 5;
		Assert.Equal(32, raycaster.BlockingMask);
	}

	[Fact]
	public void SmallXmlParserException_TellsThePosition()
	{
		// The message is the given text with the line and column appended.
		var e = new Mono.Xml.SmallXmlParserException("Bad tag", 3, 7);
		Assert.Equal(("Bad tag. At (3,7)", 3, 7), (e.Message, e.Line, e.Column));
	}
}
