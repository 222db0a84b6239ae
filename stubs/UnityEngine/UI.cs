// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems, UnityEvent):
// plain holders of what is shown, and listeners that are called when the event is invoked.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public partial class UnityEvent<T0>
	{
		readonly List<Action<T0>> calls = new List<Action<T0>>();
		public void AddListener(Action<T0> a) { calls.Add(a); }
		public void Invoke(T0 arg) { foreach (Action<T0> a in calls.ToArray()) a(arg); }
	}
}

namespace UnityEngine.UI
{
	public partial class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public partial class Text : Graphic
	{
		public string text = "";
	}

	public partial class Image : Graphic
	{
		public Sprite sprite;
	}

	public partial class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public partial class Button : Selectable
	{
	}

	public partial class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition = 1f;
		public float horizontalNormalizedPosition;
	}
}

namespace UnityEngine.EventSystems
{
	public partial class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public partial class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position;
	}

	public struct RaycastResult
	{
	}

	/// <summary>The UI raycast: one hit for each of the host's uiAreas rects that holds the point.</summary>
	public partial class EventSystem : Behaviour
	{
		static EventSystem instance;
		public static EventSystem current { get { return instance ?? (instance = new EventSystem()); } set { instance = value; } }
		/// <summary>Screen areas that UI covers, as the host lays them out.</summary>
		public static readonly List<Rect> uiAreas = new List<Rect>();

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			foreach (Rect r in uiAreas)
				if (r.Contains(eventData.position)) raycastResults.Add(new RaycastResult());
		}
	}

	public partial class EventTrigger : Behaviour { }
}
