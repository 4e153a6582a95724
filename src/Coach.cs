/*
 * A hireable coach whose level and boost are derived from its learned skills, with hiring and
 * paying going through the user's coach building and inventory. LearnSkill spends the skill's
 * currency and starts its timer. FinishLearnSkill ends it once the timer runs out, or HurrySkill
 * pays fury points to end it early. Both of those go through SkillLearned, which raises
 * OnSkillLearned. Every operation reports a localisation id to onDone on refusal or failure, and
 * null on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A coach the user can hire into a free building slot; every learned level skill raises its level
/// and adds its boost.
/// </summary>
public class Coach
{
    public string Id { get; set; }
    public string Name { get; set; }
    public float BaseBoost { get; set; }
    public bool IsUnlocked { get; set; }
    public List<CoachSkill> LevelSkills { get; set; }
    public Sprite Icon { get; set; }
    public event Action OnSkillLearned;

    public int Level
    {
        // With 2 of 3 skills learned, the level is 3.
        get { return 1 + LevelSkills.FindAll(s => s.IsLearned).Count; }
    }

    public float Boost
    {
        get
        {
            // A base of 0.1 plus two learned skills of 0.05 each gives 0.2.
            float boost = BaseBoost;
            foreach (CoachSkill s in LevelSkills)
            {
                if (s.IsLearned)
                    boost += s.Boost;
            }
            return boost;
        }
    }

    public void Hire(Action<string> onDone)
    {
        // Hiring is refused both for a coach already hired and when every building slot is taken.
        if (IsUnlocked || MonoSingleton<User>.Instance.CoachBuilding.NumAvailableCoaches <= 0)
        {
            onDone("ID_NO_COACH_SLOTS");
            return;
        }
        IsUnlocked = true;
        onDone(null);
    }

    /// <summary>
    /// Skills are learned in order, one at a time: the one before must be learned.
    /// </summary>
    public void LearnSkill(CoachSkill skill, Action<string> onDone)
    {
        int index = LevelSkills.IndexOf(skill);
        // Skills must be learned in list order, so the skill at index 2 needs index 1 learned.
        if (!IsUnlocked || skill.IsLearning || skill.IsLearned || (index > 0 && !LevelSkills[index - 1].IsLearned))
        {
            onDone("ID_SKILL_LOCKED");
            return;
        }
        MonoSingleton<User>.Instance.Inventory.Spend(skill.Currency, skill.Price, (error) =>
        {
            // The timer starts only after the spend succeeds; the error is passed on either way.
            if (error == null)
                skill.StartLearning();
            onDone(error);
        });
    }

    public void HurrySkill(CoachSkill skill, Action<string> onDone)
    {
        if (!skill.IsLearning)
        {
            onDone("ID_SKILL_NOT_LEARNING");
            return;
        }
        // First-level coin skills are hurried for free. Otherwise the price comes from the minutes
        // left, so 300 s left prices 5 minutes.
        int price = skill.Level == 1 && skill.Currency == Currency.coins ? 0 : MonoSingleton<GameData>.Instance.GetFuryPointsPrice(skill.TimeLeft / 60f);
        MonoSingleton<User>.Instance.Inventory.Spend(Currency.fury_points, price, (error) =>
        {
            if (error == null)
                SkillLearned(skill);
            onDone(error);
        });
    }

    public void FinishLearnSkill(CoachSkill skill, Action<string> onDone)
    {
        // A skill finishes only once its timer has run out.
        if (!skill.IsLearning || skill.TimeLeft > 0)
        {
            onDone("ID_SKILL_NOT_READY");
            return;
        }
        SkillLearned(skill);
        onDone(null);
    }

    private void SkillLearned(CoachSkill skill)
    {
        skill.SetLearned();
        if (OnSkillLearned != null)
            OnSkillLearned();
    }
}
