using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static listener registry per notification type. Derived classes (NotificationCenter,
/// CoreNotificationCenter) share the registry of their closed base.
/// </summary>
public class GenericNotificationCenter<TType, TNote> where TNote : GenericNotification<TType>, new()
{
    static Dictionary<TType, List<Action<TNote>>> _listeners = new Dictionary<TType, List<Action<TNote>>>();

    public static void AddListener(Action<TNote> handler, TType type)
    {
        List<Action<TNote>> list;
        if (!_listeners.TryGetValue(type, out list))
        {
            list = new List<Action<TNote>>();
            _listeners[type] = list;
        }
        // The same handler added twice is called once.
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public static void RemoveListener(Action<TNote> handler, TType type)
    {
        List<Action<TNote>> list;
        if (_listeners.TryGetValue(type, out list))
        {
            list.Remove(handler);
        }
    }

    public static void Post(TType type)
    {
        Post(type, null);
    }

    /// <summary>
    /// Calls the type's listeners at once. Listeners added during the post wait for the next one;
    /// listeners removed during the post are not called.
    /// </summary>
    public static void Post(TType type, object data)
    {
        List<Action<TNote>> list;
        if (!_listeners.TryGetValue(type, out list) || list.Count == 0)
        {
            return;
        }

        TNote note = new TNote();
        note.type = type;
        note.data = data;
        foreach (Action<TNote> handler in list.ToArray())
        {
            // A listener whose object is destroyed (its scene is gone) is dropped, not called.
            if (handler.Target is UnityEngine.Object target && target == null)
            {
                list.Remove(handler);
            }
            else if (list.Contains(handler))
            {
                handler(note);
            }
        }
    }

    public static void OutputNumOfListeners()
    {
        foreach (KeyValuePair<TType, List<Action<TNote>>> pair in _listeners)
        {
            Debug.Log(pair.Key + ": " + pair.Value.Count + " listeners");
        }
    }
}

/// <summary>
/// The non-generic name some callers use: the same registry as
/// GenericNotificationCenter&lt;NotificationType, Notification&gt;.
/// </summary>
public class GenericNotificationCenter : GenericNotificationCenter<NotificationType, Notification>
{
}
