/// <summary>
/// Event channels for PMEventHandlerManager: main menu and in-game.
/// </summary>
public enum eEventChannel
{
    eMainMenu,
    eInGame
}
