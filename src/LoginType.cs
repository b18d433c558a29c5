/// <summary>
/// How the player signs in. The sign-in with mobile number (or e-mail) and password has several names
/// in the code (NORMAL, Phone, phone, mobile, Mobile, email, manual): all are one value.
/// </summary>
public enum LoginType
{
    NORMAL,
    Phone = NORMAL,
    phone = NORMAL,
    mobile = NORMAL,
    Mobile = NORMAL,
    email = NORMAL,
    manual = NORMAL,
    facebook,
    google
}
