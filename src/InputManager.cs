using System;
using System.Collections.Generic;
using UnityEngine;

public class InputManager
{
    /// <summary>
    /// Setting Callback makes that handler the one the Android back button runs; Remove drops it
    /// and the handler set before it runs again, so a popup opened over another hands back on close.
    /// </summary>
    public class BackButtonCallbacks
    {
        private List<Action> m_callbacks = new List<Action>();

        public Action Callback
        {
            get
            {
                return m_callbacks.Count > 0 ? m_callbacks[m_callbacks.Count - 1] : null;
            }
            set
            {
                m_callbacks.Remove(value);
                m_callbacks.Add(value);
            }
        }

        public void Remove(Action callback)
        {
            m_callbacks.Remove(callback);
        }
    }

    private BackButtonCallbacks m_androidBackButtonCallbacks = new BackButtonCallbacks();

    public BackButtonCallbacks AndroidBackButtonCallbacks
    {
        get
        {
            return m_androidBackButtonCallbacks;
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && m_androidBackButtonCallbacks.Callback != null)
        {
            m_androidBackButtonCallbacks.Callback();
        }
    }
}
