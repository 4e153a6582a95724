/*
 * A panel that exposes its serialized club chat options to other code, read-only.
 */
using UnityEngine;

public class ClubsPanel : MonoBehaviour
{
    [SerializeField] private ClubChatOptions m_clubChatOptions;

    public ClubChatOptions ClubChatOptions
    {
        get { return m_clubChatOptions; }
    }
}
