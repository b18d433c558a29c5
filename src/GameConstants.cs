/*
 * Holds compile-time timing, gameplay, layout and networking constants, plus a static table of
 * endpoint addresses built by joining base addresses with route names. Every member is const or
 * static, so code reads them through the class name without needing an instance of this component.
 */
using UnityEngine;

public class GameConstants : MonoBehaviour
{
    #region Animation Constabts
    public const float SPLASH_SCREEN_DURATION = 2f;
    public const float OUT_ANIMATION_TIME = 0.5f;
    public const float IN_ANIMATION_TIME = 0.4f;
    public const float NEXT_SCREEN_COME_DELAY = 0.2f;
    #endregion

    #region PlayTime Constants
    public const int TURN_TIMER = 45;
    public const int MAX_CARDS_POINT = 80;
    public const int CARD_SBMIT_TIMER_LIMIT = 30;
    public const int RESULT_SCREEN_TIMER_LIMIT = 20;
    public const int PLAYER_TURN_BUFFER_TIME = 3;
    public const int CARD_SUBMIT_BUFFER_TIME = 5;
    public const int CARDS_COUNT_FOR_PLAYERS = 13;
    public const int TOP_CARD_LAYER = 30;
    #endregion

    #region PlayArea Constants
    public const float CARD_GROUP_PADDING = 0.053f;
    public const float CARD_GROUP_SCALE_FACTOR = 0.2885f;
    public const float DISTANCE_BETWEEN_CARDS = 1.3f;
    public const float DISTANCE_BETWEEN_CARDS_GROUP = 2.2f;
    public const float MAX_MOVEMENT_FOR_DRAG = 20f;
    public const float SELECTED_CARD_UPWARD_POS = 0.5f;
    public const float CARD_MOVE_ANIMATION_DURATION = 0.3f;
    #endregion

    #region Other Constants
    public const float TABLE_NOTIFICATION_DELAY = 4f;
    public const int MINIMUM_AMOUNT_TO_WITHDRAW = 5;
    public const string DROP_CONSTANT = "drop";
    public const string GAME_PLATFORM = "custom";
    public const string FACEBOOK_LOGIN_TYPE = "Facebook";
    /// <summary>
    /// The timeout limit is a float, so it can hold fractional values. The retry limit is an int,
    /// so retries are counted in whole attempts.
    /// </summary>
    public const float API_TIME_OUT_LIMIT = 15;
    public const int API_RETRY_LIMIT = 1;
    public const int INTERNET_CHECK_INTERVAL = 3;
    public const float PROGRESS_BAR_UPDATE_DELAY = 0.1f;
    public const float MAX_WAITING_TIME_TO_START_RECONNECT_PROTOCOl = 4f;
    #endregion

    #region GAME Constants
    /// <summary>
    /// Selects one member of the GamePackage enum at compile time. Const values are baked into the
    /// code that reads them, so changing this needs a rebuild.
    /// </summary>
    public const GamePackage GAME_PACKAGE = GamePackage.RockRummy;
    public const string GAME_PORTAL_URL = "";


    public const string andarbahar_socket_url = "https://andarbahar.gameserver.example";
    public const string dragon_vs_tiger_socket_url = "https://dvst.gameserver.example";
    public const string teenpatti_socket_url = "gameserver.example";
    public const string Rummy_socket_url = "https://rummy.gameserver.example";
    public const string Ludo_socket_url = "https://ludo.gameserver.example";
    public const string _7updown_socket_url = "https://7updown.gameserver.example";

    public const string COMMON_API_URL = "Http://203.0.113.10:3005";
    public const string NORMAL_GAMES_URL = "https://node.gameserver.example/";
    public const string TOURNAMAMENT_URL = "http://203.0.113.10:3032/";
    /// <summary>
    /// Has no trailing slash, unlike NORMAL_GAMES_URL and TOURNAMAMENT_URL. So every route appended
    /// to it, here and in GAME_URLS, starts with its own slash.
    /// </summary>
    public const string PAYMENT_BASE_URL = "https://payment.gameserver.example/index.php";
    /// <summary>
    /// Built by const concatenation from PAYMENT_BASE_URL, so changing the base address moves this
    /// one too.
    /// </summary>
    public const string PAYTM_PAYMENT_URL = PAYMENT_BASE_URL + "/Paytm/pay_by_paytm/";

    /// <summary>
    /// Built when the type is first initialized, with each element joining one of the base
    /// constants to a route name. The trailing numbers mark each element's zero-based position, so
    /// inserting or removing an entry shifts every later index. The same route appears at positions
    /// 4 and 6, and again at 15 and 30, so each of those pairs yields an identical address.
    /// </summary>
    public static string[] GAME_URLS = new string[]
   {
            NORMAL_GAMES_URL + "getApiToken",  //0
            NORMAL_GAMES_URL + "signUp",  //1
            NORMAL_GAMES_URL + "login",   //2
            NORMAL_GAMES_URL + "OtpVerify",     //3
            NORMAL_GAMES_URL + "resendOtp",  //4
            NORMAL_GAMES_URL + "getSettings", //5
            NORMAL_GAMES_URL + "resendOtp", //6
             NORMAL_GAMES_URL + "changePassword", //7
            NORMAL_GAMES_URL + "GetUserDataByEmail", //8
            NORMAL_GAMES_URL + "updateProfile",   //9
             NORMAL_GAMES_URL + "getrummyrooms", //10
            NORMAL_GAMES_URL + "updateplayerProgress", //11
            NORMAL_GAMES_URL + "getplayerProgress",  //12
            NORMAL_GAMES_URL + "getWithdrawAmountLimit", //13
             NORMAL_GAMES_URL + "sendRedeemRequest", //14
            NORMAL_GAMES_URL + "getTournaments", //15
            NORMAL_GAMES_URL + "updateGameTable", // 16
             NORMAL_GAMES_URL + "getSupport", // 17
            NORMAL_GAMES_URL + "addSupport", //18
            PAYMENT_BASE_URL + "/Kyc/addKyc", //19
            PAYMENT_BASE_URL + "/Kyc/getKyc", // 20
             NORMAL_GAMES_URL + "myReferrRecord", // 21
            NORMAL_GAMES_URL + "getGameHistory", // 22
             NORMAL_GAMES_URL + "updateDevice", // 23
             NORMAL_GAMES_URL + "addSpinWheel", // 24
              PAYMENT_BASE_URL + "/Withdraw/addWithdrawAmount", // 25
              NORMAL_GAMES_URL + "getCoupons", // 26
              NORMAL_GAMES_URL + "rummyleaderboard", // 27
              NORMAL_GAMES_URL + "transition",  // 28
              NORMAL_GAMES_URL + "updateReferToBalance", // 29
              NORMAL_GAMES_URL + "getTournaments",  // 30
              TOURNAMAMENT_URL + "getTournamentListByUserId", //31
              TOURNAMAMENT_URL + "tournamentRegistration",  //32
              TOURNAMAMENT_URL + "tournamentUnRegistration", // 33
              TOURNAMAMENT_URL + "getTournamentUsers", //34
              TOURNAMAMENT_URL + "getCurrentTime",   //35
              TOURNAMAMENT_URL + "winnerList",  // 36
              NORMAL_GAMES_URL + "getSpinPrices",  // 37
              NORMAL_GAMES_URL + "bonusAdd"  //38
   };

    #endregion
}
