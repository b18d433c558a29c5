/*
 * Handles coin deposits through an external payment page. BuyButtonClick opens the page directly
 * with the amount and user id in the query. signUpButton_Click checks the amount field and starts
 * signUpData, which posts the amount with the bearer token and opens the paymentLink from the
 * reply. Update keeps the screen in portrait while the in-app browser is open and in landscape
 * otherwise. clicked fetches the signed-in profile to fill the email and mobile fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Net.Mail;


namespace tp {

    public class BuyCoins : MonoBehaviour
    {
        public GameObject linkPanel , BuyForm;
        public Text buyCoinText , ErrorMsg;
        
        public Text link;
        public InputField email_txt , mobile_txt, add_txt , email_login_txt , coins_toDep;
        public int amount = 10;
        public string errrmsg = "";

        /// <summary>
        /// The argument i is not read; the amount comes from coins_toDep, and int.Parse throws if
        /// that text is empty or not a whole number.
        /// </summary>
        public void BuyButtonClick(int i)
        {

            Debug.Log(DataManager.Instance.userId);

           
                InAppBrowser.OpenURL("http://cardgame.example:5000/api/payment?amount=" + int.Parse(coins_toDep.text) + "&id=" + DataManager.Instance.userId);
          
        }



        /// <summary>
        /// Requests the profile with the bearer token and, on success, copies the reply's email and
        /// mobile into the input fields; a request error is shown in ErrorMsg.
        /// </summary>
        IEnumerator clicked()
        {
            
            WWWForm form = new WWWForm();
            form.AddField("contact", mobile_txt.text);
            form.AddField("email", email_txt.text);

            UnityWebRequest www = UnityWebRequest.Get(TestSocketIO.myIp + "/api/auth/me");

            www.SetRequestHeader("Authorization", "Bearer " + DataManager.Instance.token);


            yield return www.SendWebRequest();


            if (www.error != null)
            {
                ErrorMsg.text = www.error;
                Debug.Log("WWW ===> " + www.error);
            }
            else
            {


                RegisterData reg = JsonUtility.FromJson<RegisterData>(www.downloadHandler.text);
                Debug.Log("REgiter data ===> " + www.downloadHandler.text);

                if (www.isDone)
                {
                    email_txt.text = reg.data.email;
                    mobile_txt.text = reg.data.mobile;

                    if(mobile_txt.text == null)

                    {
                        email_txt.enabled = false;
                        mobile_txt.enabled = false;
                    }
                }
                else
                {
                    Debug.Log("REgiter data fail ===> " + www.downloadHandler.text);
                }
            }
        }

        /// <summary>
        /// Treats any string the MailAddress constructor accepts as valid; any exception it throws
        /// yields false.
        /// </summary>
        bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

       

        public void signUpButton_Click()
        {

            // findingTable is shown first. On empty input the method returns with it still visible
            // until Hide runs; otherwise it is hidden again before the request starts.
            HomeScreenManager.instance.findingTable.SetActive(true);

            errrmsg = "";
           

            // Only the empty string is caught here; other non-numeric text reaches int.Parse in
            // signUpData and throws there.
            if (coins_toDep.text == "")
            {
                
                _ShowAndroidToastMessage("Coins Shouldn't be empty'");
                return;
            }

           

            HomeScreenManager.instance.findingTable.SetActive(false);

            StartCoroutine(signUpData());


            
        }
        /// <summary>
        /// Shows a short Android toast through JNI. It fetches the current activity from
        /// UnityPlayer and posts makeText and show to that activity's UI thread, since toasts must
        /// be created there; duration 0 is Toast.LENGTH_SHORT.
        /// </summary>
        void _ShowAndroidToastMessage(string message)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            if (unityActivity != null)
            {
                AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
                unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>("makeText", unityActivity, message, 0);
                    toastObject.Call("show");
                }));
            }
        }

        /// <summary>
        /// Posts the amount as the form field amount, with the bearer token. When the reply's
        /// success is true it opens reply.paymentLink in the in-app browser and shows linkPanel;
        /// otherwise it shows reply.error. A transport error goes to ErrorMsg instead.
        /// </summary>
        IEnumerator signUpData()
        {
            


            WWWForm form = new WWWForm();


            form.AddField("amount",int.Parse(coins_toDep.text));


            
            
                UnityWebRequest www = UnityWebRequest.Post(TestSocketIO.myIp+ "/api/payment", form);

                www.SetRequestHeader("Authorization", "Bearer " + DataManager.Instance.token);

                yield return www.SendWebRequest();

             Debug.Log("WWW ===> "+www);


                if (www.error != null)
                {
                    ErrorMsg.text = www.error;
                    Debug.Log("WWW ===> " + www.error);
                }
                else
                {
                    RegisterData reg = JsonUtility.FromJson<RegisterData>(www.downloadHandler.text);
                    if (reg.success == true)
                    {



                        Debug.Log("Regiter ==> " + reg.paymentLink);
                        InAppBrowser.OpenURL(reg.paymentLink);



                        linkPanel.SetActive(true);


                    }
                    else
                    {
                        ErrorMsg.text = reg.error;
                    }
                }
            

        }



        // Update is called once per frame
        void Update()
        {
            // Checked every frame, so the orientation flips as soon as the browser opens or
            // closes.
            if (InAppBrowser.IsInAppBrowserOpened())
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }
            else
            {
                Screen.orientation = ScreenOrientation.Landscape;
            }
        
        
        }

        public void Hide()
        {
            HomeScreenManager.instance.findingTable.SetActive(false);
        }

        


    }
}
