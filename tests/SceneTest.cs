using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The stand-in scene is static: each test starts from an empty one.
public abstract class SceneTest
{
	protected SceneTest()
	{
		PlayerLoop.Reset();
	}

	protected static void Frames(int count, float deltaTime = 0.25f)
	{
		for (int i = 0; i < count; i++) PlayerLoop.Step(deltaTime);
	}

	protected static T Child<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go.AddComponent<T>();
	}

	// A piece at (1, 1, 2) under a UI camera at z -10, grabbed at (1, 0); 72 pixels a world unit.
	protected static OnMouseDragCs GrabbedPiece()
	{
		var camera = new GameObject("uiCamera") { tag = "UICamera" }.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		var drag = new GameObject("piece").AddComponent<OnMouseDragCs>();
		drag.transform.position = new Vector3(1, 1, 2);
		Frames(1);
		Input.mousePosition = new Vector3(712, 360);
		drag.gameObject.SendMessage("OnMouseDown");
		return drag;
	}

	protected static void DragTo(OnMouseDragCs drag, float x, float y)
	{
		Input.mousePosition = new Vector3(640 + 72 * x, 360 + 72 * y);
		drag.gameObject.SendMessage("OnMouseDrag");
	}
}
