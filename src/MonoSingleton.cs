using UnityEngine;

/// <summary>
/// Instance is set in Awake and stays null until then; nothing creates one on demand.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            return m_instance;
        }
    }

    protected virtual void Awake()
    {
        m_instance = (T)this;
    }

    private void Start()
    {
        _Start();
    }

    protected virtual void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    protected virtual void _Start()
    {
    }
}
