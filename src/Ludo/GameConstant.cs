/*
 * Holds shared game settings as public constants: token count and speeds, animation and turn
 * timings, network retry limits, server response codes, transaction type codes and the server
 * addresses. It also builds GAME_URLS, a static array of request endpoints that code reads by
 * index. Nothing here changes at run time except the GAME_URLS array, which is static but not
 * readonly.
 */
using UnityEngine;

namespace Ludo
{
public class GameConstant : MonoBehaviour
{
    /// <summary>
    /// The tokens each player owns.
    /// </summary>
    public const int TOTAL_TOKENS = 4;

    public const float TOKEN_FORWARD_SPEED = 0.2f;
    public const float TOKEN_BACKWARD_SPEED = 0.02f;
    public const float TOKEN_SCALE_SPEED = 0.2f;

    public const float DICE_ANIMATION_DELAY = 0.02f;

    public const float LOADING_DELAY_AFTER_MINIMIZE = 3f;
    /// <summary>
    /// Whole-number turn length, kept apart from the float delays around it.
    /// </summary>
    public const int USER_TURN_TIME = 20;
    public const float TURN_SWITCH_DELAY_OFFLINE = 0.5f;
    public const float TURN_SWITCH_DELAY_ONLINE = 0.1f;

    public const float POS_VALIDATE_DELAY = 0.1f;
    public const float BUFFER_TIME_TO_SEND_DATA = 3f;
    public const float RECONNECT_DELAY = 3f;

    public const int TOKEN_DEFAULT_LAYER_INDEX = 10;

    /// <summary>
    /// Count of positions on the shared track.
    /// </summary>
    public const int TOTAL_GLOBAL_POS = 52;
    /// <summary>
    /// These single-letter markers are kept short.
    /// </summary>
    public const string MESSAGE_IDENTIFIER_TEXT = "m";
    public const string GIFT_IDENTIFIER_TEXT = "c";
    public const float OUT_ANIMATION_TIME = 0.5f;
    public const float IN_ANIMATION_TIME = 0.4f;

    public const float NEXT_SCREEN_COME_DELAY = 0.2f;

    public const float SPLASH_SCREEN_DELAY = 2f;

    public const float MESSAGE_POPUP_ACTIVE_DURATION = 3f;
    public const float GIFT_ICON_ACTIVE_DURATION = 2f;

    public const float NETWORK_CHECK_DELAY = 2f;

    public const string GAME_PORTAL_URL = "http://www.diceportal.example";
    public const string PRIVACY_POLICY_URL = "http://diceportal.example/privacy_policy.html";
    public const string TERMS_AND_CONDITIONS_URL = "http://diceportal.example/tnc.html";
    public const string refund_policy = "http://diceportal.example/ref.html";
    /// <summary>
    /// The retry and time-out limits are whole numbers.
    /// </summary>
    public const int API_RETRY_LIMIT = 2;
    public const int API_TIME_OUT_LIMIT = 15;
    /// <summary>
    /// Empty string.
    /// </summary>
    public const string FACEBOOK_PAGE = "";

    /// <summary>
    /// Callers pick an endpoint by the trailing index comments, so adding or removing an entry
    /// shifts every later index. BASE_URL and the other bases are consts declared further down;
    /// consts are fixed at compile time, so this initializer can use them despite the order.
    /// </summary>
    public static string[] GAME_URLS = new string[]
    {
        BASE_URL+"/signUp" ,//0
        BASE_URL+"/login",//1
        BASE_URL+"/OtpVerify",//2
        BASE_URL+"/resendOtp",//3
        BASE_URL+"/forgotPassword",//4
        BASE_URL+"/updateDevice",//5
        BASE_URL+"/updateProfile",//6
        BASE_URL+"/changePassword",//7
        PAYMENT_BASE_URL+"/Kyc/getKyc",//8
        PAYMENT_BASE_URL+"/Kyc/addKyc",//9
        BASE_URL+"/transition",//10
        BASE_URL+"/purchaseDice",//11
        BASE_URL+"/getRoomDetails",//12
        BASE_URL+"/updateplayerProgress",//13
        BASE_URL+"/getplayerProgress",//14
        BASE_URL+"/support",//15
        BASE_URL+"/getItems",//16
        PAYMENT_BASE_URL+"/Withdraw/addWithdrawAmount",//17
        "http://203.0.113.20/lk/PhpApis/index.php/Withdraw/addWithdrawAmount",//18
        BASE_URL+"/getadminPercent",//19
        BASE_URL+"/rummyleaderboard",//20
        BASE_URL+"/getGameVersion",//21
        BASE_URL+"/getMaintainance",//22
        BASE_URL+"/updateProfile",//23
        BASE_URL+"/updateReferToBalance",//24
        BASE_URL+"/getCoupons",//25
        BASE_URL+"/getSpinPrices",//26
        BASE_URL+"/addSpinWheel",//27
        BASE_URL+"/getSettings", //28
        BASE_URL+"/myReferrRecord", //29
        BASE_URL+"/getGameHistory",//30
        BASE_URL+"/myWithdrawalHistory",//31
        BASE_URL_image+":3003"+"/getTournaments",//32
        BASE_URL_image+":3003"+"/getTournamentListByUserId" ,//33
        BASE_URL_image+":3003"+"/tournamentRegistration" ,//34
        BASE_URL_image+":3003"+"/tournamentUnRegistration" ,//35
        BASE_URL_image+":3003"+"/getTournamentUsers" ,//36
        BASE_URL_image+":3003"+"/getCurrentTime",//37
        BASE_URL_image+":3003"+"/getWinLossTourHistory",//38
    };

    /// <summary>
    /// 401, 200, 400 and 405 are compared with the server's response codes.
    /// </summary>
    public const int USER_NOT_VERIFIED_CODE = 401;

    public const int Success_Code = 200;
    public const int Failed_Code = 400;
    public const int Registered_number = 405;
    /// <summary>
    /// A separate retry limit for the socket connection, apart from API_RETRY_LIMIT.
    /// </summary>
    public const int SOCKET_RETRY_LIMIT = 5;

    /// <summary>
    /// Transaction type codes run from 1 to 10, and each code is distinct.
    /// </summary>
    public const int PURCHASE_TRANSITION = 1;
    public const int WIN_TRANSITION = 2;
    public const int REFERRAL_TRANSITION = 3;
    public const int KYC_TRANSITION = 4;
    public const int COUPON_TRANSITION = 5;
    public const int SPIN_TRANSITION = 6;
    public const int ADD_CASH_TRANSITION = 7;
    public const int DEDUCT_CASH_TRANSITION = 8;
    public const int WITHDRAW_CASH_TRANSITION = 9;
    public const int REFUND_CASH_TRANSITION = 10;

    public const string BASE_URL = "https://node.cardgameserver.example";
    public const string BASE_URL_image = "http://203.0.113.10";
    public const string SOCKET_BASE_URL = "https://ludo.cardgameserver.example";
    public const string PAYMENT_BASE_URL = "https://payment.cardgameserver.example/index.php";
    public const string PAYTM_PAYMENT_URL = "https://payment.cardgameserver.example/Register/pay/";
    /// <summary>
    /// Built from BASE_URL_image and the ":3003" port at compile time.
    /// </summary>
    public const string TOURNAMENT_BASE_URL = BASE_URL_image + ":3003";
}

}
