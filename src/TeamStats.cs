/*
 * Writes a Team's computed ratings into three labels. Init must run before RefreshStats, which
 * reads the team again on each call, so changes to the squad show after a refresh.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a team's overall, attack and defence ratings.
/// </summary>
public class TeamStats : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_overall;
    [SerializeField] private TextMeshProUGUI m_attack;
    [SerializeField] private TextMeshProUGUI m_defence;

    private Team m_team;

    public void Init(Team team)
    {
        m_team = team;
        RefreshStats();
    }

    public void RefreshStats()
    {
        m_overall.text = m_team.Overall.ToString();
        m_attack.text = m_team.Attack.ToString();
        m_defence.text = m_team.Defence.ToString();
    }
}
