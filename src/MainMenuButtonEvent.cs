/// <summary>
/// Buttons on the main menu that MainMenuController.HandleUiEvents switches on.
/// </summary>
public enum MainMenuButtonEvent
{
    QUIT_GAME,
    PRIVATE_TABLE,
    ADD_CASH
}
