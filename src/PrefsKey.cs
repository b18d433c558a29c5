/// <summary>
/// Keys that PlayerPrefsData saves values under; SetTableId uses TableId and PreviousMatchDetails.
/// </summary>
public enum PrefsKey
{
    Settings,
    PersonalDetails,
    BackSideCardIndex,
    FrontSideCardIndex,
    UserId,
    PlayerProgressData,
    LoginType,
    SelectedTableIndex,
    SelectedAmbienceIndex,
    TableId,
    PreviousMatchDetails,
    AI_Data,
    LudoMatchDetails
}
