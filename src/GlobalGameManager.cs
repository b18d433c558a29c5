/*
 * Holds the app-wide state of a card game and keeps it between runs. On Start it measures the
 * camera and restores personal details, settings, progress and card styles from PlayerPrefsData,
 * writing defaults on first run. It then shows the main menu prefab and starts two web requests
 * that fill the static club list and the banner sprites. Other code reaches everything through the
 * static instance: getters return the live objects, and each Set method replaces the in-memory
 * copy and writes its JSON to PlayerPrefsData at once. Screens are prefabs swapped by LoadScene,
 * and logout, reset and quit all rewrite the stored data.
 */
using Firebase.Messaging;
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using static AppData;

#region External File Classes
[System.Serializable]
public class Club_responce_data
{
    public string id;
    public string name;
    public int user_id;
    public string username;
    public string email;
    public string facebook_id;
    public string google_id;
    public object mobile;
    public string date_of_birth;
    public string gender;
    public int level;
    public int number_of_win;
    public int register;
    public string register_bonus;
    public string register_bonus_status;
    public string refral_code;
    public string my_refral_code;
    public int refral_cash_enable;
    public string refral_cash_enable_by;
    public int refral_status;
    public string refral_bonus;
    public string refral_bonus_by;
    public string referrals_by;
    public object otp;
    public object registration_otp;
    public int is_activated;
    public string forget_password;
    public string device_id;
    public string token;
    public string token_expiry;
    public string argomodule_token;
    public string reset_password_code;
    public string chips;
    public string user_name;
    public int user_login_status;
    public string user_update_date;
    public int no_of_club;
    public string agent_id;
    public string basic_profile;
    public object social_id;
    public int login_with;
    public string avatar;
    public object device_type;
    public string device_model;
    public string device_osversion;
    public object device_location;
    public string ip;
    public string hand_strength;
    public int max_wining_streak;
    public double cut_percentage;
    public int reg_free_deposit_check;
    public int none_user;
    public string Promocode;
    public int emailverify;
    public string phoneno;
    public string dob;
    public string five_card_chips;
    public object top_card_collection;
    public object daily_streak_amount;
    public string tounament_ticket;
    public object level_userid;
    public object game_player_type;
    public string placed_orders;
    public string PanCard;
    public string Adhaar;
    public string is_rek_available;
    public int last_scratch_card_date;
    public string profile_pic_uploaded;
    public string date_of_registration;
    public string diamond_count;
    public object win_per;
    public int total_won_bigbang;
    public object league_id;
    public object proficiency_type;
    public string referal_amount;
    public string referal_code;
    public string fcm_token;
}

[System.Serializable]
public class Club_resp
{
    public int status;
    public List<Club_responce_data> result;
}



#endregion


