/*
 * Runs a ten-second countdown that restarts every time the object is enabled. It resets s to 10,
 * cancels any repeating call still pending, resets VariationManager, then calls secMinus once a
 * second starting immediately. The label shows 10 down to 0. The next tick stops the repetition
 * and hides VariationManager's canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class SecondManage : MonoBehaviour
    {
        public Text secondTxt;
        public static SecondManage Instance;
        private void Awake()
        {
            Instance = this;
        }
        private void OnEnable()
        {
            s = 10;
            // Cancelling first prevents a second repeating call from stacking when the object is
            // enabled again before the previous countdown ended.
            CancelSecondInvoke();
            VariationManager.Instance.ResetData();
            GetSeconds();
        }

        public void GetSeconds()
        {
            InvokeRepeating("secMinus", 0.0f, 1.0f);
        }
        public void CancelSecondInvoke()
        {
            CancelInvoke("secMinus");
        }
        public int s=10;
        public void secMinus()
        {
            // Calls at 0 s through 10 s show 10 down to 0. At 11 s, s is -1, so the timer stops
            // and the canvas closes.
            if (s >= 0)
            {
                secondTxt.text = s.ToString();
                s--;
            }
            else
            {
                CancelInvoke("secMinus");
             
                VariationManager.Instance.VariationCanvas.SetActive(false);

            }
        }
    }
}
