/*
 * Controls the main menu scene. Screens are prefabs that are created on demand inside layer
 * transforms and tracked by ScreenType in activeScreens. ToggleScreen, DestroyOldScreens,
 * GetScreen and GetDestroyableActiveScreen all work from that list. Popups go through the MESSAGE
 * screen and its MessageScript. A half-second lock can guard buttons against double taps.
 * FetchUserRecords sends the stored login again to refresh the wallet; OnServerResponseFound
 * writes the balances back to the player details and the header texts.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the menu through this single instance.
    /// </summary>
    public static MainMenuController instance;
    /// <summary>
    /// Indexed by (int)ScreenType, so the prefabs must follow the enum's order.
    /// </summary>
    public GameObject[] screens;
    /// <summary>
    /// Indexed by GetScreenLayer, which returns values up to 3, so at least four transforms are
    /// needed.
    /// </summary>
    public Transform[] screenLayers;
    public Text userNameText;
    public Text coinsText;
    public Image userProfileImage;
    public GameObject runningGameButton;
    public Text runningGameText;
    public profile_screens_enums profile_screen_type;
    public bool isSupportProfile;

    private bool isButtonLock;
    /// <summary>
    /// May hold entries whose objects are already destroyed, such as a MessageScript popup that
    /// destroys itself. GetScreen and GetDestroyableActiveScreen prune those entries first.
    /// </summary>
    private List<KeyValuePair<ScreenType, GameObject>> activeScreens = new List<KeyValuePair<ScreenType, GameObject>>();

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The main menu opens before the texts are filled, and the texts read the stored player
        // details.
        ToggleScreen(ScreenType.MAIN_MENU);
        UpdateAllText();
    }

    public void ToggleScreen(ScreenType screenType, bool isShow = true, bool isDestroyOldScreens = false, string screenData = "")
    {
        // Hiding a screen just destroys its instance. Showing it again creates a fresh copy from
        // the prefab.
        if (!isShow)
        {
            DestroyOldScreens(screenType);
            return;
        }
        int layer = GetScreenLayer(screenType);
        if (isDestroyOldScreens)
        {
            // ToArray copies the list first, because DestroyOldScreens removes entries while this
            // loop runs.
            foreach (KeyValuePair<ScreenType, GameObject> screen in activeScreens.ToArray())
            {
                // Only screens on the same layer are closed, so loading or message screens on
                // other layers survive.
                if (screen.Key != screenType && GetScreenLayer(screen.Key) == layer)
                {
                    DestroyOldScreens(screen.Key);
                }
            }
        }
        // An open screen is reused instead of duplicated. A second ShowMessage refills the popup
        // that is already open.
        GameObject spawnedScreen = GetScreen(screenType);
        if (spawnedScreen == null)
        {
            spawnedScreen = Instantiate(screens[(int)screenType], screenLayers[layer]);
            spawnedScreen.name = screenType.ToString();
            activeScreens.Add(new KeyValuePair<ScreenType, GameObject>(screenType, spawnedScreen));
        }
        // screenData is parsed as the window number, for example "1" becomes WindowType 1. Text
        // that is not a number makes int.Parse throw.
        if (screenType == ScreenType.REGISTRATION && screenData.Length > 0)
        {
            spawnedScreen.GetComponent<RegistationController>().ShowWindow((RegistationController.WindowType)int.Parse(screenData));
        }
    }

    public void DestroyOldScreens(ScreenType screenType, bool isDestroyWithAnimation = false, bool isLockButtons = false)
    {
        GameObject screen = GetScreen(screenType);
        if (screen != null)
        {
            // RemoveAll drops every entry for this object, then Destroy removes it at the end of
            // the frame. A screen that is not open is ignored.
            activeScreens.RemoveAll(x => x.Value == screen);
            Destroy(screen);
        }
    }

    private GameObject GetScreen(ScreenType screenType)
    {
        // Unity's == null is true for destroyed objects, so this drops stale entries before the
        // lookup.
        activeScreens.RemoveAll(x => x.Value == null);
        // If nothing matches, Find returns a default pair whose Value is null, so callers test the
        // result against null.
        return activeScreens.Find(x => x.Key == screenType).Value;
    }

    /// <summary>
    /// Maps each screen to its layer index: fetching-data 1, message 2, loading 3, and every other
    /// screen 0.
    /// </summary>
    private int GetScreenLayer(ScreenType screenType)
    {
        switch (screenType)
        {
            case ScreenType.FETCHING_DATA: return 1;
            case ScreenType.MESSAGE: return 2;
            case ScreenType.LOADING: return 3;
            default: return 0;
        }
    }

    public ScreenType GetDestroyableActiveScreen()
    {
        activeScreens.RemoveAll(x => x.Value == null);
        // Scans from the top layer down and, within a layer, from the newest screen back. For
        // example, with MAIN_MENU on layer 0 and MESSAGE on layer 2 open, it returns MESSAGE.
        for (int layer = screenLayers.Length - 1; layer >= 0; layer--)
        {
            for (int i = activeScreens.Count - 1; i >= 0; i--)
            {
                if (GetScreenLayer(activeScreens[i].Key) == layer)
                {
                    return activeScreens[i].Key;
                }
            }
        }
        // When nothing is open, MAIN_MENU is returned.
        return ScreenType.MAIN_MENU;
    }

    public void ShowMessage(string messageToShow, Action callBackMethod = null, string okButtonText = "OK")
    {
        ToggleScreen(ScreenType.MESSAGE);
        // ToggleScreen guarantees the popup exists, so GetScreen finds it here.
        GetScreen(ScreenType.MESSAGE).GetComponent<MessageScript>().ShowSingleButtonPopUp(messageToShow, callBackMethod, okButtonText);
    }

    public void ShowMessage(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText = "Yes", string noButtonText = "No")
    {
        ToggleScreen(ScreenType.MESSAGE);
        GetScreen(ScreenType.MESSAGE).GetComponent<MessageScript>().ShowDualButtonPopUp(messageToShow, onClickOnYes, onClickOnNo, yesButtonText, noButtonText);
    }

    public void HandleUiEvents(MainMenuButtonEvent buttonEvent)
    {
        switch (buttonEvent)
        {
            case MainMenuButtonEvent.QUIT_GAME:
                // Yes quits the app; No passes null, so the popup just closes.
                ShowMessage("Do you want to quit the game?", Application.Quit, null, "Yes", "No");
                break;
            case MainMenuButtonEvent.PRIVATE_TABLE:
                // Shows MAIN_MENU and closes every other screen on layer 0.
                ToggleScreen(ScreenType.MAIN_MENU, true, true);
                break;
            case MainMenuButtonEvent.ADD_CASH:
                ToggleScreen(ScreenType.PAYMENT);
                break;
        }
    }

    public void ToggleButtonLock(bool isLockButtons = true)
    {
        // Cancelling the pending unlock makes each new lock last the full 0.5 s. A lock at 0 s and
        // another at 0.3 s unlock at 0.8 s.
        if (IsInvoking("UnlockButtonEvents"))
        {
            CancelInvoke("UnlockButtonEvents");
        }
        isButtonLock = isLockButtons;
        if (isLockButtons)
        {
            // Locking always ends by itself after half a second; calling with false unlocks at
            // once.
            Invoke("UnlockButtonEvents", 0.5f);
        }
    }

    private void UnlockButtonEvents()
    {
        isButtonLock = false;
    }

    public bool IsButtonLock()
    {
        return isButtonLock;
    }

    public void ToggleRuningGame(bool isShow, string gameName)
    {
        runningGameButton.SetActive(isShow);
        runningGameText.text = gameName;
    }

    public void OnClickOnRunningGame()
    {
        GlobalGameManager.instance.LoadScene(GameScenes.InGame);
    }

    public void UpdateAllText()
    {
        PlayerPersonalDetails playerDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        userNameText.text = playerDetails.userName;
        // The header shows the stored TotalCoins string, which OnServerResponseFound sets to main
        // plus win wallet.
        coinsText.text = playerDetails.gamePoints[(int)GamePoints.TotalCoins];
    }

    public void UpdateUserProfile()
    {
        if (GlobalGameManager.playerProfileImage != null)
        {
            Texture2D texture = GlobalGameManager.playerProfileImage;
            // A new sprite is built from the cached texture on each call, with its pivot at the
            // centre.
            userProfileImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    public void OnUserProfileDownloaded(Sprite profileSprite, string imageName)
    {
        // The texture is cached in the static field, so later calls to UpdateUserProfile can
        // rebuild the sprite without downloading again.
        GlobalGameManager.playerProfileImage = profileSprite.texture;
        UpdateUserProfile();
    }

    public void FetchUserRecords(bool isShowLoading = true, bool isUpdateCoinsOnly = false)
    {
        PlayerPersonalDetails playerDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        LoginType loginType = GlobalGameManager.instance.GetLoginType();
        LoginData loginData = new LoginData();
        // A phone login sends the mobile number and password. Any other login type sends socialId
        // as both the id and the password, with type "Facebook".
        loginData.email = (loginType == LoginType.Phone) ? playerDetails.mobileNo : playerDetails.socialId;
        loginData.password = (loginType == LoginType.Phone) ? playerDetails.password : playerDetails.socialId;
        loginData.LoginType = (loginType == LoginType.Phone) ? "phone" : "Facebook";
        loginData.deviceId = GlobalGameManager.instance.GetDeviceId();
        if (isShowLoading)
        {
            // The loading screen sits on layer 3, and OnServerResponseFound closes it on every
            // path.
            ToggleScreen(ScreenType.LOADING);
        }
        // Error messages are always requested; the reply goes to OnServerResponseFound.
        WebServices.instance.SendRequest(RequestType.Login, JsonMapper.ToJson(loginData), isShowLoading, true, OnServerResponseFound);
    }

    public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {
        // Loading is closed first, whatever the outcome; if it was never shown, this does nothing.
        DestroyOldScreens(ScreenType.LOADING);
        // A transport error, an HTTP error or an empty body all end in the same generic message.
        if (errorMessage.Length > 0 || serverResponse.Length == 0)
        {
            ShowMessage("Server response not found.");
            return;
        }
        JsonData data = JsonMapper.ToObject(serverResponse);
        // Any status other than true shows the server's own message and leaves the balances
        // unchanged.
        if (!data["status"].Equals(true))
        {
            ShowMessage(data["message"].ToString());
            return;
        }
        PlayerPersonalDetails playerDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        playerDetails.mainWallet = data["result"]["mainWallet"].ToString();
        playerDetails.winWallet = data["result"]["winWallet"].ToString();
        playerDetails.gamePoints[(int)GamePoints.MainWallet] = Utility.DeleteDecimals(playerDetails.mainWallet);
        // TotalCoins is the sum of both wallets parsed as floats; for example "100.5" and "20"
        // give "120.5".
        playerDetails.gamePoints[(int)GamePoints.TotalCoins] = (float.Parse(playerDetails.mainWallet) + float.Parse(playerDetails.winWallet)).ToString();
        // The details are stored back before the texts are refreshed, because UpdateAllText reads
        // them from GlobalGameManager.
        GlobalGameManager.instance.SetPlayerPersonalDetails(playerDetails);
        UpdateAllText();
    }
}
