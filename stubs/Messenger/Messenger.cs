// Stands in for the Messenger event bus (outside code): named events with 0-3 arguments, broadcast synchronously.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public static class Messenger
{
    // Listeners per event name, in the order added; the same handler may be added more than once.
    static Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

    static void Add(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (!eventTable.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            eventTable.Add(eventType, list);
        }
        list.Add(handler);
    }

    // Removes one registration of the handler; nothing happens if it is not there.
    static void Remove(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (eventTable.TryGetValue(eventType, out list))
            list.Remove(handler);
    }

    // The listeners there when the broadcast starts (a listener may remove itself meanwhile).
    static Delegate[] Listeners(string eventType)
    {
        List<Delegate> list;
        return eventTable.TryGetValue(eventType, out list) ? list.ToArray() : new Delegate[0];
    }

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

    // Each broadcast calls the listeners whose signature matches its arguments.
    public static void Broadcast(string eventType)
    {
        foreach (Delegate d in Listeners(eventType))
            if (d is Callback c) c();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        foreach (Delegate d in Listeners(eventType))
            if (d is Callback<T> c) c(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        foreach (Delegate d in Listeners(eventType))
            if (d is Callback<T, U> c) c(arg1, arg2);
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        foreach (Delegate d in Listeners(eventType))
            if (d is Callback<T, U, V> c) c(arg1, arg2, arg3);
    }
}
