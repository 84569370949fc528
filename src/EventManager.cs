/*
 * Routes typed and enum-keyed notifications from senders to subscribed delegates, all held in
 * static storage shared by the whole program. Connect adds a handler to a multicast delegate,
 * Disconnect removes it and drops the entry once none remain, and SendEvent or SendSimpleEvent
 * invokes the stored delegate synchronously in subscription order. Typed events live in a per-type
 * generic holder, simple events in one int-keyed map.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class EventManager
{
    /// <summary>
    /// Each closed type T gets its own static dictionary, and its only key is typeof(T), so it
    /// holds at most one entry.
    /// </summary>
    private static class Holder<T> where T : class
    {
#pragma warning disable 0414
        public static Dictionary<Type, Action<T>> s_eventMap = new Dictionary<Type, Action<T>>();
#pragma warning restore
    }

    public static void Connect<T>(Action<T> action) where T : class
    {
        if (Holder<T>.s_eventMap.ContainsKey(typeof(T)))
        {
            // Connecting the same delegate twice makes it run twice per send; one Disconnect
            // removes a single occurrence.
            Holder<T>.s_eventMap[typeof(T)] += action;
        }
        else
        {
            Holder<T>.s_eventMap.Add(typeof(T), action);
        }
    }

    public static void Disconnect<T>(Action<T> action) where T : class
    {
        if (Holder<T>.s_eventMap.ContainsKey(typeof(T)))
        {
            Holder<T>.s_eventMap[typeof(T)] -= action;
            if (Holder<T>.s_eventMap[typeof(T)] == null)
            {
                Holder<T>.s_eventMap.Remove(typeof(T));
            }
        }
    }

    public static void SendEvent<T>(T eventData) where T : class
    {
        if (Holder<T>.s_eventMap.ContainsKey(typeof(T)))
        {
            Action<T> allEvents = Holder<T>.s_eventMap[typeof(T)];
            if (allEvents != null)
            {
                // If a handler throws, handlers after it in the list do not run.
                allEvents(eventData);
            }
        }
    }

    private static class HolderSimple
    {
        public static Dictionary<int, Action> s_eventMap = new Dictionary<int, Action>();
    }

    public static void Connect( Events simpleEvent, Action action )
    {
        if (HolderSimple.s_eventMap.ContainsKey((int)simpleEvent))
        {
            HolderSimple.s_eventMap[(int)simpleEvent] += action;
        }
        else
        {
            HolderSimple.s_eventMap.Add((int)simpleEvent, action);
        }
    }

    public static void Disconnect( Events simpleEvent, Action action )
    {
        if (HolderSimple.s_eventMap.ContainsKey((int)simpleEvent))
        {
            HolderSimple.s_eventMap[(int)simpleEvent] -= action;
            if (HolderSimple.s_eventMap[(int)simpleEvent] == null)
            {
                HolderSimple.s_eventMap.Remove((int)simpleEvent);
            }
        }
    }

    public static void SendSimpleEvent( Events simpleEvent)
    {
        if( HolderSimple.s_eventMap.ContainsKey( (int)simpleEvent ) )
        {
            Action allEvents = HolderSimple.s_eventMap[(int)simpleEvent];
            if (allEvents != null)
            {
                allEvents();
            }
        }
    }
}
