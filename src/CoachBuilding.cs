using System.Collections.Generic;

/// <summary>
/// The coach building: a number of slots that hired coaches fill.
/// </summary>
public class CoachBuilding
{
    private List<Coach> m_coaches;
    private int m_slots;

    public CoachBuilding(int slots, List<Coach> coaches)
    {
        m_slots = slots;
        m_coaches = coaches;
    }

    public int NumCoaches
    {
        get { return m_coaches.FindAll(c => c.IsUnlocked).Count; }
    }

    public int NumAvailableCoaches
    {
        get { return m_slots - NumCoaches; }
    }
}
