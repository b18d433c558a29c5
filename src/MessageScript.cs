/*
 * Controls a popup that shows either one OK button or a Yes/No pair. MainMenuController spawns it
 * as the MESSAGE screen and fills it through ShowSingleButtonPopUp or ShowDualButtonPopUp. Each
 * button stores a callback. Pressing a button hides the popup, schedules it for destruction and
 * then runs that button's callback, so every popup is used only once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageScript : MonoBehaviour
{
    public static MessageScript instance;
    public Text messageText;
    public Button okButton, yesButton, noButton;
    public Text okText, yesText, noText;

    Action onClickOnOk, onClickOnYes, onClickOnNo;
    bool isDualButtonPopUp;

    private void Awake()
    {
        instance = this;
        // The listeners are added once in Awake; the Show methods only swap the stored callbacks
        // and labels.
        okButton.onClick.AddListener(OnClickOnOk);
        yesButton.onClick.AddListener(OnClickOnYes);
        noButton.onClick.AddListener(OnClickOnNo);
    }

    public void ShowSingleButtonPopUp(string messageToShow, Action callBackMethod, string okButtonText)
    {
        // The popup remembers its mode so OnClickOnClosePopUp knows which button a close stands
        // for.
        isDualButtonPopUp = false;
        messageText.text = messageToShow;
        okText.text = okButtonText;
        // A null callback is allowed; OK then only closes the popup.
        onClickOnOk = callBackMethod;
        okButton.gameObject.SetActive(true);
        yesButton.gameObject.SetActive(false);
        noButton.gameObject.SetActive(false);
    }

    public void ShowDualButtonPopUp(string messageToShow, Action onClickOnYes, Action onClickOnNo, string yesButtonText, string noButtonText)
    {
        isDualButtonPopUp = true;
        messageText.text = messageToShow;
        yesText.text = yesButtonText;
        noText.text = noButtonText;
        this.onClickOnYes = onClickOnYes;
        this.onClickOnNo = onClickOnNo;
        okButton.gameObject.SetActive(false);
        yesButton.gameObject.SetActive(true);
        noButton.gameObject.SetActive(true);
    }

    public void OnClickOnOk()
    {
        ClosePopUp(onClickOnOk);
    }

    public void OnClickOnYes()
    {
        ClosePopUp(onClickOnYes);
    }

    public void OnClickOnNo()
    {
        ClosePopUp(onClickOnNo);
    }

    public void OnClickOnClosePopUp()
    {
        // A close counts as No in Yes/No mode and as OK otherwise. For example, closing the quit
        // prompt runs No's null callback, so the game keeps running.
        if (isDualButtonPopUp)
        {
            OnClickOnNo();
        }
        else
        {
            OnClickOnOk();
        }
    }

    /// <summary>Ludo's name for OnClickOnClosePopUp (the back key).</summary>
    public void ExecuteDefaultMethod()
    {
        OnClickOnClosePopUp();
    }

    void ClosePopUp(Action callBackMethod)
    {
        // The popup is hidden at once, because Destroy only removes it at the end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
        // The callback runs after the popup is scheduled for removal, so it can open other
        // screens.
        if (callBackMethod != null)
        {
            callBackMethod();
        }
    }
}
