public enum eMainMenuEvents
{
    eSetRegion
}
