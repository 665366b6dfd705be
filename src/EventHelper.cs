/*
 * Adds callbacks to an EventTrigger and lets them be removed later by the index that AddListener
 * returned.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EventHelper
{
    EventTrigger eventTrigger;
    List<EventTrigger.Entry> entries;

    public EventHelper(EventTrigger eventTrigger)
    {
        this.eventTrigger = eventTrigger;
        entries = new List<EventTrigger.Entry>();
    }

    public int AddListener(EventTriggerType eventType, UnityAction<BaseEventData> callback)
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener(callback);

        eventTrigger.triggers.Add(entry);

        entries.Add(entry);

        // Indices stay valid after removals because entries is only ever appended to, never
        // shrunk.
        return entries.Count - 1;
    }

    public void RemoveListener(int index)
    {
        // Removing the same index twice does nothing the second time. An index that was never
        // returned throws ArgumentOutOfRangeException.
        eventTrigger.triggers.Remove(entries[index]);
    }
}
