/*
 * Drives the static PopUpInHall dialog: its two- and one-button layouts, labels and callbacks,
 * reuse after Close, destruction through its close button and the fallback when the asset bundle
 * is missing. The constructor supplies the Canvas the dialog is parented to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopUpInHallTests : SceneTest
{
	public PopUpInHallTests()
	{
		new GameObject("Canvas");
	}

	static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
	static void Click(string path) => GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	/// <summary>
	/// GameObject.Find skips inactive objects, so this tells whether a part is currently shown.
	/// </summary>
	static bool Shown(string path) => GameObject.Find(path) != null;

	[Fact]
	public void TwoButtonAndOneButtonShowsRunTheirCallbacks()
	{
		var clicks = new List<string>();
		PopUpInHall.ShowPopupInHall("Leave?", () => clicks.Add("confirm"), () => clicks.Add("cancel"), "Yes", "No");
		Assert.Equal("Canvas", PopUpInHall.popUpInHall.transform.parent.name);
		Assert.Equal((true, false, false), (Shown("frame/block_multiple"), Shown("frame/block_single"), Shown("btn_close")));
		Assert.Equal(("Leave?", "Yes", "No"), (Text("txt_content"), Text("btn_left/txt_left"), Text("btn_right/txt_right")));
		Click("btn_left");
		Click("btn_right");
		// A null cancel and a null right label switch to the single-button layout with a centre
		// button.
		PopUpInHall.ShowPopupInHall("Saved", () => clicks.Add("ok"), null, "OK", null);
		Assert.Equal((false, true), (Shown("block_multiple"), Shown("block_single")));
		Assert.Equal(("Saved", "OK"), (Text("txt_content"), Text("txt_center")));
		Click("btn_center");
		Assert.Equal(new[] { "confirm", "cancel", "ok" }, clicks);
	}

	[Fact]
	public void CloseHidesAndTheNextShowReusesItWithoutOldCallbacks()
	{
		var clicks = new List<string>();
		PopUpInHall.ShowPopupInHall("First", () => clicks.Add("first confirm"), () => clicks.Add("first cancel"), "Yes", "No");
		var dialog = PopUpInHall.popUpInHall;
		// Close only deactivates the dialog. The next show reactivates the same instance and
		// replaces the callbacks rather than adding to them.
		PopUpInHall.Close();
		Assert.False(dialog.gameObject.activeSelf);
		PopUpInHall.ShowPopupInHall("Second", () => clicks.Add("second confirm"), () => clicks.Add("second cancel"), "Go", "Stay");
		Assert.Same(dialog, PopUpInHall.popUpInHall);
		Assert.True(dialog.gameObject.activeSelf);
		Click("btn_left");
		Click("btn_right");
		Assert.Equal(new[] { "second confirm", "second cancel" }, clicks);
	}

	[Fact]
	public void CloseButtonDestroysTheDialogAndTheNextShowBuildsAnother()
	{
		PopUpInHall.ShowPopupInHall("Quit?", () => { }, null, "OK", null, true);
		var dialog = PopUpInHall.popUpInHall;
		Assert.True(Shown("btn_close"));
		Click("btn_close");
		// Destruction lands after a frame, and then both the kept reference and the static field
		// compare as null.
		Frames(1);
		Assert.True(dialog == null && PopUpInHall.popUpInHall == null);
		PopUpInHall.ShowPopupInHall("Again", () => { }, null, "OK", null);
		Assert.True(PopUpInHall.popUpInHall != null && PopUpInHall.popUpInHall != dialog);
		Assert.False(Shown("btn_close"));
	}

	[Fact]
	public void AMissingBundleFallsBackToTheBuiltInPrefab()
	{
		string streaming = Application.streamingAssetsPath;
		// A missing streaming path makes the bundle load fail; finally restores it so later tests
		// are unaffected.
		Application.streamingAssetsPath = "missing";
		try { PopUpInHall.ShowPopupInHall("Leave?", () => { }, null, "OK", null); }
		finally { Application.streamingAssetsPath = streaming; }
		Assert.Equal(("CommonPopPannel", "Leave?"), (PopUpInHall.popUpInHall.name, Text("txt_content")));
	}
}
