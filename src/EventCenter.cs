/*
 * Keeps one static table from EventType to one combined delegate, so panels and game code can
 * signal each other without holding references. Subscribers register in Awake and unregister in
 * OnDestroy through the Add and Remove overloads, which all funnel into two private helpers that
 * merge or strip delegates. A broadcast looks up the entry and invokes it only when its runtime
 * type matches the CallBack signature the caller used.
 */
using System;
using System.Collections.Generic;

public delegate void CallBack();

public delegate void CallBack<T>(T arg);

public delegate void CallBack<T,X>(T arg1,X arg2);

public delegate void CallBack<T,X,Y>(T arg1,X arg2,Y arg3);

public delegate void CallBack<T,X,Y,Z>(T arg1,X arg2,Y arg3,Z arg4);

public delegate void CallBack<T,X,Y,Z,W>(T arg1,X arg2,Y arg3,Z arg4,W arg5);

public enum EventType
{
  SelectedAction,
  UpdateSelectSprite,
  DestroyCandy,
  UpdateNumber,
  UpdateScore,
  ShowResultPanel,
  ShowSettingPanel,
  ShowPlayTipPanel,
}

/// <summary>
/// Static event bus keyed by EventType. Every listener of an event runs on its broadcast.
/// </summary>
public class EventCenter
{
    /// <summary>
    /// Holds one multicast delegate per event, so every listener on an event must share one
    /// CallBack signature; entries live for the whole process, across scene loads.
    /// </summary>
    private static Dictionary<EventType, Delegate> m_EventTable = new Dictionary<EventType, Delegate>();

    private static void OnListenerAdding(EventType eventType, Delegate callBack)
    {
        // For a new event d stays null, and Combine(null, callBack) returns callBack alone; if the
        // stored chain has a different CallBack type, Combine throws ArgumentException.
        m_EventTable.TryGetValue(eventType, out Delegate d);
        m_EventTable[eventType] = Delegate.Combine(d, callBack);
    }

    private static void OnListenerRemoving(EventType eventType, Delegate callBack)
    {
        if (m_EventTable.TryGetValue(eventType, out Delegate d))
        {
            // Removing the last listener leaves the key mapped to null instead of deleting it;
            // removing a callback that was never added returns the chain unchanged.
            m_EventTable[eventType] = Delegate.Remove(d, callBack);
        }
    }

    public static void AddListener(EventType eventType, CallBack callBack)
    {
        OnListenerAdding(eventType, callBack);
    }

    public static void AddListener<T>(EventType eventType, CallBack<T> callBack)
    {
        OnListenerAdding(eventType, callBack);
    }

    public static void AddListener<T, X>(EventType eventType, CallBack<T, X> callBack)
    {
        OnListenerAdding(eventType, callBack);
    }

    public static void RemoveListener(EventType eventType, CallBack callBack)
    {
        OnListenerRemoving(eventType, callBack);
    }

    public static void RemoveListener<T>(EventType eventType, CallBack<T> callBack)
    {
        OnListenerRemoving(eventType, callBack);
    }

    public static void RemoveListener<T, X>(EventType eventType, CallBack<T, X> callBack)
    {
        OnListenerRemoving(eventType, callBack);
    }

    // A broadcast that nobody listens to does nothing.
    public static void Broadcast(EventType eventType)
    {
        m_EventTable.TryGetValue(eventType, out Delegate d);
        (d as CallBack)?.Invoke();
    }

    public static void Broadcast<T>(EventType eventType, T arg)
    {
        // The as cast gives null when the stored delegate has another signature, so listeners
        // added as CallBack<int> are skipped without error by a Broadcast<string> or a
        // parameterless Broadcast.
        m_EventTable.TryGetValue(eventType, out Delegate d);
        (d as CallBack<T>)?.Invoke(arg);
    }

    public static void Broadcast<T, X>(EventType eventType, T arg1, X arg2)
    {
        m_EventTable.TryGetValue(eventType, out Delegate d);
        (d as CallBack<T, X>)?.Invoke(arg1, arg2);
    }
}
