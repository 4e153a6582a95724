using UnityEngine;

/// <summary>
/// A named log channel; its lines go to the log with the channel name in front.
/// </summary>
public class PMLogChannel : ScriptableObject
{
    [SerializeField] private string m_channelName;

    public void LogInfo(string message)
    {
        Debug.Log("[" + m_channelName + "] " + message);
    }

    public void LogError(string message)
    {
        Debug.LogError("[" + m_channelName + "] " + message);
    }
}
