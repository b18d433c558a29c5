/// <summary>
/// Profile screens, with none first, so it is the enum's default value of 0.
/// </summary>
public enum profile_screens_enums
{
    none,
    support,
    withdraw,
    transaction,
    kyc
}
