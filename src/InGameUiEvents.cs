/// <summary>
/// Button events routed through InGameUiManager.HandleUiEvents, where Discard and Finish share one
/// branch.
/// </summary>
public enum InGameUiEvents
{
    Leave_Room,
    Settings,
    Chat,
    Drop,
    Sort,
    Group,
    Discard,
    Finish
}
