using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Events by name, with an int, a string or no value. A name that nobody listens to is raised
/// without error.
/// </summary>
public static class EventManager
{
    #region Private Variables ##############################################################
    private static Dictionary<string, UnityEvent> events = new Dictionary<string, UnityEvent>();
    private static Dictionary<string, IntEvent> intEvents = new Dictionary<string, IntEvent>();
    private static Dictionary<string, StringEvent> stringEvents = new Dictionary<string, StringEvent>();
    #endregion Private Variables ###########################################################

    #region Public Methods #################################################################
    public static void AddListener(string eventName, UnityAction<int> listener)
    {
        if (!intEvents.ContainsKey(eventName))
        {
            intEvents[eventName] = new IntEvent();
        }

        intEvents[eventName].AddListener(listener);
    }

    public static void AddListener(string eventName, UnityAction<string> listener)
    {
        if (!stringEvents.ContainsKey(eventName))
        {
            stringEvents[eventName] = new StringEvent();
        }

        stringEvents[eventName].AddListener(listener);
    }

    public static void RemoveListener(string eventName, UnityAction<int> listener)
    {
        if (intEvents.ContainsKey(eventName))
        {
            intEvents[eventName].RemoveListener(listener);
        }
    }

    public static void RemoveListener(string eventName, UnityAction<string> listener)
    {
        if (stringEvents.ContainsKey(eventName))
        {
            stringEvents[eventName].RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        if (events.ContainsKey(eventName))
        {
            events[eventName].Invoke();
        }
    }

    public static void TriggerEvent(string eventName, int value)
    {
        if (intEvents.ContainsKey(eventName))
        {
            intEvents[eventName].Invoke(value);
        }
    }

    public static void TriggerEvent(string eventName, string value)
    {
        if (stringEvents.ContainsKey(eventName))
        {
            stringEvents[eventName].Invoke(value);
        }
    }
    #endregion Public Methods ##############################################################
}
