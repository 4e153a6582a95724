/// <summary>
/// Events sent on the eInGame channel, such as pause and impact moves.
/// </summary>
public enum eInGameChannelEvents
{
    eImpactMeterState,
    eInitiateImpactShot,
    eInitiateImpactTackle,
    ePauseSimulation,
    ePlayCard,
    ePlayerMeterInteracted,
    eDabEnd
}
