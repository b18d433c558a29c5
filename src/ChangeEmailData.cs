/// <summary>
/// Plain carrier of public string fields: current email, replacement email and password.
/// </summary>
public class ChangeEmailData
{
    public string old_emailId;
    public string updated_emailId;
    public string password;

}
