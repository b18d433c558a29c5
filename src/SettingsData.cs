/// <summary>
/// Holds a player's settings. Two toggles live in the settings array and are read through isMusicOn
/// and notification by SettingsType index; the rest are separate bool fields that default to true.
/// CallChatEVent pushes the current gameChat value to static OnChatOnEvent subscribers.
/// </summary>
[System.Serializable]
public class SettingsData
{
    /// <summary>
    /// isMusicOn and notification index this array by SettingsType, so it must be non-null and hold
    /// at least two entries before they are used.
    /// </summary>
    public bool[] settings;
    public bool isSfxOn = true;
    public bool vibration = true;
    public bool gameChat = true;
    public bool OnlineStatus = true;
    public bool BuddyRequest = true;
    public bool FriendsNotification = true;

    /// <summary>Raised by CallChatEVent with the gameChat setting.</summary>
    public static event System.Action<bool> OnChatOnEvent;

    /// <summary>Ludo's name for settings[BackgroundSoundSettings].</summary>
    public bool isMusicOn
    {
        get { return settings[(int)SettingsType.BackgroundSoundSettings]; }
        set { settings[(int)SettingsType.BackgroundSoundSettings] = value; }
    }

    /// <summary>Ludo's name for settings[NotificationSettings].</summary>
    public bool notification
    {
        get { return settings[(int)SettingsType.NotificationSettings]; }
        set { settings[(int)SettingsType.NotificationSettings] = value; }
    }

    public void CallChatEVent()
    {
        OnChatOnEvent?.Invoke(gameChat);
    }
}
