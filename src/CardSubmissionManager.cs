/*
 * Runs the card-submission phase. Start closes the other screens, unblocks the user, switches the
 * game state to CARD_SUBMISSION and hides the table cards; in offline mode it also starts a
 * countdown. Each tick of the countdown passes the time to ShowRemainingTime, which shows the time
 * left after the buffer and auto-submits once the buffer is reached. SendCards goes through only
 * once, guarded by isCardSent, and then shows the result screen or blocks the user. OnDestroy
 * shows the table cards again if InGameManager still exists.
 */
using UnityEngine;

public class CardSubmissionManager : MonoBehaviour
{

    public static CardSubmissionManager instance;
    public UnityEngine.UI.Text remainingTimeText;
    bool isLockCards;
    /// <summary>
    /// Set by the first SendCards call that passes its guard and never cleared here, so every later
    /// call only logs.
    /// </summary>
    bool isCardSent;
    /// <summary>
    /// AutoSubmitAllCards sets this before calling SendCards, so later timer ticks do not try to
    /// submit again.
    /// </summary>
    bool isFindingBestSequence;
    /// <summary>
    /// Counts seconds, including the buffer.
    /// </summary>
    int timerCountDown;

    public void AutoSubmitAllCards()
    {
        if (isCardSent || isFindingBestSequence)
        {
            Debug.LogError("Cannot send card data because its already sent...");
            return;
        }

        isFindingBestSequence = true;
        SendCards();
    }


    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (InGameManager.instance == null)
        {
            return;
        }
        InGameManager.instance.ToggleTableCards(true);
    }

    public void SendCards()
    {
        // The click sound plays even when the submission is then refused.
        SoundManager.instance.PlayClickSound();
        if (isCardSent)
        {
            Debug.LogError("Cannot send card data because its already sent...");
            return;
        }

        // The points are computed before the guard flag is set. They are only used when it is this
        // user's turn in online mode.
        int CalculatedPoint = InGameManager.instance.CalculateCardPointsForSubmission(false, true).point;
        isCardSent = true;
        if (InGameManager.instance.GetCurrentTurn() != GlobalGameManager.USER_ID)
        {
            InGameUiManager.instance.ToggleScreen(InGameScreens.ResultScreen, true);
        }
        else
        {
            if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
            {
                InGameUiManager.instance.ToggleScreen(InGameScreens.ResultScreen, true);
                return;
            }


            // Online, on this user's own turn, positive points close the SendCard screen and block
            // input. Zero or negative points go straight to the result screen.
            if (CalculatedPoint > 0)
            {
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.SendCard);
                Debug.Log("Card distribution  = true ");
                InGameManager.instance.ToggleUserBlock(true);

            }
            else
            {
                InGameUiManager.instance.ToggleScreen(InGameScreens.ResultScreen, true);
            }
        }

    }

    /// <summary>
    /// Shows the seconds left minus the buffer. For example, with a buffer of B, a remaining time
    /// of B+5 shows 5. Any value at or below B shows 0 and triggers an auto-submit.
    /// </summary>
    public void ShowRemainingTime(int remainingTime)
    {
        if (remainingTime <= GameConstants.CARD_SUBMIT_BUFFER_TIME)
        {
            remainingTime = 0;
            AutoSubmitAllCards();
        }
        else
        {
            remainingTime = remainingTime - GameConstants.CARD_SUBMIT_BUFFER_TIME;
        }
        // The check comes after the auto-submit, so the auto-submit still happens when no text
        // field is assigned.
        if (this.remainingTimeText == null)
        {
            Debug.LogError("Null Reference Exception remainigTimeText is null  in CardSubmissionManager ");
            return;
        }
        remainingTimeText.text = $"{remainingTime}";
    }

    private void Start()
    {
        InGameUiManager.instance.ShowTableMessage("");
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.OpenCardHistory);
        InGameUiManager.instance.DestroyOldScreen(InGameScreens.MessageScreen);
        InGameUiManager.instance.DestroyOldScreen(UIScreenLayers.LAYER_3);
        Debug.Log("Card distribution  = false ");
        InGameManager.instance.ToggleUserBlock(false);
        InGameUiManager.instance.ToggleDropButton(false);
        InGameManager.instance.SetInGameState(InGameState.CARD_SUBMISSION);

        if (GlobalGameManager.instance.GetGameMode() == GameMode.OFFLINE)
        {
            ToggleCardSubmitTimer(true);
        }


        // The text starts blank; the first timer tick, 0.1 s after it starts, fills it in offline
        // mode.
        remainingTimeText.text = "";
        InGameManager.instance.ToggleTableCards(false);
    }

    /// <summary>
    /// Cancels any running countdown before a restart, so two never run at once. Starting resets
    /// the count to the limit plus the buffer and ticks once per second.
    /// </summary>
    public void ToggleCardSubmitTimer(bool isShow)
    {
        if (IsInvoking("UpdateCountDown"))
        {
            CancelInvoke("UpdateCountDown");
        }
        if (isShow)
        {
            timerCountDown = GameConstants.CARD_SBMIT_TIMER_LIMIT + GameConstants.CARD_SUBMIT_BUFFER_TIME;
            InvokeRepeating("UpdateCountDown", 0.1f, 1f);
        }
    }

    /// <summary>
    /// Each tick decrements the count and stops the timer when it reaches 0. The display is always
    /// updated, so a count of 1 goes to 0, stops the timer and shows 0, which also submits.
    /// </summary>
    private void UpdateCountDown()
    {
        if (timerCountDown <= 0)
        {
            ToggleCardSubmitTimer(false);
        }
        else
        {
            timerCountDown--;
            if (timerCountDown <= 0)
            {
                ToggleCardSubmitTimer(false);
            }
        }
        ShowRemainingTime(timerCountDown);
    }
}
