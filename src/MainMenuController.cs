using System.Collections.Generic;
using UnityEngine;

public class MainMenuController : MonoSingleton<MainMenuController>
{
    [SerializeField] private ClubsPanel m_clubsPanel;
    [SerializeField] private BagElement m_bagRevealPopup;

    public ClubsPanel ClubsPanel
    {
        get { return m_clubsPanel; }
    }

    /// <summary>
    /// Drops the bag holding the rewards; each revealed item counts it down and closing hides it.
    /// </summary>
    public void ShowBagRevealPopup(string bagId, Dictionary<string, ShopReward> rewards, string bagReveal)
    {
        m_bagRevealPopup.gameObject.SetActive(true);
        m_bagRevealPopup.SetQuantity(rewards.Count);
        m_bagRevealPopup.OnRevealItemCallback = m_bagRevealPopup.DecrementQuantity;
        m_bagRevealPopup.OnCloseCallback = () => m_bagRevealPopup.gameObject.SetActive(false);

        MonoSingleton<DeltaDNAController>.Instance.BagRevealed(bagReveal, bagId);
    }
}
