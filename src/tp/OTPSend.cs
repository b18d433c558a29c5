/*
 * Generates a four-digit code when the object starts and texts it through Android's SmsManager to
 * the number typed in the sign-up form. Verify then compares the typed code against it and only
 * logs the result. Sending needs Login_Screen_Management.instance to be set and runs only on
 * Android.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public partial class OTPSend : MonoBehaviour
    {
        string randomNumber;
        public InputField txtVerOTP;
        // Start is called before the first frame update
        void Start()
        {
            SendOtpSms();
        }

        // Update is called once per frame
        void Update()
        {

        }

        void SendOtpSms()
        {
            // Random.Range with int bounds excludes the maximum, so the code is 1000 to 9999 and
            // always four digits.
            randomNumber = Random.Range(1000, 10000).ToString();
            AndroidJavaObject smsManager = new AndroidJavaClass("android.telephony.SmsManager").CallStatic<AndroidJavaObject>("getDefault");
            smsManager.Call("sendTextMessage", Login_Screen_Management.instance.mobile_txt.text, null, "Your Teen Patti OTP is " + randomNumber, null, null);
        }

        public void Verify()
        {
            if(txtVerOTP.text==randomNumber)
            {
                print("Yes");
            }
            else
            {
                print("wrong");
            }
        }
    }
}
