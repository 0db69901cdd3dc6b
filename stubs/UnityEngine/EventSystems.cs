// Stand-in for UnityEngine.EventSystems (pointer events and their delivery) (Unity engine is not on this machine).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>Scene object that owns input; the host delivers events itself through ExecuteEvents.</summary>
	public class EventSystem : Behaviour { }

	public class BaseEventData
	{
		// The event system only names where the event came from; nothing here reads it.
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		/// <summary>Current pointer position in screen pixels (bottom-left origin).</summary>
		public Vector2 position { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	/// <summary>Delivers an event to the handlers on one object, as Unity's event system does.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		static PointerEventData P(BaseEventData d) { return (PointerEventData)d; }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(P(d));

		// Components of the object that take T: a Behaviour only while active and enabled.
		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			var list = new List<T>();
			if (target == null || !target.activeInHierarchy) return list;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (!(c is T)) continue;
				if (c is Behaviour b && !b.enabled) continue;
				list.Add((T)(object)c);
			}
			return list;
		}

		/// <summary>Calls functor on every active, enabled T of target; true when one took it.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}
	}
}
