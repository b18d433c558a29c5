/*
 * Drives the wallet panel. It switches among screen objects indexed by WalletScreens, fills in
 * balance and limit texts, checks deposit and withdrawal amounts, and sends login-refresh,
 * withdrawal and coupon requests through WebServices. Every request uses OnServerResponseFound as
 * its callback, which removes the loading screen, branches on the RequestType, copies wallet
 * fields from the JSON reply into the player details held by GlobalGameManager, and can close the
 * wallet. Deposits open a web payment page, and the new balance only shows after a later login
 * refresh pulls it from the server. The screens array must follow the enum order, because the code
 * casts between the two.
 */
using System;
using System.Globalization;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class WalletManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so other scripts reach the live wallet while it
        /// exists and get null afterwards.
        /// </summary>
        public static WalletManager instance;
        /// <summary>
        /// Whole-unit limits compared against int.Parse of the typed text. For example, 99 is
        /// refused for a withdrawal and 100 accepted, and 29 is refused for a deposit.
        /// </summary>
        const int MIN_AMOUNT_TO_WITHDRAW = 100;
        const int MIN_AMOUNT_TO_DEPOSIT = 30;

        /// <summary>
        /// Indexed by the WalletScreens value cast to int, so the inspector order must match the
        /// enum values.
        /// </summary>
        public GameObject[] screens;

        //Banner Graphics
        public Text mainWallet;
        public Text winWallet;
        public Text bonus;
        public Text virtualCoins;

        public InputField addMoneyInputField;
        public InputField withdrawMoneyInputField;
        public InputField mobilenumberInputField;

        public Toggle banktoggle;
        public Toggle paytmtoggle;
        /// <summary>
        /// Filled from a successful coupon reply. isCoupan turns true at that point and is not
        /// cleared anywhere in this class.
        /// </summary>
        public int discountAmount;
        public string coupanCode;
        public bool isCoupan;

        void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Hides every screen before Init picks one, so no screen left over from a previous opening
        /// stays visible.
        /// </summary>
        void OnEnable()
        {
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].SetActive(false);
            }
           
            Init();
        }

        private void Init()
        {
            // The payout script's flag picks the mode. A withdrawal opens only when the cached KYC
            // flag is approved; otherwise the deposit screen opens.
            if (PayoutManagementScript.instance.isWithdrawCash)
            {
                if (GlobalGameManager.instance.GetPlayerPersonalDetails().isKycApproved)
                {
                    ShowScreen(WalletScreens.WithdrawMoney);
                }
                else
                {
                    // The first callback opens the KYC screen and the second closes the wallet.
                    // Returning here skips the balance refresh below.
                    MainMenuController.instance.ShowMessage("Your KYC is not approved yet, please make sure your KYC details are filled", () => {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.KYC);
                    },
                        ()=> PayoutManagementScript.instance.ShowWallet(false),
                        "KYC", "Cancel");
                    return;
                }
            }
            else
            {
                ShowScreen(WalletScreens.AddMoney);
            }
           
            // Logs in again with the stored credentials to fetch fresh balances. Manual accounts
            // send the mobile number as the login name, and other login types send the social id.
            var data = new LoginData();
            var playerData = GlobalGameManager.instance.GetPlayerPersonalDetails();
            if (playerData.loginType == LoginType.manual)
            { data.email = playerData.mobileNo; }
            else { data.email = playerData.socialId; }
            // Scaling to zero hides the mobile number field while keeping its layout slot. The
            // mobile-wallet toggle scales it back to one.
            mobilenumberInputField.transform.localScale = Vector3.zero;
            data.password = playerData.password;
            data.deviceId = SystemInfo.deviceUniqueIdentifier;
            data.LoginType = GlobalGameManager.instance.GetPlayerPersonalDetails().loginType.ToString();
            string json = JsonMapper.ToJson(data);
            // The reply comes back to OnServerResponseFound as RequestType.Login, and the loading
            // screen shown next is removed there.
            WebServices.instance.SendRequest(RequestType.Login, json, true, true, OnServerResponseFound);
            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
        }

        /// <summary>
        /// Activates exactly one screen, then refreshes its texts from the cached player details.
        /// These can be out of date until the login reply arrives.
        /// </summary>
        void ShowScreen(WalletScreens screenName)
        {
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].SetActive(false);

            }
            screens[(int)screenName].SetActive(true);

            UpdateScreenGraphics(screenName);
        }

        GameObject GetScreen(WalletScreens screenName)
        {
            return screens[(int)screenName];
        }

        /// <summary>
        /// Returns the first active screen by index. It falls back to Menu when no screen is
        /// active.
        /// </summary>
        WalletScreens GetActiveScreen()
        {
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i].activeInHierarchy)
                    return (WalletScreens)i;
            }
            return WalletScreens.Menu;
        }

        /// <summary>
        /// The two toggles work as a radio pair: turning one on switches the other off. Choosing
        /// bank also hides the mobile number field.
        /// </summary>
        public void banktoffle(bool isOn)
        {
            if (isOn)
            {
                paytmtoggle.isOn = false;
                mobilenumberInputField.transform.localScale = Vector3.zero;
            }
        }
        /// <summary>
        /// Choosing the mobile-wallet option switches bank off and shows the mobile number field,
        /// which the withdrawal then requires.
        /// </summary>
        public void paytmtoggle1(bool isOn)
        {
            if (isOn)
            {
                banktoggle.isOn = false;
                mobilenumberInputField.transform.localScale = Vector3.one;
            }
        }

        

        void UpdateScreenGraphics(WalletScreens screenName)
        {
            switch (screenName)
            {
                case WalletScreens.Menu:
                    // The ?? turns a null cached value into empty text.
                    bonus.text = GlobalGameManager.instance.GetPlayerPersonalDetails().bonus ?? "";
                    virtualCoins.text = "000";
                    break;
                case WalletScreens.AddMoney:
                    mainWallet.text = GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet ?? "";
                    GetScreen(screenName).transform.Find("Desc").GetComponent<Text>().text =
                   ("Minimum amount to deposit is " + MIN_AMOUNT_TO_DEPOSIT);
                    addMoneyInputField.text = "";
                    break;
                case WalletScreens.WithdrawMoney:
                    var screen = GetScreen(screenName);
                    // winWallet is stored as a decimal string. Parsing it as float and casting to
                    // int drops the fraction, so "150.75" shows 150, and the "000" default from
                    // the login reply reads as 0.
                    var withdrawableAmount = (int)float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().winWallet, CultureInfo.InvariantCulture);
                    screen.transform.Find("CurrentBalance").GetComponent<Text>().text = "Withdrawable Amount : " + withdrawableAmount;
                    // With 80 withdrawable the player sees the insufficient-balance text. With 250
                    // the text offers a range from 100 to 250.
                    if (withdrawableAmount >= MIN_AMOUNT_TO_WITHDRAW)
                    {
                        screen.transform.Find("Desc").GetComponent<Text>().text =
                       ("You can withdraw minimum of " + MIN_AMOUNT_TO_WITHDRAW+ " and maximum "+ withdrawableAmount);
                    }
                    else
                    {
                        screen.transform.Find("Desc").GetComponent<Text>().text =
                       ("Minimum withdrawable amount is " + MIN_AMOUNT_TO_WITHDRAW + ", you dont have sufficient balance to withdraw");

                    }
                    withdrawMoneyInputField.text = "";
                    break;
                case WalletScreens.WebView:
                    break;
            }
        }

        /// <summary>
        /// Single entry point for the wallet buttons, keyed by the string each button passes. It
        /// returns at once while MainMenuController reports the button lock, and sets the lock
        /// itself before handling, so a second tap during the same action is ignored.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            if (MainMenuController.instance.ISButtonLock())
                return;
            SoundManager.instance.PlaySound(Sounds.Click);
            MainMenuController.instance.ToggleButtonLock(true);

            if (eventName == "back")
            {
                OnClickOnBack();
            }
            else if (eventName == "addMoney")
            {
                ShowScreen(WalletScreens.AddMoney);
            }
            else if (eventName == "withdrawMoney")
            {
                // Reads the cached KYC flag, which the login reply updates. Cancelling the dialog
                // does nothing and leaves the current screen as it is.
                if (GlobalGameManager.instance.GetPlayerPersonalDetails().isKycApproved)
                {
                    ShowScreen(WalletScreens.WithdrawMoney);
                }
                else
                {
                    MainMenuController.instance.ShowMessage("Your KYC is not approved yet, please make sure your KYC details are filled", () => {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.KYC);
                    },
                        ()=> { }, 
                        "KYC", "Cancel");
                }

            }
            else if (eventName == "submitAddMoney")
            {
                // Empty text is rejected before int.Parse runs. The minimum check then compares
                // whole units, so "25" fails against 30.
                if (addMoneyInputField.text == "")
                {
                    NativeFunctionalityIntegration.SharedInstance.showToastMessage("Please enter amount to deposit");
                    return;
                }

                if (int.Parse(addMoneyInputField.text) < MIN_AMOUNT_TO_DEPOSIT)
                {
                    NativeFunctionalityIntegration.SharedInstance.showToastMessage("Minimum amount to deposit is " + MIN_AMOUNT_TO_DEPOSIT);
                    return;
                }

                // The WebView screen is shown before the page opens, so a later back press is
                // recognised as leaving the payment page.
                ShowScreen(WalletScreens.WebView);

                // Deposit order ids are built with the "A" prefix and withdrawal ids with "B". The
                // amount goes to the page exactly as typed.
                ShowWebView(Utility.GetOrderId("A"), GlobalGameManager.instance.GetPlayerPersonalDetails().userId, addMoneyInputField.text);


            }
            else if (eventName == "submitWithdrawMoney")
            {
                if (withdrawMoneyInputField.text == "")
                {
                    NativeFunctionalityIntegration.SharedInstance.showToastMessage("Please enter amount to withdraw");
                    return;
                }

                if (int.Parse(withdrawMoneyInputField.text) < MIN_AMOUNT_TO_WITHDRAW)
                {
                    NativeFunctionalityIntegration.SharedInstance.showToastMessage("Minimum amount to withdraw is " + MIN_AMOUNT_TO_WITHDRAW);
                    return;
                }
                // Only the mobile-wallet option asks the player for a number. The bank option
                // takes the mobile number from the stored profile.
                if (paytmtoggle.isOn)
                {
                    if (mobilenumberInputField.text == "")
                    {
                        NativeFunctionalityIntegration.SharedInstance.showToastMessage("Please enter valid mobile number");
                        return;
                    }
                }



                // The request carries the typed amount as a string, the payment type chosen by the
                // toggle, the target mobile number and a fresh order id. The reply is handled
                // under RequestType.WithdrawBank.
                Withdraw withdraw = new Withdraw();

                withdraw.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "";

                withdraw.withdrawAmount = withdrawMoneyInputField.text;
                if (paytmtoggle.isOn)
                {
                    withdraw.paymentType = "paytm";
                    withdraw.userMobileNo = mobilenumberInputField.text;
                }
                else
                {
                    withdraw.paymentType = "bank";
                    withdraw.userMobileNo = GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo;

                }

                withdraw.orderId = Utility.GetOrderId("B");

                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                WebServices.instance.SendRequest(RequestType.WithdrawBank, JsonMapper.ToJson(withdraw), true, true, OnServerResponseFound);
            }
        }
        /// <summary>
        /// Preset-amount buttons skip the empty and minimum checks and go straight to the payment
        /// page with the given amount.
        /// </summary>
        public void submitDefaultAmount(int amount)
        {
            ShowScreen(WalletScreens.WebView);

            ShowWebView(Utility.GetOrderId("A"), GlobalGameManager.instance.GetPlayerPersonalDetails().userId, amount.ToString());

        }





        /// <summary>
        /// The order id, customer id and amount are joined into the page path. The new balance is
        /// picked up later, when the player backs out and the user data is fetched again.
        /// </summary>
        public void ShowWebView(string orderId, string customerId, string amount)
        {
            ShowScreen(WalletScreens.WebView);
            NativeFunctionalityIntegration.SharedInstance.OpenWebView("https://payment.example/Register/pay/"+ orderId + "/" + customerId + "/" + amount+ "/false");
        }

        /// <summary>
        /// From the deposit screen the wallet just closes. From the payment page or any other
        /// screen, user data is fetched first so a changed balance shows, and the web view is
        /// closed only when it was open.
        /// </summary>
        public void OnClickOnBack()
        {
            Debug.LogError(GetActiveScreen());
            if (GetActiveScreen() == WalletScreens.AddMoney)
            {
                PayoutManagementScript.instance.ShowWallet(false);
            }

            else if (GetActiveScreen() == WalletScreens.WebView)
            {
                MainMenuController.instance.FetchUserData(true);
                NativeFunctionalityIntegration.SharedInstance.CloseWebView();
                PayoutManagementScript.instance.ShowWallet(false);
            }
            else
            {
                MainMenuController.instance.FetchUserData(true);
                PayoutManagementScript.instance.ShowWallet(false);
            }
        }

        /// <summary>
        /// Builds the same credentials as Init but does not switch wallet screens. It runs after a
        /// withdrawal or coupon so the cached balances match the server.
        /// </summary>
        public void FetchUserData()
        {
            var playerData = GlobalGameManager.instance.GetPlayerPersonalDetails();
            var data = new LoginData();
            if (playerData.loginType == LoginType.manual)
            { data.email = playerData.mobileNo; }
            else { data.email = playerData.socialId; }

            data.password = playerData.password;
            data.deviceId = SystemInfo.deviceUniqueIdentifier;
            data.LoginType = GlobalGameManager.instance.GetPlayerPersonalDetails().loginType.ToString();
            string json = JsonMapper.ToJson(data);
            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
            WebServices.instance.SendRequest(RequestType.Login, json, true, true, OnServerResponseFound);
        }

        /// <summary>
        /// Reads the typed code from a child named code under the passed object. The server checks
        /// it, and the reply returns as GetCoupan.
        /// </summary>
        public void checkCoupan(GameObject gm)
        {
            var coupanCode = gm.transform.Find("code").GetComponent<Text>().text;
            var data = new ClaimCouponData();
            data.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "";
            data.couponCode = coupanCode ?? "";
            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
            WebServices.instance.SendRequest(RequestType.GetCoupan, JsonMapper.ToJson(data), true, true, OnServerResponseFound);
        }
        /// <summary>
        /// Shared callback for every request from this class. It always removes the loading screen
        /// first. It stops on a transport error or an empty body, and when messages are requested
        /// it shows them and sends the player to the main menu. Only after that does it branch on
        /// the request type.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            if (errorMessage.Length > 0)
            {
                if (isShowErrorMessage)
                    MainMenuController.instance.ShowMessage(errorMessage, () => { MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    }, "OK");
                return;
            }
            if (serverResponse.Length <= 0)
            {
                if (isShowErrorMessage)
                    MainMenuController.instance.ShowMessage("Server response not found", () => {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    }, "OK");
                return;
            }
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

                JsonData data = JsonMapper.ToObject(serverResponse);
                // A status of true means the credentials were accepted. On false nothing is
                // updated and the wallet stays on its current screen.
                if (data["status"].Equals(true))
                {
                    PlayerPersonalDetails playerData;
                    playerData = GlobalGameManager.instance.GetPlayerPersonalDetails();
                    playerData.isMobileVerified = true;

                    // KYC approval is taken from whether the kycStatus text contains Verified. A
                    // missing field leaves the cached flag unchanged.
                    if (data["result"]["kycStatus"] != null)
                    {
                        if(data["result"]["kycStatus"].ToString().Contains("Verified"))
                        {
                            playerData.isKycApproved = true;
                        }
                        else
                        {
                            playerData.isKycApproved = false;
                        }
                    }
                    // Name, email, social id, mobile number and referral code change only when the
                    // reply holds a non-empty value. Otherwise the cached value is kept.
                    if (data["result"]["name"] != null && data["result"]["name"].ToString().Length > 0)
                    {
                        playerData.userName = data["result"]["name"].ToString();
                    }
                    // Missing or empty wallet values fall back to "000", so the withdraw screen's
                    // float.Parse reads 0 instead of an empty string.
                    if (data["result"]["mainWallet"] != null && data["result"]["mainWallet"].ToString().Length > 0)
                    {
                        playerData.mainWallet = data["result"]["mainWallet"].ToString();
                    }
                    else
                    {
                        playerData.mainWallet = "000";
                    }
                    if (data["result"]["winWallet"] != null && data["result"]["winWallet"].ToString().Length > 0)
                    {
                        playerData.winWallet = data["result"]["winWallet"].ToString();
                    }
                    else
                    {
                        playerData.winWallet = "000";
                    }

                    if (data["result"]["emailId"] != null && data["result"]["emailId"].ToString().Length > 0)
                    {
                        playerData.emailId = data["result"]["emailId"].ToString();
                    }
                    if (data["result"]["socialId"] != null && data["result"]["socialId"].ToString().Length > 0)
                    {
                        playerData.socialId = data["result"]["socialId"].ToString();
                    }
                    if (data["result"]["mobile"] != null && data["result"]["mobile"].ToString().Length > 0)
                    {
                        playerData.mobileNo = data["result"]["mobile"].ToString();
                    }

                    if (data["result"]["referalCode"] != null && data["result"]["referalCode"].ToString().Length > 0)
                    {
                        playerData.referralCode = data["result"]["referalCode"].ToString();
                    }

                    // availableBalance is stored as the player's coins and defaults to "0".
                    if (data["result"]["availableBalance"] != null && data["result"]["availableBalance"].ToString().Length > 0)
                    {
                        playerData.coins = data["result"]["availableBalance"].ToString();
                    }
                    else
                    {
                        playerData.coins = "0";
                    }
                    // Writes the merged details back to the global store. This branch does not
                    // close the wallet, so the current screen stays open.
                    GlobalGameManager.instance.SetPlayerPersonalDetails(playerData);
                }
                        }
        else if (requestType == RequestType.WithdrawBank)
        {
            var data = JsonMapper.ToObject(serverResponse);
            // Success needs status true and success equal to 1. Any other combination shows the
            // server's msg text and keeps the withdraw screen open.
            if (data["status"].Equals(true))
            {
                if (int.Parse(data["success"].ToString()) == 1)
                {
                    MainMenuController.instance.ShowMessage("Withdraw request is sent, amount will be credited to your account within 2 or 3 working days"
                         , null, "OK");
                    // Refreshes balances through a new login and also asks MainMenuController to
                    // fetch user data, then hides all screens and closes the wallet.
                    FetchUserData();

                    for (int i = 0; i < screens.Length; i++)
                    {
                        screens[i].SetActive(false);
                    }
                    MainMenuController.instance.FetchUserData(true);
                    PayoutManagementScript.instance.ShowWallet(false);
                }
                else
                {
                    MainMenuController.instance.ShowMessage(data["msg"].ToString(), null, "OK");

                }
            }
            else
                MainMenuController.instance.ShowMessage(data["msg"].ToString(), null, "OK");

        }
        else if (requestType == RequestType.Login)
        {

            JsonData data = JsonMapper.ToObject(serverResponse);


            PlayerPersonalDetails playerData = GlobalGameManager.instance.GetPlayerPersonalDetails();
            if (data["status"].Equals(true))
            {

                if (data["result"]["mainWallet"] != null && data["result"]["mainWallet"].ToString().Length > 0)
                {
                    playerData.mainWallet = data["result"]["mainWallet"].ToString();
                }
                else
                {
                    playerData.mainWallet = "000";
                }
                if (data["result"]["winWallet"] != null && data["result"]["winWallet"].ToString().Length > 0)
                {
                    playerData.winWallet = data["result"]["winWallet"].ToString();
                }
                else
                {
                    playerData.winWallet = "000";
                }
                if (data["result"]["availableBalance"] != null && data["result"]["availableBalance"].ToString().Length > 0)
                {
                    playerData.coins = data["result"]["availableBalance"].ToString();
                }
                else
                {
                    playerData.coins = "0";
                }

                for (int i = 0; i < screens.Length; i++)
                {
                    screens[i].SetActive(false);
                }
                GlobalGameManager.instance.SetPlayerPersonalDetails(playerData);
                PayoutManagementScript.instance.ShowWallet(false);
            }
        }
        else if (requestType == RequestType.GetCoupan)
        {
            // Shows an error or empty-body message only when the caller asked for messages, and
            // then stops before parsing.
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
           
            var data = JsonMapper.ToObject(serverResponse);
            // On success the discount is parsed as an int for the message, so a discount of 50
            // shows "You got 50 rupees coupon". The credited balance itself is read back by the
            // FetchUserData login that follows.
            if (data["status"].Equals(true))
            {
                discountAmount = int.Parse(data["discount"].ToString());
                isCoupan = true;
                MainMenuController.instance.ShowMessage("You got " + discountAmount + " rupees coupon. Check your main wallet.", null, "OK");
                FetchUserData();
                    
            }
            else
                MainMenuController.instance.ShowMessage("Plz Enter Valid Coupon Code", null, "OK");





        }

    }
    }

}
