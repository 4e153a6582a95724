/// <summary>
/// Ball-carrier actions that are placed under the action key of a query result.
/// </summary>
public enum ePlayerAction
{
    eDribble,
    ePass,
    eShoot
}
