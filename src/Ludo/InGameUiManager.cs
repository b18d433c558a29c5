/*
 * Runs the in-game screen stack. Screen prefabs from screens are spawned under one of the
 * screenLayers transforms chosen by GetScreenLayer, and later closed through their ScreenScript.
 * ShowScreen first calls CheckLayerAvailability, which closes whatever already sits in the target
 * layer. It then spawns the prefab, or retries after a delay if the same screen type was present.
 * The ShowMessage overloads pack their arguments into an object array that SpawnScreen unpacks by
 * position. A half-second button lock, taken by both ShowScreen and OnClickOnButton, drops taps
 * that come too soon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    /// <summary>
    /// Serializable so Unity can store and edit its fields, for example inside arrays on a
    /// component.
    /// </summary>
    [Serializable]
    public class WayPoint
    {
	    public Vector3 pos;
	    public int layer;
    }

    /// <summary>
    /// Groups the tokens that share one board position, given by tokenGlobalPos.
    /// </summary>
    [Serializable]
    public class PlayersOnSamePos
    {
	    public int tokenGlobalPos;
	    public List<TokenScript> tokens;
	    public bool isOnHorizontalLane;
    }

    /// <summary>
    /// Nested containers: TokenPos holds one PlayerTokenData per user, and each of those lists
    /// tokenId and tokenPos pairs.
    /// </summary>
    [Serializable]
    public class TokenPos
    {
	    public PlayerTokenData[] playerTokenPosData;
    }

    [Serializable]
    public class PlayerTokenData
    {
	    public string userId;
	    public TokenPosData[] tokenPos;
    }

    [Serializable]
    public class TokenPosData
    {
	    public int tokenId;
	    public int tokenPos;
    }

    /// <summary>
    /// Pairs a profile sprite with the user id it belongs to.
    /// </summary>
    [Serializable]
    public class PlayerProfileData
    {
	    public Sprite userProfile;
	    public string userId;
    }

    /// <summary>
    /// Other scripts reach it through the static instance field, which Awake sets.
    /// </summary>
    public class InGameUiManager : MonoBehaviour
    {

	    //Used Variables 
	    public static InGameUiManager instance;

	    public Canvas canvas;

	    public Sprite emptyLifeSprite, filledLifeSprite;

	    public GameObject gameHidePanel;

	    /// <summary>
	    /// Indexed by the integer value of InGameScreens, so the prefab order must follow the enum
	    /// order.
	    /// </summary>
	    public GameObject[] screens;

	    /// <summary>
	    /// Indexed by the integer value of ScreenLayers. GetDestroyableScreen searches from the
	    /// highest index down, and any screen other than Settings in indexes 0 to 2 blocks token
	    /// taps.
	    /// </summary>
	    public Transform[] screenLayers;

	    public GameObject leaveRoomButton, diceGlowEffect, giftObject;

	    /// <summary>
	    /// Set by ToggleButtonLock and cleared half a second later by UnlockButtonEvents.
	    /// </summary>
	    private bool isButtonLock;
	    public Text Balance;
	    /// <summary>
	    /// Cached in Start and read only by the info popup.
	    /// </summary>
	    private MatchDetails matchDetails;
	    public GameObject trophyPopUp, trophy;
	    public GameObject infoPopup, info;

	    #region InitializationMethods

	    /// <summary>
	    /// Runs before any Start, so instance is ready when other components look it up. The canvas
	    /// is bound to the main camera and switched to camera space.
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

	    private void Start()
	    {
		    matchDetails = GlobalGameManager.instance.GetMatchDetails();
		    // The event is static, so OnDestroy must remove this handler again.
		    InGameManager.UpdateBalanceEvent += InGameManagerOnUpdateBalanceEvent;
		    SoundManager.instance.UpdateSounds(false);
		    diceGlowEffect.SetActive(false);

		    // Every mode except playing with friends starts behind the hide panel, which
		    // DestroyGameHidePanel removes later.
		    if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.PlAY_WITH_FRIENDS &&
		        gameHidePanel != null)
		    {
			    gameHidePanel.SetActive(true);
		    }

		    if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE ||
		        GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT)
		    {
			    // A table that is being rejoined skips the searching screen.
			    if (!GlobalGameManager.isPreviousMatchTableFound)
			    {
				    ShowScreen(InGameScreens.SearchingScreen);
			    }
		    }
		    else if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS &&
		             !GlobalGameManager.isPreviousMatchTableFound)
		    {
			    // Both branches open LoadingScreen. It lives in a different layer from
			    // PlayWithFriends, so the second ShowScreen call does not close it.
			    if (GlobalGameManager.instance.Request_show_window)
			    {
				    ShowScreen(InGameScreens.LoadingScreen);
			    }
			    else
			    {
				    ShowScreen(InGameScreens.LoadingScreen);
				    ShowScreen(InGameScreens.PlayWithFriends);
			    }
		    }

		    ToggleLeaveRoomButton(false);
	    }

	    private void InGameManagerOnUpdateBalanceEvent(string coin)
	    {
		    Balance.text = coin;
	    }

	    public void showGameHidePanel()
	    {
		    if (gameHidePanel != null)
		    {
			    gameHidePanel.SetActive(true);
		    }
	    }

	    #endregion

	    #region ButtonClickMethods

	    /// <summary>
	    /// Called by UI buttons with a string key. The click sound plays even when the lock then
	    /// drops the tap. The lock is taken before the switch, so an unknown key still blocks taps
	    /// for half a second.
	    /// </summary>
	    public void OnClickOnButton(string eventName)
	    {
		    SoundManager.instance.PlaySound(Sounds.Click);
		    if (ISButtonLock())
			    return;
		    ToggleButtonLock(isLockButtons: true);

		    switch (eventName)
		    {
			    case "leaveRoom":
				    // The empty No action selects the dual-button overload and makes No simply
				    // close the popup.
				    ShowMessage("Do you want to leave this game ?", () =>
				    {
					    InGameManager.instance.ShowWinnerScreen();
				    }, () => { }, "Yes", "No");
				    break;

			    case "back":
				    ShowMessage("Are you sure you wants to exit?",
					    () => { InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu); }, () => { }, "Yes",
					    "No");
				    break;

			    case "settings":
				    ShowScreen(InGameScreens.Settings);
				    break;

			    case "chat":
				    ShowScreen(InGameScreens.Chat);
				    break;

			    case "emoji":
				    ShowScreen(InGameScreens.Gift);
				    break;
			    case "addcash":
				    ShowMessage("Are you sure you wants to leave game and add cash?",
					    () => { InGameManager.instance.LoadMainMenu(MainMenuScreens.PayoutManagement); }, () => { },
					    "Yes",
					    "No");
				    break;
			    case "trophy":
				    MatchDetails currentMatch = GlobalGameManager.instance.GetMatchDetails();
				    // entryAmount is parsed with the invariant culture, and a non-numeric value
				    // makes double.Parse throw. Example: entry "10" with 4 players gives "bet:40
				    // prize:" followed by winnigAmount.
				    string details = "bet:" + (double.Parse(currentMatch.entryAmount, CultureInfo.InvariantCulture) * currentMatch.numberOfPlayers) +
				                     " prize:" +
				                     currentMatch.winnigAmount;
				    StartCoroutine(ShowPopUp(trophyPopUp, details));
				    break;
			    case "info":
				    StartCoroutine(ShowPopUp(infoPopup, $"variation: {(matchDetails.isQuickMode?"Quick":"Classic")}"));
				    break;
		    }
	    }

	    #endregion
	    /// <summary>
	    /// Writes desc into the first child's Text and grows the popup from zero to its saved
	    /// scale. It holds for MESSAGE_POPUP_ACTIVE_DURATION, shrinks it, then hides it. Callers
	    /// must start it as a coroutine.
	    /// </summary>
	    public IEnumerator ShowPopUp(GameObject messagePopUp, string desc)
	    {
		    Vector3 size = messagePopUp.transform.localScale;
		    messagePopUp.transform.GetChild(0).GetComponent<Text>().text = desc;
		    messagePopUp.transform.localScale = Vector3.zero;
		    messagePopUp.SetActive(true);
		    messagePopUp.transform.DOScale(size, GameConstant.IN_ANIMATION_TIME);
		    yield return new WaitForSeconds(GameConstant.MESSAGE_POPUP_ACTIVE_DURATION);
		    messagePopUp.transform.DOScale(Vector3.zero, GameConstant.OUT_ANIMATION_TIME);
		    // A fixed 0.6 s wait that does not depend on OUT_ANIMATION_TIME.
		    yield return new WaitForSeconds(0.6f);
		    messagePopUp.SetActive(false);
		    // Restoring the saved scale lets the next call grow the popup to the same size.
		    messagePopUp.transform.localScale = size;
	    }

	    private void OnDestroy()
	    {
		    InGameManager.UpdateBalanceEvent -= InGameManagerOnUpdateBalanceEvent;
	    }

	    public void DestroyGameHidePanel()
	    {
		    StartCoroutine(WaitAndDestroyGameHidePanel());
	    }

	    /// <summary>
	    /// The one-second delay lets the panel stay up briefly after the call. The null check
	    /// covers a panel that is unassigned or already destroyed.
	    /// </summary>
	    private IEnumerator WaitAndDestroyGameHidePanel()
	    {
		    yield return new WaitForSeconds(1f);

		    if (gameHidePanel != null)
		    {
			    Destroy(gameHidePanel);
		    }
	    }

	    /// <summary>
	    /// Goes back through ShowScreen, so the layer is checked again after the delay.
	    /// </summary>
	    private IEnumerator WaitAndToggleScreen(InGameScreens screenName, object[] otherParameters)
	    {
		    yield return new WaitForSeconds(GameConstant.NEXT_SCREEN_COME_DELAY);

		    ShowScreen(screenName, otherParameters);
	    }

	    #region ScreenRelatedMethords

	    /// <summary>
	    /// Every call takes the button lock, so opening any screen also blocks taps for half a
	    /// second.
	    /// </summary>
	    public void ShowScreen(InGameScreens screenName, object[] otherParameters = null)
	    {
		    //screens loaded game
		    Debug.Log("screen load game des =" + screenName.ToString());
		    ToggleButtonLock(isLockButtons: true);

		    // If the same screen is already open in its layer, wait for it to close before showing it again
		    if (CheckLayerAvailability(screenName, otherParameters) == 2)
		    {
			    StartCoroutine(WaitAndToggleScreen(screenName, otherParameters));
		    }
		    else
		    {
			    SpawnScreen(screenName, otherParameters);
		    }
	    }

	    private void SpawnScreen(InGameScreens screenName, object[] messageOptions)
	    {
		    // Both lookups cast enums to array indexes, so screens and screenLayers must line up
		    // with InGameScreens and ScreenLayers.
		    GameObject newObject = Instantiate(screens[(int) screenName],
			    screenLayers[(int) GetScreenLayer(screenName)]);
		    newObject.GetComponent<ScreenScript>().ToggleScreen(true);

		    // Option layout for Message and JoinRequest_msg: [0] true for one button. Then [1] is
		    // the text, [2] the OK or Yes action, and [3] the OK label or the No action. For two
		    // buttons, [4] and [5] are the Yes and No labels.
		    if (screenName == InGameScreens.Message)
		    {
			    if ((bool) messageOptions[0])
			    {
				    newObject.GetComponent<MessageScript>().ShowSingleButtonPopUp((string) messageOptions[1],
					    (Action) messageOptions[2], (string) messageOptions[3]);
			    }
			    else
			    {
				    newObject.GetComponent<MessageScript>().ShowDualButtonPopUp((string) messageOptions[1],
					    (Action) messageOptions[2],
					    (Action) messageOptions[3], (string) messageOptions[4],
					    (string) messageOptions[5]);
			    }
		    }else if (screenName == InGameScreens.JoinRequest_msg)
		    {
			    if ((bool) messageOptions[0])
			    {
				    newObject.GetComponent<Join_request_msg>().ShowSingleButtonPopUp((string) messageOptions[1],
					    (Action) messageOptions[2], (string) messageOptions[3]);
			    }
			    else
			    {
				    newObject.GetComponent<Join_request_msg>().ShowDualButtonPopUp((string) messageOptions[1],
					    (Action) messageOptions[2],
					    (Action) messageOptions[3], (string) messageOptions[4],
					    (string) messageOptions[5]);
			    }
		    }
		    else if (screenName == InGameScreens.Toast)
	    {
		    // For Toast, options[0] alone is the text.
		    newObject.transform.Find("Text").GetComponent<Text>().text = (string) messageOptions[0];
	    }
    }

	    /// <summary>
	    /// Builds the single-button layout: true, text, callback, button label.
	    /// </summary>
	    public void ShowMessage(string messageToShow, Action callBackMethod = null, string okButtonText = "OK")
	    {
		    object[] options = { true, messageToShow, callBackMethod, okButtonText };

		    ShowScreen(InGameScreens.Message, options);
	    }

	    /// <summary>
	    /// Builds the dual-button layout: false, text, yes action, no action, yes label, no label.
	    /// </summary>
	    public void ShowMessage(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText = "Yes",
		    string noButtontext = "No")
	    {
		    object[] options = { false, messageToShow, onClickOnYes, onClickOnNo, yesButtonText, noButtontext };


		    ShowScreen(InGameScreens.Message, options);
	    }

	    public void Show_JoinRequest_Message(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText = "Yes",
		    string noButtontext = "No")
	    {
		    object[] options = { false, messageToShow, onClickOnYes, onClickOnNo, yesButtonText, noButtontext };


		    ShowScreen(InGameScreens.JoinRequest_msg, options);
	    }

	    /// <summary>
	    /// Closes every screen of that type in its layer, leaving other screens in the same layer
	    /// open.
	    /// </summary>
	    public void DestroyOldScreen(InGameScreens screenName)
	    {
		    Debug.Log("destroy in game secene =  " + screenName.ToString());
		    int layerIndex = (int) GetScreenLayer(screenName);

		    for (int index = 0; index < screenLayers[layerIndex].childCount; index++)
		    {
			    ScreenScript screenScript = screenLayers[layerIndex].GetChild(index).gameObject
				    .GetComponent<ScreenScript>();

			    if ((InGameScreens) screenScript.GetScreenType() == screenName)
			    {
				    screenScript.ToggleScreen(false);
			    }
		    }
	    }

	    /// <summary>
	    /// Checks if the new screen can have its Instantiated copy in that layer. 
	    /// </summary>
	    /// <param name="screenName">Name of the Screen caller Wants to show</param>
	    /// <param name="otherOptions"></param>
	    /// <returns>
	    /// 0 = Layer is available, show new screen.
	    /// 1 = Layer has other screen and it overlaps with new screen
	    /// 2 = Layer already has the same screen
	    /// </returns>
	    public int CheckLayerAvailability(InGameScreens screenName, object[] otherOptions)
	    {
		    ScreenLayers layer = GetScreenLayer(screenName);

		    int returnStatus = 0;
		    bool hasSameScreen = false;
		    // Every child in the layer is told to close, whatever its type. That is why any
		    // occupied layer returns at least 1.
		    for (int index = 0; index < screenLayers[(int) layer].childCount; index++)
		    {
			    ScreenScript screenScript = screenLayers[(int) layer].GetChild(index).gameObject
				    .GetComponent<ScreenScript>();

			    if ((InGameScreens) screenScript.GetScreenType() == screenName)
			    {
				    hasSameScreen = true;
				    if (screenName == InGameScreens.Toast)
				    {
					    // A toast already on screen gets the new text at once. The "" + turns any
					    // option into a string, and null into an empty string.
					    screenScript.gameObject.transform.Find("Text").GetComponent<Text>().text = "" + otherOptions[0];
				    }
			    }

			    screenScript.ToggleScreen(false);
			    returnStatus = 1;
		    }

		    if (hasSameScreen)
		    {
			    return 2;
		    }

		    return returnStatus;
	    }

	    /// <summary>
	    /// Closes every screen in every layer.
	    /// </summary>
	    public void DestroyAllScreen()
	    {
		    for (int index = 0; index < screenLayers.Length; index++)
		    {
			    for (int childIndex = 0; childIndex < screenLayers[index].childCount; childIndex++)
			    {
				    screenLayers[index].GetChild(childIndex).gameObject.GetComponent<ScreenScript>()
					    .ToggleScreen(false);
			    }
		    }
	    }

	    /// <summary>
	    /// Checks only that a child of this type is parented under its layer. It does not check
	    /// whether that child is active or closing.
	    /// </summary>
	    public bool IsScreenActive(InGameScreens screenName)
	    {
		    int layerIndex = (int) GetScreenLayer(screenName);

		    for (int index = 0; index < screenLayers[layerIndex].childCount; index++)
		    {
			    if ((InGameScreens) screenLayers[layerIndex].GetChild(index).GetComponent<ScreenScript>()
				    .GetScreenType() == screenName)
			    {
				    return true;
			    }
		    }

		    return false;
	    }

	    /// <summary>
	    /// Walks the layers from the highest index down and reports the first child of the first
	    /// non-empty layer. With layers 0 and 2 both occupied, layer 2's screen is returned. If all
	    /// layers are empty, it returns LoadingScreen.
	    /// </summary>
	    public InGameScreens GetDestroyableScreen()
	    {
		    for (int index = (screenLayers.Length - 1); index >= 0; index--)
		    {
			    if (screenLayers[index].childCount > 0)
			    {
				    return (InGameScreens) screenLayers[index].GetChild(0).gameObject
					    .GetComponent<ScreenScript>().GetScreenType();
			    }
		    }

		    return InGameScreens.LoadingScreen;
	    }

	    /// <summary>
	    /// Screens not listed here fall back to Layer1.
	    /// </summary>
	    public ScreenLayers GetScreenLayer(InGameScreens screenName)
	    {
		    switch (screenName)
		    {
			    case InGameScreens.SocketMessage:
			    case InGameScreens.SearchingScreen:
			    case InGameScreens.WinnerScreen:
			    case InGameScreens.Toast:
			    case InGameScreens.Gift:
			    case InGameScreens.Chat:
			    case InGameScreens.PlayWithFriends:
			    case InGameScreens.Settings:
				    return ScreenLayers.Layer1;
			    case InGameScreens.pending:
				    return ScreenLayers.Layer3;
			    case InGameScreens.JoinRequest_msg:
				    return ScreenLayers.Layer3;
				    case InGameScreens.Message:
				    return ScreenLayers.Layer3;
			    case InGameScreens.LoadingScreen:
				    return ScreenLayers.Layer4;
		    }

		    return ScreenLayers.Layer1;
	    }

	    #endregion

	    #region ButtonLock Methods

	    /// <summary>
	    /// Cancels any pending unlock first, so repeated locks restart the half-second timer
	    /// instead of ending early. Passing false unlocks at once.
	    /// </summary>
	    public void ToggleButtonLock(bool isLockButtons)
	    {
		    if (IsInvoking("UnlockButtonEvents"))
		    {
			    CancelInvoke("UnlockButtonEvents");
		    }

		    isButtonLock = isLockButtons;
		    if (isLockButtons)
		    {
			    Invoke("UnlockButtonEvents", 0.5f);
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

	    public void ToggleLeaveRoomButton(bool isShow)
	    {
		    if (leaveRoomButton != null)
		    {
			    leaveRoomButton.SetActive(isShow);
		    }
	    }

	    public void ToggleDiceGlowEffect(bool isShow)
	    {
		    diceGlowEffect.SetActive(isShow);
	    }

	    /// <summary>
	    /// Only the first child of each layer is checked. A Settings screen on top leaves tokens
	    /// tappable even if other screens sit beneath it in that layer.
	    /// </summary>
	    public bool CanClickOnToken()
	    {
		    // Check 0, 1 and 2 Layer and check if Layer has any child. If it has any childs, dont allow token touch
		    for (int index = 0; index < 3; index++)
		    {
			    if (screenLayers[index].childCount > 0 &&
			        (InGameScreens) screenLayers[index].GetChild(0).gameObject.GetComponent<ScreenScript>()
			        .GetScreenType() != InGameScreens.Settings)
			    {
				    return false;
			    }
		    }

		    return true;
	    }

	    #endregion

	    #region GettersAndSetters

	    public Transform[] GetLayers()
	    {
		    return screenLayers;
	    }

	    public GameObject GetGiftObject()
	    {
		    return giftObject;
	    }

	    #endregion

    }
}
