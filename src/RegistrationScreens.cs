/// <summary>
/// A registration screen enum in the global namespace, apart from Ludo's, holding only
/// FORGOT_PASSWORD.
/// </summary>
public enum RegistrationScreens
{
    FORGOT_PASSWORD
}
