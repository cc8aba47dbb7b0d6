// The start: plays the engine's part. It builds a small scene with the game's components, runs
// frames and Lua chunks, and prints one line a job with what came out.
using System;
using Game;
using LuaInterface;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each job in Main builds its objects, drives them by stepping PlayerLoop, sending messages or
/// running Lua, then prints. Later jobs rely on earlier ones leaving the screen at 1280 x 720 and
/// the platform back on Linux.
/// </summary>
static class Program
{
	/// <summary>
	/// Passes the same deltaTime to PlayerLoop.Step count times. With the default of 0.25,
	/// Frames(4) steps one second and Frames(6) one and a half, which are the figures the printed
	/// labels use.
	/// </summary>
	static void Frames(int count, float deltaTime = 0.25f)
	{
		for (int i = 0; i < count; i++) PlayerLoop.Step(deltaTime);
	}

	/// <summary>
	/// The SkeletonGraphic knows exactly the given animations, and asking its AnimationState for
	/// any other name throws ArgumentException. A null parent leaves the object at the top level.
	/// </summary>
	static SkeletonGraphic Skeleton(string name, Transform parent, params Spine.Animation[] animations)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		return SkeletonGraphic.AddSkeletonGraphicComponent(go, new SkeletonDataAsset(animations));
	}

	static void Main()
	{
		// The bomb gets its delay through the public fields. The mine gets two SetDelayTime calls,
		// and the second passes -1 with its flag set, which the printed line labels immediate.
		var bomb = new GameObject("bomb").AddComponent<DelayDestoryObject>();
		bomb.delayDestoryTime = 1;
		bomb.isActiveStartDestory = true;
		var mine = new GameObject("mine").AddComponent<DelayDestoryObject>();
		mine.SetDelayTime(5);
		mine.SetDelayTime(-1, true);
		Frames(4);
		// Sampled between the two batches, because comparing a destroyed object with null gives
		// true; the fifth frame's result is read in the line below.
		bool alive = bomb != null;
		Frames(1);
		Console.WriteLine($"DelayDestoryObject: 1 s delay alive after 0.75 s {alive}, gone after 1 s {bomb == null}; SetDelayTime(5) then (-1, immediate) gone {mine == null}");

		var background = new GameObject("background");
		background.AddComponent<RawImage>();
		var roll = background.AddComponent<FeiJiUIRoll>();
		Frames(1);
		Console.WriteLine($"FeiJiUIRoll: at time {Time.time} the offset is {roll.material.GetTextureOffset("_MainTex")}");

		var config = AppSDKConfig.Instance();
		config.Init(ok => Console.WriteLine($"AppSDKConfig: Init {ok}, ID {config.ID}, AdCode {config.AdCode}, JiHuaName {config.JiHuaName}, APP_NAME {config.APP_NAME}, APP_PACKAGE_NAME {config.APP_PACKAGE_NAME}, WX_APP_ID {config.WX_APP_ID}"));
		// The bridge stub answers any request at once with this reply, which carries a channel and
		// a jihua. The platform goes back to Linux right after, so later jobs do not run as
		// Android.
		Application.platform = RuntimePlatform.Android;
		SdkBridge.getInstance().reply = "{\"content\":{\"channel\":\"77\",\"jihua\":\"spring\"}}";
		config.Init(ok => Console.WriteLine($"AppSDKConfig on Android: AdCode {config.AdCode}, JiHuaName {config.JiHuaName}"));
		Application.platform = RuntimePlatform.LinuxPlayer;

		var bullet = new GameObject("bullet").AddComponent<BatteryBullet>();
		var enemy = new GameObject("enemy").AddComponent<PolygonCollider2D>();
		string hits = "";
		// Each callback appends to hits, so the printed string shows the order in which the
		// component made its enter, stay and exit calls.
		bullet.OnTriggerEnterCallBack = other => hits += "enter " + other + ", ";
		bullet.OnTriggerStayCallBack = () => hits += "stay, ";
		bullet.OnTriggerExitCallBack = () => hits += "exit";
		bullet.gameObject.SendMessage("OnTriggerEnter2D", enemy);
		// Eight frames of 0.125 s make one second of overlap. OnTriggerStay2D is sent after each
		// step, while enter and exit are sent once, around the loop.
		for (int i = 0; i < 8; i++)
		{
			PlayerLoop.Step(0.125f);
			bullet.gameObject.SendMessage("OnTriggerStay2D", enemy);
		}
		bullet.gameObject.SendMessage("OnTriggerExit2D", enemy);
		Console.WriteLine($"BatteryBullet: 1 s of overlap in 0.125 s frames: {hits}");

		// 1280 x 720 screen, orthographic size 5: 72 pixels a world unit, the centre at the origin.
		var camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var button = new GameObject("button").AddComponent<NonRectangularButtonImage>();
		// A right triangle with legs of 2 units from the origin, so a point with non-negative
		// coordinates is inside when x + y <= 2.
		button.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2) };
		// At 72 pixels a unit around (640, 360), world (0.5, 0.5) is pixel (676, 396) and lies
		// inside, since 1 <= 2. World (1.75, 1.75) is pixel (766, 486) and lies outside, since 3.5
		// > 2.
		Console.WriteLine($"NonRectangularButtonImage: triangle hit at (0.5, 0.5) {button.IsRaycastLocationValid(new Vector2(676, 396), camera)}, at (1.75, 1.75) {button.IsRaycastLocationValid(new Vector2(766, 486), camera)}");

		var uiCamera = new GameObject("uiCamera") { tag = "UICamera" }.AddComponent<Camera>();
		uiCamera.transform.position = new Vector3(0, 0, -10);
		var drag = new GameObject("piece").AddComponent<OnMouseDragCs>();
		drag.transform.position = new Vector3(1, 1, 2);
		Frames(1);
		// On the same 72-pixel scale, (712, 360) is world (1, 0) and (784, 432) is world (2, 1).
		Input.mousePosition = new Vector3(712, 360);
		drag.gameObject.SendMessage("OnMouseDown");
		Input.mousePosition = new Vector3(784, 432);
		drag.gameObject.SendMessage("OnMouseDrag");
		// Copied here because the second drag below moves the same transform.
		var dragged = drag.transform.position;
		drag.rectLeft = new GameObject("left").transform;
		drag.rectRight = new GameObject("right").transform;
		// With the right marker at x 1.5 and isRightAndLeft on, the repeated drag toward x 2 is
		// the case the line prints as clamped.
		drag.rectRight.position = new Vector3(1.5f, 0);
		drag.isRightAndLeft = true;
		drag.gameObject.SendMessage("OnMouseDrag");
		Console.WriteLine($"OnMouseDragCs: grabbed at (1, 0), dragged to (2, 1): {dragged}; clamped to the markers: {drag.transform.position}");

		var effect = new GameObject("effect");
		var spark = new GameObject("spark").AddComponent<ParticleSystem>();
		spark.transform.SetParent(effect.transform);
		effect.AddComponent<PSScale>().particleScale = 2;
		Frames(1);
		Console.WriteLine($"PSScale: object {effect.transform.localScale}, particles {spark.transform.localScale} in {spark.main.scalingMode} mode");

		var group = new GameObject("group");
		// The group stays inactive while the component is added and its fields are filled, so
		// enabling it is the first point at which the component can act on order 30 and layer
		// Effect.
		group.SetActive(false);
		var trail = new GameObject("trail").AddComponent<Renderer>();
		trail.transform.SetParent(group.transform);
		var sorting = group.AddComponent<ParticleSortingOrder>();
		sorting.order = 30;
		sorting.layername = "Effect";
		group.SetActive(true);
		Console.WriteLine($"ParticleSortingOrder: child renderer order {trail.sortingOrder}, layer {trail.sortingLayerName}");

		// Sets a resolution, lets UIParticleScale run one frame on a fresh object, then restores
		// 1280 x 720, which the pixel arithmetic of the later jobs assumes.
		Vector3 Glow(int width, int height)
		{
			Screen.SetResolution(width, height);
			var uiEffect = new GameObject("uiEffect");
			var glow = new GameObject("glow").AddComponent<ParticleSystem>();
			glow.transform.SetParent(uiEffect.transform);
			uiEffect.AddComponent<UIParticleScale>();
			Frames(1);
			Screen.SetResolution(1280, 720);
			return glow.transform.localScale;
		}
		// 1024 x 768 is 4:3, and 2520 x 1080 is 21:9 (2520 / 1080 = 2.33).
		Console.WriteLine($"UIParticleScale: particles on a 4:3 screen {Glow(1024, 768)}, on a 21:9 screen {Glow(2520, 1080)}");

		PopUps();

		var root = new GameObject("UIRoot").AddComponent<UICanvas>();
		root.SortingOrder = 100;
		root.IsRoot = true;
		var panel = new GameObject("panel");
		panel.transform.SetParent(root.transform);
		// Deactivated so that mOrderOffset already holds 5 when activation lets UIUpperQ sort
		// above the root canvas of order 100.
		panel.SetActive(false);
		var upper = panel.AddComponent<UIUpperQ>();
		upper.mOrderOffset = 5;
		panel.SetActive(true);
		// Read before SetAddOrder, so the line shows both the order set on activation and the one
		// after the call.
		int order = upper.canvas.sortingOrder;
		upper.SetAddOrder(10);
		Console.WriteLine($"UIUpperQ: root order 100, offset 5: {order}; SetAddOrder(10): {upper.canvas.sortingOrder}");

		var raycaster = new GameObject("raycaster").AddComponent<UIGraphicRaycaster>();
		raycaster.BlockingMask = 1 << 5;
		Console.WriteLine($"UIGraphicRaycaster: BlockingMask {raycaster.BlockingMask}");

		// Disposing removes the state from LuaState's handle table and closes Lua, so no
		// LuaFunction made inside may be called after this block.
		using (var lua = new LuaState())
		{
			LuaBinder.Bind(lua);
			Spine(lua);
			Lua(lua, drag);
		}

		Console.WriteLine($"SmallXmlParserException: {new Mono.Xml.SmallXmlParserException("Bad tag", 3, 7).Message}");
	}

	/// <summary>
	/// GameObject.Find only returns active objects, so every part found by name below is a part
	/// that is shown.
	/// </summary>
	static void PopUps()
	{
		new GameObject("Canvas");
		string clicks = "";
		// Both actions append to clicks, so invoking btn_left and then btn_right records which
		// action each button runs.
		PopUpInHall.ShowPopupInHall("Leave the room?", () => clicks += "confirm ", () => clicks += "cancel ", "Yes", "No");
		var dialog = PopUpInHall.popUpInHall.gameObject;
		GameObject.Find("btn_left").GetComponent<Button>().onClick.Invoke();
		GameObject.Find("btn_right").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine($"PopUpInHall two buttons: multiple shown {GameObject.Find("block_multiple") != null}, single shown {GameObject.Find("block_single") != null}, " +
			$"'{GameObject.Find("txt_content").GetComponent<Text>().text}' '{GameObject.Find("txt_left").GetComponent<Text>().text}'/'{GameObject.Find("txt_right").GetComponent<Text>().text}', clicks: {clicks}");

		PopUpInHall.Close();
		bool hidden = !dialog.activeSelf;
		PopUpInHall.ShowPopupInHall("Saved", () => clicks += "ok", null, "OK", null, true);
		GameObject.Find("btn_center").GetComponent<Button>().onClick.Invoke();
		Console.WriteLine($"PopUpInHall one button after Close (hidden {hidden}): same object {PopUpInHall.popUpInHall.gameObject == dialog}, '{GameObject.Find("txt_center").GetComponent<Text>().text}', clicks: {clicks}, close button shown {GameObject.Find("btn_close") != null}");

		GameObject.Find("btn_close").GetComponent<Button>().onClick.Invoke();
		// Destroy takes effect at the end of a frame, so one frame passes before the dialog and
		// popUpInHall are compared with null.
		Frames(1);
		bool gone = dialog == null && PopUpInHall.popUpInHall == null;
		PopUpInHall.ShowPopupInHall("Again", () => { }, null, "OK", null);
		Console.WriteLine($"PopUpInHall close button: destroyed {gone}; the next show builds a new one {PopUpInHall.popUpInHall.gameObject != dialog}, close button shown {GameObject.Find("btn_close") != null}");
	}

	/// <summary>
	/// The hero's idle lasts 1 s and its attack 0.5 s. Both callbacks get the argument "a", and the
	/// caller then chooses the animation to play.
	/// </summary>
	static LuaSpineSkeletonGraphic Hero(LuaState lua, bool isFade, bool isScale, float delay)
	{
		lua.DoString("spine = ''");
		var hero = Skeleton("hero", null, new Spine.Animation("idle", 1), new Spine.Animation("attack", 0.5f));
		var player = hero.gameObject.AddComponent<LuaSpineSkeletonGraphic>();
		player.StartCallBack(lua.GetFunction("onStart"), "a");
		player.EndCallBack(lua.GetFunction("onEnd"), "a", delay);
		player.InitFadeOrScale(isFade, isScale, 0.5f);
		return player;
	}

	static void Spine(LuaState lua)
	{
		// Both handlers append to the global spine, which C# reads back as a string through the
		// LuaState indexer.
		lua.DoString(@"
spine = ''
function onStart(c, name, arg) spine = spine .. 'start ' .. name .. ' ' .. arg .. ', ' end
function onEnd(c, name, arg) spine = spine .. 'end ' .. name .. ' ' .. arg .. ', ' end");
		// Attack lasts two frames, so atComplete is read at its end. The fade moves only from the
		// frame after it is made, so two more frames cover its 0.5 s.
		var player = Hero(lua, true, false, 0);
		player.PlayAnimation("attack");
		Frames(2);
		string atComplete = (string)lua["spine"];
		Frames(2);
		Console.WriteLine($"LuaSpineSkeletonGraphic: animations {string.Join(" ", player.GetAnimationNameList())}; attack with a 0.5 s fade: at its end '{atComplete}', after the fade (alpha {player.GetComponent<CanvasGroup>().alpha}) '{lua["spine"]}'");

		var shrinking = Hero(lua, false, true, 0.5f);
		shrinking.PlayAnimation("");
		Frames(6);
		string beforeEnd = (string)lua["spine"];
		Frames(2);
		Console.WriteLine($"LuaSpineSkeletonGraphic: PlayAnimation(\"\") with a 0.5 s delay and a 0.5 s shrink: after 1.5 s '{beforeEnd}', after 2 s '{lua["spine"]}' at scale {shrinking.transform.localScale}");

		var restarted = Hero(lua, true, false, 0);
		restarted.PlayAnimation("attack");
		Frames(2);
		// The object is toggled two frames in, while the fade runs, and then one more second is
		// stepped to show what the interrupted fade reports.
		restarted.gameObject.SetActive(false);
		restarted.gameObject.SetActive(true);
		Frames(4);
		Console.WriteLine($"LuaSpineSkeletonGraphic: disabled and enabled while fading: '{lua["spine"]}' and no end");

		var dancer = Skeleton("dancer", null, new Spine.Animation("idle", 1), new Spine.Animation("attack", 0.5f));
		var list = dancer.gameObject.AddComponent<LuaSpineSkeletonGraphicList>();
		list.ListGraphicListDatas.Add(new LuaSpineSkeletonGraphicList.GraphicListData { animationName = "idle" });
		list.ListGraphicListDatas.Add(new LuaSpineSkeletonGraphicList.GraphicListData { animationName = "attack" });
		string played = "";
		// Logs every start with Time.time, so the output shows when the list moved from idle (1 s
		// long) to attack.
		dancer.AnimationState.Start += entry => played += entry.Animation.Name + " at " + Time.time + " s, ";
		float start = Time.time;
		list.PlayAnimation(0);
		Frames(6);
		Console.WriteLine($"LuaSpineSkeletonGraphicList: from {start} s: {played}");

		lua.DoString("spine = ''");
		var troop = new GameObject("troop");
		// Only the second child records what it played. The Lua log is read after five frames
		// (1.25 s) and again after six (1.5 s).
		Skeleton("first", troop.transform, new Spine.Animation("animation", 0.5f));
		var second = Skeleton("second", troop.transform, new Spine.Animation("animation", 0.5f));
		string secondPlayed = "";
		second.AnimationState.Start += entry => secondPlayed = entry.Animation.Name;
		var call = troop.AddComponent<SpineSkeletonGraphicCall>();
		call.StartCallBack(lua.GetFunction("onStart"), "b");
		call.EndCallBack(lua.GetFunction("onEnd"), "b", 0.5f);
		call.InitFadeOrScale(false, true, 0.5f);
		call.RestartPlayAllAnimation("");
		Frames(5);
		string heardBefore = (string)lua["spine"];
		Frames(1);
		Console.WriteLine($"SpineSkeletonGraphicCall: second child played '{secondPlayed}'; with a 0.5 s delay and a 0.5 s shrink Lua heard '{heardBefore}' after 1.25 s, '{lua["spine"]}' after 1.5 s, at scale {troop.transform.localScale}");
	}

	static void Lua(LuaState lua, OnMouseDragCs drag)
	{
		var holder = new GameObject("holder");
		// Inactive while the component is added, so no lifecycle step can run before each setter
		// below has given it a Lua function.
		holder.SetActive(false);
		var steps = holder.AddComponent<MonoStateCallBack>();
		// PushObject returns the same userdata for the same object, so c == callBack holds only
		// when the component passes itself; any other argument adds '?'.
		lua["callBack"] = steps;
		lua.DoString(@"
steps = ''
function step(name) return function(c) steps = steps .. name .. (c == callBack and '' or '?') .. ' ' end end
for _, name in ipairs({'Awake', 'OnEnable', 'Start', 'FixedUpdate', 'Update', 'LateUpdate', 'OnDisable', 'OnDestroy'}) do _G['step' .. name] = step(name) end
function onDrag(c, pos, t) dragged = string.format('(%.2f, %.2f)', pos.x, pos.y) .. ' with ' .. tostring(t) end");
		steps.SetAwakeFunction(lua.GetFunction("stepAwake"));
		steps.SeOnEnableFunction(lua.GetFunction("stepOnEnable"));
		steps.SetStartFunction(lua.GetFunction("stepStart"));
		steps.SetFixedUpdateFunction(lua.GetFunction("stepFixedUpdate"));
		steps.SetUpdateFunction(lua.GetFunction("stepUpdate"));
		steps.SetLateUpdateFunction(lua.GetFunction("stepLateUpdate"));
		steps.SetOnDisableFunction(lua.GetFunction("stepOnDisable"));
		steps.SetOnDestroyFunction(lua.GetFunction("stepOnDestroy"));
		// Activation, one frame, deactivation, and then Destroy with a frame for it to take effect
		// walk the component from Awake to OnDestroy.
		holder.SetActive(true);
		Frames(1);
		holder.SetActive(false);
		UnityEngine.Object.Destroy(holder);
		Frames(1);
		Console.WriteLine($"MonoStateCallBack: Lua called with the component at {lua["steps"]}");

		var piece = new GameObject("tetromino").AddComponent<Terromino>();
		var image = new GameObject("image").AddComponent<Image>();
		lua["piece"] = piece;
		lua["image"] = image;
		// piece == piece is true because each object has one userdata. tostring reaches the
		// object's ToString through the __tostring that BeginClass registers for every class.
		lua.DoString(@"
piece.cdTime = 0.5
piece.allowRotation = not piece.allowRotation
tetromino = string.format('cdTime %s, allowRotation %s, piece == piece %s, tostring %s', piece.cdTime, piece.allowRotation, piece == piece, piece)
active = tostring(image:IsActive())");
		image.gameObject.SetActive(false);
		lua.DoString("active = active .. ', after SetActive(false) ' .. tostring(image:IsActive())");
		UnityEngine.Object.Destroy(image.gameObject);
		// Lets the Destroy complete before IsDestroyed is asked.
		Frames(1);
		lua.DoString(@"
destroyed = tostring(image:IsDestroyed())
events = string.format('EventType.MouseDown %s, IntToEnum(2.9) %s, IntToEnum(-1.5) %s', EventType.MouseDown, EventType.IntToEnum(2.9), EventType.IntToEnum(-1.5))");
		Console.WriteLine($"Terromino from Lua: {lua["tetromino"]}; C# sees cdTime {piece.cdTime}, allowRotation {piece.allowRotation}");
		Console.WriteLine($"UIBehaviour from Lua: IsActive {lua["active"]}; IsDestroyed after Destroy {lua["destroyed"]}");
		Console.WriteLine($"EventType from Lua: {lua["events"]}");

		// The mouse at (640, 360), which is world (0, 0), is handed to onDrag, and the position is
		// compared with before to show whether the piece moved.
		drag.isOnlyOutPosition = true;
		drag.SetFunction(lua.GetFunction("onDrag"));
		var before = drag.transform.position;
		Input.mousePosition = new Vector3(640, 360);
		drag.gameObject.SendMessage("OnMouseDrag");
		Console.WriteLine($"OnMouseDragCs to Lua: {lua["dragged"]}; the piece stays at {drag.transform.position.Equals(before)}");
	}
}
