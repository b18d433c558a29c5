/*
 * The values follow the order of the screen prefabs. Inserting or reordering a value shifts every
 * later index, so the screens array must change to match.
 */
namespace Ludo
{
    /// <summary>MainMenuController's screens: the value is the index of the prefab in screens.</summary>
    public enum MainMenuScreens
    {
        /// <summary>
        /// Splash is zero, the default value of an unset field.
        /// </summary>
        Splash,
        MainMenu,
        LudoMenu,
        Registration,
        Message,
        LoadingScreen,
        FetchingData,
        ColorSelection,
        OfflineColorSelection,
        LocalPlayerSelection,
        Settings,
        LeaderBoard,
        AssetStore,
        BuddyScreen,
        Tournament,
        PayoutManagement,
        KYC,
        TransactionHistory,
        Profile,
        PlayerProfileMenu,
        RefferRecord,
        Support,
        SpinWheel,
        HowToPlay,
        History,
        Privacy,
        Notifications
    }
}
