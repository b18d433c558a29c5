/*
 * Runs the table UI: it spawns and destroys screen prefabs on stacked layers, answers table
 * buttons and updates table texts. GetScreenLayer gives each screen a layer. Opening a screen
 * through ToggleScreen first destroys whatever else sits on that layer, so each layer holds at
 * most one such screen, and activeScreens tracks them. HandleUiEvents is the entry point for
 * button presses, and a half-second lock from ToggleButtonLock ignores presses until it runs out.
 * Leaving goes through a loading screen and a delayed scene load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameUiManager : MonoBehaviour
{
    public static InGameUiManager instance;
    /// <summary>
    /// Seconds a table notification stays visible after the latest one.
    /// </summary>
    const float NOTIFICATION_TIME = 5f;
    /// <summary>
    /// Seconds between showing the loading screen and loading the main menu.
    /// </summary>
    const float LEAVE_TABLE_DELAY = 0.5f;

    /// <summary>
    /// screens is indexed by (int)InGameScreens and screenLayers by (int)UIScreenLayers, so each
    /// array's order must match its enum.
    /// </summary>
    public GameObject[] screens;
    public Transform[] screenLayers;
    public GameObject dropButton, sortButton, messageNotification;
    public Text tableMessageText, tableNotificationText, pointsText, tableIdText, coinsText, messageNotificationText;

    bool isButtonLock;
    /// <summary>
    /// Each entry pairs a spawned screen with its enum key. Entries whose object was destroyed or
    /// deactivated are purged on every lookup.
    /// </summary>
    List<KeyValuePair<InGameScreens, GameObject>> activeScreens = new List<KeyValuePair<InGameScreens, GameObject>>();

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        tableNotificationText.gameObject.SetActive(false);
        ToggleMessageNotification(false, 0);
        UpdateAvailableCoinsText();
    }

    public void HandleUiEvents(InGameUiEvents uiEvent)
    {
        // A press during the lock is dropped, not queued, and each accepted press restarts the
        // lock.
        if (IsButtonLock())
        {
            return;
        }
        ToggleButtonLock();

        switch (uiEvent)
        {
            case InGameUiEvents.Leave_Room:
                // A second press on Leave closes the popup; Yes leaves the table and No does
                // nothing.
                if (IsScreenActive(InGameScreens.LeavePopUp))
                {
                    DestroyOldScreen(InGameScreens.LeavePopUp, false);
                }
                else
                {
                    ToggleScreen(InGameScreens.LeavePopUp);
                    GetScreen(InGameScreens.LeavePopUp).GetComponent<MessageScript>().ShowDualButtonPopUp("Do you want to leave this table?", () =>
                    {
                        GoToMainMenu(true);
                    }, () => { }, "Yes", "No");
                }
                break;
            case InGameUiEvents.Settings:
                ToggleScreen(InGameScreens.Settings, !IsScreenActive(InGameScreens.Settings));
                break;
            case InGameUiEvents.Chat:
                ToggleScreen(InGameScreens.Chat, !IsScreenActive(InGameScreens.Chat));
                break;
            case InGameUiEvents.Drop:
                // The confirmation is offered only when CanUseDropHere allows it, and only
                // confirming calls OnDrop.
                if (InGameManager.instance.CanUseDropHere())
                {
                    ShowMessage("Are you sure you want to drop?", () =>
                    {
                        InGameManager.instance.OnDrop();
                    }, () => { });
                }
                break;
            case InGameUiEvents.Sort:
                GroupCards(false);
                break;
            case InGameUiEvents.Group:
                GroupCards(true);
                break;
            case InGameUiEvents.Discard:
            case InGameUiEvents.Finish:
                Player myPlayer = InGameManager.instance.GetMyPlayerObject();
                // With several cards selected, Find takes the first in hand order. The event then
                // picks the pile: Discard targets the discard pile, Finish the finish pile.
                Card selectedCard = myPlayer.GetCards().Find(x => x.IsSelected());
                if (selectedCard != null && myPlayer.GetPlayerAction() == PlayerAction.PutCard)
                {
                    InGameManager.instance.OnPlayerActionCompleted(PlayerAction.PutCard, uiEvent == InGameUiEvents.Discard ? CardType.DiscardedCard : CardType.FinishCard, selectedCard);
                }
                break;
        }
    }

    void GroupCards(bool isSelectedOnly)
    {
        Player myPlayer = InGameManager.instance.GetMyPlayerObject();
        if (isSelectedOnly)
        {
            // The new id is one more than the highest in the hand; for example, ids 0, 0 and 1
            // give 2, and an empty hand gives 0.
            int groupId = 0;
            foreach (Card card in myPlayer.GetCards())
            {
                groupId = Mathf.Max(groupId, card.GetGroupId() + 1);
            }
            // FindAll returns a separate list, so cards can be removed and reinserted at the end
            // of the hand while iterating, keeping their relative order.
            foreach (Card card in myPlayer.GetCards().FindAll(x => x.IsSelected()))
            {
                myPlayer.RemoveCard(card);
                card.SetGroupId(groupId);
                myPlayer.InsertCard(card, myPlayer.GetCards().Count);
            }
        }
        else
        {
            myPlayer.SetCards(myPlayer.GetCards());
        }
        // Both paths unselect every card, reset the layers, reposition the hand and close LAYER_3
        // popups without relocking the buttons.
        foreach (Card card in myPlayer.GetCards())
        {
            card.UnSelectCard(false, false);
        }
        myPlayer.ResetCardLayer();
        myPlayer.SetCardGroupPos(true);
        DestroyOldScreen(UIScreenLayers.LAYER_3, false);
    }

    public void GoToMainMenu(bool isLeaveTable)
    {
        // Only a real leave tells the socket and clears the stored table id; both paths load the
        // main menu.
        if (isLeaveTable)
        {
            SocketController.instance.LeaveTable();
            SocketController.instance.SetTableId("", 0);
        }
        ToggleScreen(InGameScreens.Loading);
        // Invoke looks the method up by its name string, so renaming LoadMainMenu would stop the
        // scene load without a compile error.
        Invoke("LoadMainMenu", LEAVE_TABLE_DELAY);
    }

    void LoadMainMenu()
    {
        InGameManager.instance.FlushGameData();
        GlobalGameManager.instance.LoadScene(GameScenes.MainMenu);
    }

    #region ScreenRelatedMethods
    /// <summary>
    /// Hiding destroys the screen. Showing does nothing if the screen is already open; otherwise it
    /// clears the layer, spawns the prefab under the layer's transform, names it after the enum
    /// value and records it.
    /// </summary>
    public void ToggleScreen(InGameScreens screenName, bool isShow = true)
    {
        if (!isShow)
        {
            DestroyOldScreen(screenName, false);
            return;
        }
        if (GetScreen(screenName) != null)
        {
            return;
        }
        UIScreenLayers layer = GetScreenLayer(screenName);
        // For example, opening MessageScreen on LAYER_4 destroys an open LeavePopUp.
        DestroyOldScreen(layer, false);
        GameObject spawnedScreen = Instantiate(screens[(int)screenName], screenLayers[(int)layer]);
        spawnedScreen.name = screenName.ToString();
        activeScreens.Add(new KeyValuePair<InGameScreens, GameObject>(screenName, spawnedScreen));
    }

    /// <summary>
    /// isLockButtons defaults to true, so a plain call also starts the button lock, even when no
    /// screen was found.
    /// </summary>
    public void DestroyOldScreen(InGameScreens screenName, bool isLockButtons = true)
    {
        GameObject screen = GetScreen(screenName);
        if (screen != null)
        {
            activeScreens.RemoveAll(x => x.Value == screen);
            Destroy(screen);
        }
        if (isLockButtons)
        {
            ToggleButtonLock();
        }
    }

    public void DestroyOldScreen(UIScreenLayers layer, bool isLockButtons = true)
    {
        // Iterates over a copy because each inner call removes entries from activeScreens.
        foreach (KeyValuePair<InGameScreens, GameObject> screen in activeScreens.ToArray())
        {
            if (GetScreenLayer(screen.Key) == layer)
            {
                DestroyOldScreen(screen.Key, false);
            }
        }
        if (isLockButtons)
        {
            ToggleButtonLock();
        }
    }

    public bool IsScreenActive(InGameScreens screenName)
    {
        return GetScreen(screenName) != null;
    }

    /// <summary>
    /// Returns the screen on the highest layer, the most recently added one within it, or
    /// LeavePopUp when none is open.
    /// </summary>
    public InGameScreens GetDestroyableActiveScreen()
    {
        activeScreens.RemoveAll(x => x.Value == null || !x.Value.activeSelf);
        for (int layer = screenLayers.Length - 1; layer >= 0; layer--)
        {
            for (int i = activeScreens.Count - 1; i >= 0; i--)
            {
                if ((int)GetScreenLayer(activeScreens[i].Key) == layer)
                {
                    return activeScreens[i].Key;
                }
            }
        }
        return InGameScreens.LeavePopUp;
    }

    GameObject GetScreen(InGameScreens screenName)
    {
        // A deactivated screen counts as closed, so ToggleScreen can spawn a fresh copy beside it.
        activeScreens.RemoveAll(x => x.Value == null || !x.Value.activeSelf);
        // When no entry matches, Find returns a default pair whose Value is null.
        return activeScreens.Find(x => x.Key == screenName).Value;
    }

    UIScreenLayers GetScreenLayer(InGameScreens screenName)
    {
        switch (screenName)
        {
            case InGameScreens.SendCard:
            case InGameScreens.MeldCard:
            case InGameScreens.ResultScreen:
                return UIScreenLayers.LAYER_2;
            case InGameScreens.DiscardPopUp:
            case InGameScreens.GroupPopUp:
                return UIScreenLayers.LAYER_3;
            case InGameScreens.MessageScreen:
            case InGameScreens.LeavePopUp:
                return UIScreenLayers.LAYER_4;
            case InGameScreens.SocketMessage:
            case InGameScreens.Loading:
                return UIScreenLayers.LAYER_5;
        }
        // Settings, Chat, OpenCardHistory, Emoji and PLAY_WITH_FRIENDS fall through to LAYER_1.
        return UIScreenLayers.LAYER_1;
    }

    public void ShowMessage(string messageToShow, Action callBackMethod = null, string okButtonText = "OK")
    {
        // An open message screen is reused and its content replaced, because ToggleScreen returns
        // early.
        ToggleScreen(InGameScreens.MessageScreen);
        GetScreen(InGameScreens.MessageScreen).GetComponent<MessageScript>().ShowSingleButtonPopUp(messageToShow, callBackMethod, okButtonText);
    }

    public void ShowMessage(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText = "Yes", string noButtonText = "No")
    {
        ToggleScreen(InGameScreens.MessageScreen);
        GetScreen(InGameScreens.MessageScreen).GetComponent<MessageScript>().ShowDualButtonPopUp(messageToShow, onClickOnYes, onClickOnNo, yesButtonText, noButtonText);
    }

    public void ShowSocketMessage(string messageToShow)
    {
        ToggleScreen(InGameScreens.SocketMessage);
        // Needs a child named "Text" carrying a Text component.
        GetScreen(InGameScreens.SocketMessage).transform.Find("Text").GetComponent<Text>().text = messageToShow;
    }
    #endregion

    #region TableTexts
    public void ShowTableMessage(string messageToShow)
    {
        tableMessageText.text = messageToShow;
    }

    public void ShowTableNotificationMessage(string messageToShow)
    {
        tableNotificationText.text = messageToShow;
        tableNotificationText.gameObject.SetActive(true);
        // Each call restarts the timer, so the text hides NOTIFICATION_TIME seconds after the
        // latest message.
        if (IsInvoking("HideTableNotificationMessage"))
        {
            CancelInvoke("HideTableNotificationMessage");
        }
        Invoke("HideTableNotificationMessage", NOTIFICATION_TIME);
    }

    void HideTableNotificationMessage()
    {
        tableNotificationText.gameObject.SetActive(false);
    }

    public void ShowTableId(string tableIdToShow, bool isHide)
    {
        tableIdText.text = tableIdToShow;
        tableIdText.gameObject.SetActive(!isHide);
    }

    public void UpdatePointsText(string pointsToShow, bool isChangeText, bool isShow)
    {
        if (isChangeText)
        {
            pointsText.text = pointsToShow;
        }
        pointsText.gameObject.SetActive(isShow);
    }

    public void UpdateAvailableCoinsText()
    {
        // Shows the first entry of gamePoints.
        coinsText.text = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
    }

    public void ToggleMessageNotification(bool isShow, int pendingMessageCount)
    {
        messageNotification.SetActive(isShow);
        // The count is written even while the badge is hidden.
        messageNotificationText.text = "" + pendingMessageCount;
    }

    public void ToggleDropButton(bool isShow)
    {
        dropButton.SetActive(isShow);
    }

    public void ToggleSortButton(bool isShow)
    {
        sortButton.SetActive(isShow);
    }
    #endregion

    #region ButtonLock
    /// <summary>
    /// Always locks, despite its name. Cancelling the pending unlock makes the lock last 0.5 s from
    /// the latest call.
    /// </summary>
    public void ToggleButtonLock()
    {
        if (IsInvoking("UnlockButtonEvents"))
        {
            CancelInvoke("UnlockButtonEvents");
        }
        isButtonLock = true;
        Invoke("UnlockButtonEvents", 0.5f);
    }

    void UnlockButtonEvents()
    {
        isButtonLock = false;
    }

    public bool IsButtonLock()
    {
        return isButtonLock;
    }
    #endregion
}
