/*
 * Displays one coach skill row in one of three states. A learning skill shows a hurry cost in fury
 * points, a countdown and progress; a learned skill shows a compact row; an unlearned skill shows
 * its training price, learning time and currency icon. Init sets the layout for the current state
 * and runs again after a successful learn request. Update refreshes the countdown while online and
 * asks the coach to finish the skill once time runs out. OnActionClicked either confirms a paid
 * hurry or starts learning after a currency check.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CoachSkillElement : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_name;
    [SerializeField] private TextMeshProUGUI m_bonus;
    [SerializeField] private Button m_upgradeButton;
    [SerializeField] private Image m_upgradeCurrency;
    [SerializeField] private TextMeshProUGUI m_upgradeValue;
    [SerializeField] private TextMeshProUGUI m_upgradeTimer;
    [SerializeField] private TextMeshProUGUI m_upgradeLabel;
    [SerializeField] private Slider m_slider;
    [SerializeField] private TextMeshProUGUI m_progress;
    [SerializeField] private GameObject m_unlearnedGroup;
    [SerializeField] private GameObject m_learnedGroup;

    private CoachSkill m_skill;

    /// <summary>
    /// Stops a finish request from being sent every frame. The callback clears it whether or not
    /// the request failed, so an expired skill is retried afterwards.
    /// </summary>
    private bool m_finishSkillRequestSent = false;

    public void Init(CoachSkill skill)
    {
        this.gameObject.SetActive(true);
        m_skill = skill;
        m_name.SetLocalisedText(m_skill.Name);
        // Boost is a fraction, so 0.1 shows "+10%"; unlike the grid cell, no fixed number of
        // decimals is applied.
        m_bonus.SetLocalisedText(string.Format("+{0}%", m_skill.Boost * 100f));
        m_unlearnedGroup.SetActive(true);
        m_learnedGroup.SetActive(false);
        // Rows default to the taller unlearned height, and only the learned branch shrinks them to
        // 168.
        GetComponent<LayoutElement>().preferredHeight = 254;
        if (m_skill.IsLearning)
        {
            // Hurrying level 1 of a coin-priced skill is free. Otherwise the fury point price is
            // based on the minutes left, so 300 seconds left gives GetFuryPointsPrice(5).
            string priceText = m_skill.Level == 1 && m_skill.Currency == Currency.coins ? MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_FREE") : MonoSingleton<GameData>.Instance.GetFuryPointsPrice(m_skill.TimeLeft / 60f).ToString();
            m_upgradeValue.SetLocalisedText(priceText);
            m_upgradeTimer.SetLocalisedText(StringUtility.ConvertTime(TimeSpan.FromSeconds(m_skill.TimeLeft)));
            m_upgradeLabel.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_HURRY"));
            m_upgradeCurrency.sprite = MonoSingleton<GameData>.Instance.ShopData.GetCurrency(Currency.fury_points).Icon;
        }
        else
        {
            // Only Update moves the slider, and only while learning, so it is reset here.
            m_slider.value = 0;
            if (m_skill.IsLearned)
            {
                GetComponent<LayoutElement>().preferredHeight = 168;
                m_unlearnedGroup.SetActive(false);
                m_learnedGroup.SetActive(true);
            }
            else
            {
                m_upgradeValue.SetLocalisedText(m_skill.Price.ToString());
                m_upgradeTimer.SetLocalisedText(StringUtility.ConvertTime(TimeSpan.FromSeconds(m_skill.LearningTime)));
                m_upgradeLabel.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_TRAIN"));
                m_upgradeCurrency.sprite = MonoSingleton<GameData>.Instance.ShopData.GetCurrency(m_skill.Currency).Icon;
            }
        }
    }

    public void OnActionClicked()
    {
        if (m_skill.IsLearning)
        {
            string Message = MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_POPUP_HURRY");
            UIManager.Instance.ShowConfirmPopup(string.Format(Message, m_skill.Name),
                                                (popup) =>
                                                {
                                                    // Currency is checked when the player confirms,
                                                    // priced on the time left at that moment; a free
                                                    // hurry needs none.
                                                    if ((m_skill.Level == 1 && m_skill.Currency == Currency.coins) || MonoSingleton<User>.Instance.Inventory.HasEnoughCurrency(Currency.fury_points, MonoSingleton<GameData>.Instance.GetFuryPointsPrice(m_skill.TimeLeft / 60f)))
                                                    {
                                                        // The confirm popup closes only once the request
                                                        // answers. Errors here are shown as given, not
                                                        // localised as in the learn branch.
                                                        m_skill.Coach.HurrySkill(m_skill, (error) =>
                                                        {
                                                            popup.Hide();
                                                            if (error != null) 
                                                            {
                                                                UIManager.Instance.ShowMessagePopup("Error", error);
                                                            }
                                                        });
                                                    }
                                                    else
                                                    {
                                                        popup.Hide();
                                                        UIManager.Instance.ShowNoCurrencyPopup(m_skill.Name, Currency.fury_points);
                                                    }
                                                });
        }
        else
        {
            // The price is checked here before the request is sent. On success, Init redraws the
            // row, which shows the learning state if the skill now reports IsLearning.
            if (MonoSingleton<User>.Instance.Inventory.HasEnoughCurrency(m_skill.Currency, m_skill.Price))
            {
                m_skill.Coach.LearnSkill(m_skill, (error) =>
                {
                    if (error == null)
                    {
                        Init(m_skill);
                    } 
                    else 
                    {
                        UIManager.Instance.ShowMessagePopup("Error", MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(error));
                    }
                });

            }
            else 
            {
                UIManager.Instance.ShowNoCurrencyPopup(m_skill.Name, m_skill.Currency);
            }
        }

    }

    void Update()
    {
        // While offline, the timer and price stay frozen and no finish request is sent.
        if (!Playground.App.Manager.IsOnline)
        {
            return;
        }
        if (m_skill.IsLearning)
        {
            // Clamping keeps the timer from showing negative time and caps progress at 100%. With
            // 30 s left of 120 s, p = 0.75 and the label shows "75%".
            float time = Mathf.Max(0, m_skill.TimeLeft);
            m_upgradeTimer.SetLocalisedText(StringUtility.ConvertTime(TimeSpan.FromSeconds(time)));
            string priceText = m_skill.Level == 1 && m_skill.Currency == Currency.coins ? MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_FREE") : MonoSingleton<GameData>.Instance.GetFuryPointsPrice(m_skill.TimeLeft / 60f).ToString();
            m_upgradeValue.SetLocalisedText(priceText);
            float p = 1 - time / m_skill.LearningTime;
            m_slider.value = p;
            m_progress.SetLocalisedText(string.Format("{0}%", (p * 100).ToString("0")));

            // Uses the unclamped TimeLeft, so the request goes out only once time has actually
            // passed zero.
            if (!m_finishSkillRequestSent && m_skill.TimeLeft < 0)
            {
                m_finishSkillRequestSent = true;
                m_skill.Coach.FinishLearnSkill(m_skill, (error) => 
                {
                    m_finishSkillRequestSent = false;
                });
            }
        }
    }
}
