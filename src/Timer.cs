/*
 * Runs one on-screen countdown at a time through a static instance. ToggleTimer binds a text and a
 * fill bar, shows the full time, and starts a coroutine that ticks once a second and calls the
 * given callback at zero. Stopping the timer blanks and unbinds the widgets.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public static Timer instance;

    Text timerText;
    Image timerBar;
    int totalTime;
    Action onTimerEnded;
    Coroutine countDownCoroutine;

    private void Awake()
    {
        instance = this;
    }

    public void SetTimerText(Text text, Image bar, int time)
    {
        // Blanks the previously bound widgets so an old timer never stays visible beside the new
        // one.
        ClearTimer();
        timerText = text;
        timerBar = bar;
        totalTime = time;
        ShowTimer(time);
    }

    public void ShowTimer(int remainingTime)
    {
        if (timerText == null)
        {
            Debug.LogError("Null Reference Exception timerText is null in Timer.ShowTimer");
            return;
        }

        timerText.text = remainingTime.ToString();
        // The value is cast to float before dividing, or integer division would give 0 until the
        // end. For example, 7 of 10 seconds fills 0.7.
        timerBar.fillAmount = (float) remainingTime / totalTime;
    }

    public void ToggleTimer(bool isStart, int time, Text text, Image bar, Action onTimeEnded)
    {
        // A running countdown is stopped first, so only one coroutine runs and a replaced timer's
        // callback never fires.
        if (countDownCoroutine != null)
        {
            StopCoroutine(countDownCoroutine);
            countDownCoroutine = null;
        }

        if (isStart)
        {
            SetTimerText(text, bar, time);
            onTimerEnded = onTimeEnded;
            countDownCoroutine = StartCoroutine(CountDown());
        }
        else
        {
            ClearTimer();
        }
    }

    void ClearTimer()
    {
        if (timerText != null)
        {
            timerText.text = "";
            timerBar.fillAmount = 0;
        }

        timerText = null;
        timerBar = null;
    }

    IEnumerator CountDown()
    {
        int remainingTime = totalTime;
        while (remainingTime > 0)
        {
            yield return new WaitForSeconds(1f);
            remainingTime--;
            ShowTimer(remainingTime);
        }

        countDownCoroutine = null;
        onTimerEnded();
    }
}
