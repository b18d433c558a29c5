namespace Ludo
{
    /// <summary>
    /// One value a Ludo server request; WebServices posts each to GameConstant.GAME_URLS at the value's
    /// number, so every value is pinned to its address there.
    /// </summary>
    public enum RequestType
    {
        Registration = 0,
        Login = 1,
        OtpVerification = 2,
        ResendOtp = 3,
        ForgotPassword = 4,
        UpdateDeviceId = 5,
        UpdateProfile = 6,
        ChangePassword = 7,
        GetKycDetails = 8,
        GetTransactionHistoryData = 10,
        GetRoomDetails = 12,
        UpdatePlayerProgressData = 13,
        GetplayerProgressData = 14,
        Report = 15,
        WithdrawBank = 17,
        WithdrawPaytm = 18,
        GetAdminPercent = 19,
        GetGameVersion = 21,
        GetMaintenance = 22,
        UpdateReferBalance = 24,
        GetCoupan = 25,
        GetSpinPrices = 26,
        ClaimSpinPrice = 27,
        GetSettings = 28,
        GetMyReferRecord = 29,
        GetGameRecord = 30,
        GetListOfTournaments = 32,
        GetRegisteredTournamentLists = 33,
        RegistereToTournament = 34,
        UnregisterTournament = 35,
        GetTournamentWinnersList = 36,
        GetServerTime = 37
    }
}
