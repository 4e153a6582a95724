using System.Collections.Generic;

/// <summary>
/// The coach building: a number of slots that hired coaches fill.
/// </summary>
public class CoachBuilding
{
    private List<Coach> m_coaches;

    public int Slots { get; private set; }

    public CoachBuilding(int slots, List<Coach> coaches)
    {
        Slots = slots;
        m_coaches = coaches;
    }

    public int NumCoaches
    {
        get { return m_coaches.FindAll(c => c.IsUnlocked).Count; }
    }

    public int NumAvailableCoaches
    {
        get { return Slots - NumCoaches; }
    }
}
