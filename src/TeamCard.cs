/*
 * Fills a team card's UI from a Team, a display name and the player's current guild, and can dim
 * the card. Init must run first: it sets the name, the club label and banner, the button state and
 * the stored callback, and hands the team to TeamStats. RefreshCard later redraws only the stats
 * and club parts. OnClicked forwards a click to whatever callback Init last stored.
 */
using System;
using Playground.Extension;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manages the display for a team e.g.
/// Team Banner
/// Team Name
/// Team stats
/// </summary>
public class TeamCard : MonoBehaviour
{
    public enum Disposition
    {
        Home,
        Away
    }
    
    [Header("Team")]
    [SerializeField]
    private TMPro.TextMeshProUGUI m_teamName;
    
    [SerializeField]
    private CanvasGroup m_canvasGroup;

    [SerializeField]
    private Image m_bannerImg;

    [SerializeField]
    private Image m_clubImg;

    [SerializeField]
    private Sprite m_bannerEmptySprite;
    
    [SerializeField]
    private TeamStats m_stats;
    
    [SerializeField]
    private TMPro.TextMeshProUGUI m_clubName;
    
    [Header("Button")]        
    [SerializeField]
    private Button m_selectionButton;
    private Action m_onSelectedCallback;
    
    public void ToggleTeamCard(bool enabled)
    {
        // Disabled cards stay visible at half opacity with their banner images hidden; button
        // interactivity is not changed here.
        m_canvasGroup.alpha = enabled ? 1 : 0.5f;

        if (m_bannerImg != null)
        {
            m_bannerImg.enabled = enabled;
        }
        
        if (m_clubImg != null)
        {
            m_clubImg.enabled = enabled;
        }
    }

    public void SetTeamName(string teamName)
    {
        if (m_teamName != null)
        {
            m_teamName.SetLocalisedText(teamName);
        }
    }

    private void InitClubUI()
    {
       // The club shown is always the current guild from GuildManager, not one taken from the Team
       // passed to Init.
       Guild clubInfo = GuildManager.Instance.GetGuild();

        if (clubInfo != null)
        {
            if (m_clubName != null)
            {
                m_clubName.SetLocalisedText(clubInfo.name);
            }
            
            if (m_clubImg != null)
            {
                // pennantIndex must be a valid index into GameData's ClubBanners array.
                m_clubImg.sprite = GameData.Instance.ClubBanners[(int)clubInfo.pennantIndex];
            }
        }
        else
        {
            if (m_clubName != null)
            {
                m_clubName.SetLocalisedText(MeltaLorLocalisation.Instance.GetLocalisedString("ID_NO_CLUB"));
            }
            if (m_clubImg != null)
            {
                m_clubImg.sprite = m_bannerEmptySprite;
            }
        }
    }
    
    public void Init(Team team, string teamName, bool canSelect = false, Action onSelectedCallback = null)
    {
        if (m_teamName != null)
        {
            m_teamName.SetLocalisedText(teamName);
        }

        InitClubUI();
        
        if (m_selectionButton != null)
        {
            m_selectionButton.interactable = canSelect;
            
            // If canSelect is false or no callback is given, any callback stored by an earlier
            // Init is left in place.
            if (canSelect && onSelectedCallback != null)
            {
                // The callback replaces any earlier one, so a click invokes only the latest.
                m_onSelectedCallback = onSelectedCallback;
            }
        }
        
        m_stats.Init(team);
    }

    public void RefreshCard()
    {
        m_stats.RefreshStats();
        InitClubUI();
    }

    public void OnClicked()
    {
        m_onSelectedCallback?.Invoke();
    }
}
