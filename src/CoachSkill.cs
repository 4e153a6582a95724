using Playground.App;

/// <summary>
/// One level skill of a coach: paid for, learned over LearningTime seconds of server time.
/// </summary>
public class CoachSkill
{
    private long m_startTime;

    public string Name { get; set; }
    public float Boost { get; set; }
    public int Level { get; set; }
    public Currency Currency { get; set; }
    public int Price { get; set; }
    public float LearningTime { get; set; }
    public bool IsLearning { get; private set; }
    public bool IsLearned { get; private set; }
    public Coach Coach { get; set; }

    public float TimeLeft
    {
        get { return IsLearning ? LearningTime - (Manager.ServerNowUtc - m_startTime) / 1000f : LearningTime; }
    }

    public void StartLearning()
    {
        m_startTime = Manager.ServerNowUtc;
        IsLearning = true;
    }

    public void SetLearned()
    {
        IsLearning = false;
        IsLearned = true;
    }
}
