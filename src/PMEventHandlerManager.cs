/*
 * Keeps one multicast delegate per channel. Broadcast calls that channel's listeners synchronously
 * on the caller's thread.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Hands each broadcast to the listeners of its channel, in the order they were added.
/// </summary>
public static class PMEventHandlerManager
{
    private static Dictionary<eEventChannel, Action<Enum, EventArgs>> m_listeners = new Dictionary<eEventChannel, Action<Enum, EventArgs>>();

    public static void AddListener(eEventChannel channel, Action<Enum, EventArgs> listener)
    {
        Action<Enum, EventArgs> listeners;
        m_listeners.TryGetValue(channel, out listeners);
        // TryGetValue leaves null for a new channel, and null + listener is just listener. Adding
        // the same listener twice makes it run twice.
        m_listeners[channel] = listeners + listener;
    }

    public static void RemoveListener(eEventChannel channel, Action<Enum, EventArgs> listener)
    {
        Action<Enum, EventArgs> listeners;
        if (m_listeners.TryGetValue(channel, out listeners))
        {
            // Removes the last matching occurrence; removing every listener leaves null, which
            // Broadcast skips.
            m_listeners[channel] = listeners - listener;
        }
    }

    public static void Broadcast(eEventChannel channel, Enum evt, EventArgs args = null)
    {
        Action<Enum, EventArgs> listeners;
        if (m_listeners.TryGetValue(channel, out listeners) && listeners != null)
        {
            // An exception in one listener stops the listeners after it.
            listeners(evt, args);
        }
    }
}
