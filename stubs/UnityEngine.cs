// Stand-in for the Unity engine (UnityEngine): a plain static scene of GameObjects and components
// with the lifecycle, coroutines, lookups and settings that the game's scripts call. The host plays
// a frame with PlayerLoop.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable 660, 661
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public override string ToString() => $"{name} ({GetType().FullName})";

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!Dead(obj)) PlayerLoop.pending.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!Dead(obj)) obj.Kill();
		}

		/// <summary>
		/// Instantiate keeps the original's name in this stub, while Unity appends "(Clone)" to the
		/// copy's name.
		/// </summary>
		public static GameObject Instantiate(GameObject original) => original.Clone(null);

		internal virtual void Kill() => destroyed = true;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, self = true;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transform = (Transform)Attach(new Transform());
			if (inScene) PlayerLoop.scene.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool Live => inScene && !destroyed && activeInHierarchy;

		internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Hierarchy()));

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// Objects whose active state in the hierarchy changes get Awake (once) and OnEnable, or OnDisable.
		public void SetActive(bool value)
		{
			var all = Hierarchy().ToList();
			var was = all.Select(g => g.Live).ToList();
			self = value;
			for (int i = 0; i < all.Count; i++)
				if (all[i].Live != was[i])
					foreach (var b in all[i].components.OfType<MonoBehaviour>().ToList()) b.Switch(!was[i]);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = Attach((Component)Activator.CreateInstance(type, true));
			if (Live && c is MonoBehaviour b) b.Switch(true);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			Hierarchy().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		// This object first, then upward.
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.components.OfType<T>());
			return found.ToArray();
		}

		// By name, or by a path whose last names are those of the object and its parents.
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			return PlayerLoop.scene.FirstOrDefault(g => g.Live && g.EndsWith(parts));
		}

		bool EndsWith(string[] parts)
		{
			var t = transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return true;
		}

		/// <summary>
		/// An undefined tag simply finds nothing in this stub; Unity throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.scene.FirstOrDefault(g => g.Live && g.tag == tag);

		/// <summary>
		/// A method that no script has is silently skipped here, whereas Unity's SendMessage logs
		/// an error when there is no receiver, its default option.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				b.Send(methodName, value == null ? new object[0] : new[] { value });
		}

		internal GameObject Clone(Transform parent)
		{
			// Built inactive, so that every Awake runs once the whole copy exists.
			var copy = new GameObject(name) { tag = tag, self = parent != null && self };
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.localRotation = transform.localRotation;
			// Components are recreated by type only, so their fields keep their defaults; Unity's
			// Instantiate copies the original components' serialized values.
			foreach (var c in components.Where(c => !(c is Transform))) copy.AddComponent(c.GetType());
			foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
			if (parent == null) copy.SetActive(self);
			return copy;
		}

		internal override void Kill()
		{
			foreach (var child in transform.children.ToList()) child.gameObject.Kill();
			foreach (var c in components.ToList()) c.Kill();
			transform.parent?.children.Remove(transform);
			PlayerLoop.scene.Remove(this);
			base.Kill();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);

		internal override void Kill()
		{
			gameObject.components.Remove(this);
			base.Kill();
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform up;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent => up;

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			var world = position;
			up?.children.Remove(this);
			up = parent;
			up?.children.Add(this);
			// Only position is kept here; Unity also keeps world rotation and scale when
			// worldPositionStays is true.
			if (worldPositionStays) position = world;
		}

		public Vector3 position
		{
			// World position is the parents' local positions summed, ignoring their rotation and
			// scale, which Unity's Transform applies.
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}

		/// <summary>
		/// Uses the local rotation only, where Unity's forward uses the world rotation, including
		/// the parents'.
		/// </summary>
		public Vector3 forward => localRotation * Vector3.forward;

		public Transform Find(string path)
		{
			var t = this;
			foreach (var n in path.Split('/')) t = t?.children.FirstOrDefault(c => c.name == n);
			return t;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub: changing it calls neither OnEnable nor OnDisable, which
		/// Unity calls when enabled is set.
		/// </summary>
		public bool enabled = true;
		public bool isActiveAndEnabled => !destroyed && enabled && gameObject.Live;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal float due;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		readonly List<Coroutine> routines = new List<Coroutine>();

		// Calls the script's own lifecycle or message method of that name, private ones too.
		internal void Send(string method, params object[] args)
		{
			for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				if (m != null)
				{
					m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			}
		}

		internal void Switch(bool on)
		{
			if (on && !awoken)
			{
				awoken = true;
				Send("Awake");
			}
			if (!enabled) return;
			if (on) Send("OnEnable");
			else
			{
				Send("OnDisable");
				routines.Clear();
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine };
			Advance(c);
			return c;
		}

		void Advance(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				routines.Remove(c);
				return;
			}
			// Any yielded value other than WaitForSeconds resumes the next frame; Unity instead
			// waits on a yielded Coroutine or nested IEnumerator.
			c.due = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
			c.frame = PlayerLoop.frame;
			if (!routines.Contains(c)) routines.Add(c);
		}

		// A coroutine resumes in a later frame, once its wait is over.
		internal void Resume()
		{
			foreach (var c in routines.ToList())
				if (routines.Contains(c) && c.frame < PlayerLoop.frame && Time.time >= c.due) Advance(c);
		}

		public void StopCoroutine(Coroutine routine) => routines.Remove(routine);
		public void StopAllCoroutines() => routines.Clear();

		internal override void Kill()
		{
			if (isActiveAndEnabled) Send("OnDisable");
			if (awoken) Send("OnDestroy");
			routines.Clear();
			base.Kill();
		}
	}

	// The host's frame: Start, FixedUpdate, Update, due coroutines, LateUpdate, then what Destroy marked.
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> pending = new List<Object>();
		internal static int frame;

		public static void Step(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			var live = scene.Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in live)
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					b.Send("Start");
				}
			// FixedUpdate runs once per Step whatever the delta, whereas Unity runs it zero or
			// more times per frame according to its fixed timestep.
			Run(live, "FixedUpdate");
			Run(live, "Update");
			foreach (var b in live)
				if (b.isActiveAndEnabled) b.Resume();
			Run(live, "LateUpdate");
			while (pending.Count > 0)
			{
				var o = pending[0];
				pending.RemoveAt(0);
				if (o) o.Kill();
			}
		}

		static void Run(List<MonoBehaviour> behaviours, string method)
		{
			foreach (var b in behaviours)
				if (b.isActiveAndEnabled) b.Send(method);
		}

		// Empties the scene and the clock, for tests.
		public static void Reset()
		{
			foreach (var g in scene)
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
			}
			scene.Clear();
			pending.Clear();
			Time.time = 0;
		}
	}

	public static class Time
	{
		public static float time, deltaTime;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		public static void SetResolution(int width, int height, bool fullscreen = true)
		{
			// The new size applies at once in this stub; Unity applies a resolution change after
			// the current frame ends.
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string identifier = "com.game.client";
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		// Orthographic: the screen's height spans twice orthographicSize; z is the depth in front.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			// Always orthographic and ignoring the camera's rotation; a Unity camera is
			// perspective by default and uses its full transform.
			float unit = orthographicSize * 2 / Screen.height;
			return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
	}

	public class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class Rigidbody2D : Component { }

	public class Collider2D : Behaviour { }

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		// The points are relative to the object's position.
		public bool OverlapPoint(Vector2 point)
		{
			// Ignores the object's rotation and scale, which Unity's collider applies to its
			// points.
			Vector2 p = point - (Vector2)transform.position;
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
				if ((points[i].y > p.y) != (points[j].y > p.y)
					&& p.x < (points[j].x - points[i].x) * (p.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
					inside = !inside;
			return inside;
		}
	}

	public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }

	public class ParticleSystem : Component
	{
		ParticleSystemScalingMode scaling;

		public MainModule main => new MainModule(this);

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public ParticleSystemScalingMode scalingMode { get => system.scaling; set => system.scaling = value; }
		}
	}

	public class Renderer : Component
	{
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public struct LayerMask
	{
		int mask;
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int value) => new LayerMask { mask = value };
	}

	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12,
		ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16,
		MouseEnterWindow = 20, MouseLeaveWindow = 21,
	}

	// Assets built into the program: a Resources folder beside it, each prefab in the AssetBundle form.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object =>
			AssetBundle.LoadFromFile(Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)))?.LoadAsset<T>(Path.GetFileName(path) + ".prefab");
	}

	// A bundle is a folder; a prefab in it is a text file, one line a node: its path under the prefab
	// root, then its component names.
	public class AssetBundle : Object
	{
		string folder;

		public static AssetBundle LoadFromFile(string path) => Directory.Exists(path) ? new AssetBundle { folder = path } : null;

		public T LoadAsset<T>(string name) where T : Object
		{
			var file = Path.Combine(folder, name);
			if (!File.Exists(file)) return null;
			var root = new GameObject(Path.GetFileNameWithoutExtension(name), false);
			foreach (var line in File.ReadAllLines(file).Where(l => l.Trim() != ""))
			{
				var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				int cut = words[0].LastIndexOf('/');
				var node = new GameObject(words[0].Substring(cut + 1), false);
				node.transform.SetParent(cut < 0 ? root.transform : root.transform.Find(words[0].Substring(0, cut)));
				foreach (var c in words.Skip(1)) node.AddComponent(Type.GetType("UnityEngine.UI." + c) ?? Type.GetType("UnityEngine." + c));
			}
			return root as T;
		}
	}
}
