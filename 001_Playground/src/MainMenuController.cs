using UnityEngine;

public class MainMenuController : MonoSingleton<MainMenuController>
{
    [SerializeField] private ClubsPanel m_clubsPanel;

    public ClubsPanel ClubsPanel
    {
        get { return m_clubsPanel; }
    }
}
