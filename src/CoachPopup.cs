/*
 * Runs the coach popup. Awake builds one grid cell per user coach, puts it under the unlocked or
 * locked container, and subscribes to its clicks and skill events. The popup switches between the
 * grid (ShowAllCoaches, run on every enable) and a detail view of m_currentCoach
 * (ShowCurrentCoach). Clicking an unlocked coach opens its details, while clicking a locked one
 * tries to hire it and moves the cell on success. The next and previous buttons cycle through
 * unlocked coaches and wrap around at the ends.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoachPopup : MonoBehaviour
{
    [SerializeField] private DOTweenAnimation m_closeAnimation;

    [SerializeField] private GameObject m_coaches;
    [SerializeField] private CoachGridElement m_coachPrefab;
    [SerializeField] private TextMeshProUGUI m_availableCoaches;
    [SerializeField] private Transform m_unlockedCoachedContainer;
    [SerializeField] private Transform m_lockedCoachedContainer;
	
	[SerializeField] private GameObject m_curentCoachContent;
	[SerializeField] private List<CoachSkillElement> m_skills;

    [SerializeField] private TextMeshProUGUI m_coachName;
    [SerializeField] private TextMeshProUGUI m_coachLevel;
    [SerializeField] private TextMeshProUGUI m_coachBonus;
    [SerializeField] private Image m_coachIcon;

    [SerializeField] private GameObject m_prevButton;
    [SerializeField] private GameObject m_navButtons;

    private List<CoachGridElement> m_coachList = new List<CoachGridElement>();
    private Coach m_currentCoach;
    public Action<CoachGridElement> OnHireCoach;
    public Action<CoachGridElement> OnShowCurrentCoach;
    public Action OnCloseCallback;

    public List<CoachGridElement> CoachList
    {
        get { return m_coachList; }
    }

	public List<CoachSkillElement> CoachSkillElements 
	{
		get {return m_skills;}
	}
	
    private void Awake()
    {
        // Awake runs once, so if no user exists at that point the grid stays empty for the popup's
        // lifetime.
        if (MonoSingleton<User>.Instance == null) return;
        
        for (int i = 0; i < MonoSingleton<User>.Instance.Coaches.Count; i++)
        {
            Coach c = MonoSingleton<User>.Instance.Coaches[i];
            CoachGridElement el = Instantiate(m_coachPrefab, c.IsUnlocked ? m_unlockedCoachedContainer : m_lockedCoachedContainer);
            el.Init(c);
            el.OnClickCallback += OnCoachClicked;
            // The popup also listens to each coach so that an open detail view redraws after a
            // skill is learned.
            c.OnSkillLearned += OnSkillLearned;
            m_coachList.Add(el);
        }
    }

    private void OnEnable()
    {
        ShowAllCoaches();
    }

    public void Show(Action onCloseCallback)
    {
        // Assigning Callback sets Hide as the back-button handler, and Hide removes it again.
        UIManager.Instance.InputManager.AndroidBackButtonCallbacks.Callback = Hide;
        OnCloseCallback = onCloseCallback;
        this.gameObject.SetActive(true);
        m_closeAnimation.DORestartById("open");
        RefreshValues();
    }

    private void RefreshValues()
    {
        int available = MonoSingleton<User>.Instance.CoachBuilding.NumAvailableCoaches;
        m_availableCoaches.text = string.Format(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_COACHES_AVAILABLE"), available);
        for (int i = 0; i < m_coachList.Count; i++)
        {
            CoachGridElement el = m_coachList[i];
            // Locked cells stay clickable only while the building has free coach slots; with 0
            // available, only unlocked coaches respond.
            el.Button.interactable = el.Coach.IsUnlocked || available > 0;
        }
    }

    private void OnCoachClicked(CoachGridElement cge)
    {
        if (cge.Coach.IsUnlocked)
        {
            m_currentCoach = cge.Coach;
            ShowCurrentCoach();
        }
        else
        {
            // Hire reports null on success; otherwise it passes an error key, which is localised
            // for the message popup.
            cge.Coach.Hire((error) =>
            {
                if (error == null)
                {
                    // Passing false keeps the cell's local layout values when it moves into the
                    // unlocked container.
                    cge.transform.SetParent(m_unlockedCoachedContainer, false);
                    cge.RefreshValues();
                    // Recount the free slots, because a hire can use up the last one and leave the
                    // remaining locked cells disabled.
                    RefreshValues();
                }
                else
                {
                    UIManager.Instance.ShowMessagePopup("Error", MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(error));
                }
            });
        }
    }

    private void OnSkillLearned()
    {
        // Every coach raises this event, but only the detail view needs redrawing, and it always
        // shows the current coach.
        if (m_currentCoach != null)
        {
            ShowCurrentCoach();
        }
    }

    public void Hide()
    {
        // Hide does not play a close animation; it deactivates the popup at once through
        // OnCloseAnimationFinished.
        UIManager.Instance.InputManager.AndroidBackButtonCallbacks.Remove(Hide);
        OnCloseAnimationFinished();
    }

    public void OnCloseAnimationFinished()
    {
        this.gameObject.SetActive(false);
        if (OnCloseCallback != null)
            OnCloseCallback.Invoke();
    }

    private void ShowCurrentCoach()
    {
        // Navigation buttons appear only when the building has more than one coach.
        m_navButtons.SetActive(MonoSingleton<User>.Instance.CoachBuilding.NumCoaches > 1);
        m_prevButton.SetActive(true);
        m_coaches.SetActive(false);
        m_curentCoachContent.SetActive(true);
        m_coachName.text = m_currentCoach.Name;
        m_coachLevel.text = string.Format(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_BUILDING_LEVEL"), m_currentCoach.Level);
        m_coachBonus.text = string.Format("+{0}%", (m_currentCoach.Boost * 100f).ToString("0.00"));
        m_coachIcon.sprite = m_currentCoach.Icon;
        
		// Every skill row is hidden first, then one row per level skill is initialised (Init
		// re-activates it), so m_skills must hold at least as many rows as the coach has level
		// skills.
		for (int i = 0; i < m_skills.Count; i++)
        {
			m_skills[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_currentCoach.LevelSkills.Count; i++)
        {
            m_skills[i].Init(m_currentCoach.LevelSkills[i]);
        }
    }

    public void ShowAllCoaches()
    {
        m_prevButton.SetActive(false);
        m_coaches.SetActive(true);
        m_curentCoachContent.SetActive(false);
        // Clearing the current coach makes OnSkillLearned ignore events while the grid is showing.
        m_currentCoach = null;
    }

    public void SelectNextCoach()
    {
        Coach next = null;
        // Searches forward from the current coach for the next unlocked one, then wraps to the
        // start. With A unlocked, B locked, C unlocked and C current at index 2, the forward loop
        // finds nothing and the wrap finds A.
        int index = MonoSingleton<User>.Instance.Coaches.IndexOf(m_currentCoach);
        for (int i = index + 1; i < MonoSingleton<User>.Instance.Coaches.Count; i++)
        {
            if (MonoSingleton<User>.Instance.Coaches[i].IsUnlocked)
            {
                next = MonoSingleton<User>.Instance.Coaches[i];
                break;
            }
        }

        if (next == null)
        {
            for (int i = 0; i < index; i++)
            {
                if (MonoSingleton<User>.Instance.Coaches[i].IsUnlocked)
                {
                    next = MonoSingleton<User>.Instance.Coaches[i];
                    break;
                }
            }
        }
        
        // If no other coach is unlocked, the current coach stays selected and is simply redrawn.
        if (next != null)
            m_currentCoach = next;
        ShowCurrentCoach();
    }

    public void SelectPrevCoach()
    {
        Coach next = null;
        // Mirrors SelectNextCoach: it searches backwards, then wraps from the end down to just
        // past the current index.
        int index = MonoSingleton<User>.Instance.Coaches.IndexOf(m_currentCoach);
        for (int i = index - 1; i >= 0; i--)
        {
            if (MonoSingleton<User>.Instance.Coaches[i].IsUnlocked)
            {
                next = MonoSingleton<User>.Instance.Coaches[i];
                break;
            }
        }

        if (next == null)
        {
            for (int i = MonoSingleton<User>.Instance.Coaches.Count - 1; i > index; i--)
            {
                if (MonoSingleton<User>.Instance.Coaches[i].IsUnlocked)
                {
                    next = MonoSingleton<User>.Instance.Coaches[i];
                    break;
                }
            }
        }

        if (next != null)
            m_currentCoach = next;
        ShowCurrentCoach();
    }
}
