// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the graphics, button, event and raycaster members that the game's scripts use.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();

		public void Invoke()
		{
			foreach (var call in calls.ToList()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
		public bool IsDestroyed() => this == null;
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		public void Clear() { }
	}

	public class Graphic : UIBehaviour
	{
		Material graphicMaterial;
		/// <summary>
		/// Each graphic lazily gets its own material in this stub; in Unity, a graphic with no
		/// material set returns the shared default UI material.
		/// </summary>
		public virtual Material material => graphicMaterial ??= new Material();
		protected bool useLegacyMeshGeneration { get; set; }
		protected virtual void OnPopulateMesh(VertexHelper vh) { }
		public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;
	}

	public class Image : Graphic { }

	public class RawImage : Graphic { }

	public class Text : Graphic
	{
		public string text;
	}

	public class Button : UIBehaviour
	{
		public UnityEvent onClick { get; } = new UnityEvent();
	}

	public class GraphicRaycaster : UIBehaviour
	{
		protected LayerMask m_BlockingMask = -1;
	}
}
