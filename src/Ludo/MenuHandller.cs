/*
 * Drives the main menu screen. It fills in the player's name, balance, email and picture from
 * GlobalGameManager, and turns named button events into screen changes and match settings. It also
 * slides a side menu in and out, and can destroy the socket and game-manager singletons before
 * reloading the first scene. Every button goes through OnClickOnButton, which honours and then
 * sets MainMenuController's shared button lock before dispatching; Start clears that lock. Several
 * cases write gameMode and isQuickMode into the shared match details before opening a screen, and
 * two of them do that work after a half-second coroutine delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using tp;
using SocketIO_tp;

namespace Ludo
{
    public class MenuHandller : MonoBehaviour
    {
        
        /// <summary>
        /// Assigned in Awake, so it refers to the last MenuHandller to wake; it is not reset when
        /// the object is destroyed.
        /// </summary>
        public static MenuHandller instance = null;
        public Text userNameText, currentBalanceText , EmailText;
        public Image userImage;
        public Text timerText;
        public GameObject bannerview;


        /// <summary>
        /// Tracks whether the side menu is open; ToggleSidemenu flips it and passes the new value
        /// to AnimateSideMenu.
        /// </summary>
        private bool isSideMenuOn = false;
        [SerializeField]
        private Transform SideMenuTransform;
        [SerializeField]
        private Transform LocalSlideMenu;
        /// <summary>
        /// Index 0 holds the closed position and index 1 the open position; only the x of each is
        /// read, so at least two entries are required.
        /// </summary>
        [SerializeField]
        private Vector3[] SdieMenuXPoses;


        private void Awake()
        {
            instance = this;
        }
        // Use this for initialization
        void Start()
        { 

            // The banner is optional. When present it shows only while
            // GlobalGameManager.isbannershow is set, and the flag is cleared straight away, so
            // later starts hide it until the flag is set again.
            if (bannerview != null)
            {
                if (GlobalGameManager.isbannershow)
                {

                    bannerview.SetActive(true);
                    GlobalGameManager.isbannershow = false;

                }
                else
                {
                    bannerview.SetActive(false);
                }
            }
            // Releases the shared button lock that the click which opened this menu set, so this
            // menu's buttons respond.
            MainMenuController.instance.ToggleButtonLock(false);
            UpdateText();
            // The profile picture is refreshed only when running in the main menu scene.
            if (GlobalGameManager.instance.GetSceneName() == GameScenes.MainMenu)
            {
                UpdateProfilePic();
            }
        }
        void OnDisable()
        {
            // Clears MainMenuController's isComeFromRedeem flag each time this menu is disabled.
            MainMenuController.instance.isComeFromRedeem = false;
        }

        /// <summary>
        /// Destroys the socket, data and game-manager singletons, then loads build scene 0. The
        /// first three are checked for null before destroying; the game manager is assumed to
        /// exist.
        /// </summary>
        public void leave_to_rummy()
        {
            if (TestSocketIO.Instance != null)
                Destroy(TestSocketIO.Instance.gameObject);
            if (DataManager.Instance != null)
                Destroy(DataManager.Instance.gameObject);
            if (SocketIOComponent.instance != null)
                Destroy(SocketIOComponent.instance.gameObject);
            Destroy(global::GlobalGameManager.instance.gameObject);

            SceneManager.LoadSceneAsync(0);
        }
        public void UpdateProfilePic()
        {
            userImage.sprite = GlobalGameManager.userProfileSprite;
        }

        /// <summary>
        /// Clicks are dropped while the shared lock is held. Otherwise the click sound plays and
        /// the lock is set before the switch, so it stays set whichever case runs, or if none
        /// matches; Start clears it again.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            Debug.Log("Button Click Call event name" + eventName);
            if (MainMenuController.instance.ISButtonLock())
            {
                Debug.Log("Button is lock");
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            MainMenuController.instance.ToggleButtonLock(true);
            switch (eventName)
            {
                case "spin":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.SpinWheel);
                    break;
                case "back":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    break;
                // This button's setup runs after a 0.5 second delay in playwithcomputer_click_btn
                // rather than immediately.
                case "play_with_friends":
                    StartCoroutine(playwithcomputer_click_btn());
                    break;
                // Offline play skips the verification check and goes straight to offline colour
                // selection.
                case "offline":
                    Debug.Log("Offline_mode Play");
                    GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                    GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.OFFLINE;
                    MainMenuController.instance.ShowScreen(MainMenuScreens.OfflineColorSelection);
                    break;
                    
                    
                case "localplayer":
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.LOCAL_PLAYER;
                        GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                        MainMenuController.instance.ShowScreen(MainMenuScreens.LocalPlayerSelection);
                        Debug.Log(GlobalGameManager.instance.GetMatchDetails().gameMode);
                    }
                    break;
                case "profile":
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.Profile);
                    }
                    break;
                case "online":
                    StartCoroutine(online_click_btn());
                    break;
                // gameMode is set to ONLINE before verification, so it stays ONLINE even if
                // CheckUserVerification returns false; quick mode and the screen change happen
                // only on success.
                case "quick_play":
                    Debug.Log("Quick_play");
                    GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.ONLINE;
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        GlobalGameManager.instance.GetMatchDetails().isQuickMode = true;
                        MainMenuController.instance.ShowScreen(MainMenuScreens.ColorSelection);
                    }
                    break;
                case "tournament":
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.TOURNAMENT;
                        MainMenuController.instance.ShowScreen(MainMenuScreens.Tournament);
                    }
                    break;
                case "share":
                    NativeFunctionalityIntegration.SharedInstance.ShareReferalCode(GlobalGameManager.instance.GetPlayerPersonalDetails().referralCode);
                    break;
                case "store":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.AssetStore);
                    break;
                case "privacy":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.Privacy);
                    break;

                case "tube":
                    Application.OpenURL("https://www.youtube.com/");
                    break;

                // Logs out, opens the login sub-screen, then deletes every PlayerPrefs key.
                case "logout":
                    GlobalGameManager.instance.LogOut();
                    MainMenuController.instance.ShowRegistrionSubScreen(RegistrationScreens.Login);
                    PlayerPrefs.DeleteAll();
                    break;
                case "SideMenu":
                    ToggleSidemenu();
                    break;
                case "payout":
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                    }
                    break;
                case "howtoplay":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.HowToPlay);
                    break;
                case "LudoMenu":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
                    break;
                case "leaderboard":
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.LeaderBoard);
                    }
                    break;
                // Opens the same PayoutManagement screen as the payout case.
                case "wallet":
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                    }
                  
                    break;
                case "history":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.History);
                    break;
                case "settings":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.Settings);
                    break;
                case "buddy":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.BuddyScreen);
                    break;
                // Marks the player as joining rather than creating a room and sets
                // Request_show_window. It then shows colour selection and immediately starts
                // loading the in-game scene.
                case "Request":
                    Debug.Log("Play_with_friend_mode Play");
                     GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.PlAY_WITH_FRIENDS;
                    if (GlobalGameManager.instance.CheckUserVerification())
                    {
                        GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                        MainMenuController.instance.ShowScreen(MainMenuScreens.ColorSelection);
                        GlobalGameManager.instance.Request_show_window = true;
                        GlobalGameManager.instance.GetMatchDetails().isRoomCreator = false;
                        MainMenuController.instance.LoadInGameScene();
                    }
                    break;
                case "notification":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.Notifications);
                    break;
            }
        }

        void ToggleSidemenu()
        {
            isSideMenuOn = !isSideMenuOn;
            AnimateSideMenu(isSideMenuOn);
        }

        /// <summary>
        /// Enables the Image on SideMenuTransform only when opening and activates the panel so the
        /// slide is visible. It then moves LocalSlideMenu to the target x over 0.3 seconds. After
        /// the same 0.3 seconds, EnableSidemenuObject sets the panel's active state to On, so on
        /// close the panel hides only once the slide has finished.
        /// </summary>
        void AnimateSideMenu(bool On)
        {
            SideMenuTransform.GetComponent<Image>().enabled = On;
            SideMenuTransform.gameObject.SetActive(true);
            float targetX = On ? SdieMenuXPoses[1].x : SdieMenuXPoses[0].x;
            LocalSlideMenu.DOLocalMoveX(targetX, 0.3f);
            StartCoroutine(EnableSidemenuObject(On));
        }
        /// <summary>
        /// Waits 0.5 seconds, then sets ONLINE mode. If verification passes, it sets non-quick mode
        /// and opens colour selection; gameMode stays ONLINE even when verification fails.
        /// </summary>
        public IEnumerator online_click_btn()
        {
            yield return new WaitForSeconds(0.5f);
            Debug.Log("Online_play");
            GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.ONLINE;
            if (GlobalGameManager.instance.CheckUserVerification())
            {
                GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                MainMenuController.instance.ShowScreen(MainMenuScreens.ColorSelection);
            }

        }
        /// <summary>
        /// Same pattern as online_click_btn, but for the PlAY_WITH_FRIENDS mode.
        /// </summary>
        public IEnumerator playwithcomputer_click_btn ()
        {
            yield return new WaitForSeconds(0.5f);
            Debug.Log("Play_with_friend_mode Play");
            GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.PlAY_WITH_FRIENDS;
            if (GlobalGameManager.instance.CheckUserVerification())
            {
                GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                MainMenuController.instance.ShowScreen(MainMenuScreens.ColorSelection);
            }
        }
        public IEnumerator request_click_btn ()
        {
            
            yield return new WaitForSeconds(2f);
          
        }
        /// <summary>
        /// The 0.3 second wait matches the tween duration in AnimateSideMenu, so deactivation lands
        /// when the slide ends.
        /// </summary>
        IEnumerator EnableSidemenuObject(bool On)
        {
            yield return new WaitForSeconds(0.3f);
            SideMenuTransform.gameObject.SetActive(On);
        }
        /// <summary>
        /// Reads the player's details from GlobalGameManager. A null coins or email value shows as
        /// an empty string, and EmailText may be left unassigned.
        /// </summary>
        public void UpdateText()
        {
            PlayerPersonalDetails playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
            userNameText.text = playerPersonalDetails.userName;
            currentBalanceText.text = playerPersonalDetails.coins ?? "";
            if (EmailText != null)
            {
                EmailText.text = playerPersonalDetails.emailId ?? "";
            }
        }
    }
}
