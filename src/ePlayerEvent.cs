/// <summary>
/// Player events; StateTeamCore acts only on receiving the ball and on the end of a dribble.
/// </summary>
public enum ePlayerEvent
{
    eReceiveBall,
    eDribbleProgress,
    eDribbleFinished,
    eLostBall
}
