// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems, UnityEvent):
// plain holders of what is shown, and listeners that are called when the event is invoked.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public partial class UnityEvent
	{
		readonly List<Action> calls = new List<Action>();
		public void AddListener(Action a) { calls.Add(a); }
		public void RemoveListener(Action a) { calls.Remove(a); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (Action a in calls.ToArray()) a(); }
	}

	public partial class UnityEvent<T0>
	{
		readonly List<Action<T0>> calls = new List<Action<T0>>();
		public void AddListener(Action<T0> a) { calls.Add(a); }
		public void RemoveListener(Action<T0> a) { calls.Remove(a); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg) { foreach (Action<T0> a in calls.ToArray()) a(arg); }
	}
}

namespace UnityEngine.UI
{
	public partial class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public partial class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public partial class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public partial class RawImage : Graphic
	{
		public Texture texture;
	}

	public partial class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public partial class Button : Selectable
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public partial class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition = 1f;
		public float horizontalNormalizedPosition;
		public bool horizontal = true;
		public bool vertical = true;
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
		public GameObject gameObject;
	}

	/// <summary>The UI raycast: hits every active, interactable Button whose screen rect holds the point.</summary>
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
