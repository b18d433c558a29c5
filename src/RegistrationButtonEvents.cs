/// <summary>
/// Names the one registration button event, ClOSE_POPUP, whose value is 0.
/// </summary>
public enum RegistrationButtonEvents
{
    ClOSE_POPUP
}
