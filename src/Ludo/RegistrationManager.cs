/*
 * Runs the sign-up and sign-in flow for the game. It spawns registration screen prefabs under its
 * own transform, wires their buttons to one string-keyed dispatcher and checks the typed input. It
 * then sends registration, login, OTP, password, profile and device requests through WebServices.
 * Every WebServices request made here names OnServerResponseFound as its callback, which parses
 * the LitJson reply, merges returned fields into the cached PlayerPersonalDetails, saves them to
 * GlobalGameManager and picks the next screen, message or follow-up request. Two coroutines post
 * OTP form data directly with UnityWebRequest. The cached details, terms flags, a pending
 * mobile-number callback, the referral amount and code, and the provider flag are shared state
 * across these calls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Globalization;
using LitJson;

namespace Ludo
{
    /// <summary>
    /// MonoBehaviour whose own transform holds every spawned registration screen; it exposes itself
    /// through a static reference so other components can trigger screens and submit OTPs.
    /// </summary>
    public class RegistrationManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; a second RegistrationManager in the scene would overwrite it with the
        /// later one.
        /// </summary>
        public static RegistrationManager instance;
        /// <summary>
        /// Screen prefabs indexed by the integer value of RegistrationScreens in SpawnScreen, so
        /// the array order must follow the enum order: the prefab at index 2 is spawned for the
        /// enum member whose value is 2.
        /// </summary>
        public GameObject[] screens;
        /// <summary>
        /// Parent of every spawned screen. GetScreen, getActiveScreen and CheckPreviousScreenStatus
        /// all walk its children and call GetComponent&lt;ScreenScript&gt;, so each child is
        /// expected to carry a ScreenScript.
        /// </summary>
        Transform layer;
        /// <summary>
        /// Cached player details, filled in Start or lazily in ShowScreen. Handlers change this
        /// object and then push it back with SetPlayerPersonalDetails; it is read without a null
        /// check in several handlers, so those need Start or ShowScreen to have run first.
        /// </summary>
        PlayerPersonalDetails playerPersonalDetails;
        public GameObject EnterMobileScreen;
        /// <summary>
        /// Single pending action for the mobile-number prompt: set just before EnterMobileScreen is
        /// shown and invoked with the validated number when that screen is submitted. A newer call
        /// replaces an older one, and the action is not cleared after it runs.
        /// </summary>
        Action<string> OnMobileNumberSubmitCallBackMethod;
        /// <summary>
        /// Terms flags for the registration and login screens. They start true, so submission is
        /// allowed until the checkbox is toggled; OnClick_Registration_Submit refuses to send when
        /// the matching flag is false.
        /// </summary>
        bool isTerms = true, isTermsl=true ;
        /// <summary>
        /// Referral bonus read from a Login or UpdateDeviceId reply. It is kept between responses,
        /// only a reply carrying referredAmt overwrites it, and it is added to coins and mainWallet
        /// when UpdateReferBalance succeeds.
        /// </summary>
        float refferAmount;
        /// <summary>
        /// Referral code copied from the registration screen's Refferal field before a Facebook or
        /// Google sign-in and sent with the social registration request.
        /// </summary>
        public string referalData;

        void Awake()
        {
            // Set in Awake so other scripts can reach the manager from their own Start methods.
            instance = this;
            // Spawned screens are parented directly under this object, so the layer is this
            // transform itself.
            layer = transform;
        }

        void Start()
        {
            // Fetched in Start, after the Awake calls of scene objects have run; ShowScreen
            // repeats the fetch if it is called before this.
            playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        }
        #region OTP
        /// <summary>
        /// Submits an OTP supplied from outside the screen, but only while an OTP_Verification
        /// screen is on the layer. The code is paired with the cached mobile number and sent as the
        /// same OtpVerification request the screen's Submit button sends; an empty code shows a
        /// message and sends nothing.
        /// </summary>
        public void onclick_otp_submit_automatic(string otp)
        {
            var screen = GetScreen(RegistrationScreens.OTP_Verification);
            if (screen != null)
            {
                OTPData otpData = new OTPData();
                otpData.mobile = playerPersonalDetails.mobileNo;
                otpData.otp = otp;
                if (otpData.otp.Length <= 0)
                {
                    MainMenuController.instance.ShowMessage("Please enter valid OTP", null, "OK");
                    return;
                }
                // The loading overlay stays up until OnServerResponseFound removes it for the
                // OtpVerification reply.
                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                WebServices.instance.SendRequest(RequestType.OtpVerification, JsonMapper.ToJson(otpData), true, true, OnServerResponseFound);
            }
        }
        #endregion
        /// <summary>
        /// Used when other screens are already on the layer: waits NEXT_SCREEN_COME_DELAY seconds,
        /// then calls ShowScreen again, which runs the status check anew before anything is
        /// spawned.
        /// </summary>
        IEnumerator WaitAndShowScreen(RegistrationScreens screenName)
        {
            yield return new WaitForSeconds(GameConstant.NEXT_SCREEN_COME_DELAY);
            ShowScreen(screenName);
        }

        /// <summary>
        /// Entry point for switching registration screens. OTP_Verification with no cached mobile
        /// number is first routed through EnterMobileScreen. Otherwise CheckPreviousScreenStatus
        /// hides the other screens and reports 2 (the screen already exists, nothing more happens),
        /// 1 (other screens exist, wait and retry) or 0 (empty layer, spawn now).
        /// </summary>
        public void ShowScreen(RegistrationScreens screenName)
        {
            // Covers calls that arrive before Start has cached the details.
            if (playerPersonalDetails == null)
            {
                playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
            }

            // Only an empty string triggers the prompt; a null mobileNo carries on to the normal
            // path.
            if (screenName == RegistrationScreens.OTP_Verification && playerPersonalDetails.mobileNo == "")
            {
                // The callback stores the entered number, saves it, and requests OTP_Verification
                // again; with mobileNo now filled in, that second call passes this check.
                SetMobileNumberCallBackMethod((mobileNo) => {
                    playerPersonalDetails.mobileNo = mobileNo;
                    GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                    ShowScreen(RegistrationScreens.OTP_Verification);
                });
                // EnterMobileScreen's Submit button is what invokes the callback registered just
                // above.
                ShowScreen(RegistrationScreens.EnterMobileScreen);
                return;
            }

            // Example: with Login and Registration on the layer and OTP_Verification requested,
            // both are hidden and the result is 1, so spawning waits; if an OTP_Verification
            // screen were already a child, the result would be 2 and nothing new is spawned.
            int previousScreenStatus = CheckPreviousScreenStatus(screenName);
            if (previousScreenStatus == 2)
            {
                return;
            }
            else if (previousScreenStatus == 1)
            {
                //delay spawn
                StartCoroutine(WaitAndShowScreen(screenName));
            }
            else
            {
                //spawn it
                SpawnScreen(screenName);
            }
        }

        /// <summary>
        /// Instantiates the prefab for the enum value under layer, turns it on through its
        /// ScreenScript and attaches the button handlers. It does not look for an existing screen
        /// of the same type; ShowScreen makes that check before calling it.
        /// </summary>
        void SpawnScreen(RegistrationScreens screenName)
        {
            GameObject spawnedScreen = Instantiate(screens[((int)screenName)], layer);
            spawnedScreen.GetComponent<ScreenScript>().ToggleScreen(true);
            AssignButtonListners(screenName, spawnedScreen);
        }

        /// <summary>
        /// Walks the layer: screens of another type are hidden, a screen of the requested type is
        /// left as it is. Returns 0 when the layer has no children, 2 when a screen of the
        /// requested type is found, and 1 when there are children but none of that type. Screens
        /// are hidden here, not destroyed, so they stay children of layer.
        /// </summary>
        int CheckPreviousScreenStatus(RegistrationScreens screenName)
        {
            int status = 0;
            bool destroyFutureScreens = false;
            for (int i = 0; i < layer.childCount; i++)
            {
                ScreenScript screenScript = layer.GetChild(i).gameObject.GetComponent<ScreenScript>();
                if (screenScript.GetScreenType() != screenName)
                {
                    screenScript.ToggleScreen(false);
                }
                else
                {
                    destroyFutureScreens = true;
                }
                // Any child at all lifts the result to at least 1.
                status = 1;
            }
            // A match takes priority over the plain "other screens exist" result, whatever its
            // position among the children.
            if (destroyFutureScreens)
            {
                return 2;
            }
            return status;
        }

        /// <summary>
        /// Returns the type of the first child carrying a ScreenScript in sibling order, whether or
        /// not that screen is currently shown; with no such child it falls back to Registration,
        /// whose back action does nothing.
        /// </summary>
        RegistrationScreens getActiveScreen()
        {
            for (int i = 0; i < layer.childCount; i++)
            {
                ScreenScript screenScript = layer.GetChild(i).gameObject.GetComponent<ScreenScript>();
                if (screenScript != null)
                {
                    return screenScript.registrationScreens;
                }
            }
            return RegistrationScreens.Registration;
        }
        /// <summary>
        /// Lets a back control outside the screens use the same back rules, based on the first
        /// screen on the layer.
        /// </summary>
        public void OnClickOnBackButtonForRegistrationScreens()
        {
            OnClick_Back(getActiveScreen());
        }

        /// <summary>
        /// Single dispatcher behind every listener added in AssignButtonListners; eventType is the
        /// string key chosen there and screenName is the screen that owns the button. The click
        /// sound plays even when the shared button lock rejects the tap.
        /// </summary>
        public void OnClickOnButton(string eventType, RegistrationScreens screenName)
        {
            Debug.Log("event type = " + eventType + "    screen name = " + screenName.ToString());

           SoundManager.instance.PlaySound(Sounds.Click);

            if (MainMenuController.instance.ISButtonLock())
            {
                return;
            }

            // Locked before dispatching, so further taps are dropped at the check above for as
            // long as the lock is held.
            MainMenuController.instance.ToggleButtonLock(true);

            switch (eventType)
            {
                case "back": OnClick_Back(screenName); break;
                case "submit": OnClick_Registration_Submit(screenName); break;
                case "login": OnCLickOn_Login(); break;
                case "tpr": OnCLickOntp(); break;
                // "tpl" opens a fixed address inline; the other link keys do the same through
                // small helper methods further down.
                case "tpl":
                   Debug.Log("tpl calling url");
                    Application.OpenURL("google.com"); break;
                case "uar": OnCLickOnua(); break;
                case "ual": OnCLickOnual(); break;
                case "pl": OnCLickOnpl(); break;
                case "pr": OnCLickOnps(); break;
                case "register": ShowScreen(RegistrationScreens.Registration); break;
                case "change_mail": ShowScreen(RegistrationScreens.ChangeMobile); break;
                // The loading overlay shown here is removed by resend_otp_api once the resend
                // reply has been handled.
                case "resend": MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen); ReSendOtp(playerPersonalDetails.mobileNo); break;
                case "forgot": ShowScreen(RegistrationScreens.ForgotPassword); break;
                case "acceptTerms": OnCLickOnAcceptTerms(); break;
                case "acceptTermsl": OnCLickOnAcceptTermsl(); break;
                case "deSelectTerms": OnCLickOnDeSelectTerms(); break;
                case "fb": OnCLickOnFBLogin(); break;
                case "google": OnClickOnGoogle(); break;
            }
        }
        #region Social Login
        /// <summary>
        /// Builds a registration request (isLogin false) or a login request (isLogin true) from
        /// social account fields already stored in playerPersonalDetails. The local loginType is
        /// LoginType.facebook, so both payloads carry that value and the login branch stores it as
        /// well. Replies go to OnServerResponseFound, where a "Data not found" login failure calls
        /// back here with isLogin false.
        /// </summary>
        public void RegisterOrLoginWithSocialId(bool isLogin,bool _isFB)
        {
            // Remembered so the retry after a mobile-number prompt keeps the same provider flag.
            isFB = _isFB;
            LoginType loginType = LoginType.facebook;
            if (!isLogin)
            {
                // Fills mobileNo with a random whole number, cast to long and converted to text,
                // before the registration payload is built.
                playerPersonalDetails.mobileNo = ((long)UnityEngine.Random.Range(00000000,9999999999)).ToString();
                // Route that asks the user for a number through EnterMobileScreen and then
                // re-enters this method with isLogin false.
                if (string.IsNullOrEmpty(playerPersonalDetails.mobileNo))
                {
                    SetMobileNumberCallBackMethod((mobileNo) => {
                        playerPersonalDetails.mobileNo = mobileNo;
                        RegisterOrLoginWithSocialId(false,isFB);
                    });
                    ShowScreen(RegistrationScreens.EnterMobileScreen);
                    return;
                }
                RegistrationData registerViaEmailId = new RegistrationData();
                registerViaEmailId.name = playerPersonalDetails.userName;
                registerViaEmailId.fbimgPath = playerPersonalDetails.imageUrl;
                // A missing email is sent as an empty string, so the JSON field is never null.
                registerViaEmailId.email = playerPersonalDetails.emailId == null ? "" : playerPersonalDetails.emailId;
                registerViaEmailId.mobile = playerPersonalDetails.mobileNo;
                registerViaEmailId.registrationType = loginType + "";
                registerViaEmailId.socialId = playerPersonalDetails.socialId;
                registerViaEmailId.referalCode = referalData;
                registerViaEmailId.deviceId = SystemInfo.deviceUniqueIdentifier;
                // Apostrophes in the device name become spaces; the same cleaned name is sent as
                // both deviceName and deviceModel, here and in the phone registration and device
                // update payloads.
                registerViaEmailId.deviceName = SystemInfo.deviceName.Replace("'", " ");
                registerViaEmailId.deviceOs = SystemInfo.operatingSystem;
                registerViaEmailId.deviceRam = SystemInfo.systemMemorySize.ToString();
                registerViaEmailId.deviceModel = SystemInfo.deviceName.Replace("'", " ");
                registerViaEmailId.deviceProcessor = SystemInfo.processorType;
                playerPersonalDetails.mobileNo = registerViaEmailId.mobile;
                playerPersonalDetails.loginType=loginType;
                // Saved before the request, so handlers that read GlobalGameManager later see the
                // same mobile number and login type.
                GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                WebServices.instance.SendRequest(RequestType.Registration, JsonMapper.ToJson(registerViaEmailId), true, true, OnServerResponseFound);
            }
            else
            {
                playerPersonalDetails.loginType = LoginType.facebook;
                LoginData loginData = new LoginData();
                // The social account id serves as both identifier and password for social logins;
                // the "Social Id Already Exits" retry in OnServerResponseFound builds the same
                // shape from the saved details.
                loginData.email = playerPersonalDetails.socialId;
                loginData.password = playerPersonalDetails.socialId;
                loginData.LoginType = loginType + "";
                loginData.deviceId = SystemInfo.deviceUniqueIdentifier;
                GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                WebServices.instance.SendRequest(RequestType.Login, JsonMapper.ToJson(loginData), true, true, OnServerResponseFound);
            }
        }
        /// <summary>
        /// Stores the action EnterMobileScreen's Submit will run; only one action can be pending at
        /// a time.
        /// </summary>
        void SetMobileNumberCallBackMethod(Action<string> callBaclkMethod)
        {
            OnMobileNumberSubmitCallBackMethod = callBaclkMethod;
        }
        /// <summary>
        /// Provider flag shared by the social flows, set from the sign-in DTO or by callers of
        /// RegisterOrLoginWithSocialId.
        /// </summary>
        bool isFB = false;
        /// <summary>
        /// Takes the account from a social sign-in, copies its id, email, name and picture url into
        /// playerPersonalDetails and tries a login first. If the server answers "Data not found",
        /// the Login branch of OnServerResponseFound turns this into a registration.
        /// </summary>
        public void OnSocialLoginCompleted(SocialRegistrationDTO dto)
        {
            isFB = dto._isFB;
            playerPersonalDetails.socialId = dto.userId;
            playerPersonalDetails.emailId = dto.email;
            playerPersonalDetails.userName = dto.name;
            playerPersonalDetails.imageUrl = dto.profileurl;
            RegisterOrLoginWithSocialId(true,isFB);
        }
        #endregion
        #region OnClickEvents
        /// <summary>
        /// Wires the buttons of a newly spawned screen to OnClickOnButton by finding children by
        /// name or path. Each prefab needs a child named Back plus the names listed for its type:
        /// Find returns null for a missing child and the following GetComponent call then throws.
        /// Every lambda captures screenName, so the dispatcher knows which screen raised the event.
        /// </summary>
        public void AssignButtonListners(RegistrationScreens screenName, GameObject gm)
        {
            gm.transform.Find("Back").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("back", screenName); });
            switch (screenName)
            {
                // Registration and Login share the social and Submit buttons but map their terms
                // and link buttons to different keys: "acceptTerms", "tpr", "uar" and "pr" here,
                // "acceptTermsl", "tpl", "ual" and "pl" on Login.
                case RegistrationScreens.Registration:
                    gm.transform.Find("Facebook").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("fb", screenName); });
                    gm.transform.Find("Google").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("google", screenName); });
                    gm.transform.Find("Submit").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("submit", screenName); });
                    Debug.Log("louda mera");
                    gm.transform.Find("Login").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("login", screenName); });
                    gm.transform.Find("or/Terms").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("acceptTerms", screenName); });
                    gm.transform.Find("or/tp").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("tpr", screenName); });
                    gm.transform.Find("or/ua").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("uar", screenName); });
                    gm.transform.Find("or/p").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("pr", screenName); });
                    break;

                case RegistrationScreens.Login:
                    gm.transform.Find("Facebook").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("fb", screenName); });
                    gm.transform.Find("Google").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("google", screenName); });
                    gm.transform.Find("Submit").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("submit", screenName); });
                    gm.transform.Find("or/Termsl").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("acceptTermsl", screenName); });
                    gm.transform.Find("ForgotPassword").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("forgot", screenName); });
                    gm.transform.Find("Register").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("register", screenName); });
                    gm.transform.Find("or/tp").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("tpl", screenName); });
                    gm.transform.Find("or/ua").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("ual", screenName); });
                    gm.transform.Find("or/p").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("pl", screenName); });
                    break;

                case RegistrationScreens.OTP_Verification:
                    gm.transform.Find("Resend").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("resend", screenName); });
                    gm.transform.Find("Submit").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("submit", screenName); });
                    gm.transform.Find("ChangeEmailId").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("change_mail", screenName); });
                    gm.transform.Find("Login").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("login", screenName); });
                    gm.transform.Find("Back").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("back", screenName); });
                    break;

                // ChangeMobile and ForgotPassword add only a Submit handler beyond the common
                // Back.
                case RegistrationScreens.ChangeMobile:
                    gm.transform.Find("Submit").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("submit", screenName); });
                    break;
                case RegistrationScreens.ForgotPassword:
                    gm.transform.Find("Submit").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("submit", screenName); });
                    break;
                case RegistrationScreens.EnterMobileScreen:
                    gm.transform.Find("Submit").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("submit", screenName); });
                    gm.transform.Find("Back").GetComponent<Button>().onClick.AddListener(() => { OnClickOnButton("back", screenName); });
                    break;
            }
        }

        /// <summary>
        /// Toggles the registration terms checkbox by flipping the child at or/Terms/ti. Hiding it
        /// sets isTerms true and showing it sets isTerms false, so submission is allowed while that
        /// child is hidden. Example: ti visible, tap, it is hidden and isTerms is true; tap again,
        /// it is visible and isTerms is false. Nothing happens without a Registration screen on the
        /// layer.
        /// </summary>
        void OnCLickOnAcceptTerms()
        {
            GameObject gm = GetScreen(RegistrationScreens.Registration);
            Debug.Log("assept terms isTerms = " + isTerms);
            if (gm != null)
            {
                Debug.Log("assept terms isTerms image = " + gm.transform.Find("or/Terms/ti").gameObject.active);
                if (gm.transform.Find("or/Terms/ti").gameObject.active)
                {
                    gm.transform.Find("or/Terms/ti").gameObject.SetActive(false);
                    Debug.Log("assept terms isTerms = " + isTerms);
                    isTerms = true;
                }
                else
                {
                    gm.transform.Find("or/Terms/ti").gameObject.SetActive(true);
                    isTerms = false;
                }
            }
        }
        /// <summary>
        /// Same toggle for the login screen, using or/Termsl/ti and isTermsl.
        /// </summary>
        void OnCLickOnAcceptTermsl()
        {
            GameObject gm = GetScreen(RegistrationScreens.Login);
            if (gm != null)
            {
                if (gm.transform.Find("or/Termsl/ti").gameObject.active)
                {
                    gm.transform.Find("or/Termsl/ti").gameObject.SetActive(false);
                    isTermsl = true;
                }
                else
                {
                    gm.transform.Find("or/Termsl/ti").gameObject.SetActive(true);
                    isTermsl = false;
                }
            }
        }

        /// <summary>
        /// Hides Terms/Active on the registration screen without touching isTerms.
        /// </summary>
        void OnCLickOnDeSelectTerms()
        {
            GameObject gm = GetScreen(RegistrationScreens.Registration);
            if (gm != null)
            {
                gm.transform.Find("Terms/Active").gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Starts the Facebook route. It reads the referral code from the registration screen when
        /// one is on the layer, clears mobileNo, logs out any previous Facebook session and starts
        /// a new login with the login type set to facebook.
        /// </summary>
        void OnCLickOnFBLogin()
        {
            GameObject gm = GetScreen(RegistrationScreens.Registration);
            if (gm != null)
            {
                referalData = gm.transform.Find("Bg/Refferal").GetComponent<InputField>().text;
            }
            // With mobileNo cleared, a later request for OTP_Verification goes through
            // EnterMobileScreen until a number is stored.
            playerPersonalDetails.mobileNo = "";
            if (FacebookHandller.instance != null)
            {
                FacebookHandller.instance.LogOut();
            }

            playerPersonalDetails.loginType = LoginType.facebook;
            FacebookHandller.instance.Login();
        }
        /// <summary>
        /// Stores an externally supplied number in the cached details and then starts a Facebook
        /// login.
        /// </summary>
        public void OnClickOnFbMobile(string number)
        {
            playerPersonalDetails.mobileNo = number;
            FacebookHandller.instance.Login();
        }

        /// <summary>
        /// Google route: the same referral read and mobileNo reset as Facebook, with the login type
        /// set to google. On sign-in it passes the account's id, name and email to
        /// OnSocialLoginCompleted with an empty profile url; the DTO's _isFB is not set here.
        /// </summary>
        void OnClickOnGoogle()
        {
            Debug.Log("clivked google function");
            GameObject gm = GetScreen(RegistrationScreens.Registration);
            if (gm != null)
            {
                referalData = gm.transform.Find("Bg/Refferal").GetComponent<InputField>().text;
            }
            playerPersonalDetails.mobileNo = "";
             playerPersonalDetails.loginType = LoginType.google;
            Debug.Log("calling solana google function");
            GoogleSignIn.GoogleAuth.SignIn(account => OnSocialLoginCompleted(new SocialRegistrationDTO { userId = account.Id, name = account.Name, email = account.Email, profileurl = "" }));
        }

        /// <summary>
        /// Shows the loading overlay and posts the mobile number in a JSON body built by string
        /// concatenation, so the text is inserted exactly as given; the ForgotPassword submit
        /// checks it with IsValidMobileNo first.
        /// </summary>
        public void OnClickOnForgotPassword(string mobile)
        {
            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
            string requestData = "{\"mobile\":\"" + mobile + "\"}";
            WebServices.instance.SendRequest(RequestType.ForgotPassword, requestData, true, true, OnServerResponseFound);
        }


        /// <summary>
        /// Central callback for every WebServices request in this class. When isShowErrorMessage is
        /// true, a non-empty errorMessage or an empty serverResponse ends the call with a message;
        /// otherwise the body is parsed as JSON and handled by request type. Request types without
        /// a case in the switch are ignored.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            Debug.Log("requestType = " + requestType.ToString() + "  server responce = " + serverResponse + "  erroe masg = " + errorMessage);
            if (isShowErrorMessage)
            {
                // Error text from WebServices: remove the overlay and show it instead of parsing a
                // body.
                if (errorMessage.Length > 0)
                {
                    MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                    MainMenuController.instance.ShowMessage(errorMessage, null);
                    return;
                }
                else if (serverResponse.Length <= 0)
                {
                    MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                    MainMenuController.instance.ShowMessage("Something went wrong");
                    return;
                }
            }

            // Most branches remove the loading overlay first, because the steps that follow may
            // open new screens, show messages or send follow-up requests with their own overlay.
            switch (requestType)
            {
                case RequestType.Registration:
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                        JsonData data = JsonMapper.ToObject(serverResponse);
                        // success is compared as an integer, so a value that does not parse as an
                        // int makes int.Parse throw here.
                        if (int.Parse(data["success"].ToString()) == 1)
                        {
                            GlobalGameManager.instance.SetUserId(data["result"]["userId"].ToString());
                            // Provisional value; it is set back to false below when the reply says
                            // an OTP was sent.
                            playerPersonalDetails.isMobileVerified = true;
                            // kycStatus is only changed when present, and any text containing
                            // "Verified" counts as approved.
                            if (data["result"]["kycStatus"] != null)
                            {
                                if (data["result"]["kycStatus"].ToString().Contains("Verified"))
                                    playerPersonalDetails.isKycApproved = true;
                                else
                                    playerPersonalDetails.isKycApproved = false;
                            }

                            // Optional fields overwrite cached values only when present and
                            // non-empty, so earlier values survive a partial reply.
                            if (data["result"]["name"] != null && data["result"]["name"].ToString().Length>0)
                            {
                                playerPersonalDetails.userName = data["result"]["name"].ToString();
                            }
                            if (data["result"]["emailId"] != null && data["result"]["emailId"].ToString().Length>0)
                            {
                                playerPersonalDetails.emailId = data["result"]["emailId"].ToString();
                            }
                            if(data["result"]["socialId"] != null && data["result"]["socialId"].ToString().Length>0)
                            {
                                playerPersonalDetails.socialId = data["result"]["socialId"].ToString();
                            }
                            if (data["result"]["mobile"] != null && data["result"]["mobile"].ToString().Length > 0)
                            {
                                playerPersonalDetails.mobileNo = data["result"]["mobile"].ToString();
                            }
                            if (data["result"]["referalCode"] != null && data["result"]["referalCode"].ToString().Length > 0)
                            {
                                playerPersonalDetails.referralCode = data["result"]["referalCode"].ToString();
                            }
                           // A missing wallet value becomes "000", which parses as 0 in the coin
                           // total below.
                           if(data["result"]["mainWallet"] != null && data["result"]["mainWallet"].ToString().Length > 0)
                            {
                                playerPersonalDetails.mainWallet = data["result"]["mainWallet"].ToString();
                            }
                            else
                            {
                                playerPersonalDetails.mainWallet = "000";
                            }
                            if (data["result"]["winWallet"] != null && data["result"]["winWallet"].ToString().Length > 0)
                            {
                                playerPersonalDetails.winWallet = data["result"]["winWallet"].ToString();
                            }
                            else
                            {
                                playerPersonalDetails.winWallet = "000";
                            }
                            // coins is the sum of both wallets parsed and printed with the
                            // invariant culture; mainWallet "120.5" and winWallet "30" give coins
                            // "150.5".
                            playerPersonalDetails.coins = (float.Parse(playerPersonalDetails.mainWallet, CultureInfo.InvariantCulture) + float.Parse(playerPersonalDetails.winWallet, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                            // The exact server text decides whether OTP verification comes next;
                            // any other wording is shown as a message when errors are to be shown.
                            if (data["message"].ToString()== "OTP is sent on your mobile number, Please verify OTP")
                            {
                                playerPersonalDetails.isMobileVerified = false;
                                ShowScreen(RegistrationScreens.OTP_Verification);
                            }
                            else if (isShowErrorMessage)
                            {
                                MainMenuController.instance.ShowMessage(data["message"].ToString(), null);
                            }
                            // Details are saved whether or not an OTP step follows.
                            GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                        }
                        else
                        {
                            // The failure text comes from "response" when that key exists,
                            // otherwise from "message"; the substring checks below choose between
                            // a contact dialog, a toast with a redirect to Login, or a plain
                            // message.
                            string response = "";

                            if (data.Keys.Contains("response"))
                            {
                                response = data["response"].ToString();
                            }
                            else
                            {
                                response = data["message"].ToString();
                            }

                            if (response.Contains("User is blocked by admin"))
                            {
                                // The dialog's button opens a fixed support address in the
                                // browser.
                                MainMenuController.instance.ShowMessage(response + " Please contact us to unblock your account", ()=> { Application.OpenURL("http://www.support.example"); }, "Contact Us");
                            }
                            else if (response.Contains("Email already exist"))
                            {
                                // Existing accounts, found by email, mobile or social id, get a
                                // native toast and are sent to the Login screen.
                                NativeFunctionalityIntegration.SharedInstance.showToastMessage("Email Id is already exist, Login to Continue");
                                ShowScreen(RegistrationScreens.Login);
                            }
                            else if (response.Contains("Mobile already exist"))
                            {
                                NativeFunctionalityIntegration.SharedInstance.showToastMessage("Mobile number is already exist, Login to Continue");
                                ShowScreen(RegistrationScreens.Login);
                            }
                            else if (response.Contains("Socialid already exits"))
                            {
                                NativeFunctionalityIntegration.SharedInstance.showToastMessage("Account already exist, Login to Continue");
                                ShowScreen(RegistrationScreens.Login);
                            }
                            else if (isShowErrorMessage && response.Length > 0)
                            {
                                MainMenuController.instance.ShowMessage(response, ()=> { ShowScreen(RegistrationScreens.Registration); });
                            }
                        }
                        // Runs after success and failure alike.
                        MainMenuController.instance.DownloadUserProfilePicture();
                        break;
                    }

                // A successful login branches on loginviaclick, which is set only by the phone
                // Login submit: that path posts an OTP through sendotp and later shows
                // OTP_Verification, while other logins remove the Registration menu screen and
                // open the main menu.
                case RequestType.Login:
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                        JsonData data = JsonMapper.ToObject(serverResponse);
                        Debug.Log("save prefb player details " + serverResponse);
                        // This reply reports success in a status field rather than the success
                        // field read by the other branches.
                        if (data["status"].Equals(true))
                        {
                            if(GlobalGameManager.instance.loginviaclick == true)
                            {
                                // The OTP request uses the userId and mobile returned by the
                                // server, not the number typed on the Login screen.
                                StartCoroutine(sendotp(data["result"]["userId"].ToString(), data["result"]["mobile"].ToString()));
                            }
                            else
                            {
                                MainMenuController.instance.DestroyScreen(MainMenuScreens.Registration);
                            }
                            GlobalGameManager.instance.SetUserId(data["result"]["userId"].ToString());
                            // Marked verified before the fields are merged; the "User Not
                            // Verified" failure further down sets it to false instead.
                            playerPersonalDetails.isMobileVerified = true;
                            if(data["result"]["kycStatus"]!=null)
                            {
                                if (data["result"]["kycStatus"].ToString().Contains("Verified"))
                                    playerPersonalDetails.isKycApproved = true;
                                else
                                    playerPersonalDetails.isKycApproved = false;
                            }
                            if (data["result"]["name"] != null && data["result"]["name"].ToString().Length>0)
                            {
                                playerPersonalDetails.userName = data["result"]["name"].ToString();
                            }
                            if (data["result"]["mainWallet"] != null && data["result"]["mainWallet"].ToString().Length > 0)
                            {
                                playerPersonalDetails.mainWallet = data["result"]["mainWallet"].ToString();
                            }
                            else
                            {
                                playerPersonalDetails.mainWallet = "000";
                            }
                            if (data["result"]["winWallet"] != null && data["result"]["winWallet"].ToString().Length > 0)
                            {
                                playerPersonalDetails.winWallet = data["result"]["winWallet"].ToString();
                            }
                            else
                            {
                                playerPersonalDetails.winWallet = "000";
                            }
                            if (data["result"]["emailId"] != null && data["result"]["emailId"].ToString().Length > 0)
                            {
                                playerPersonalDetails.emailId = data["result"]["emailId"].ToString();
                            }
                            if (data["result"]["socialId"] != null && data["result"]["socialId"].ToString().Length > 0)
                            {
                                playerPersonalDetails.socialId = data["result"]["socialId"].ToString();
                            }
                            if (data["result"]["mobile"] != null && data["result"]["mobile"].ToString().Length > 0)
                            {
                                playerPersonalDetails.mobileNo = data["result"]["mobile"].ToString();
                            }
                            if (data["result"]["referalCode"] != null && data["result"]["referalCode"].ToString().Length > 0)
                            {
                                playerPersonalDetails.referralCode = data["result"]["referalCode"].ToString();
                            }
                            if (data["result"]["fbimgPath"] != null && data["result"]["fbimgPath"].ToString().Length > 0)
                            {
                                playerPersonalDetails.imageUrl = data["result"]["fbimgPath"].ToString();
                            }
                            // A present spin date is parsed with Convert.ToDateTime, which follows
                            // the current culture. currentSpinDatatime is set to the local time
                            // now, and spintimeset marks both values as ready.
                            if (data["result"]["lastSpinDate"] != null && data["result"]["lastSpinDate"].ToString().Length > 0)
                            {
                                
                                                Debug.LogError("last spin save  =" + data["result"]["lastSpinDate"].ToString());

                                                string lastSpinDate = data["result"]["lastSpinDate"].ToString();
                                                // Empty text or the all-zero date placeholder is
                                                // replaced by a fixed fallback timestamp before
                                                // parsing.
                                                if (lastSpinDate == "" || lastSpinDate == "0000-00-00 00:00:00")
                                                {
                                                    lastSpinDate = "2019-05-13T14:45:26.074Z";
                                                    GlobalGameManager.instance.lastSpinDatatime = Convert.ToDateTime(lastSpinDate);
                                                }
                                                else
                                                {
                                                    GlobalGameManager.instance.lastSpinDatatime = Convert.ToDateTime(lastSpinDate);
                                                }
                                                GlobalGameManager.instance.spintimeset = true;
                                                GlobalGameManager.instance.currentSpinDatatime = System.DateTime.Now;
                                
                            }
                            // referredAmt is parsed with the invariant culture; a reply without it
                            // leaves refferAmount as it was.
                            if (data["result"]["referredAmt"] != null && data["result"]["referredAmt"].ToString().Length > 0)
                            {
                                refferAmount = float.Parse(data["result"]["referredAmt"].ToString(), CultureInfo.InvariantCulture);
                            }

                            // Same wallet sum as in Registration, worked out before any referral
                            // bonus is added.
                            playerPersonalDetails.coins = (float.Parse(playerPersonalDetails.mainWallet, CultureInfo.InvariantCulture) + float.Parse(playerPersonalDetails.winWallet, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                            // A positive referral amount sends UpdateReferBalance; the bonus
                            // reaches coins and mainWallet only when that reply reports success.
                            if (refferAmount > 0)
                            {
                                UserIdData userIdData = new UserIdData();
                                // Uses the userId stored in GlobalGameManager, which SetUserId
                                // updated above; a null id is sent as an empty string.
                                userIdData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId == null ? "" : GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                                WebServices.instance.SendRequest(RequestType.UpdateReferBalance, JsonMapper.ToJson(userIdData), true, true, OnServerResponseFound);
                            }
                            // The flag is cleared after use, so the Login that follows OTP
                            // verification opens the main menu instead of posting another OTP.
                            if (GlobalGameManager.instance.loginviaclick == true)
                            {
                                ShowScreen(RegistrationScreens.OTP_Verification);
                                GlobalGameManager.instance.loginviaclick = false;
                            }
                            else
                            {
                                MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                            }
                            GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                            MainMenuController.instance.DownloadUserProfilePicture();
                        }
                        else
                        {
                            // The failure text is picked as in Registration; each known phrase
                            // below has its own recovery path.
                            string response = "";

                            if (data.Keys.Contains("response"))
                            {
                                response = data["response"].ToString();
                            }
                            else
                            {
                                response = data["message"].ToString();
                            }

                            if (response.Contains("Device Id not matched"))
                            {
                                // Yes rebuilds the account identity from the cached details and
                                // sends UpdateDeviceId to bind this device; No closes the dialog
                                // without doing anything else.
                                MainMenuController.instance.ShowMessage("This account is already used on another device do you want to close other device session and continue with this device?", () => {
                                    UpdateDeviceIdData deviceIddata = new UpdateDeviceIdData();
                                    // Phone accounts are identified by mobile number, social
                                    // accounts by social id.
                                    if (playerPersonalDetails.loginType == LoginType.phone)
                                    {
                                        deviceIddata.email = playerPersonalDetails.mobileNo;
                                    }
                                    else
                                    {
                                        deviceIddata.email = playerPersonalDetails.socialId;
                                    }
                                    deviceIddata.LoginType = playerPersonalDetails.loginType + "";
                                    deviceIddata.deviceId = SystemInfo.deviceUniqueIdentifier;
                                    deviceIddata.deviceName = SystemInfo.deviceName.Replace("'", " ");
                                    deviceIddata.deviceOs = SystemInfo.operatingSystem;
                                    deviceIddata.deviceRam = SystemInfo.systemMemorySize.ToString();
                                    deviceIddata.deviceModel = SystemInfo.deviceName.Replace("'", " ");
                                    deviceIddata.deviceProcessor = SystemInfo.processorType;
                                    MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                                    WebServices.instance.SendRequest(RequestType.UpdateDeviceId, JsonMapper.ToJson(deviceIddata), true, true, OnServerResponseFound);
                                }, () => {
                                }, "Yes", "No");
                            }
                            else if (response.Contains("User Not Verified"))
                            {
                                // Unverified accounts go to OTP_Verification; ShowScreen asks for
                                // a mobile number first if none is cached.
                                playerPersonalDetails.isMobileVerified = false;
                                ShowScreen(RegistrationScreens.OTP_Verification);
                            }
                            else if (response.Contains("User is blocked by admin"))
                            {
                                MainMenuController.instance.ShowMessage(response + " Please contact us to unblock your account", () => { Application.OpenURL("http://www.support.example"); }, "Contact Us");
                            }
                            else if (response.Contains("Social Id Already Exits") && requestType == RequestType.Registration)
                            {
                                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                                LoginData loginData = new LoginData();
                                loginData.email = GlobalGameManager.instance.GetPlayerPersonalDetails().socialId;
                                loginData.password = GlobalGameManager.instance.GetPlayerPersonalDetails().socialId;
                                loginData.LoginType = GlobalGameManager.instance.GetPlayerPersonalDetails().loginType + "";
                                loginData.deviceId = SystemInfo.deviceUniqueIdentifier;
                                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                                WebServices.instance.SendRequest(RequestType.Login, JsonMapper.ToJson(loginData), true, true, OnServerResponseFound);
                            }
                            else if ((response.Contains("Data not found")) && (playerPersonalDetails.loginType == LoginType.facebook || playerPersonalDetails.loginType == LoginType.google))
                            {
                                // A social login the server does not know becomes a registration
                                // with the same provider flag.
                                bool _isFB = playerPersonalDetails.loginType == LoginType.facebook;
                                RegisterOrLoginWithSocialId(false, _isFB);
                            }
                            else if (isShowErrorMessage && response.Length > 0)
                            {
                                // A Facebook login rejected with wrong credentials logs out of
                                // Facebook, clears the mobile number and offers to open the
                                // Registration screen.
                                if (playerPersonalDetails.loginType == LoginType.facebook && response.Contains("Incorrect email or password"))
                                {
                                    playerPersonalDetails.mobileNo = "";
                                    FacebookHandller.instance.LogOut();
                                    MainMenuController.instance.ShowMessage("Account not exist with this facebook account, Register with facebook?", () => {
                                      ShowScreen(RegistrationScreens.Registration);
                                    },()=> { }, "Yes","No");
                                }
                                else
                                    MainMenuController.instance.ShowMessage(response);
                            }
                        }
                        MainMenuController.instance.DownloadUserProfilePicture();
                        break;
                    }

                // After the device is bound, an OTP is posted for the returned user and
                // OTP_Verification is shown. Returned fields merge as in a login, and a positive
                // referral amount again sends UpdateReferBalance.
                case RequestType.UpdateDeviceId:
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                        JsonData data = JsonMapper.ToObject(serverResponse);
                        string message = data["message"].ToString();
                        // Success is recognised by message text only.
                        if (message.Contains("Device Id updated successfully"))
                        {
                            // The OTP is posted with the userId and mobile from this reply before
                            // the fields are merged.
                            StartCoroutine(sendotp(data["result"]["userId"].ToString(), data["result"]["mobile"].ToString()));
                            GlobalGameManager.instance.SetUserId(data["result"]["userId"].ToString());

                            if (data["result"]["name"] != null && data["result"]["name"].ToString().Length > 0) { 
                                playerPersonalDetails.userName = data["result"]["name"].ToString();
                            }
                            if (data["result"]["emailId"] != null && data["result"]["emailId"].ToString().Length > 0) { 
                                playerPersonalDetails.emailId = data["result"]["emailId"].ToString();
                            }
                            if (data["result"]["socialId"] != null && data["result"]["socialId"].ToString().Length > 0) { 
                                playerPersonalDetails.socialId = data["result"]["socialId"].ToString();
                            }
                            if (data["result"]["mobile"] != null && data["result"]["mobile"].ToString().Length > 0) { 
                                playerPersonalDetails.mobileNo = data["result"]["mobile"].ToString();
                            }
                            if (data["result"]["referalCode"] != null && data["result"]["referalCode"].ToString().Length > 0) { 
                                playerPersonalDetails.referralCode = data["result"]["referalCode"].ToString();
                            }
                            if (data["result"]["mainWallet"] != null && data["result"]["mainWallet"].ToString().Length > 0) { 
                                playerPersonalDetails.mainWallet = data["result"]["mainWallet"].ToString();
                            }
                            else
                            {
                                playerPersonalDetails.mainWallet = "000";
                            }
                            if (data["result"]["winWallet"] != null && data["result"]["winWallet"].ToString().Length > 0) { 
                                playerPersonalDetails.winWallet = data["result"]["winWallet"].ToString();
                            }
                            else
                            {
                                playerPersonalDetails.winWallet = "000";
                            }
                            playerPersonalDetails.coins = (float.Parse(playerPersonalDetails.mainWallet, CultureInfo.InvariantCulture) + float.Parse(playerPersonalDetails.winWallet, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                            if (data["result"]["referredAmt"] != null && data["result"]["referredAmt"].ToString().Length > 0) { 
                                refferAmount = float.Parse(data["result"]["referredAmt"].ToString(), CultureInfo.InvariantCulture);
                            }
                            if (refferAmount > 0)
                            {
                                UserIdData userIdData = new UserIdData();
                                userIdData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId == null ? "" : GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                                WebServices.instance.SendRequest(RequestType.UpdateReferBalance, JsonMapper.ToJson(userIdData), true, true, OnServerResponseFound);
                            }
                            ShowScreen(RegistrationScreens.OTP_Verification);
                            // Cleared so the Login sent after OTP verification opens the main menu
                            // instead of starting another OTP step.
                            GlobalGameManager.instance.loginviaclick = false;
                            GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                        }
                        else if (message.Length > 0)
                        {
                            MainMenuController.instance.ShowMessage(message, null);
                        }
                        else
                        {
                            MainMenuController.instance.ShowMessage("Something went wrong on server");
                        }
                        MainMenuController.instance.DownloadUserProfilePicture();
                        break;
                    }
                // Adds the stored referral amount to both coins and mainWallet and refreshes the
                // texts; coins "150.5", mainWallet "120.5" and refferAmount 25 give "175.5" and
                // "145.5". A failed reply only writes to the error log.
                case RequestType.UpdateReferBalance:
                    if (int.Parse(JsonMapper.ToObject(serverResponse)["success"].ToString()) == 1)
                    {
                        playerPersonalDetails.coins = (refferAmount + float.Parse(playerPersonalDetails.coins, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                        playerPersonalDetails.mainWallet = (refferAmount + float.Parse(playerPersonalDetails.mainWallet, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                        GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                        MainMenuController.instance.UpdateAllTexts();
                    }
                    else
                    {
                        Debug.LogError("Unable to update refer balance");
                    }
                    break;
                case RequestType.ForgotPassword:
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                        JsonData data = JsonMapper.ToObject(serverResponse);
                        // Success is any success text containing "1".
                        if (data["success"].ToString().Contains("1"))
                        {
                            ShowScreen(RegistrationScreens.Login);
                            MainMenuController.instance.ShowMessage("Password is sent on your mobile number.", null);
                        }
                        else
                        {
                            MainMenuController.instance.ShowMessage(data["message"].ToString(), null);
                        }
                        break;
                    }
                // A verified OTP is followed at once by a login with the credentials cached in
                // GlobalGameManager: the mobile number for phone accounts and the social id for
                // others, with the cached password. The Login reply then continues the flow.
                case RequestType.OtpVerification:
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                        JsonData data = JsonMapper.ToObject(serverResponse);
                        string message = data["message"].ToString();
                        if (message.Contains("Otp Verified successfully"))
                        {
                            PlayerPersonalDetails playerDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
                            LoginData loginData = new LoginData();
                            if (playerDetails.loginType == LoginType.phone)
                            {
                                loginData.email = playerDetails.mobileNo;
                            }
                            else
                            {
                                loginData.email = playerDetails.socialId;
                            }
                            // For social accounts this is the cached password field, not the
                            // social id that RegisterOrLoginWithSocialId sends as the password.
                            loginData.password = playerDetails.password;
                            loginData.deviceId = SystemInfo.deviceUniqueIdentifier;
                            loginData.LoginType = playerDetails.loginType + "";
                            WebServices.instance.SendRequest(RequestType.Login, JsonMapper.ToJson(loginData), true, true, OnServerResponseFound);
                            GlobalGameManager.instance.SetPlayerPersonalDetails(playerDetails);
                            MainMenuController.instance.DownloadUserProfilePicture();
                        }
                        else
                        {
                            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                            MainMenuController.instance.ShowMessage(message, null);
                        }
                        break;
                    }
                // A successful profile update asks the server to resend an OTP to the newly cached
                // mobile number; that reply is handled in the ResendOtp branch.
                case RequestType.UpdateProfile:
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                        JsonData data = JsonMapper.ToObject(serverResponse);
                        string message = data["message"].ToString();
                        if (int.Parse(data["success"].ToString()) == 1)
                        {
                            MainMenuController.instance.ShowMessage("OTP is sent on your mobile number, Please verify OTP");
                            string mobile = playerPersonalDetails.mobileNo;
                            // JSON body built by concatenation, the same shape as in
                            // OnClickOnForgotPassword.
                            string requestData = "{\"mobile\":\"" + mobile + "\"}";
                            WebServices.instance.SendRequest(RequestType.ResendOtp, requestData, true, true, OnServerResponseFound);
                        }
                        else
                        {
                            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                            MainMenuController.instance.ShowMessage(data["message"].ToString());
                        }
                        break;
                    }
                // Same handling as resend_otp_api: the exact OTP-sent text shows OTP_Verification
                // with the message, "Invalid User" gets its own short text, anything else shows
                // the server message.
                case RequestType.ResendOtp:
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                        JsonData data = JsonMapper.ToObject(serverResponse);
                        string message = data["message"].ToString();
                        if (int.Parse(data["success"].ToString()) == 1 && message == "OTP is sent on your mobile number, Please verify OTP")
                        {
                            ShowScreen(RegistrationScreens.OTP_Verification);
                            MainMenuController.instance.ShowMessage(message);
                        }
                        else if (message == "Invalid User")
                        {
                            MainMenuController.instance.ShowMessage("Invalid user.");
                        }
                        else
                        {
                            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                            MainMenuController.instance.ShowMessage(data["message"].ToString());
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Posts userId and mobile as form fields to the OTP endpoint and waits for the reply,
        /// which is only written to the log; nothing here shows the user whether it worked.
        /// </summary>
        IEnumerator sendotp(string userId, string mobile)
        {
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            form.AddField("mobile", mobile);
            UnityWebRequest request = UnityWebRequest.Post("https://node.api.example/sendotp", form);
            yield return request.SendWebRequest();
            Debug.Log("OTP Reponec Login == " + request.downloadHandler.text);
        }

        #endregion

        /// <summary>
        /// Back from OTP_Verification, EnterMobileScreen, ForgotPassword and ChangeMobile goes to
        /// Login; Registration and Login have no back target.
        /// </summary>
        void OnClick_Back(RegistrationScreens screenName)
        {
            switch (screenName)
            {
                case RegistrationScreens.Registration:
                case RegistrationScreens.Login:
                    break;

                case RegistrationScreens.OTP_Verification:
                case RegistrationScreens.EnterMobileScreen:
                    ShowScreen(RegistrationScreens.Login);
                    break;
                case RegistrationScreens.ForgotPassword:
                    ShowScreen(RegistrationScreens.Login);
                    break;
                case RegistrationScreens.ChangeMobile:
                    ShowScreen(RegistrationScreens.Login);
                    break;
            }
        }

        /// <summary>
        /// Handles Submit for the screen that raised it: reads that screen's input fields,
        /// validates them, updates playerPersonalDetails and sends the matching request. Each case
        /// does nothing when its screen is not on the layer.
        /// </summary>
        void OnClick_Registration_Submit(RegistrationScreens screenName)
        {
            switch (screenName)
            {
                case RegistrationScreens.Registration:
                    {
                        GameObject g = GetScreen(screenName);
                        if (g != null)
                        {
                            RegistrationData registrationData = new RegistrationData();
                            registrationData.name = g.transform.Find("Bg/Name").GetComponent<InputField>().text;
                            registrationData.mobile = g.transform.Find("Bg/Mobile").GetComponent<InputField>().text;
                            registrationData.referalCode = g.transform.Find("Bg/Refferal").GetComponent<InputField>().text;
                            registrationData.deviceId = SystemInfo.deviceUniqueIdentifier;
                            registrationData.deviceName = SystemInfo.deviceName.Replace("'", " ");
                            registrationData.deviceOs = SystemInfo.operatingSystem;
                            registrationData.deviceRam = SystemInfo.systemMemorySize.ToString();
                            registrationData.deviceModel = SystemInfo.deviceName.Replace("'", " ");
                            registrationData.deviceProcessor = SystemInfo.processorType;
                            // The payload is assembled before the checks; a rejected submit simply
                            // discards it.
                            if (isTerms == false)
                            {
                                MainMenuController.instance.ShowMessage("Please accept Terms and Conditions", null);
                                return;
                            }
                            // The rule itself lives in Utility.IsValidMobileNo; this message asks
                            // for at least 10 digits.
                            if (!Utility.IsValidMobileNo(registrationData.mobile))
                            {
                                MainMenuController.instance.ShowMessage("Mobile no should be atleast of 10 numbers", null);
                                return;
                            }
                            // The cached details are changed but not saved here; the Registration
                            // reply saves them.
                            playerPersonalDetails.userName = registrationData.name;
                            playerPersonalDetails.mobileNo = registrationData.mobile;
                            playerPersonalDetails.referralCode = g.transform.Find("Bg/Refferal").GetComponent<InputField>().text;
                            // Marks a phone account, so later device-update and OTP-login requests
                            // identify it by mobile number.
                            playerPersonalDetails.loginType = LoginType.phone;
                            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                            WebServices.instance.SendRequest(RequestType.Registration, JsonMapper.ToJson(registrationData), true, true, OnServerResponseFound);
                        }
                        break;
                    }

                case RegistrationScreens.Login:

                    {
                        GameObject g = GetScreen(screenName);
                        if (g != null)
                        {
                            LoginData loginData = new LoginData();
                            // The mobile number goes into LoginData.email, which acts as the
                            // generic account identifier in every login payload here.
                            loginData.email = g.transform.Find("Bg/Mobile").GetComponent<InputField>().text;
                            loginData.password = g.transform.Find("Bg/Password").GetComponent<InputField>().text;
                            loginData.LoginType = "phone";
                            loginData.deviceId = SystemInfo.deviceUniqueIdentifier;
                            if (isTermsl == false)
                            {
                                MainMenuController.instance.ShowMessage("Please accept Terms and Conditions", null);
                                return;
                            }
                            if (!Utility.IsValidMobileNo(loginData.email))
                            {
                                MainMenuController.instance.ShowMessage("Please enter correct mobile no", null);
                                return;
                            }
                            Debug.Log("res");
                            playerPersonalDetails.mobileNo = loginData.email;
                            // The password is cached so the login sent after OTP verification can
                            // send it again.
                            playerPersonalDetails.password = loginData.password;
                            playerPersonalDetails.loginType = LoginType.phone;
                            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                            // Set before sending, so the Login reply posts an OTP and routes to
                            // OTP_Verification instead of the main menu.
                            GlobalGameManager.instance.loginviaclick = true;
                            WebServices.instance.SendRequest(RequestType.Login, JsonMapper.ToJson(loginData), true, true, OnServerResponseFound);
                        }
                        break;
                    }

                case RegistrationScreens.OTP_Verification:
                    {
                        GameObject g = GetScreen(screenName);
                        if (g != null)
                        {
                            OTPData otpData = new OTPData();
                            // The code is paired with the cached mobile number, the one stored by
                            // registration, login or the mobile prompt.
                            otpData.mobile = playerPersonalDetails.mobileNo;
                            otpData.otp = g.transform.Find("Otp").GetComponent<InputField>().text;
                            if (otpData.otp.Length <= 0)
                            {
                                MainMenuController.instance.ShowMessage("Please enter valid OTP", null);
                                return;
                            }
                            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                            WebServices.instance.SendRequest(RequestType.OtpVerification, JsonMapper.ToJson(otpData), true, true, OnServerResponseFound);
                        }
                        break;
                    }

                case RegistrationScreens.ChangeMobile:
                    {
                        GameObject g = GetScreen(screenName);
                        if (g != null)
                        {
                            UpdateProfileData profileData = new UpdateProfileData();
                            profileData.mobile = g.transform.Find("Mobile").GetComponent<InputField>().text;
                            if (!Utility.IsValidMobileNo(profileData.mobile))
                            {
                                MainMenuController.instance.ShowMessage("Please enter correct mobile number.");
                                return;
                            }
                            // userId comes from GlobalGameManager, and name and email are carried
                            // over unchanged, so only the mobile number differs from the current
                            // profile.
                            profileData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                            profileData.email = playerPersonalDetails.emailId;
                            // The country is sent as a fixed value.
                            profileData.country_name = "India";
                            profileData.name = playerPersonalDetails.userName;
                            playerPersonalDetails.userName = profileData.name;
                            playerPersonalDetails.emailId = profileData.email;
                            // The new number is cached and saved before the server confirms, so
                            // the ResendOtp sent after a successful update targets it.
                            playerPersonalDetails.mobileNo = profileData.mobile;
                            GlobalGameManager.instance.SetPlayerPersonalDetails(playerPersonalDetails);
                            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                            WebServices.instance.SendRequest(RequestType.UpdateProfile, JsonMapper.ToJson(profileData), true, true, OnServerResponseFound);
                        }
                        break;
                    }

                case RegistrationScreens.ForgotPassword:
                    {
                        GameObject g = GetScreen(screenName);
                        if (g != null)
                        {
                            // The field is validated and sent as a mobile number, whatever its
                            // child name.
                            string emailId = g.transform.Find("Emailid").GetComponent<InputField>().text;
                            if (!Utility.IsValidMobileNo(emailId))
                            {
                                MainMenuController.instance.ShowMessage("Please enter correct mobile number.", null);
                                return;
                            }
                            OnClickOnForgotPassword(emailId);
                        }
                        break;
                    }

                case RegistrationScreens.EnterMobileScreen:
                    {
                        GameObject g = GetScreen(screenName);
                        if (g != null)
                        {
                            string number = g.transform.Find("Mobile").GetComponent<InputField>().text;
                            if (!Utility.IsValidMobileNo(number))
                            {
                                MainMenuController.instance.ShowMessage("Please enter correct mobile number.",null);
                                return;
                            }
                            // Nothing happens when no callback was registered; after running, the
                            // same callback stays pending.
                            if (OnMobileNumberSubmitCallBackMethod != null)
                            {
                                OnMobileNumberSubmitCallBackMethod(number);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Opens Login through ShowScreen, so the usual hide-or-delay rules apply.
        /// </summary>
        void OnCLickOn_Login()
        {
            ShowScreen(RegistrationScreens.Login);
        }
        /// <summary>
        /// Each of these link handlers opens the same fixed address with Application.OpenURL.
        /// </summary>
        void OnCLickOntp()
        {
            Application.OpenURL("google.com");
        }
        void OnCLickOnua()
        {
            Application.OpenURL("google.com");
        }
        void OnCLickOnual()
        {
            Application.OpenURL("google.com");

        }
        void OnCLickOnpl()
        {
            Application.OpenURL("google.com");

        }
        void OnCLickOnps()
        {
            Application.OpenURL("google.com");

        }

        /// <summary>
        /// Returns the first child of layer whose ScreenScript reports the requested type, or null
        /// when none does; a child without a ScreenScript makes this loop throw.
        /// </summary>
        GameObject GetScreen(RegistrationScreens screenName)
        {
            for (int i = 0; i < layer.childCount; i++)
            {
                if (layer.GetChild(i).GetComponent<ScreenScript>().GetScreenType() == screenName)
                {
                    return layer.GetChild(i).gameObject;
                }
            }
            return null;
        }
        /// <summary>
        /// Starts the resend coroutine; the "resend" button case shows the loading overlay before
        /// calling this.
        /// </summary>
        public void ReSendOtp(string mobile)
        {
            StartCoroutine(resend_otp_api(mobile));

        }
        /// <summary>
        /// Posts the mobile number as a form field to the resend endpoint, then handles the JSON
        /// reply like the ResendOtp branch of OnServerResponseFound. The exact OTP-sent text shows
        /// OTP_Verification and the message, "Invalid User" shows a short message, anything else
        /// shows the server's message. The loading overlay is removed in every case.
        /// </summary>
        IEnumerator resend_otp_api(string mobile)
        {
            Debug.Log("resnde otp call start");
            WWWForm form = new WWWForm();
            form.AddField("mobile", mobile);
            UnityWebRequest request = UnityWebRequest.Post("https://node.api.example/resendOtp", form);
            yield return request.SendWebRequest();
            Debug.Log("resend otp Api responce " + request.downloadHandler.text);
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            JsonData data = JsonMapper.ToObject(request.downloadHandler.text);
            string message = data["message"].ToString();
            if (int.Parse(data["success"].ToString()) == 1 && message == "OTP is sent on your mobile number, Please verify OTP")
            {
                ShowScreen(RegistrationScreens.OTP_Verification);
                MainMenuController.instance.ShowMessage(message);
            }
            else if (message == "Invalid User")
            {
                MainMenuController.instance.ShowMessage("Invalid user.");
            }
            else
            {
                MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                MainMenuController.instance.ShowMessage(data["message"].ToString());
            }
        }
        
    }
}
