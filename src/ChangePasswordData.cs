/// <summary>
/// Carries a user id with old, new and confirmation password strings.
/// </summary>
public class ChangePasswordData
{
    public string userId;
    public string oldPassword;
    public string newPassword;
    public string confirmPassword;

}
