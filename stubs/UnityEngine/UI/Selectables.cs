// Stand-in for Unity UI controls (engine input): Button, Slider, InputField, ScrollRect keep state; a Button click or submit invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite highlightedSprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		void Press()
		{
			if (interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Slider : Selectable
	{
		float v;
		/// <summary>
		/// Clamps to a fixed 0..1 range and fires no onValueChanged. Unity's Slider clamps to
		/// minValue..maxValue and raises onValueChanged on each change.
		/// </summary>
		public float value { get { return v; } set { v = Math.Clamp(value, 0f, 1f); } }
	}

	public class InputField : Selectable
	{
		string t = "";
		public string text { get { return t; } set { t = value ?? ""; } }
	}

	public class ScrollRect : UIBehaviour
	{
		public float verticalNormalizedPosition;
	}
}
