// Stand-in for uniSWF (pumpkin.events): the events of the Flash UI and their listeners, written from the game's calls.
using System.Collections.Generic;

namespace pumpkin.events
{
	public class CEvent
	{
		internal readonly string type;
		public object currentTarget;

		public CEvent(string type)
		{
			this.type = type;
		}
	}

	public static class MouseEvent
	{
		public const string CLICK = "click";
		public const string MOUSE_DOWN = "mouseDown";
		public const string MOUSE_UP = "mouseUp";
		public const string MOUSE_ENTER = "mouseEnter";
		public const string MOUSE_LEAVE = "mouseLeave";
	}

	public class EventDispatcher
	{
		public delegate void EventCallback(CEvent e);

		readonly Dictionary<string, List<EventCallback>> listeners = new Dictionary<string, List<EventCallback>>();

		// as in Flash, the same listener added twice for a type is called once
		public void addEventListener(string type, EventCallback callback)
		{
			List<EventCallback> list;
			if (!listeners.TryGetValue(type, out list)) listeners[type] = list = new List<EventCallback>();
			if (!list.Contains(callback)) list.Add(callback);
		}

		public void removeEventListener(string type, EventCallback callback)
		{
			List<EventCallback> list;
			if (listeners.TryGetValue(type, out list)) list.Remove(callback);
		}

		public void removeAllEventListeners(string type)
		{
			listeners.Remove(type);
		}

		public bool hasEventListener(string type)
		{
			List<EventCallback> list;
			return listeners.TryGetValue(type, out list) && list.Count > 0;
		}

		// calls this object's listeners of the event's type, the event's currentTarget being this object
		internal void dispatch(CEvent e)
		{
			List<EventCallback> list;
			if (!listeners.TryGetValue(e.type, out list)) return;
			foreach (EventCallback callback in list.ToArray())
			{
				e.currentTarget = this;
				callback(e);
			}
		}
	}
}
