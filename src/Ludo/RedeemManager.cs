/*
 * Drives the withdrawal section: it fetches the player's KYC record when none is held, takes the
 * coin balance as the withdrawal ceiling, and switches among the sub-screens in screens by
 * RedeemScreens value. Button taps arrive as strings in OnClickOnButton, which checks amounts
 * against the bank or Paytm minimum and the balance before posting a request through WebServices.
 * Every request here names OnServerResponseFound as its callback, which branches on request type.
 * A successful withdrawal sends a fresh login whose reply rewrites the shared player details and
 * returns to the main menu. KYC replies fill kycDetails, then showBankStatus copies them into the
 * bank fields.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Globalization;

namespace Ludo
{
    public class RedeemManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake so other code can reach this component statically; if several
        /// instances wake, the last one to wake holds it.
        /// </summary>
        public static RedeemManager instanse;

        [Header("...Bank Data...")]
        public InputField withdrawAmountField;
        /// <summary>
        /// Start sets this to 100, replacing any Inspector value. BankWithdraw rejects amounts
        /// below it, and the bound is inclusive, so exactly 100 passes.
        /// </summary>
        public float redeemMinimumAmount;

        /// <summary>
        /// These four bank fields are filled by showBankStatus from kycDetails; the withdrawal
        /// requests built in this class do not read them.
        /// </summary>
        public InputField accoundHolderName;
        public InputField accountNumber;
        public InputField bankName;
        public InputField IfscCode;

        [Header("...User Mobile Data...")]
        public string userMobileNumber;

        [Header("...PayTm Data...")]
        public float redeemPaytmMinimumAmount;
        /// <summary>
        /// Mobile number for Paytm withdrawals; it must pass Utility.IsValidMobileNo before any
        /// request is sent, and is then copied into the request body.
        /// </summary>
        public InputField panMobileNumber;
        public InputField withdrawPaytmField;

        [SerializeField]
        private ScrollViewSpawner.KycDetails2 kycDetails;

        /// <summary>
        /// Indexed by the integer value of RedeemScreens, so element order must match the enum
        /// declaration order; a value beyond the array length makes showScreen throw.
        /// </summary>
        public GameObject[] screens;

        /// <summary>
        /// Updated by showScreen and read by the back action to choose between leaving to the main
        /// menu and returning to the withdrawal screen.
        /// </summary>
        public RedeemScreens currentActiveScreen;
        /// <summary>
        /// Set in Start from the coin balance string; both withdrawal paths reject amounts above
        /// it.
        /// </summary>
        public float totalRedeemableWallet;

        /// <summary>
        /// Copied into withdrawAmountField when the bank transfer screen opens, and reset to 0
        /// whenever any other screen is shown, including the first screen shown from Start.
        /// </summary>
        public float selectedAmount;

        public Text Balance;

        private void Awake()
        {
            instanse = this;
        }

        private void Start()
        {
            // Init may start a KYC request; its reply is handled in OnServerResponseFound.
            Init();

            redeemMinimumAmount = 100f;
            redeemPaytmMinimumAmount = 50;

            // Invariant culture makes '.' the decimal separator whatever the device locale, so
            // "250.5" parses to 250.5.
            totalRedeemableWallet = float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture);

            // Showing the home screen also resets selectedAmount to 0.
            showScreen(RedeemScreens.WithdrawalScreen);

            // Shows the stored balance text as is, so a stored "000" appears as 000 while
            // totalRedeemableWallet reads it as 0.
            Balance.text = GlobalGameManager.instance.GetPlayerPersonalDetails().coins;
        }

        /// <summary>
        /// Hides every entry in screens, then activates the one whose index equals the enum value.
        /// Example: with selectedAmount 250, opening BanktransferScreen sets the field text to
        /// "250"; opening any other screen sets selectedAmount to 0.
        /// </summary>
        public void showScreen(RedeemScreens screen)
        {
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].SetActive(false);
            }

            screens[(int)screen].SetActive(true);

            currentActiveScreen = screen;

            if (currentActiveScreen == RedeemScreens.BanktransferScreen)
            {
                withdrawAmountField.text = "" + selectedAmount;
            }
            else
            {
                selectedAmount = 0f;
            }

        }

        /// <summary>
        /// Requests the KYC record only when none is cached. The loading screen it shows is removed
        /// at the top of OnServerResponseFound, and a successful reply fills kycDetails and the
        /// bank fields.
        /// </summary>
        void Init()
        {
            if (kycDetails == null || kycDetails.userId == "")
            {
                UserIdData userIdData = new UserIdData();
                // The request body carries just the current user id.
                userIdData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;

                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                WebServices.instance.SendRequest(RequestType.GetKycDetails, JsonMapper.ToJson(userIdData), true, true, OnServerResponseFound);
            }
        }

        /// <summary>
        /// Handles each button on the redeem screens, keyed by the string the button passes. The
        /// click sound plays before the lock check, so a tap during a lock still makes a sound but
        /// does nothing else. Otherwise the shared lock is set before the action runs.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            SoundManager.instance.PlaySound(Sounds.Click);

            if (MainMenuController.instance.ISButtonLock() == true)
            {
                return;
            }

            MainMenuController.instance.ToggleButtonLock(true);

            switch (eventName)
            {
                // Opening the Paytm screen needs no KYC approval; opening the bank screen does.
                case "Paytm":
                    showScreen(RedeemScreens.PaytmScreen);
                    break;

                case "bankTransfer":
                    // KYC approval is read from the player details, which the Login and
                    // GetKycDetails replies update.
                    if (GlobalGameManager.instance.GetPlayerPersonalDetails().isKycApproved == true)
                    {
                        showScreen(RedeemScreens.BanktransferScreen);
                    }
                    else
                    {
                        // The first button opens the KYC screen; Cancel does nothing.
                        MainMenuController.instance.ShowMessage("Your KYC is not completed, please make sure to submit all details.", () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.KYC);
                        }, () =>
                        { 
                            
                        }, "KYC Status", "Cancel");                    
                    }                
                    break;

                case "withdralHistory":
                    showScreen(RedeemScreens.WithdrawalHistoryScreen);
                    break;
                case "kyc_bank":
                    // Switches the KYC flow to its bank details step and records on the controller
                    // that it was entered from here.
                    MainMenuController.instance.SetKycScreen(KYCScreens.BankDetails);
                    MainMenuController.instance.isComeFromRedeem = true;
                    break;
                case "BankWithdraw":
                    if (GlobalGameManager.instance.GetPlayerPersonalDetails().isKycApproved == true)
                    {
                        // Checks run in order: empty, zero, then range. Each failure shows a
                        // message and returns without sending anything.
                        if (string.IsNullOrEmpty(withdrawAmountField.text))
                        {
                            MainMenuController.instance.ShowMessage("Please Enter valid amount to withdraw", null, "OK");
                            return;
                        }
                        if (float.Parse(withdrawAmountField.text) == 0)
                        {
                            MainMenuController.instance.ShowMessage("Please Enter valid amount to withdraw", null, "OK");
                            return;
                        }
                        // Both bounds are inclusive. Example with minimum 100 and balance 350: 50
                        // and 400 are rejected, while 100 and 350 pass.
                        if (float.Parse(withdrawAmountField.text) > totalRedeemableWallet || float.Parse(withdrawAmountField.text) < redeemMinimumAmount)
                        {
                            MainMenuController.instance.ShowMessage("Withdraw amount should be in between " + redeemMinimumAmount + " to " + totalRedeemableWallet, null, "OK");
                            return;
                        }
                        Withdraw withdrawObj = new Withdraw();
                        withdrawObj.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                        // The raw text is sent, so the server receives the amount exactly as
                        // typed, e.g. "150.50".
                        withdrawObj.withdrawAmount = withdrawAmountField.text;
                        withdrawObj.paymentType = "bank";
                        // Taken from userMobileNumber, which showBankStatus fills after a KYC
                        // reply.
                        withdrawObj.userMobileNo = userMobileNumber;

                        MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                        WebServices.instance.SendRequest(RequestType.WithdrawBank, JsonMapper.ToJson(withdrawObj), true, true, OnServerResponseFound);
                    }
                    else
                    {
                        MainMenuController.instance.ShowMessage("Your KYC is not completed, please make sure to submit all details.", () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.KYC);
                        }, () =>
                        {

                        }, "KYC Status", "Cancel");                        
                    }                    
                    break;

                case "PaytmWithdraw":
                    // Paytm checks run in order: empty, zero, below minimum, above balance, then
                    // mobile number. Each shows its own message and returns.
                    if (string.IsNullOrEmpty(withdrawPaytmField.text))
                    {
                        MainMenuController.instance.ShowMessage("Please Enter valid amount to withdraw", null, "OK");
                        return;
                    }
                    if (float.Parse(withdrawPaytmField.text) == 0)
                    {
                        MainMenuController.instance.ShowMessage("Please Enter valid amount to withdraw", null, "OK");
                        return;
                    }
                    // With the minimum at 50, 49.5 is rejected and 50 passes.
                    if (float.Parse(withdrawPaytmField.text) < redeemPaytmMinimumAmount)
                    {
                        MainMenuController.instance.ShowMessage("Withdraw amount should be greater than or equals to " + (int)redeemPaytmMinimumAmount, null, "OK");
                        return;
                    }
                    if (float.Parse(withdrawPaytmField.text) > totalRedeemableWallet)
                    {
                        MainMenuController.instance.ShowMessage("Withdraw amount should be less than or equals to your total amount", null, "OK");
                        return;
                    }

                    if (Utility.IsValidMobileNo(panMobileNumber.text) == false)
                    {
                        MainMenuController.instance.ShowMessage("Please enter valid mobile number which is linked with Paytm.", null, "OK");
                        return;
                    }

                    // Amounts above 100 go out as a WithdrawBank request tagged paymentType
                    // "paytm". Amounts up to and including 100 use the WithdrawPaytm request,
                    // which carries no paymentType. Example: 100 goes to WithdrawPaytm, and 100.5
                    // goes to WithdrawBank.
                    if (float.Parse(withdrawPaytmField.text) > 100)
                    {
                        Withdraw withdrawObj = new Withdraw();
                        withdrawObj.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                        withdrawObj.withdrawAmount = withdrawPaytmField.text;
                        withdrawObj.paymentType = "paytm";
                        // The ?? guard sends an empty string instead of null.
                        withdrawObj.userMobileNo = panMobileNumber.text ?? "";

                        MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                        WebServices.instance.SendRequest(RequestType.WithdrawBank, JsonMapper.ToJson(withdrawObj), true, true, OnServerResponseFound);
                    }
                    else
                    {

                        WithdrawPaytm withdrawObj = new WithdrawPaytm();
                        withdrawObj.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                        withdrawObj.withdrawAmount = withdrawPaytmField.text;
                        withdrawObj.userMobileNo = panMobileNumber.text ?? "";

                        MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                        WebServices.instance.SendRequest(RequestType.WithdrawPaytm, JsonMapper.ToJson(withdrawObj), true, true, OnServerResponseFound);
                    }
                    break;

                case "back":
                    // Only WithdrawalScreen leaves the redeem section. The three listed
                    // sub-screens return to it, and any other value does nothing.
                    switch (currentActiveScreen)
                    {
                        case RedeemScreens.WithdrawalScreen:
                            MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                            break;
                        case RedeemScreens.PaytmScreen:
                        case RedeemScreens.BanktransferScreen:
                        case RedeemScreens.WithdrawalHistoryScreen:
                            showScreen(RedeemScreens.WithdrawalScreen);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the cached bank details into the display fields and reads the mobile number used
        /// for bank withdrawals. kycDetails must already be set; the GetKycDetails reply builds it
        /// just before calling this.
        /// </summary>
        public void showBankStatus()
        {
            accoundHolderName.text = kycDetails.accountHolderName;
            accountNumber.text = kycDetails.accountNo;
            bankName.text = kycDetails.bankName;
            IfscCode.text = kycDetails.ifscCode;

            userMobileNumber = GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo;
        }

        /// <summary>
        /// Single callback for every request this class sends. It removes the loading screen first,
        /// then takes one branch by request type. In each branch, when isShowErrorMessage is true,
        /// a non-empty errorMessage or an empty serverResponse ends handling with a message; when
        /// false, the response is parsed directly. personalDetails is edited in place and saved
        /// back by the Login and GetKycDetails branches.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);

            PlayerPersonalDetails personalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();

            // This branch only reports a false status; a true status changes nothing.
            if (requestType == RequestType.GetAdminPercent)
            {
                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                        return;
                    }

                    if (serverResponse.Length <= 0)
                    {
                        MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                        return;
                    }
                }

                JsonData jsonData = JsonMapper.ToObject(serverResponse);

                if (jsonData["status"].Equals(true) == false)
                {
                    MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                }
                return;
            }

            if (requestType == RequestType.WithdrawPaytm)
            {
                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                        return;
                    }

                    if (serverResponse.Length <= 0)
                    {
                        MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                        return;
                    }
                }

                JsonData jsonData = JsonMapper.ToObject(serverResponse);

                // Outcomes: status true with success 1 shows the success message and logs in
                // again, which refreshes the stored balance. Status true with another success code
                // shows nothing. Status false shows the server msg when success is 0, and a
                // generic message otherwise.
                if (jsonData["status"].Equals(true) == true)
                {
                    if (int.Parse(jsonData["success"].ToString()) == 1)
                    {
                        MainMenuController.instance.ShowMessage("Amount withdrawal successfuly.", null, "OK");

                        // The login body reuses stored credentials: the email field carries the
                        // mobile number for mobile logins and the social id for any other login
                        // type.
                        LoginData data = new LoginData();
                        if (personalDetails.loginType == LoginType.Mobile)
                        {
                            data.email = personalDetails.mobileNo;
                        }
                        else
                        {
                            data.email = personalDetails.socialId;
                        }
                        data.password = personalDetails.password;
                        data.deviceId = SystemInfo.deviceUniqueIdentifier;
                        // Concatenating with an empty string writes the enum member's name, e.g.
                        // LoginType.Mobile becomes "Mobile".
                        data.LoginType = "" + GlobalGameManager.instance.GetPlayerPersonalDetails().loginType;

                        string sendData = JsonMapper.ToJson(data);
                        // The reply comes back to this same method under RequestType.Login.
                        WebServices.instance.SendRequest(RequestType.Login, sendData, true, true, OnServerResponseFound);
                    }
                }
                else
                {
                    if (int.Parse(jsonData["success"].ToString()) == 0)
                    {
                        MainMenuController.instance.ShowMessage(jsonData["msg"].ToString(), null, "OK");
                        return;
                    }

                    MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                    return;
                }
                return;
            }
            else if (requestType == RequestType.WithdrawBank)
            {
                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                        return;
                    }

                    if (serverResponse.Length <= 0)
                    {
                        MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                        return;
                    }
                }

                JsonData jsonData = JsonMapper.ToObject(serverResponse);

                // Bank outcomes: success 1 logs in again as the Paytm branch does. Success 2 with
                // the server's minimum-amount text offers a jump to the Paytm screen. Any other
                // code shows the server msg, and a false status shows a generic message.
                if (jsonData["status"].Equals(true) == true)
                {
                    if (int.Parse(jsonData["success"].ToString()) == 1)
                    {
                        MainMenuController.instance.ShowMessage("Amount withdrawal successfuly.", null, "OK");  

                        LoginData data = new LoginData();
                        if (personalDetails.loginType == LoginType.Mobile)
                        {
                            data.email = personalDetails.mobileNo;
                        }
                        else
                        {
                            data.email = personalDetails.socialId;
                        }
                        data.password = personalDetails.password;
                        data.deviceId = SystemInfo.deviceUniqueIdentifier;
                        data.LoginType = "" + GlobalGameManager.instance.GetPlayerPersonalDetails().loginType;

                        string sendData = JsonMapper.ToJson(data);
                        WebServices.instance.SendRequest(RequestType.Login, sendData, true, true, OnServerResponseFound);
                    }
                    else if (int.Parse(jsonData["success"].ToString()) == 2)
                    {
                        // Matching is on a substring of the server text, so any other text with
                        // success 2 falls through to the plain display below.
                        if (jsonData["msg"].ToString().Contains("Withdraw amount should be greater than or equal 100"))
                        {
                            // The PayTm button switches to the Paytm sub-screen, which also resets
                            // selectedAmount to 0.
                            MainMenuController.instance.ShowMessage("Withdraw amount should be greater than or equal to 100. If you want to withdraw this amount then use Paytm transfer.", () => { showScreen(RedeemScreens.PaytmScreen); }, () => { }, "PayTm", "Cancel");
                        }
                        else
                        {
                            MainMenuController.instance.ShowMessage(jsonData["msg"].ToString(), null, "OK"); 
                        }                                              
                    }
                    else
                    {
                        MainMenuController.instance.ShowMessage(jsonData["msg"].ToString(), null, "OK");
                    }
                }
                else
                {
                    MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                }
                return;
            }

            // Reply to the login sent after a successful withdrawal.
            if (requestType == RequestType.Login)
            {
                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                        return;
                    }

                    if (serverResponse.Length <= 0)
                    {
                        MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                        return;
                    }
                }

                JsonData jsonData = JsonMapper.ToObject(serverResponse);
                // A false status returns with nothing shown and the screen unchanged.
                if (jsonData["status"].Equals(true) == true)
                {
                    GlobalGameManager.instance.SetUserId(jsonData["result"]["userId"].ToString());

                    // A null kycStatus leaves the previous approval flag as it was. Text
                    // containing Verified approves the player, and any other text revokes
                    // approval.
                    if (jsonData["result"]["kycStatus"] != null)
                    {
                        if (jsonData["result"]["kycStatus"].ToString().Contains("Verified"))
                        {
                            personalDetails.isKycApproved = true;
                        }
                        else
                        {
                            personalDetails.isKycApproved = false;
                        }
                    }

                    // Optional fields overwrite stored values only when present and non-empty, so
                    // a blank reply keeps earlier data.
                    if (jsonData["result"]["name"] != null && jsonData["result"]["name"].ToString().Length > 0)
                    {
                        personalDetails.userName = jsonData["result"]["name"].ToString();
                    }

                    if (jsonData["result"]["emailId"] != null && jsonData["result"]["emailId"].ToString().Length > 0)
                    {
                        personalDetails.emailId = jsonData["result"]["emailId"].ToString();
                    }

                    // Both wallets fall back to "000" and the coin balance to "0" when absent, so
                    // these three are rewritten on every successful login.
                    if (jsonData["result"]["mainWallet"] != null && jsonData["result"]["mainWallet"].ToString().Length > 0)
                    {
                        personalDetails.mainWallet = jsonData["result"]["mainWallet"].ToString();
                    }
                    else
                    {
                        personalDetails.mainWallet = "000";
                    }

                    if (jsonData["result"]["winWallet"] != null && jsonData["result"]["winWallet"].ToString().Length > 0)
                    {
                        personalDetails.winWallet = jsonData["result"]["winWallet"].ToString();
                    }
                    else
                    {
                        personalDetails.winWallet = "000";
                    }

                    if (jsonData["result"]["socialId"] != null && jsonData["result"]["socialId"].ToString().Length > 0)
                    {
                        personalDetails.socialId = jsonData["result"]["socialId"].ToString();
                    }

                    if (jsonData["result"]["mobile"] != null && jsonData["result"]["mobile"].ToString().Length > 0)
                    {
                        personalDetails.mobileNo = jsonData["result"]["mobile"].ToString();
                    }

                    if (jsonData["result"]["referalCode"] != null && jsonData["result"]["referalCode"].ToString().Length > 0)
                    {
                        personalDetails.referralCode = jsonData["result"]["referalCode"].ToString();
                    }

                    if (jsonData["result"]["availableBalance"] != null && jsonData["result"]["availableBalance"].ToString().Length > 0)
                    {
                        // Coins come from availableBalance, the value Start reads as the
                        // withdrawal ceiling and Balance displays.
                        personalDetails.coins = jsonData["result"]["availableBalance"].ToString();
                    }
                    else
                    {
                        personalDetails.coins = "0";
                    }

                    GlobalGameManager.instance.SetPlayerPersonalDetails(personalDetails);
                    // Ends by returning to the main menu, leaving the redeem section.
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu); 
                }
                return;
            }

            if (requestType == RequestType.GetKycDetails)
            {
                MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);

                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                        return;
                    }

                    if (serverResponse.Length <= 0)
                    {
                        MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                        return;
                    }
                }

                JsonData jsonData = JsonMapper.ToObject(serverResponse);

                // Success 1 rebuilds kycDetails from scratch; any other code shows the server msg
                // and keeps the old record.
                if (int.Parse(jsonData["success"].ToString()) == 1)
                {
                    kycDetails = new ScrollViewSpawner.KycDetails2();
                    // Setting userId here is what makes later Init calls skip the fetch.
                    kycDetails.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;

                    // Any kyc_status text containing Verified approves the player; anything else
                    // revokes approval.
                    if (jsonData["data"]["kyc_status"].ToString().Contains("Verified"))
                    {
                        personalDetails.isKycApproved = true;
                    }
                    else
                    {
                        personalDetails.isKycApproved = false;
                    }

                    // Each text field below becomes "" when the server sends null.
                    if (jsonData["data"]["adharCard_no"] != null)
                    {
                        kycDetails.adharNo = jsonData["data"]["adharCard_no"].ToString();
                    }
                    else
                    {
                        kycDetails.adharNo = "";
                    }

                    if (jsonData["data"]["panCard_no"] != null)
                    {
                        kycDetails.panNo = jsonData["data"]["panCard_no"].ToString();
                    }
                    else
                    {
                        kycDetails.panNo = "";
                    }

                    if (jsonData["data"]["adharFron_img"] != null)
                    {
                        kycDetails.adharFrontImageURL = jsonData["data"]["adharFron_img"].ToString();
                    }
                    else
                    {
                        kycDetails.adharFrontImageURL = "";
                    }

                    if (jsonData["data"]["adharBack_img"] != null)
                    {
                        kycDetails.adharBackImageURL = jsonData["data"]["adharBack_img"].ToString();
                    }
                    else
                    {
                        kycDetails.adharBackImageURL = "";
                    }

                    if (jsonData["data"]["pan_img"] != null)
                    {
                        kycDetails.panImageURL = jsonData["data"]["pan_img"].ToString();
                    }
                    else
                    {
                        kycDetails.panImageURL = "";
                    }

                    if (jsonData["data"]["bank_name"] != null)
                    {
                        kycDetails.bankName = jsonData["data"]["bank_name"].ToString();
                    }
                    else
                    {
                        kycDetails.bankName = "";
                    }

                    if (jsonData["data"]["accno"] != null)
                    {
                        kycDetails.accountNo = jsonData["data"]["accno"].ToString();
                    }
                    else
                    {
                        kycDetails.accountNo = "";
                    }

                    if (jsonData["data"]["ifsc"] != null)
                    {
                        kycDetails.ifscCode = jsonData["data"]["ifsc"].ToString();
                    }
                    else
                    {
                        kycDetails.ifscCode = "";
                    }

                    if (jsonData["data"]["bank_city"] != null)
                    {
                        kycDetails.bankAddress = jsonData["data"]["bank_city"].ToString();
                    }
                    else
                    {
                        kycDetails.bankAddress = "";
                    }

                    if (jsonData["data"]["acc_holderName"] != null)
                    {
                        kycDetails.accountHolderName = jsonData["data"]["acc_holderName"].ToString();
                    }
                    else
                    {
                        kycDetails.accountHolderName = "";
                    }

                    // Mobile counts as verified only when is_mobileVerified contains Yes;
                    // otherwise it is reported as Pending.
                    if (jsonData["data"]["is_mobileVerified"] != null && jsonData["data"]["is_mobileVerified"].ToString().Contains("Yes"))
                    {
                        kycDetails.mobileStatus = "Verified";
                        kycDetails.isMobileVerified = true;
                    }
                    else
                    {
                        kycDetails.mobileStatus = "Pending";
                        kycDetails.isMobileVerified = false;
                    }

                    // adharStatus keeps the server text whatever it says, while the PAN and bank
                    // statuses below are rewritten to Pending unless their text contains Verified
                    // or Rejected. Example: a server value of "Submitted" stays as is here, but
                    // becomes Pending for PAN and bank. Only text containing Verified sets a flag
                    // to true.
                    if (jsonData["data"]["is_aadharVerified"] != null)
                    {
                        kycDetails.adharStatus = jsonData["data"]["is_aadharVerified"].ToString() ?? "";
                        if (kycDetails.adharStatus.Contains("Verified"))
                        {
                            kycDetails.isAdharVerified = true;
                        }
                        else if (kycDetails.adharStatus.Contains("Rejected"))
                        {
                            kycDetails.isAdharVerified = false;
                        }
                        else
                        {
                            kycDetails.isAdharVerified = false;
                        }
                    }
                    else
                    {
                        kycDetails.adharStatus = "Pending";
                        kycDetails.isAdharVerified = false;
                    }

                    if (jsonData["data"]["is_panVerified"] != null)
                    {
                        kycDetails.panStatus = jsonData["data"]["is_panVerified"].ToString() ?? "";
                        if (kycDetails.panStatus.Contains("Verified"))
                        {
                            kycDetails.isPanVerified = true;
                        }
                        else if (kycDetails.panStatus.Contains("Rejected"))
                        {
                            kycDetails.isPanVerified = false;
                        }
                        else
                        {
                            kycDetails.isPanVerified = false;
                            kycDetails.panStatus = "Pending";
                        }
                    }
                    else
                    {
                        kycDetails.panStatus = "Pending";
                        kycDetails.isPanVerified = false;
                    }

                    if (jsonData["data"]["is_bankVerified"] != null)
                    {
                        kycDetails.bankStatus = jsonData["data"]["is_bankVerified"].ToString() ?? "";
                        if (kycDetails.bankStatus.Contains("Verified"))
                        {
                            kycDetails.isBankVerified = true;
                        }
                        else if (kycDetails.bankStatus.Contains("Rejected"))
                        {
                            kycDetails.isBankVerified = false;
                        }
                        else
                        {
                            kycDetails.isBankVerified = false;
                            kycDetails.bankStatus = "Pending";
                        }
                    }
                    else
                    {
                        kycDetails.bankStatus = "Pending";
                        kycDetails.isBankVerified = false;
                    }

                    // Rejection reasons default to "" when null.
                    if (jsonData["data"]["aadharRejectionReason"] != null)
                    {
                        kycDetails.adharRejectionMessage =jsonData["data"]["aadharRejectionReason"].ToString();
                    }
                    else
                    {
                        kycDetails.adharRejectionMessage = "";
                    }

                    if (jsonData["data"]["panRejectionReason"] != null)
                    {
                        kycDetails.panRejectionMessage = jsonData["data"]["panRejectionReason"].ToString();
                    }
                    else
                    {
                        kycDetails.panRejectionMessage = "";
                    }

                    if (jsonData["data"]["bankRejectionReason"] != null)
                    {
                        kycDetails.bankRejectionMessage = jsonData["data"]["bankRejectionReason"].ToString();
                    }
                    else
                    {
                        kycDetails.bankRejectionMessage = "";
                    }

                    // Saves the KYC approval change, then fills the bank display fields from the
                    // new record.
                    GlobalGameManager.instance.SetPlayerPersonalDetails(personalDetails);

                    showBankStatus();

                }
                else
                {
                    MainMenuController.instance.ShowMessage(jsonData["msg"].ToString(), null, "OK");
                }
            }
        }
                
        private void OnDisable()
        {
        }

        private void OnEnable()
        {
        }
    }
}
