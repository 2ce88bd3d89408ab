// Stand-in for Unity's UI and event-system plug-ins, plain state holders: Text, Image, Button,
// Toggle, CanvasGroup, CanvasScaler, UnityEvent and the pointer handler interfaces. No drawing;
// the host raises the clicks and pointer events. Own code written from the scripts' calls and
// Unity's public manual.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		List<UnityAction> m_listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_listeners.Add(call); }
		public void RemoveAllListeners() { m_listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in m_listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
		public void RemoveAllListeners() { m_listeners.Clear(); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> a in m_listeners.ToArray()) a(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Image : Graphic
	{
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[NonSerialized] UnityEvent m_onClick = new UnityEvent();
		public UnityEvent onClick { get { return m_onClick; } set { m_onClick = value; } }
		public void OnPointerClick(PointerEventData eventData) { if (interactable) m_onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool m_isOn = true;
		[NonSerialized] ToggleEvent m_onValueChanged = new ToggleEvent();
		public ToggleEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }
		public bool isOn
		{
			get { return m_isOn; }
			set { if (m_isOn == value) return; m_isOn = value; m_onValueChanged.Invoke(value); }
		}
		public void OnPointerClick(PointerEventData eventData) { if (interactable) isOn = !isOn; }
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
