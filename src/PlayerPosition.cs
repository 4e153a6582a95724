/// <summary>
/// Position types a formation assigns; IsGKP tests for GK.
/// </summary>
public enum PlayerPosition
{
    GK,
    DEF,
    MID,
    STK
}
