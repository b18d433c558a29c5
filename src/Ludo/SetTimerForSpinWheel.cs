using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    /// <summary>
    /// The spin wheel's cool-down: counts down to the next free spin in timerText and, at zero, makes
    /// the spin available.
    /// </summary>
    public class SetTimerForSpinWheel : MonoBehaviour
    {
        public static SetTimerForSpinWheel instance;
        public Text timerText;
        private int remainingSeconds;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>The next spin comes GlobalGameManager.TotalSeconds (the server's spin-wheel timer) after the last spin.</summary>
        public void AfterGetTimeFromServer()
        {
            TimeSpan sinceLastSpin = GlobalGameManager.instance.currentSpinDatatime - GlobalGameManager.instance.lastSpinDatatime;
            StartTimer(GlobalGameManager.instance.TotalSeconds - (int)sinceLastSpin.TotalSeconds);
        }

        public void StartTimer(int seconds)
        {
            remainingSeconds = seconds;
            CancelInvoke(nameof(UpdateTime));
            UpdateTime();
        }

        private void UpdateTime()
        {
            if (remainingSeconds <= 0)
            {
                FortuneWheelScript.instance.ToggleSpinAvailable(true);
                return;
            }
            timerText.text = "Next spin in " + (remainingSeconds / 3600).ToString("00") + TimeSpan.FromSeconds(remainingSeconds).ToString(@"\:mm\:ss");
            remainingSeconds--;
            Invoke(nameof(UpdateTime), 1f);
        }
    }
}
