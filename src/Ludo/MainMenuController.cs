/*
 * Runs the main menu: it stacks screen prefabs under layered parents, shows and hides them, and
 * talks to the server for login, player progress, maintenance, settings and referral credit. Start
 * either shows the splash and runs the post-splash flow after two delays, or runs that flow at
 * once. The flow asks for the game version and, when a user id is set, logs in through
 * FetchUserData, then opens the main menu or invokes the scene-loaded callback. Every reply
 * returns through OnServerResponseFound, which branches on the request type, updates the player
 * details held by GlobalGameManager and may chain a referral credit request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Firebase.Messaging;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;

namespace Ludo
{
    public class MainMenuController : MonoBehaviour
    {
        /// <summary>
        /// Singleton reference set in Awake; the last instance to wake replaces it, and the
        /// friend-join path in DestroyScreen calls back through it.
        /// </summary>
        public static MainMenuController instance;
        public Canvas canvas;
        /// <summary>
        /// Prefabs indexed by the integer value of MainMenuScreens, so the array order must follow
        /// the enum order; SpawnScreen reads screens[(int)screenName].
        /// </summary>
        public GameObject[] screens;
        /// <summary>
        /// Parents indexed by ScreenLayers value; GetScreenLayer picks the parent for each screen,
        /// and GetDestroyableScreen scans them from the highest index down.
        /// </summary>
        public Transform[] screenLayers;
        /// <summary>
        /// Changed here only through SetKycScreen.
        /// </summary>
        public KYCScreens defaultKycScreen;

        /// <summary>
        /// Optional prefab instantiated under this object's parent once the splash flow finishes.
        /// </summary>
        public GameObject previousGameCheckObject;

        /// <summary>
        /// True for half a second after each ShowScreen call; read through ISButtonLock and cleared
        /// by UnlockButtonEvents.
        /// </summary>
        private bool isButtonLock;
        public bool isComeFromRedeem = false;

        /// <summary>
        /// Referral amount from the latest Login or UpdateDeviceId reply that carried referredAmt;
        /// a positive value sends UpdateReferBalance, and that reply adds it to both coins and
        /// mainWallet. It keeps its value until a later reply overwrites it.
        /// </summary>
        private float refferAmount;
        /// <summary>
        /// Set by FetchUserData; when true, a successful Login reply runs
        /// loginSuccessCallBackMethod.
        /// </summary>
        private bool isUpdateCoinsOnly;

        /// <summary>
        /// Stored by FetchUserData; a newer FetchUserData call replaces it before an earlier reply
        /// arrives.
        /// </summary>
        private Action loginSuccessCallBackMethod;

        public delegate void UpdateBalance(string coin);
        /// <summary>
        /// Raised with the combined coin string after each successful Login reply so listeners can
        /// refresh balances; the UpdateDeviceId and referral paths do not raise it.
        /// </summary>
        public static event UpdateBalance UpdateBalanceEvent;
        /// <summary>
        /// Binds the canvas to the main camera and switches it to camera space, so screen prefabs
        /// render through that camera.
        /// </summary>
        private void Awake()
        {
            instance = this;

            if (canvas != null)
            {
                canvas.worldCamera = Camera.main;
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
            }
        }

        // Start is called before the first frame update
        private void Start()
        {
            SoundManager.instance.UpdateSounds(false);
            // On first open the profile picture is fetched and the splash runs; otherwise the
            // post-splash flow runs right away.
            if (GlobalGameManager.instance.IsGameJustOpened())
            {
                DownloadUserProfilePicture();
                ShowScreen(MainMenuScreens.Splash);
                StartCoroutine(WaitAndDestroySplash());
            }
            else
            {
                OnSplashScreenDestroy();
            }
            // Maintenance and settings are requested on every Start, whichever branch ran; their
            // replies are handled in OnServerResponseFound.
            WebServices.instance.SendRequest(RequestType.GetMaintenance, "{}", true, true, OnServerResponseFound);
            WebServices.instance.SendRequest(RequestType.GetSettings, "{}", true, true, OnServerResponseFound);
        }
        
        /// <summary>
        /// For the social login type with a social id, userProfileSprite changes only when the
        /// download returns a sprite; an empty social id loads the bundled default icon. Other
        /// login types load the icon named by the saved profilePicture, or the default, and then
        /// also try a download that replaces it on success. MenuHandller is refreshed at the end
        /// and again inside each download callback, since the callback can fire after this method
        /// returns.
        /// </summary>
        public void DownloadUserProfilePicture()
        {
            PlayerPersonalDetails player = GlobalGameManager.instance.GetPlayerPersonalDetails();
            if (player.loginType == LoginType.facebook)
            {
                if (player.socialId.Length > 0)
                {
                    string imageUrl = "";
                    // Prefers the stored image URL; when it is empty, builds a large-picture URL
                    // from the social id.
                    imageUrl = (!string.IsNullOrEmpty(player.imageUrl)) ? player.imageUrl : "http://graph.facebook.com/" + GlobalGameManager.instance.GetPlayerPersonalDetails().socialId + "/picture?type=large";
                    WebServices.instance.DownloadImage(imageUrl, "facebook", (Sprite downloadedSprite, string imageName) =>
                    {
                        if (downloadedSprite != null)
                        {
                            downloadedSprite.name = imageName;
                            GlobalGameManager.userProfileSprite = downloadedSprite;

                            // Update profile sprite
                            if (MenuHandller.instance != null)
                            {
                                MenuHandller.instance.UpdateProfilePic();
                            }
                        }
                    });
                }
                else
                {
                   
                    GlobalGameManager.userProfileSprite = Resources.Load<Sprite>("user_icon/user");
                }
            }
            else
            {
                string socialImage = GlobalGameManager.instance.GetPlayerProgressData().profilePicture;
                // profilePicture must not be null here; an empty string selects the default icon.
                if (socialImage.Length > 0)
                {
                    GlobalGameManager.userProfileSprite = Resources.Load<Sprite>("user_icon/" + socialImage);
                }
                else
                {
                    GlobalGameManager.userProfileSprite = Resources.Load<Sprite>("user_icon/user");
                }

                string imageUrl = (!string.IsNullOrEmpty(player.imageUrl)) ? player.imageUrl : "http://graph.facebook.com/" + GlobalGameManager.instance.GetPlayerPersonalDetails().socialId + "/picture?type=large";
                Debug.Log("isprofile url download " + imageUrl);
                WebServices.instance.DownloadImage(imageUrl, "facebook", (Sprite downloadedSprite, string imageName) =>
                {
                    if (downloadedSprite != null)
                    {
                        downloadedSprite.name = imageName;
                        GlobalGameManager.userProfileSprite = downloadedSprite;

                        // Update profile sprite
                        if (MenuHandller.instance != null)
                        {
                            MenuHandller.instance.UpdateProfilePic();
                        }
                    }
                });
            }

            // Update profile sprite
            if (MenuHandller.instance != null)
            {
                MenuHandller.instance.UpdateProfilePic();
            }
        }

        /// <summary>
        /// Runs after the splash or straight from Start. Without a stored user id nothing further
        /// happens and the screen stack is left as it is.
        /// </summary>
        private void OnSplashScreenDestroy()
        {
            PlayerPersonalDetails player = GlobalGameManager.instance.GetPlayerPersonalDetails();

            // Check version number
            checkGameVersion();

            if (previousGameCheckObject != null)
            {
                Instantiate(previousGameCheckObject, transform.parent);
            }
            // Copies the static USER_ID into the personal details, so the user id check below
            // reads that value.
            GlobalGameManager.instance.SetUserId("" +  GlobalGameManager.USER_ID);
            GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo = GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo;
            GlobalGameManager.instance.GetPlayerPersonalDetails().password = GlobalGameManager.instance.GetPlayerPersonalDetails().password;
            if (GlobalGameManager.instance.GetPlayerPersonalDetails().userId != "")
            {
                // Fetch user data
                FetchUserData(false);

                // With IsLoadLudo set, the scene-loaded callback runs instead of opening the main
                // menu.
                if (GlobalGameManager.instance.IsLoadLudo)
                {
                    GlobalGameManager.instance.OnSceneLoaded?.Invoke();
                }
                else
                {
                    ShowScreen(MainMenuScreens.MainMenu);
                    
                }

            }
        }


        /// <summary>
        /// The reply lands in the GetGameVersion branch of OnServerResponseFound.
        /// </summary>
        public void checkGameVersion()
        {
            //Fetch Game Version
            WebServices.instance.SendRequest(RequestType.GetGameVersion, "{}", true, true, OnServerResponseFound);
        }

        /// <summary>
        /// Total wait is SPLASH_SCREEN_DELAY plus NEXT_SCREEN_COME_DELAY; the second delay is the
        /// same one ShowScreen uses before spawning a replacement screen.
        /// </summary>
        private IEnumerator WaitAndDestroySplash()
        {
            yield return new WaitForSeconds(GameConstant.SPLASH_SCREEN_DELAY);
            DestroyScreen(MainMenuScreens.Splash);
            yield return new WaitForSeconds(GameConstant.NEXT_SCREEN_COME_DELAY);
            OnSplashScreenDestroy();
        }

        /// <summary>
        /// Used by ShowScreen when other screens on the target layer were just hidden; the delayed
        /// call goes back through ShowScreen, so the layer is checked again at that time.
        /// </summary>
        private IEnumerator WaitAndShowScreen(MainMenuScreens screenName, object[] otherParameters)
        {
            yield return new WaitForSeconds(GameConstant.NEXT_SCREEN_COME_DELAY);
            ShowScreen(screenName, otherParameters);
        }

        public void UpdateAllTexts()
        {
            if (MenuHandller.instance != null)
            {
                MenuHandller.instance.UpdateText();
            }
        }

        /// <summary>
        /// Status 2 means a screen of this type already sits on its layer, so nothing spawns,
        /// though the other screens there were still hidden by the check. Status 1 means other
        /// screens were present, so spawning waits NEXT_SCREEN_COME_DELAY. Status 0 means the layer
        /// was empty and the screen spawns now. Example: showing MainMenu while Splash sits on
        /// Layer1 hides Splash and spawns MainMenu after the delay.
        /// </summary>
        public void ShowScreen(MainMenuScreens screenName, object[] otherParameters = null)
        {
            // Every call, including the no-op status 2 case, restarts the half-second button lock.
            ToggleButtonLock(true);

            int previousScreenStatus = CheckPreviousScreenStatus(screenName);
            if (previousScreenStatus == 2)
            {
                // New screen is already opened
                return;
            }
            else if (previousScreenStatus == 1)
            {
                StartCoroutine(WaitAndShowScreen(screenName, otherParameters));
                return;
            }
            SpawnScreen(screenName, otherParameters);
        }

        private void SpawnScreen(MainMenuScreens screenName, object[] otherParameters)
        {
            // screens must have an entry for every value passed here, and the spawned prefab must
            // carry ScreenScript.
            GameObject spawnedScreen = Instantiate(screens[(int)screenName], screenLayers[(int)GetScreenLayer(screenName)]);
            spawnedScreen.GetComponent<ScreenScript>().ToggleScreen(true);
            // Message and Registration read positional parameters built by ShowMessage and
            // ShowRegistrionSubScreen; other screens ignore otherParameters, so null is fine for
            // them.
            if (screenName == MainMenuScreens.Message)
            {
                // Element 0 chooses the layout: true expects text, callback and button text; false
                // expects text, yes and no callbacks, then yes and no button texts.
                if ((bool)otherParameters[0])
                {
                    spawnedScreen.GetComponent<MessageScript>().ShowSingleButtonPopUp((string)otherParameters[1], (Action)otherParameters[2], (string)otherParameters[3]);
                }
                else
                {
                    spawnedScreen.GetComponent<MessageScript>().ShowDualButtonPopUp((string)otherParameters[1], (Action)otherParameters[2], (Action)otherParameters[3], (string)otherParameters[4], (string)otherParameters[5]);
                }
            }
            else if (screenName == MainMenuScreens.Registration)
            {
                spawnedScreen.GetComponent<RegistrationManager>().ShowScreen((RegistrationScreens)otherParameters[0]);
            }
        }

        public void ShowMessage(string messageToShow, Action callBackMethod = null, string okButtonText = "OK")
        {
            // Layout matches the single-button branch of SpawnScreen; a null callback is passed
            // through as is.
            object[] messageParameters = new object[] { true, messageToShow, callBackMethod, okButtonText };
            ShowScreen(MainMenuScreens.Message, messageParameters);
        }

        public void ShowMessage(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText = "Yes", string noButtontext = "No")
        {
            // Layout matches the dual-button branch of SpawnScreen, starting with false.
            object[] messageParameters = new object[] { false, messageToShow, onClickOnYes, onClickOnNo, yesButtonText, noButtontext };
            ShowScreen(MainMenuScreens.Message, messageParameters);
        }

        public void ShowRegistrionSubScreen(RegistrationScreens registrationScreen)
        {
            // Registration reads element 0 as the sub-screen to open.
            object[] registrationParameters = new object[] { registrationScreen };
            ShowScreen(MainMenuScreens.Registration, registrationParameters);
        }

        /// <summary>
        /// Hides every child on the target's layer whose type differs from the target, even when
        /// the target already exists. Returns 0 for an empty layer, 2 if any child has the target
        /// type, otherwise 1. Each child must carry ScreenScript.
        /// </summary>
        private int CheckPreviousScreenStatus(MainMenuScreens screenName)
        {
            ScreenLayers layer = GetScreenLayer(screenName);
            int status = 0;
            bool isNewScreenFound = false;
            for (int i = 0; i < screenLayers[(int)layer].childCount; i++)
            {
                ScreenScript sc = screenLayers[(int)layer].GetChild(i).gameObject.GetComponent<ScreenScript>();
                if ((MainMenuScreens)sc.GetScreenType() != screenName)
                {
                    // Disable all another screens
                    sc.ToggleScreen(false);
                }
                else
                {
                    isNewScreenFound = true;
                }
                // Set on every pass, so any child at all makes the status at least 1.
                status = 1;
            }
            return ((isNewScreenFound) ? 2 : status);
        }

        /// <summary>
        /// Normally hides every screen on the given screen's layer, not only that screen; for
        /// example, destroying Splash hides everything on Layer1. With joinrequiestfromsearch set
        /// it ignores screenName, switches the match to play-with-friends, opens ColorSelection
        /// when the user passes verification, clears the flag and loads the in-game scene.
        /// OnServerResponseFound calls this for FetchingData on most replies, so the first such
        /// reply after the flag is set takes this path.
        /// </summary>
        public void DestroyScreen(MainMenuScreens screenName)
        {
            Debug.Log("Menu destroy join request from search  == " + GlobalGameManager.instance.joinrequiestfromsearch.ToString());
            if (!GlobalGameManager.instance.joinrequiestfromsearch) {
                
                Debug.Log("destory screen = " + screenName.ToString());
                ScreenLayers layer = GetScreenLayer(screenName);
                for (int i = 0; i < screenLayers[(int)layer].childCount; i++)
                {
                    screenLayers[(int)layer].GetChild(i).gameObject.GetComponent<ScreenScript>().ToggleScreen(false);
                }
            } else {
                Debug.Log("Play_with_friend_mode Play");
                GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.PlAY_WITH_FRIENDS;
                if (GlobalGameManager.instance.CheckUserVerification()) {
                    GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                    instance.ShowScreen(MainMenuScreens.ColorSelection, null);
                }

                // Clearing the flag here makes the friend-join path run once per setting of the
                // flag.
                GlobalGameManager.instance.joinrequiestfromsearch = false;
                GlobalGameManager.instance.Request_show_window = true;
                GlobalGameManager.instance.GetMatchDetails().isRoomCreator = false;
                instance.LoadInGameScene();
            }

        }

        /// <summary>
        /// Returns the first child on the layer whose screen type matches, or null when no child
        /// has that type.
        /// </summary>
        public GameObject GetScreen(MainMenuScreens screenName)
        {
            ScreenLayers layer = GetScreenLayer(screenName);
            for (int i = 0; i < screenLayers[(int)layer].childCount; i++)
            {
                if ((MainMenuScreens)screenLayers[(int)layer].GetChild(i).GetComponent<ScreenScript>().GetScreenType() == screenName)
                {
                    return screenLayers[(int)layer].GetChild(i).gameObject;
                }
            }
            return null;
        }
        /// <summary>
        /// Same type test as GetScreen; it checks that a child of that type is present, not whether
        /// it is visible.
        /// </summary>
        public bool IsScreenActive(MainMenuScreens screenName)
        {
            ScreenLayers layer = GetScreenLayer(screenName);
            for (int i = 0; i < screenLayers[(int)layer].childCount; i++)
            {
                if ((MainMenuScreens)screenLayers[(int)layer].GetChild(i).GetComponent<ScreenScript>().GetScreenType() == screenName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// FetchingData, Message and LoadingScreen each get a layer of their own; every other
        /// screen shares Layer1, so opening an ordinary screen hides the others on Layer1 while
        /// overlays stay.
        /// </summary>
        public ScreenLayers GetScreenLayer(MainMenuScreens screenName)
        {
            switch (screenName)
            {
                case MainMenuScreens.FetchingData: return ScreenLayers.Layer2;
                case MainMenuScreens.Message: return ScreenLayers.Layer3;
                case MainMenuScreens.LoadingScreen: return ScreenLayers.Layer4;
                default: return ScreenLayers.Layer1;
            }
        }

        public void LoadInGameScene()
        {
            StartCoroutine(WaitAndLoadInGameScene());
        }
        IEnumerator WaitAndLoadInGameScene()
        {
            // The loading screen spawns and the InGame scene load starts only after the current
            // frame has finished rendering.
            yield return new WaitForEndOfFrame();
            ShowScreen(MainMenuScreens.LoadingScreen);
            GlobalGameManager.instance.LoadScene(GameScenes.InGame);
        }

        /// <summary>
        /// A pending unlock is cancelled first, so repeated calls restart the 0.5 second window
        /// instead of unlocking early from an older Invoke. Passing false unlocks at once.
        /// </summary>
        public void ToggleButtonLock(bool isLockButtons = true)
        {
            // Cancel Invoke of unlock events of buttons if it is invoking
            if (IsInvoking("UnlockButtonEvents"))
            {
                CancelInvoke("UnlockButtonEvents");
            }

            // Toggle lock
            isButtonLock = isLockButtons;

            if (isLockButtons)
            {
                float unlockDelay = 0.5f;
                Invoke("UnlockButtonEvents", unlockDelay);
            }
        }

        private void UnlockButtonEvents()
        {
            isButtonLock = false;
        }

        public bool ISButtonLock()
        {
            return isButtonLock;
        }

        /// <summary>
        /// Builds the login payload: mobile number for mobile login, social id otherwise, both in
        /// the email field, plus the stored password, this device's identifier and the login type
        /// name. The flag and callback are stored for the reply. When isUpdateCoin is false it also
        /// shows FetchingData and requests player progress.
        /// </summary>
        public void FetchUserData(bool isUpdateCoin = false, Action onDataFound = null)
        {
            isUpdateCoinsOnly = isUpdateCoin;
            loginSuccessCallBackMethod = onDataFound;
            PlayerPersonalDetails player = GlobalGameManager.instance.GetPlayerPersonalDetails();

            LoginData loginData = new LoginData();
            if (player.loginType == LoginType.mobile)
            {
                loginData.email = player.mobileNo;
            }
            else
            {
                loginData.email = player.socialId;
            }
            loginData.password = player.password;
            loginData.deviceId = SystemInfo.deviceUniqueIdentifier;
            loginData.LoginType = "" + GlobalGameManager.instance.GetPlayerPersonalDetails().loginType;

            // Serialized with LitJson, so LoginData's public fields become the JSON keys.
            string jsonData = JsonMapper.ToJson(loginData);
            WebServices.instance.SendRequest(RequestType.Login, jsonData, true, true, OnServerResponseFound);

           
            if (!isUpdateCoin)
            {
                ShowScreen(MainMenuScreens.FetchingData);
                FetchPlayerProgressData();
            }

        }

        public void FetchPlayerProgressData()
        {
            UserIdData userdata = new UserIdData();
            // A null user id is sent as an empty string.
            userdata.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "";
            string jsonData = JsonMapper.ToJson(userdata);
            WebServices.instance.SendRequest(RequestType.GetplayerProgressData, jsonData, true, true, OnServerResponseFound);
        }

        /// <summary>
        /// Single callback for every request this class sends; it branches on requestType. Login
        /// and UpdateDeviceId show messages on error, while the other branches quietly skip replies
        /// that carry an error message or an empty body.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            PlayerPersonalDetails playerGameDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();

            // Clears the FetchingData layer for every reply type except UpdatePlayerProgressData.
            if (requestType != RequestType.UpdatePlayerProgressData)
            {
                DestroyScreen(MainMenuScreens.FetchingData);
            }

            if (requestType == RequestType.Login)
            {
                // With isShowErrorMessage false neither check runs and the body goes straight to
                // parsing; with it true and both an empty error and a non-empty body, parsing also
                // goes ahead.
                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        ShowMessage(errorMessage, null);
                        if (errorMessage.Contains("Internet"))
                        {
                            // An error mentioning Internet starts connectivity polling, which
                            // re-runs FetchUserData once the network is reachable.
                            CheckNetworkConnection();
                        }
                        return;
                    }
                    else if (serverResponse.Length <= 0)
                    {
                        ShowMessage("Something went wrong on server");
                        return;
                    }
                }

                {
                    JsonData jsonData = JsonMapper.ToObject(serverResponse);
                    if (jsonData["status"].Equals(true))
                    {
                        GlobalGameManager.instance.SetUserId("" + jsonData["result"]["userId"]);
                        // A successful login marks the mobile number verified whatever the login
                        // type.
                        playerGameDetails.isMobileVerified = true;

                        // kycStatus containing "Verified" approves KYC and any other value clears
                        // approval; a missing field leaves the previous value.
                        if (jsonData["result"]["kycStatus"] != null)
                        {
                            if (jsonData["result"]["kycStatus"].ToString().Contains("Verified"))
                                playerGameDetails.isKycApproved = true;
                            else
                            {
                                playerGameDetails.isKycApproved = false;
                            }
                        } 

                        if (jsonData["result"]["name"] != null && jsonData["result"]["name"].ToString().Length > 0)
                        {
                            playerGameDetails.userName = jsonData["result"]["name"].ToString();
                        }

                        // Missing or empty wallets default to "000", which parses as 0 when coins
                        // are summed below.
                        if (jsonData["result"]["mainWallet"] != null && jsonData["result"]["mainWallet"].ToString().Length > 0)
                        {
                            playerGameDetails.mainWallet = jsonData["result"]["mainWallet"].ToString();
                        }
                        else
                        {
                            playerGameDetails.mainWallet = "000";
                        }

                        if (jsonData["result"]["totalLoss"] != null && jsonData["result"]["totalLoss"].ToString().Length > 0)
                        {
                            // The explicit LitJson cast expects totalLoss to be a JSON integer.
                            playerGameDetails.totalLoss = (int)jsonData["result"]["totalLoss"];
                        }
                        else
                        {
                            playerGameDetails.totalLoss = 0;
                        }

                        if (jsonData["result"]["totalWin"] != null && jsonData["result"]["totalWin"].ToString().Length > 0)
                        {
                            playerGameDetails.totalWin = (int)jsonData["result"]["totalWin"];
                        }
                        else
                        {
                            playerGameDetails.totalWin = 0;
                        }

                        if (jsonData["result"]["winWallet"] != null && jsonData["result"]["winWallet"].ToString().Length > 0)
                        {
                            playerGameDetails.winWallet = jsonData["result"]["winWallet"].ToString();
                        }
                        else
                        {
                            playerGameDetails.winWallet = "000";
                        }

                        if (jsonData["result"]["emailId"] != null && jsonData["result"]["emailId"].ToString().Length > 0)
                        {
                            playerGameDetails.emailId = jsonData["result"]["emailId"].ToString();
                        }

                        if (jsonData["result"]["socialId"] != null && jsonData["result"]["socialId"].ToString().Length > 0)
                        {
                            playerGameDetails.socialId = jsonData["result"]["socialId"].ToString();
                        }

                        if (jsonData["result"]["mobile"] != null && jsonData["result"]["mobile"].ToString().Length > 0)
                        {
                            playerGameDetails.mobileNo = jsonData["result"]["mobile"].ToString();
                        }

                        if (jsonData["result"]["referalCode"] != null && jsonData["result"]["referalCode"].ToString().Length > 0)
                        {
                            playerGameDetails.referralCode = jsonData["result"]["referalCode"].ToString();
                        }

                        if (jsonData["result"]["referredAmt"] != null && jsonData["result"]["referredAmt"].ToString().Length > 0)
                        {
                            // Parsed with invariant culture so "12.5" reads as 12.5 whatever the
                            // device locale.
                            refferAmount = float.Parse(jsonData["result"]["referredAmt"].ToString(), CultureInfo.InvariantCulture);
                        }

                        if (jsonData["result"]["lastSpinDate"] != null && jsonData["result"]["lastSpinDate"].ToString().Length > 0)
                        {
                            Debug.LogError("last spin save  =" + jsonData["result"]["lastSpinDate"].ToString());
                            string istDate = jsonData["result"]["lastSpinDate"].ToString();

                            // An empty or all-zero date is replaced by a fixed past timestamp so
                            // Convert.ToDateTime can parse it.
                            if (istDate == "" || istDate == "0000-00-00 00:00:00") {
                                istDate = "2019-05-13T14:45:26.074Z";
                                GlobalGameManager.instance.lastSpinDatatime = System.Convert.ToDateTime(istDate);
                            } else {
                                GlobalGameManager.instance.lastSpinDatatime = System.Convert.ToDateTime(istDate);
                            }

                                // Stores the device's local time next to the last spin time and
                                // sets spintimeset.
                                GlobalGameManager.instance.currentSpinDatatime = System.DateTime.Now;
                            GlobalGameManager.instance.spintimeset = true;
                        }

                        // Coins is the sum of both wallets as an invariant-culture string; for
                        // example mainWallet "150.5" and winWallet "000" give "150.5".
                        playerGameDetails.coins = (float.Parse(playerGameDetails.mainWallet, CultureInfo.InvariantCulture) + float.Parse(playerGameDetails.winWallet, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

                        UpdateBalanceEvent?.Invoke(playerGameDetails.coins);
                        // The stored callback runs only in coins-only mode; a normal fetch never
                        // calls it.
                        if (isUpdateCoinsOnly)
                        {
                            if(loginSuccessCallBackMethod != null)
                                loginSuccessCallBackMethod.Invoke();
                        }

                        // Requests the referral credit; the coins already sent through
                        // UpdateBalanceEvent do not include it, and the UpdateReferBalance reply
                        // adds refferAmount afterwards.
                        if (refferAmount > 0)
                        {
                            UserIdData userdata = new UserIdData();
                            userdata.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "";
                            string jsonDatas = JsonMapper.ToJson(userdata);
                            WebServices.instance.SendRequest(RequestType.UpdateReferBalance, jsonDatas, true, true, OnServerResponseFound);
                        }
                        // Saved after the referral request goes out; the referral reply reads the
                        // personal details again when it arrives.
                        GlobalGameManager.instance.SetPlayerPersonalDetails(playerGameDetails);
                        UpdateAllTexts();
                    }
                    else
                    {
                        string message = "";
                        // The failure text comes from the response field when the raw body
                        // contains the word "response", and from message otherwise.
                        if (serverResponse.Contains("response"))
                            message = jsonData["response"].ToString();
                        else
                            message = jsonData["message"].ToString();

                        // A device mismatch offers to move the session here: Yes sends
                        // UpdateDeviceId with this device's details and shows the loading screen
                        // until that reply clears it.
                        if (message.Contains("Device Id not matched"))
                        {
                            ShowMessage("This account is already used on another device, Do you want to close other device session and continue with this device ?" ,
                                onClickOnYes : ()=> {
                                    UpdateDeviceIdData updateDeviceData = new UpdateDeviceIdData();
                                    if (playerGameDetails.loginType == LoginType.mobile)
                                    {
                                        updateDeviceData.email = playerGameDetails.mobileNo;
                                    }
                                    else
                                    {
                                        updateDeviceData.email = playerGameDetails.socialId;
                                    }
                                    updateDeviceData.LoginType = "" + playerGameDetails.loginType;
                                    updateDeviceData.password = playerGameDetails.password;
                                    updateDeviceData.deviceId = SystemInfo.deviceUniqueIdentifier;
                                    // Apostrophes in the device name are replaced with spaces
                                    // before sending.
                                    updateDeviceData.deviceName = SystemInfo.deviceName.Replace("'", " ");
                                    updateDeviceData.deviceOs = SystemInfo.operatingSystem;
                                    updateDeviceData.deviceRam = SystemInfo.systemMemorySize.ToString();
                                    updateDeviceData.deviceModel = SystemInfo.deviceName.Replace("'", " ");
                                    updateDeviceData.deviceProcessor = SystemInfo.processorType;
                                    ShowScreen(MainMenuScreens.LoadingScreen);
                                    WebServices.instance.SendRequest(RequestType.UpdateDeviceId, JsonMapper.ToJson(updateDeviceData), true, true, OnServerResponseFound);
                                },
                                onClickOnNo : ()=> {
                                    return;
                                }, 
                                "Yes", "No");
                        }
                        else if (message.Contains("User Not Verified"))
                        {
                            // An unverified user is sent to the OTP verification sub-screen.
                            playerGameDetails.isMobileVerified = false;

                            ShowRegistrionSubScreen(RegistrationScreens.OTP_Verification);
                        }
                        else if (message.Contains("User is blocked by admin"))
                        {
                            // The button opens the contact page and then starts a coroutine that
                            // calls Application.Quit every second.
                            ShowMessage(message +" Please contact us to unblock your account",
                                callBackMethod : ()=> {
                                    Application.OpenURL("http://www.boardgame.example");
                                    StartCoroutine(WaitAndCloseApplication());
                                }, "Contact Us");
                        }
                        else if (isShowErrorMessage && message.Length > 0)
                        {
                            ShowMessage("Authorization failed " + message + " please login again to continue.");
                            ShowRegistrionSubScreen(RegistrationScreens.Login);
                        }
                    }
                }
            }
            else if (requestType == RequestType.UpdateDeviceId)
            {
                // Clears the loading layer that the device-update prompt opened.
                DestroyScreen(MainMenuScreens.LoadingScreen);

                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        ShowMessage(errorMessage, null);
                        return;
                    }
                    else if (serverResponse.Length <= 0)
                    {
                        ShowMessage("Something went wrong on server");
                        return;
                    }
                }

                JsonData jsonData = JsonMapper.ToObject(serverResponse);

                string message = jsonData["message"].ToString();
                // Success is recognised by the message text; the fields then update as on login,
                // without KYC, win and loss counts, spin date, the balance event or the callback.
                if (message.Contains("Device Id updated successfully"))
                {
                    GlobalGameManager.instance.SetUserId("" + jsonData["result"]["userId"]);

                    if (jsonData["result"]["name"] != null && jsonData["result"]["name"].ToString().Length > 0)
                    {
                        playerGameDetails.userName = jsonData["result"]["name"].ToString();
                    }

                    if (jsonData["result"]["emailId"] != null && jsonData["result"]["emailId"].ToString().Length > 0)
                    {
                        playerGameDetails.emailId = jsonData["result"]["emailId"].ToString();
                    }

                    if (jsonData["result"]["socialId"] != null && jsonData["result"]["socialId"].ToString().Length > 0)
                    {
                        playerGameDetails.socialId = jsonData["result"]["socialId"].ToString();
                    }

                    if (jsonData["result"]["mobile"] != null && jsonData["result"]["mobile"].ToString().Length > 0)
                    {
                        playerGameDetails.mobileNo = jsonData["result"]["mobile"].ToString();
                    }

                    if (jsonData["result"]["referalCode"] != null && jsonData["result"]["referalCode"].ToString().Length > 0)
                    {
                        playerGameDetails.referralCode = jsonData["result"]["referalCode"].ToString();
                    }

                    if (jsonData["result"]["mainWallet"] != null && jsonData["result"]["mainWallet"].ToString().Length > 0)
                    {
                        playerGameDetails.mainWallet = jsonData["result"]["mainWallet"].ToString();
                    }
                    else
                    {
                        playerGameDetails.mainWallet = "000";
                    }

                    if (jsonData["result"]["winWallet"] != null && jsonData["result"]["winWallet"].ToString().Length > 0)
                    {
                        playerGameDetails.winWallet = jsonData["result"]["winWallet"].ToString();
                    }
                    else
                    {
                        playerGameDetails.winWallet = "000";
                    }

                    if (jsonData["result"]["referredAmt"] != null && jsonData["result"]["referredAmt"].ToString().Length > 0)
                    {
                        refferAmount = float.Parse(jsonData["result"]["referredAmt"].ToString(), CultureInfo.InvariantCulture);
                    }

                    // Same wallet sum as the login path; for example "100" and "25" give "125".
                    playerGameDetails.coins = (float.Parse(playerGameDetails.mainWallet, CultureInfo.InvariantCulture) + float.Parse(playerGameDetails.winWallet, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

                    GlobalGameManager.instance.SetPlayerPersonalDetails(playerGameDetails);
                    UpdateAllTexts();
                    if (refferAmount > 0)
                    {
                        UserIdData userdata = new UserIdData();
                        userdata.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "";
                        string jsonDatas = JsonMapper.ToJson(userdata);
                        WebServices.instance.SendRequest(RequestType.UpdateReferBalance, jsonDatas, true, true, OnServerResponseFound);
                    }
                }
                else if (message.Length > 0)
                {
                    ShowMessage(message);
                }
                else
                {
                    ShowMessage("Server response not found.");
                }
            }
            else if (requestType == RequestType.GetplayerProgressData)
            {
                // Runs only for a reply with no error message and a non-empty body.
                if(errorMessage.Length <= 0 && serverResponse.Length > 0)
                {
                    JsonData jsonData = JsonMapper.ToObject(serverResponse);

                    // The success field's text must contain "1" and playerProgress must be present
                    // before anything is applied.
                    if(jsonData["success"].ToString().Contains("1") && jsonData["result"]["playerProgress"] != null)
                    {
                        string progressData = jsonData["result"]["playerProgress"].ToString();

                        // Progress strings of ten characters or fewer are not applied; longer ones
                        // have backslashes removed so escaped JSON inside the string parses as
                        // plain JSON.
                        if(progressData.Length > 10)
                        {
                            progressData = progressData.Replace("\\", "");

                            GlobalGameManager.instance.SetPlayerProgressData(PlayerPrefsData.GetPlayerProgressData(progressData), false);
                        }
                    }

                    // Defaults are filled whether or not server progress was applied.
                    UpdatePlayerProgressData();
                }
            }
            else if (requestType == RequestType.GetGameVersion)
            {

            }
            else if (requestType == RequestType.GetMaintenance)
            {
                if (errorMessage.Length <= 0 && serverResponse.Length > 0)
                {
                    JsonData jsonData = JsonMapper.ToObject(serverResponse);

                    // Only the first result element is read; "Yes" shows the maintenance text with
                    // a button that quits the app.
                    if (jsonData["status"].Equals(true) && jsonData["result"][0]["maintainance"].ToString() == "Yes")
                    {
                        ShowMessage(jsonData["result"][0]["maintainanceMsg"].ToString(), () =>
                        {
                            Application.Quit();
                        });
                    }
                }
            }
            else if (requestType == RequestType.UpdateReferBalance)
            {
                if(errorMessage.Length <= 0 && serverResponse.Length > 0)
                {
                    JsonData jsonData = JsonMapper.ToObject(serverResponse);
                    // success must parse as an integer; on 1 the referral amount is added to both
                    // coins and mainWallet, for example coins "150.5" plus 20 gives "170.5".
                    if(int.Parse(jsonData["success"].ToString()) == 1)
                    {
                        playerGameDetails.coins = (refferAmount + float.Parse(playerGameDetails.coins, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
                        playerGameDetails.mainWallet = (refferAmount + float.Parse(playerGameDetails.mainWallet, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

                        GlobalGameManager.instance.SetPlayerPersonalDetails(playerGameDetails);
                        UpdateAllTexts();
                    }
                    else
                    {
                        Debug.LogError("Unable to update refer balance");
                    }

                }
            }
            else if (requestType == RequestType.GetSettings)
            {
                if (errorMessage.Length <= 0 && serverResponse.Length > 0)
                {
                    JsonData jsonData = JsonMapper.ToObject(serverResponse);

                    if (jsonData["status"].Equals(true))
                    {
                        // spinWheelTimer arrives in minutes and is stored in seconds, for example
                        // 5 becomes 300.
                        GlobalGameManager.instance.TotalSeconds = (int.Parse(jsonData["result"][0]["spinWheelTimer"].ToString()) * 60);
                    }
                    Debug.LogError("total second by menu = " + GlobalGameManager.instance.TotalSeconds);
                }
            }
        }

        #region Check Signal Events
        /// <summary>
        /// Keeps a second polling coroutine from starting while one runs.
        /// </summary>
        private bool isCheckingNetworkConnection;

        private void CheckNetworkConnection()
        {
            if (!isCheckingNetworkConnection)
            {
                StartCoroutine(WaitAndCheckNetworkConnection());
            }
        }

        /// <summary>
        /// Polls every NETWORK_CHECK_DELAY until reachability is anything but NotReachable, then
        /// calls OnNetworkFound once and clears the guard. Reachability only reports that a network
        /// route exists, so the re-sent login can still fail.
        /// </summary>
        private IEnumerator WaitAndCheckNetworkConnection()
        {
            isCheckingNetworkConnection = true;
            bool isNetworkFound = false;
            while(!isNetworkFound)
            {
                yield return new WaitForSeconds(GameConstant.NETWORK_CHECK_DELAY);

                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    isNetworkFound = true;
                    OnNetworkFound();
                }
            }
            isCheckingNetworkConnection = false;
        }

        private void OnNetworkFound()
        {
            // Default arguments, so FetchingData shows again and progress is requested again.
            FetchUserData();
        }
        #endregion

        public void SetKycScreen(KYCScreens kycscreen) {
            defaultKycScreen = kycscreen;
        }


        /// <summary>
        /// Waits one second before each Application.Quit call and keeps looping.
        /// </summary>
        private IEnumerator WaitAndCloseApplication()
        {
            while(true)
            {
                yield return new WaitForSeconds(1f);
                Application.Quit();
            }
        }

        /// <summary>
        /// Returns the type of the first child on the highest non-empty layer, or MainMenu when
        /// every layer is empty. Example: a Message on Layer3 and MainMenu on Layer1 give Message.
        /// </summary>
        public MainMenuScreens GetDestroyableScreen()
        {
            for (int i = screenLayers.Length - 1; i >= 0; i--)
            {
                if (screenLayers[i].childCount > 0)
                {
                    return (MainMenuScreens)screenLayers[i].GetChild(0).GetComponent<ScreenScript>().GetScreenType();
                }
            }
            return MainMenuScreens.MainMenu;

        }

        /// <summary>
        /// Fills defaults on the object returned by GetPlayerProgressData and sends nothing to the
        /// server.
        /// </summary>
        public void UpdatePlayerProgressData()
        {
            PlayerProgressData playerProgress = GlobalGameManager.instance.GetPlayerProgressData();

            // socialId is copied from the personal details on every call.
            playerProgress.socialId = GlobalGameManager.instance.GetPlayerPersonalDetails().socialId;

            if (string.IsNullOrEmpty(playerProgress.profilePicture))
            {
                // The default picture name is the login type's enum name for the social login
                // type, otherwise "user", the same default icon name DownloadUserProfilePicture
                // loads.
                if (GlobalGameManager.instance.GetPlayerPersonalDetails().loginType == LoginType.facebook)
                {
                    playerProgress.profilePicture = "" + LoginType.facebook;
                }
                else
                {
                    playerProgress.profilePicture = "user";
                }
            }

            if(playerProgress.ludoWinMatches == null)
            {
                // The table is sized by the number of GameMode names times 4 and zeroed; with
                // three modes that is 12 counters.
                int gameMode = Enum.GetNames(typeof(GameMode)).Length;
                playerProgress.ludoWinMatches = new LudoMatchCounts(gameMode, 4);
                for (int i = 0; i < gameMode; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        playerProgress.ludoWinMatches[i, j] = 0;
                    }
                }
            }
        }
    }
}
