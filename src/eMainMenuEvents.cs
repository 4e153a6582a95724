/// <summary>
/// Main-menu channel events; setting the region is the only one.
/// </summary>
public enum eMainMenuEvents
{
    eSetRegion
}
