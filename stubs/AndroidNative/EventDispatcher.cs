// Stand-in for the Android Native plugin's event system (UnionAssets.FLE):
// listeners by event name, called synchronously when the plugin dispatches.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE
{
    public class CEvent
    {
        public string name;
        public object data;

        public CEvent(string name, object data)
        {
            this.name = name;
            this.data = data;
        }
    }

    public class EventDispatcher
    {
        private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

        public void addEventListener(string eventName, Action handler)
        {
            Add(eventName, handler);
        }

        public void addEventListener(string eventName, Action<CEvent> handler)
        {
            Add(eventName, handler);
        }

        public void removeEventListener(string eventName, Action handler)
        {
            Remove(eventName, handler);
        }

        public void removeEventListener(string eventName, Action<CEvent> handler)
        {
            Remove(eventName, handler);
        }

        public void dispatch(string eventName)
        {
            dispatch(eventName, null);
        }

        public void dispatch(string eventName, object data)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                return;
            }
            CEvent e = new CEvent(eventName, data);
            foreach (Delegate d in list.ToArray())
            {
                Action a = d as Action;
                if (a != null)
                {
                    a();
                }
                else
                {
                    ((Action<CEvent>)d)(e);
                }
            }
        }

        private void Add(string eventName, Delegate handler)
        {
            List<Delegate> list;
            if (!listeners.TryGetValue(eventName, out list))
            {
                list = new List<Delegate>();
                listeners[eventName] = list;
            }
            list.Add(handler);
        }

        private void Remove(string eventName, Delegate handler)
        {
            List<Delegate> list;
            if (listeners.TryGetValue(eventName, out list))
            {
                list.Remove(handler);
            }
        }
    }
}
