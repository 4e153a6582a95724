/// <summary>
/// Four relative sides: left, right, front and behind.
/// </summary>
public enum PlayerQuadSpace
{
    eLeft,
    eRight,
    eFront,
    eBehind
}