/// <summary>
/// This script is the central hub of the game. It keeps the player details, settings and
/// progress in PlayerPrefs and loads the game scenes.
/// </summary>
public class GlobalGameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to whichever manager woke most recently.
    /// </summary>
    public static GlobalGameManager instance;
    /// <summary>
    /// Stays -1 until Initialise reads the stored user id, which defaults to 0 when none was saved;
    /// LogOut sets it back to 0.
    /// </summary>
    public static int USER_ID = -1;
    /// <summary>
    /// Indexed by casting a GameScenes value to int, so the array order must match the enum order.
    /// </summary>
    public GameObject[] gameScensPrefabs;
    /// <summary>
    /// Set by CalculateCameraAdjustAmount from the screen aspect ratio; it is negative on screens
    /// wider than 3:2.
    /// </summary>
    public float cameraPosAdjustAmount;
    public static bool isFirstTimeLoading = true;
    public static bool isFirstTimenotice;

    public GamePackage gamePackage;

    public static bool IsRoomJoiner = false;
    /// <summary>
    /// Replaced in Start with the camera size read before CalculateCameraAdjustAmount changes it,
    /// so it holds the unadjusted size.
    /// </summary>
    public static float INITITAL_CAM_SIZE = 7;




    GameObject previousScene;
    [SerializeField]
    string GAME_PORT = "";

    public int CardBackIndex;

    public int CardFrontIndex;
    [SerializeField]
    private GameScenes currentScene;
    [SerializeField]
    private GameMode gameMode;
    bool isPreviousMatchAvailable = false;
    [SerializeField]
    private RoomData currentRoomDetails;
    public Sprite defaultUserProfileSprite;
    /// <summary>
    /// Shared across scenes because it is static; LogOut and OnApplicationQuit destroy it unless it
    /// is the default sprite's texture.
    /// </summary>
    public static Texture2D playerProfileImage = null;

    public static Texture2D AdhaarFront = null;
    public static Texture2D AdhaarBack = null;
    public static Texture2D Pan = null;
    public static Texture2D front = null;
    public static Texture2D back = null;
    public static Texture2D face = null;
    public Teenpatti_Games Teenpatti_GameType { get; internal set; }

    [SerializeField]
    private PlayerPersonalDetails playerPersonalDetails = new PlayerPersonalDetails();
    [SerializeField]
    private SettingsData settingsData = new SettingsData();
    [SerializeField]
    private PlayerProgressData playerProgressData = new PlayerProgressData();

    public const int teenpatti_gamescene = 2;
    public bool ImageCaptureFunctionCallFromKYCManager = false;

    public float timeWhenClickOnTournamentPlayButton;
    public Sprite[] avatarSprites;
    [SerializeField]
    LoginType LoginType;

    public string dummyLogin = "";
    public string dummySettings = "";

    public string privateAvtarIndex = "";
    public string privateUserName = "";

    public bool cardSelected;
    internal bool isplayerOut_pool;
    internal bool ispool_game;

    /// <summary>
    /// Requires playerProfileImage to be set, because its width and height are read. The returned
    /// sprite has a bottom-left pivot and 0.01 pixels per unit, so each pixel spans 100 world
    /// units.
    /// </summary>
    public Sprite getplayer_profile_sprite()
    {
        Texture2D profileTexture = playerProfileImage;
        Rect spriteRect = new Rect(0f, 0f, profileTexture.width, profileTexture.height);
        Sprite.Create(profileTexture, spriteRect, new Vector2(0f, 0f), 1f);
        return Sprite.Create(profileTexture, spriteRect, new Vector2(0f, 0f), 0.01f);
    }

    private void Awake()
    {
        instance = this;
        // Keeps the manager alive across scene loads, so its fields and running coroutines
        // persist.
        DontDestroyOnLoad(this);
    }

    //Method To Determine How much we have to reduce the photo positions....
    private void CalculateCameraAdjustAmount()
    {
        float maxCameraAdjust = 2.97f;
        float maxCameraAdjustAmount = 1.44f;
        // The 1.5 baseline is a 3:2 screen, where both adjustments are zero. At 1920x1080 the
        // difference is 1.5 - 1.778 = -0.278, giving a camera change of about -0.825 and
        // cameraPosAdjustAmount of about -0.40. At 4:3 it is +0.167, giving +0.495 and +0.24.
        float aspectRtioDifference = (1.5f - (float)Screen.width / Screen.height);
        float cameraAdjust = maxCameraAdjust * aspectRtioDifference;
        cameraPosAdjustAmount = maxCameraAdjustAmount * aspectRtioDifference;
        Camera.main.orthographicSize = Camera.main.orthographicSize + cameraAdjust;
    }

    /// <summary>
    /// Runs after a screen swap: the first 2 second wait outlasts the 1 second delayed Destroy, so
    /// the old screen's assets are already unreferenced when they are unloaded.
    /// </summary>
    IEnumerator CollectGarbages()
    {
        yield return new WaitForSeconds(2f);
        Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(2f);
        System.GC.Collect();
    }

    public int GetCardBackIndex()
    {
        return CardBackIndex;
    }

    public int GetCardFrontIndex()
    {
        return CardFrontIndex;
    }

    public string GetDeviceId()
    {
        return "aabbccdd";
    }

    public string GetFacebookImageURL(string socialID)
    {
        return "http://graph.facebook.com/" + socialID + "/picture?type=large";
    }

    public GameMode GetGameMode()
    {
        return gameMode;
    }

    public LoginType GetLoginType()
    {
        // Re-reads the stored value on every call and overwrites the field, so the stored value
        // wins over anything assigned to the field directly.
        LoginType = (LoginType)PlayerPrefsData.GetInt(PrefsKey.LoginType);
        return LoginType;
    }

    public PlayerPersonalDetails GetPlayerPersonalDetails()
    {
        return playerPersonalDetails;
    }

    public PlayerProgressData GetPlayerProgressData()
    {
        return playerProgressData;
    }

    public string GetPortalURL()
    {
        return "";
    }

    public RoomData GetRoomDetails()
    {
        return currentRoomDetails;
    }

    public GameScenes GetSceneName()
    {
        return currentScene;
    }

    public string GetServerPort()
    {
        return GAME_PORT;
    }

    public SettingsData GetSettingsData()
    {
        return settingsData;
    }

    /// <summary>
    /// Must run before any getter is used. The arrays are sized from the enum name counts first, so
    /// the first-run branch can fill them. A missing Settings key marks a first run: everything
    /// becomes Guest defaults, with all settings on and every point "000", and is saved. Otherwise
    /// the stored JSON is parsed, and a parse exception replaces that part with defaults and writes
    /// them back through the matching Set method.
    /// </summary>
    public void Initialise()
    {
        playerPersonalDetails.gamePoints = new string[Enum.GetNames(typeof(GamePoints)).Length];
        settingsData.settings = new bool[Enum.GetNames(typeof(SettingsType)).Length];
        // Progress is loaded before the branch, so it is restored the same way on first and later
        // runs.
        playerProgressData = PlayerPrefsData.GetPlayerProgressData("");
        if (!PlayerPrefsData.HasKey(PrefsKey.Settings)) {
            playerPersonalDetails.userName = "Guest";

            for (int i = 0; i < settingsData.settings.Length; i++)
            {
                settingsData.settings[i] = true;
            }

            for (int i = 0; i < playerPersonalDetails.gamePoints.Length; i++)
            {
                playerPersonalDetails.gamePoints[i] = "000";
            }

            CardBackIndex = PlayerPrefsData.GetInt(PrefsKey.BackSideCardIndex, 0);
            CardFrontIndex = PlayerPrefsData.GetInt(PrefsKey.FrontSideCardIndex, 0);

            PlayerPrefsData.SaveData(PrefsKey.PersonalDetails, JsonUtility.ToJson(playerPersonalDetails));
            PlayerPrefsData.SaveData(PrefsKey.Settings, JsonUtility.ToJson(settingsData));
            PlayerPrefsData.SaveAll();
        }
        else
        {
            try
            {
                // Replaces the object built above, so the settings array takes the stored length,
                // not the enum length.
                settingsData = JsonUtility.FromJson<SettingsData>(PlayerPrefsData.GetString(PrefsKey.Settings));
                dummySettings = PlayerPrefsData.GetString(PrefsKey.Settings);
            }
            catch(Exception ex)
            {
                settingsData = new SettingsData();
                settingsData.settings = new bool[Enum.GetNames(typeof(SettingsType)).Length];

                for (int i = 0; i < settingsData.settings.Length; i++)
                {
                    settingsData.settings[i] = true;
                }

                SetSettingsData(settingsData);
                Debug.LogError("Exception foubnd= " + ex.ToString());
            }

            try
            {
                playerPersonalDetails = JsonUtility.FromJson<PlayerPersonalDetails>(PlayerPrefsData.GetString(PrefsKey.PersonalDetails));
                dummyLogin = PlayerPrefsData.GetString(PrefsKey.PersonalDetails);
            }
            catch (Exception)
            {
                playerPersonalDetails = new PlayerPersonalDetails();
                playerPersonalDetails.gamePoints = new string[Enum.GetNames(typeof(GamePoints)).Length];
                // The new details keep a gamePoints array of nulls, because only the first-run
                // branch fills it with "000".
                SetPlayerPersonalDetails(playerPersonalDetails);
            }

            CardBackIndex = PlayerPrefsData.GetInt(PrefsKey.BackSideCardIndex, 0);
            CardFrontIndex = PlayerPrefsData.GetInt(PrefsKey.FrontSideCardIndex, 0);
        }
        USER_ID = PlayerPrefsData.GetInt(PrefsKey.UserId, 0);
        if (PlayerPrefsData.HasKey(PrefsKey.LudoMatchDetails))
        {
            matchDetails = JsonUtility.FromJson<Ludo.MatchDetails>(PlayerPrefsData.GetString(PrefsKey.LudoMatchDetails));
        }

        Debug.Log("Loading Game With User Id" + USER_ID);
    }

    public bool IsPreviousTableAvailable()
    {
        return isPreviousMatchAvailable;
    }

    public void LoadScene(GameScenes gameScene)
    {
        // Cleared on every screen change, so the flag never carries into the next screen.
        instance.isplayerOut_pool = false;
        if (previousScene != null)
        {
            // Destruction is delayed by one second, so the old and new screens briefly exist
            // together.
            WaitAndDestroyOldScreen(previousScene);
        }

        previousScene = Instantiate(gameScensPrefabs[(int)gameScene], Vector3.zero, Quaternion.identity);
        currentScene = gameScene;
    }
    public void LoadTeenpatti()
    {
        SceneManager.LoadSceneAsync(teenpatti_gamescene);
    }

    public void LogOut()
    {

        // Storing 0 means the next Initialise also loads USER_ID as 0.
        PlayerPrefsData.SaveData(PrefsKey.UserId, 0);
        playerPersonalDetails.password = "";
        playerPersonalDetails.emailId = "";
        playerPersonalDetails.mobileNo = "";
        playerPersonalDetails.password = "";
        playerPersonalDetails.userName = "Guest";
        playerPersonalDetails.IsOtpVerified = false;
        playerPersonalDetails.referralCode = "------";
        USER_ID = 0;
        for (int i = 0; i < playerPersonalDetails.gamePoints.Length; i++)
        {
            playerPersonalDetails.gamePoints[i] = "000";
        }
        // Uses the length of winMatches for both arrays, so totalMatches must be at least as long.
        for (int i = 0; i < playerProgressData.winMatches.Length; i++)
        {
            playerProgressData.winMatches[i] = playerProgressData.totalMatches[i] = 0;
        }
        // Both cleared objects are persisted before the profile UIs below are refreshed.
        SetPlayerProgressData(playerProgressData);

        SetPlayerPersonalDetails(playerPersonalDetails);

        // The default sprite's texture is a shared asset, so it is never destroyed, only
        // reassigned.
        if (playerProfileImage != null && playerProfileImage != defaultUserProfileSprite.texture)
        {
            DestroyImmediate(playerProfileImage);
        }
        playerProfileImage = defaultUserProfileSprite.texture;


        if (MainMenuController.instance != null)
        {
            MainMenuController.instance.UpdateUserProfile();
        }

        if (PlayerProfileManager.instance != null)
        {
            PlayerProfileManager.instance.OnProfileDownloaded();
        }
    }

    void OnApplicationQuit()
    {
        // Saving runs before the in-game data flush and before the profile texture is destroyed.
        SaveAllData();
        if (InGameManager.instance != null)
        {
            InGameManager.instance.FlushGameData(false);
        }
        if (playerProfileImage != null && playerProfileImage != defaultUserProfileSprite.texture)
            DestroyImmediate(playerProfileImage);
    }

    public void ResetPlayerDetails()
    {
        // Built as a local that shadows the field; the field is replaced only after the JSON is
        // saved.
        PlayerPersonalDetails playerPersonalDetails = new PlayerPersonalDetails();
        playerPersonalDetails.gamePoints = new string[Enum.GetNames(typeof(GamePoints)).Length];

        playerPersonalDetails.userName = "Guest";

        // Settings flags are reset in memory only here; they reach storage the next time
        // SetSettingsData or SaveAllData runs.
        for (int i = 0; i < settingsData.settings.Length; i++)
        {
            settingsData.settings[i] = true;
        }

        for (int i = 0; i < playerPersonalDetails.gamePoints.Length; i++)
        {
            playerPersonalDetails.gamePoints[i] = "000";
        }
        // Card styles are kept, because they are re-read from their own stored keys.
        CardBackIndex = PlayerPrefsData.GetInt(PrefsKey.BackSideCardIndex, 0);
        CardFrontIndex = PlayerPrefsData.GetInt(PrefsKey.FrontSideCardIndex, 0);

        Debug.LogError(PlayerPrefsData.GetInt(PrefsKey.BackSideCardIndex, 0) + "   " + PlayerPrefsData.GetInt(PrefsKey.FrontSideCardIndex, 0));

        PlayerPrefsData.SaveData(PrefsKey.PersonalDetails, JsonUtility.ToJson(playerPersonalDetails));
        PlayerPrefsData.SaveAll();

        this.playerPersonalDetails = playerPersonalDetails;

        if (MainMenuController.instance != null)
        {
            MainMenuController.instance.UpdateAllText();
        }
    }

    /// <summary>
    /// Writes all three objects through their Set methods, so short arrays are resized before
    /// saving.
    /// </summary>
    void SaveAllData()
    {
        SetPlayerPersonalDetails(playerPersonalDetails);
        SetSettingsData(settingsData);
        SetPlayerProgressData(playerProgressData);
        PlayerPrefsData.SaveAll();
    }

    public void SetCardBackStyle(int BackSidecardIndex)
    {
        CardBackIndex = BackSidecardIndex;
        // Written right away, so Initialise restores the same style on the next run.
        PlayerPrefsData.SaveData(PrefsKey.BackSideCardIndex, CardBackIndex);
    }

    public void SetCardFrontStyle(int index)
    {
        CardFrontIndex = index;
        PlayerPrefsData.SaveData(PrefsKey.FrontSideCardIndex, CardFrontIndex);
    }

    public void SetGameMode(GameMode gameModeToBeAssign)
    {
        gameMode = gameModeToBeAssign;
    }

    public void SetLoginType(LoginType type)
    {
        LoginType = type;
        PlayerPrefsData.SaveData(PrefsKey.LoginType, (int)type);
    }

    /// <summary>
    /// A null array, or one shorter than the enum count, is replaced by a fresh array of nulls,
    /// dropping the old values. With three enum names, a two-item array becomes three nulls. A
    /// longer array is kept as it is.
    /// </summary>
    public void SetPlayerPersonalDetails(PlayerPersonalDetails playerDetails)
    {
        int gamePiontLength = Enum.GetNames(typeof(GamePoints)).Length;
        if (playerDetails.gamePoints == null || playerDetails.gamePoints.Length < gamePiontLength)
        {
            playerDetails.gamePoints = new string[gamePiontLength];
        }
        playerPersonalDetails = playerDetails;
        PlayerPrefsData.SaveData(PrefsKey.PersonalDetails, JsonUtility.ToJson(playerPersonalDetails));
    }

    /// <summary>
    /// The local save always happens. Only with isReflectToServer is the progress also sent,
    /// serialized by LitJson into a string nested inside the request JSON, with USER_ID as text.
    /// </summary>
    public void SetPlayerProgressData(PlayerProgressData datToAssign, bool isReflectToServer = false)
    {
        playerProgressData = datToAssign;
        PlayerPrefsData.SaveData(PrefsKey.PlayerProgressData, JsonUtility.ToJson(datToAssign));

        if (isReflectToServer)
        {
            SetPlayerProgressRequestData dataToReflect = new SetPlayerProgressRequestData();
            dataToReflect.userId = USER_ID + "";
            dataToReflect.playerProgress = JsonMapper.ToJson(playerProgressData);
            WebServices.instance.SendRequest(RequestType.SetPlayerprogressData, JsonMapper.ToJson(dataToReflect), true, true, null, null);
        }

    }

    public void SetRoomData(RoomData room)
    {
        currentRoomDetails = room;
        // The game mode follows the room, so selecting a room also sets the mode; a later
        // SetGameMode can still override it.
        SetGameMode(room.gameMode);
    }

    public void SetSettingsData(SettingsData settings)
    {
        int settingListLength = Enum.GetNames(typeof(SettingsType)).Length;
        // Same resizing rule as SetPlayerPersonalDetails, but the replacement is all false, so
        // every setting reads as off.
        if (settings.settings == null || settings.settings.Length < settingListLength)
        {
            Debug.LogError("Null Reference exception storing null value... settingsLength");
            settings.settings = new bool[settingListLength];
        }

        settingsData = settings;
        PlayerPrefsData.SaveData(PrefsKey.Settings, JsonUtility.ToJson(settingsData));
    }

    void SetText()
    {
       
    }

    void Start()
    { 
        
        // Takes the four characters before the final character of the URL, the trailing slash.
        GAME_PORT = "https://node.cardgame.example/".Substring("https://node.cardgame.example/".Length - 5, 4);

       
        // Loads every sprite under the Resources folder named Avatars.
        avatarSprites = Resources.LoadAll<Sprite>("Avatars");
        INITITAL_CAM_SIZE = Camera.main.orthographicSize;

        Screen.fullScreen = true;
        CalculateCameraAdjustAmount();
        isFirstTimeLoading = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
         
        // Runs after the camera work and before LoadScene, so the first screen sees restored data.
        Initialise();
        
        LoadScene(GameScenes.MainMenu);

        StartCoroutine(getClub_List());
        StartCoroutine(showbanners());

        // The selected table and ambience are reset to 0 on every launch, whatever was chosen
        // before.
        PlayerPrefsData.SaveData(PrefsKey.SelectedTableIndex, 0);
        PlayerPrefsData.SaveData(PrefsKey.SelectedAmbienceIndex, 0);
    }

    [Serializable]
    public class Banner
    {
        public int banner_id;
        public string banner_image;
        public string banner_tt;
    }

    [Serializable]
    public class Banner_responce
    {
        public bool status;
        public List<Banner> result;
    }

    public List<Sprite> banner_imageList;

    public int all_banner = 0;

    /// <summary>
    /// Builds a new list on every call, dropping sprites from an earlier call. all_banner is set to
    /// the response count before any download finishes, so a caller can compare
    /// banner_imageList.Count with all_banner to tell when all have arrived. Sprites are added in
    /// the order their callbacks fire.
    /// </summary>
    public IEnumerator showbanners()
    {
        instance.banner_imageList = new List<Sprite>();
        UnityWebRequest bannerRequest =
            UnityWebRequest.Get("https://node.cardgame.example/getbannerapi");
        yield return bannerRequest.SendWebRequest();
        if (bannerRequest.isNetworkError || bannerRequest.isHttpError)
        {
            yield break;
        }

        Debug.Log("banner react respponce = " + bannerRequest.downloadHandler.text);

        Banner_responce bannerResponse = 
            JsonConvert.DeserializeObject<Banner_responce>(bannerRequest.downloadHandler.text);


        // With a false status the list stays empty and all_banner keeps its earlier value.
        if (bannerResponse.status) { 


            all_banner = bannerResponse.result.Count;

            foreach (var item in bannerResponse.result)
            {
                WebServices.instance.DownloadImage_banner(item.banner_image, "facebook", (downloadedSprite, imageName) =>
                {
                    instance.banner_imageList.Add(downloadedSprite);

                });

            };



        }
    }


    /// <summary>
    /// Static and null until the first club response has been parsed; each later call replaces the
    /// whole list.
    /// </summary>
    public static List<Club_responce_data> club_list;
    IEnumerator getClub_List()
    {

        // The POST sends an empty form, so the request carries no parameters.
        var formData = new WWWForm();

        UnityWebRequest club_List_req =
            UnityWebRequest.Post("https://node.cardgame.example/getclubs", formData);
        yield return club_List_req.SendWebRequest();
        if (club_List_req.isNetworkError || club_List_req.isHttpError)
        {
            yield break;
        }

        Debug.Log("club List responce  = " + club_List_req.downloadHandler.text);

         
        Club_resp clubresponce = JsonConvert.DeserializeObject<Club_resp>(club_List_req.downloadHandler.text);

        club_list = clubresponce.result;

    }

    /// <summary>
    /// Only stores the flag; IsPreviousTableAvailable reads it back.
    /// </summary>
    public void TogglePreviousMatchStatus(bool isMatchAvailable)
    {
        isPreviousMatchAvailable = isMatchAvailable;
    }

    /// <summary>
    /// To avoid exception errors on screen change
    /// </summary>
    /// <param name="gm"></param>
    void WaitAndDestroyOldScreen(GameObject gm)
    {
        // A null screen is logged and not destroyed, but the cleanup coroutine still starts.
        if (gm == null)
        {
            Debug.LogError("Null reference exception found gm is null in GlobalGameManager.WaitAndDestroyOldScreen ");
        }
        else
        {
            Destroy(gm, 1f);
        }
        StartCoroutine(CollectGarbages());
    }




    //FirebaseToken Generation
    internal bool isfirebasetoken_submit=false;
    /// <summary>
    /// Starts empty and paired with isfirebasetoken_submit set to false.
    /// </summary>
    internal string firebasetoken = "";


    #region Ludo
    // Ludo's menu and board run on this manager too: the state they share across screens.
    public static Sprite userProfileSprite;
    public static bool isbannershow;
    public static bool isPreviousMatchTableFound;
    /// <summary>Set when the board goes back to Ludo's menu; the menu then runs OnSceneLoaded instead of showing MainMenu.</summary>
    public bool IsLoadLudo;
    public Action OnSceneLoaded;
    public bool loginviaclick;
    public bool joinrequiestfromsearch;
    public bool Request_show_window;
    public bool rejoinroompending;
    public bool join_create_match_menu;
    public string rejoinroomtable_id;
    public string roomCode;
    public double commisionFriend;
    /// <summary>The spin wheel's cool-down in seconds, from the server's settings.</summary>
    public int TotalSeconds;
    public DateTime lastSpinDatatime;
    public DateTime currentSpinDatatime;
    public bool spintimeset;
    public int ONLINE_PLAYERS;
    public int PRIVATE_TABLE_ONLINE_PLAYERS;
    public GameObject[] ingameScensPrefabs;
    public Sprite[] tokenType1, tokenType2, tokenType3, tokenType4;
    public List<string> playersName;
    [SerializeField]
    private Ludo.MatchDetails matchDetails = new Ludo.MatchDetails();

    /// <summary>
    /// Ludo's gate before play and the account screens: a player who has not signed in gets the Login
    /// screen and one whose mobile number is not verified the OTP screen; both return false.
    /// </summary>
    public bool CheckUserVerification()
    {
        if (USER_ID <= 0)
        {
            Ludo.MainMenuController.instance.ShowRegistrionSubScreen(Ludo.RegistrationScreens.Login);
            return false;
        }
        if (!playerPersonalDetails.isMobileVerified)
        {
            Ludo.MainMenuController.instance.ShowRegistrionSubScreen(Ludo.RegistrationScreens.OTP_Verification);
            return false;
        }
        return true;
    }

    public Ludo.MatchDetails GetMatchDetails()
    {
        return matchDetails;
    }

    /// <summary>Also kept for the next start (without its players), so a match left unfinished can be resumed from the menu.</summary>
    public void SetMatchDetails(Ludo.MatchDetails details)
    {
        matchDetails = details;
        Ludo.PlayerDetails[] players = details.playerDetails;
        details.playerDetails = null;
        PlayerPrefsData.SaveData(PrefsKey.LudoMatchDetails, JsonUtility.ToJson(details));
        details.playerDetails = players;
    }

    public bool IsGameJustOpened()
    {
        return isFirstTimeLoading;
    }

    public void ToggleFirstTimeLoadBool(bool isFirstTime)
    {
        isFirstTimeLoading = isFirstTime;
    }

    /// <summary>Keeps the server's user id in the details and in USER_ID, and stores it for the next run.</summary>
    public void SetUserId(string userId)
    {
        playerPersonalDetails.userId = userId;
        int.TryParse(userId, out USER_ID);
        PlayerPrefsData.SaveData(PrefsKey.UserId, USER_ID);
    }

    /// <summary>Loads the scene; Ludo's menu runs onLoaded once it starts (see IsLoadLudo).</summary>
    public void LoadScene(GameScenes gameScene, Action onLoaded)
    {
        OnSceneLoaded = onLoaded;
        LoadScene(gameScene);
    }
    #endregion
}
