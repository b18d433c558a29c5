/*
 * Runs the verification code entry screen. On-screen number buttons append digits to OTP, up to
 * the number of display slots, and the back button deletes the last digit. Each change is mirrored
 * into the slot texts and numInput. Meanwhile a self-restarting coroutine counts the resend timer
 * down once per second and, at zero, turns the resend button green and makes it clickable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using LitJson;

namespace Ludo
{
    public class OtpManager : MonoBehaviour
    {
        public Text resend_time;
        public Text resend_button_text;
        public Image resend_button_image;
        public Button resend_button;
        public string OTP = "";
        [SerializeField] private Text[] OTPTexts;
        public Button[] numPadbuttons;
        public InputField numInput;
        public Text Discription;
        public Button BackButton;

        bool start_resend_time;

        void Start()
        {

            Discription.text = "Please type verification code sent \n  to " + GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo;

            for (int i = 0; i < numPadbuttons.Length; i++)
            {
                // Copies the loop counter so each listener sends its own digit; a for variable is
                // shared across iterations, so capturing i directly would make every button send
                // numPadbuttons.Length. Button i enters digit i.
                int index = i;
                numPadbuttons[i].onClick.AddListener(() => { OnClickOnNumber("" + index); });
            }
            BackButton.onClick.AddListener(() => { OnClickOnBack(); });

            resend_button.interactable = false;
            start_resend_time = true;
            StartCoroutine(_resend_time());

        }

        IEnumerator _resend_time()
        {
            if (start_resend_time)
            {
                // Expects resend_time.text to hold the seconds as its second space-separated word.
                // For example, "in 30 s" reads 30 and writes "in 29 s"; after 30 ticks the text
                // reads "in 0 s", and the next call enables the button.
                int time = Convert.ToInt32(resend_time.text.Split(' ')[1]);
                if (time == 0)
                {
                    start_resend_time = false;
                    resend_button_text.color = Color.green;
                    resend_button_image.color = Color.green;
                    resend_button.interactable = true;
                }
                else
                {
                    time = time - 1;
                    resend_time.text = "in " + time + " s";
                    yield return new WaitForSeconds(1.0f);
                    // Starts a fresh coroutine for the next tick instead of looping; the chain
                    // ends once start_resend_time is cleared at zero.
                    StartCoroutine(_resend_time());
                }
            }
        }
        private void OnClickOnNumber(string number)
        {
            // Digits beyond the number of display slots are ignored.
            if (OTP.Length >= OTPTexts.Length)
            {
                return;
            }
            OTP = OTP + number;
            SetOtp(OTP);
        }
        private void OnClickOnBack()
        {
            // Deleting from an empty code does nothing.
            if (OTP.Length > 0)
            {
                OTP = OTP.Remove(OTP.Length - 1);
                SetOtp(OTP);
            }
        }

        /// <summary>
        /// Slot i shows the i-th digit, or is blanked when the code is shorter, so deleting a digit
        /// also clears its slot.
        /// </summary>
        private void SetOtp(String otp)
        {
            for (int i = 0; i < OTPTexts.Length; i++)
            {
                if (i < otp.Length)
                {
                    OTPTexts[i].text = otp[i].ToString() ?? "";
                }
                else
                {
                    OTPTexts[i].text = "";
                }
            }
            numInput.text = otp;
        }

        public void OnClickBak()
        {
            Debug.LogError("chnage mobile");
            RegistrationManager.instance.ShowScreen(RegistrationScreens.ChangeMobile);
        }
    }
}
