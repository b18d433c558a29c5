public enum LoginType
{
    NORMAL,
    Phone = NORMAL,
    facebook,
    google
}
