// Stand-in for Unity's EventTrigger (engine input): calls the entries registered for the event received.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Only three of Unity's event types exist here, with Unity's numeric values kept (PointerDown
	/// 2, PointerClick 4, Submit 15).
	/// </summary>
	public enum EventTriggerType { PointerDown = 2, PointerClick = 4, Submit = 15 }

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, ISubmitHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers { get; set; } = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (var e in triggers.ToArray())
				if (e.eventID == id) e.callback.Invoke(eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit, eventData); }
	}
}
