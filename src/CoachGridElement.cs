/*
 * Shows one coach as a grid cell. Init stores the coach, subscribes RefreshValues to the coach's
 * OnSkillLearned event and fills the cell straight away. A click passes the cell itself to
 * OnClickCallback. Locked coaches get a non-interactable button and have their level, bonus and
 * unlocked background hidden.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoachGridElement : MonoBehaviour 
{
    [SerializeField] private TextMeshProUGUI m_name;
    [SerializeField] private TextMeshProUGUI m_level;
    [SerializeField] private TextMeshProUGUI m_bonus;
    [SerializeField] private Image m_icon;
    [SerializeField] private Image m_unlockedBG;
    [SerializeField] private Button m_button;
    public Action<CoachGridElement> OnClickCallback;
    private Coach m_coach;

	public Button Button 
	{
		get { return m_button; }
	}

    public Coach Coach
    {
        get { return m_coach; }
    }

    public void Init(Coach coach)
    {
        m_coach = coach;
        // Subscribing before the first refresh keeps the cell current when a skill is learned
        // later.
        m_coach.OnSkillLearned += RefreshValues;
        RefreshValues();
    }

    public void Onclicked()
    {
        if (OnClickCallback != null)
            OnClickCallback.Invoke(this);
    }

    public void RefreshValues()
    {
        // CoachPopup.RefreshValues later overwrites this for locked coaches, making them clickable
        // while hire slots are free.
        m_button.interactable = m_coach.IsUnlocked;
        m_name.text = m_coach.Name;
        m_icon.sprite = m_coach.Icon;
        if (m_coach.IsUnlocked)
        {
            m_level.enabled = true;
            m_bonus.enabled = true;
            m_unlockedBG.enabled = true;

            m_level.text = string.Format(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_BUILDING_LEVEL"), m_coach.Level);
            // Boost is a fraction, so 0.125 is shown as "+12.50%".
            m_bonus.text = string.Format("+{0}%",(m_coach.Boost * 100f).ToString("0.00"));
        }
        else
        {
            m_level.enabled = false;
            m_bonus.enabled = false;
            m_unlockedBG.enabled = false;
        }
    }
}
