/*
 * Drives the sign-in and sign-up screens. Button handlers validate the input fields and gather
 * every problem into one newline-separated message shown in an error window. Only when nothing is
 * wrong do they start a coroutine that posts the form to the server. A successful reply is copied
 * field by field into DataManager, PlayerPrefs isLogin is set to 1, and the home screen replaces
 * the login window. A network error or a reply with success false goes to the same error window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class Login_Screen_Management : MonoBehaviour
    {
        /// <summary>
        /// Window roots switched on and off by the button handlers and Back_Button to move between
        /// screens.
        /// </summary>
        public GameObject login_activity,otp_activity,signup_activity,first_login_win,login_win,home_screen_win,Error_Win;
        public InputField name_txt,email_txt,mobile_txt,password_txt,confirm_txt,email_login_txt,password_login_txt,otp_txt;
        public Text ErrorMsg;
        public GameObject LoadingPanel;


        /// <summary>
        /// Set in Awake so other components can reach this screen; OTPSend reads mobile_txt through
        /// it. It always holds the last instance to wake.
        /// </summary>
        public static Login_Screen_Management instance;

        /// <summary>
        /// Collects validation messages. It is not reset when validation fails, so until
        /// ErrorMsgClose runs, a later click still finds it non-empty and shows the error window
        /// again even if the fields are now valid.
        /// </summary>
        public string errrmsg = "";
        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            // Clears all eight input fields whenever the screen is enabled, so earlier input does
            // not carry over between visits.
            name_txt.text = email_txt.text = mobile_txt.text =password_txt.text= confirm_txt.text=email_login_txt.text=password_login_txt.text=otp_txt.text="";

        }

        /// <summary>
        /// Any exception from the MailAddress constructor, for a null, empty or malformed string,
        /// becomes false. True only means .NET could parse the text as a mail address.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            try
            {
                System.Net.Mail.MailAddress m = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public void signIn_Btn_Click()
        {
            // The first message is added without a newline and later ones with a leading newline.
            // For example, an empty email plus a 4-character password gives "Email isn't
            // empty\nPassword must be 6 character".
            if (email_login_txt.text == "")
            {
                if (errrmsg != "")
                {
                    errrmsg = errrmsg+"\n" + "Email isn't empty";
                }
                else
                    errrmsg += "Email isn't empty";
            }
            else
            {
                 if (IsValidEmail(email_login_txt.text) == false)
                 {
                     errrmsg += "\n" + "Invalid email";
                 }
            }
            if (password_login_txt.text == "")
            {
                if (errrmsg != "")
                {
                    errrmsg += "\n" + "Password isn't empty";
                }
                else
                    errrmsg += "Password isn't empty";
            }
            else
            {
                // A password shorter than 6 characters is rejected; exactly 6 characters passes.
                if (password_login_txt.text.Length < 6)
                {
                    errrmsg += "\n" + "Password must be 6 character";
                }
            }

            // Both fields are checked before this decision, so the player sees every problem at
            // once instead of one per click.
            if (errrmsg != "")
            {
                ErrorMsg.text = errrmsg;
                Error_Win.SetActive(true);
            }
            else
            {
                ErrorMsg.text = "";
                errrmsg = "";
                Error_Win.SetActive(false);
                StartCoroutine(SignInCO());
            }
        }

        IEnumerator SignInCO()
        {
            // The loading panel covers the request and is hidden right after it returns, so both
            // the error and the reply branches leave it off.
            LoadingPanel.SetActive(true);
            WWWForm form = new WWWForm();
            form.AddField("email", email_login_txt.text);
            form.AddField("password", password_login_txt.text);
            // Passing a form to WWW sends a POST to the login endpoint under the base address held
            // in TestSocketIO.myIp.
            WWW www = new WWW(TestSocketIO.myIp + "/api/auth/login", form);
            yield return www;
            LoadingPanel.SetActive(false);
            // Only a failed transfer lands here. A reply that arrives but reports failure is
            // handled through its success field below.
            if (www.error != null)
            {
                print("error");
                ShowErrorMessage(www.error);
            }
            else
            {
                RegisterData responseData = JsonUtility.FromJson<RegisterData>(www.text);
                if (responseData.success)
                {
                    // registerData is stored first because every following assignment reads its
                    // values from it.
                    DataManager.Instance.registerData = responseData;
                    DataManager.Instance.token = DataManager.Instance.registerData.token;
                    DataManager.Instance.userName = DataManager.Instance.registerData.data.name;
                    DataManager.Instance.userId = DataManager.Instance.registerData.data._id;
                    DataManager.Instance.avtarId = DataManager.Instance.registerData.data.avtarId;
                    DataManager.Instance.totalGamesPlayed = DataManager.Instance.registerData.data.totalGamesPlayed;
                    DataManager.Instance.won = DataManager.Instance.registerData.data.won;
                    DataManager.Instance.loss = DataManager.Instance.registerData.data.loss;
                    DataManager.Instance.music = DataManager.Instance.registerData.data.music;
                    DataManager.Instance.sound = DataManager.Instance.registerData.data.sound;
                    DataManager.Instance.vibration = DataManager.Instance.registerData.data.vibration;
                    DataManager.Instance.amount = DataManager.Instance.registerData.data.amount;
                    PlayerPrefs.SetInt("isLogin", 1);

                    login_win.SetActive(false);
                    home_screen_win.SetActive(true);
                }
                else
                {
                    // The server's error text replaces errrmsg, so it stays there until
                    // ErrorMsgClose clears it.
                    errrmsg = responseData.error;
                    ErrorMsg.text = errrmsg;
                    Error_Win.SetActive(true);
                }
            }
        }
        public void signUp_Link()
        {
            login_activity.SetActive(false);
            signup_activity.SetActive(true);
        }
        public void signUpButton_Click()
        {
            // Same accumulation pattern as sign-in. The name is only checked for being empty.
            if(name_txt.text == "")
            {
                if(errrmsg!="")
                {
                    errrmsg = errrmsg + "\n" + "Name isn't empty";
                }
                else
                    errrmsg += "Name isn't empty";
            }
            if (email_txt.text  == "")
            {
                if (errrmsg != "")
                {
                    errrmsg = errrmsg+"\n" + "Email isn't empty";
                }
                else
                    errrmsg += "Email isn't empty";
            }
            else
            {
                if (IsValidEmail(email_txt.text) == false)
                {
                    errrmsg += "\n" + "Invalid email";
                }
            }

            if (mobile_txt.text == "")
            {
                if (errrmsg != "")
                {
                    errrmsg += "\n" + "Mobile isn't empty";
                }
                else
                    errrmsg += "Mobile isn't empty";
            }
            else
            {
                // The mobile number must be exactly 10 characters. Only the length is checked, so
                // letters count as characters too.
                if (mobile_txt.text.Length != 10)
                {
                    errrmsg += "\n" + "Mobile must be 10 character";
                }
            }
            if (password_txt.text == "")
            {
                if (errrmsg != "")
                {
                    errrmsg += "\n" + "Password isn't empty";
                }
                else
                    errrmsg += "Password isn't empty";
            }
            else
            {
                if (password_txt.text.Length < 6)
                {
                    errrmsg += "\n" + "Password must be 6 character";
                }
            }
            if (confirm_txt.text == "")
            {
                if (errrmsg != "")
                {
                    errrmsg += "\n" + "Confirm password isn't empty";
                }
                else
                    errrmsg += "Confirm password isn't empty";
            }
            // This runs even when confirm is empty. An empty confirm with a filled password
            // therefore adds both the empty and the mismatch messages.
            if (confirm_txt.text != password_txt.text)
            {
                if (errrmsg != "")
                {
                    errrmsg += "\n" + "Password and Confirm password don't match";
                }
                else
                    errrmsg += "Password and Confirm password don't match";
            }

            if (errrmsg != "")
            {
                ErrorMsg.text = errrmsg;
                Error_Win.SetActive(true);
            }
            else
            {
                ErrorMsg.text = "";
                errrmsg = "";
                Error_Win.SetActive(false);
                StartCoroutine(signUpData());
            }
        }

        /// <summary>
        /// Resets both the shown text and errrmsg. Besides a passing validation, this is the only
        /// way the accumulated messages are cleared.
        /// </summary>
        public void ErrorMsgClose()
        {
            ErrorMsg.text = "";
            errrmsg = "";
            Error_Win.SetActive(false);
        }
        public static string GetDeviceID()
        {
            return SystemInfo.deviceUniqueIdentifier.ToString();
        }
        /// <summary>
        /// Unlike sign-in, this adds the device identifier to the form and uses a UnityWebRequest
        /// that the using block disposes after the reply is read.
        /// </summary>
        IEnumerator signUpData()
        {
            LoadingPanel.SetActive(true);
            WWWForm form = new WWWForm();
            form.AddField("name", name_txt.text);
            form.AddField("email", email_txt.text);
            form.AddField("mobile", mobile_txt.text);
            form.AddField("password", password_txt.text);
            form.AddField("deviceId", GetDeviceID());

            using (var w = UnityEngine.Networking.UnityWebRequest.Post(TestSocketIO.myIp + "/api/auth", form))
            {
                yield return w.SendWebRequest();
                LoadingPanel.SetActive(false);
                // error is set for network failures and for HTTP error statuses. Such replies show
                // the transport message, not the server's JSON error.
                if (w.error != null)
                {
                    ErrorMsg.text =  w.error;
                    Error_Win.SetActive(true);
                }
                else
                {
                    RegisterData responseData = JsonUtility.FromJson<RegisterData>(w.downloadHandler.text);
                    if (responseData.success)
                    {
                        DataManager.Instance.registerData = responseData;
                        DataManager.Instance.token = DataManager.Instance.registerData.token;
                        DataManager.Instance.userName = DataManager.Instance.registerData.data.name;
                        DataManager.Instance.userId = DataManager.Instance.registerData.data._id;
                        DataManager.Instance.avtarId = DataManager.Instance.registerData.data.avtarId;
                        DataManager.Instance.totalGamesPlayed = DataManager.Instance.registerData.data.totalGamesPlayed;
                        DataManager.Instance.won = DataManager.Instance.registerData.data.won;
                        DataManager.Instance.loss = DataManager.Instance.registerData.data.loss;
                        DataManager.Instance.music = DataManager.Instance.registerData.data.music;
                        DataManager.Instance.sound = DataManager.Instance.registerData.data.sound;
                        DataManager.Instance.vibration = DataManager.Instance.registerData.data.vibration;
                        DataManager.Instance.amount = DataManager.Instance.registerData.data.amount;
                        PlayerPrefs.SetInt("isLogin", 1);

                        login_win.SetActive(false);
                        home_screen_win.SetActive(true);
                    }
                    else
                    {
                        ErrorMsg.text = responseData.error;
                        Error_Win.SetActive(true);
                    }
                }
            }
        }
        /// <summary>
        /// Called without an argument, it shows the default message.
        /// </summary>
        public  void ShowErrorMessage(string msg= "Something Went Wrong")
        {
            ErrorMsg.text = msg;
            Error_Win.SetActive(true);
        }
       /// <summary>
       /// k chooses the step back. 1 goes from the login window to the first-login window, 2 leaves
       /// sign-up, and 3 goes from OTP back to sign-up. Any other value does nothing.
       /// </summary>
       public void Back_Button(int k)
        {
            switch(k)
            {
                case 1:
                    first_login_win.SetActive(true);
                    login_win.SetActive(false);
                    break;
                case 2:
                    // When the signupbtn flag is 1, back returns to the first-login window and
                    // resets the flag to 0. Otherwise it returns to the login activity.
                    if (PlayerPrefs.GetInt("signupbtn") == 1)
                    {
                        first_login_win.SetActive(true);
                        login_activity.SetActive(false);
                        signup_activity.SetActive(false);
                        PlayerPrefs.SetInt("signupbtn", 0);
                    }
                    else
                    {
                        login_activity.SetActive(true);
                        signup_activity.SetActive(false);
                    }
                    break;
                case 3:
                    signup_activity.SetActive(true);
                    otp_activity.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// User record as sent in auth replies. JsonUtility fills public fields by exact key name, so
    /// renaming a field leaves that value at its default without an error.
    /// </summary>
    [Serializable]
    public class Data
    {
        public string _id;
        public string name;
        public string email;
        public string mobile;
        public string password;
        public int avtarId;
        public string deviceId;
        public int totalGamesPlayed;
        public int won;
        public int loss;
        public int music;
        public int sound;
        public int vibration;
        public float amount;
        public string paymentpaymentLink;
        public int isLogin;
    }

    /// <summary>
    /// Reply shape for login, sign-up and profile updates. Handlers read success first and copy
    /// data into DataManager only when it is true.
    /// </summary>
    [Serializable]
    public class RegisterData
    {
        public bool success;
        public string token;
        public Data data;
        public string paymentLink;
        public string error = "Something Went Wrong";
    }
}
