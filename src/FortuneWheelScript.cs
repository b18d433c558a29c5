using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

#if UNITY_EDITOR
using UnityEditor;
#endif

using System;
using System.Linq;

using UnityEngine.UI;
#if UNITY_ASYNC_AWAIT_UTIL
using Cysharp.Threading.Tasks;

#endif
using LitJson;

public class FortuneWheelScript : MonoBehaviour
{
    public Transform wheel;
    private Quaternion inititalWheelRotation;

    private const int TOTAL_COLUMNS_IN_WHEEL = 15;
    private int columnIndex;
    private const float duration = 5;
    private const int numberOfRounds = 5;

    private bool isSpinning;
    public Text remainingTimeText;
    private TimeSpan oneSecond = new TimeSpan(0, 0, 1);
    private TimeSpan remainigTime = new TimeSpan(0, 0, 20);

    private const string PREFS_KEY = "spinRemainingTime";

    private bool isSpinAvailable;
    public List<int> prizes;
   
    private int prizeCoins;
    void Start()
    {
        remainingTimeText.text = "";
        inititalWheelRotation = wheel.transform.rotation;
        GetSpinPrizes();
    }

    void AddRewardCoins(string coins)
    {
        Debug.Log("Adding Reward of " + coins);
        prizeCoins = int.Parse(coins);
        AddRewardData reqData = new AddRewardData();
        reqData.userId = "" + GlobalGameManager.USER_ID;
        reqData.coins = coins;
        string json = JsonMapper.ToJson(reqData) ;

        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        WebServices.instance.SendRequest(RequestType.AddRewardCoins, json, true, true, OnServerResponseFound);
    }
    private int GetElderSiblingIndex(int difference, int fromSilblingIndex, Transform originalSibling)
    {
        int last = fromSilblingIndex;
        last -= 3;
        if (last < 0)
        {
            last = originalSibling.parent.childCount + last;
        }
        return last;
    }

    private void GetServerTime()
    {
        PlayerPersonalDetails playerPersonalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
        LoginData reqData = new LoginData();
        LoginType loginType = GlobalGameManager.instance.GetLoginType();
        reqData.email = (loginType == LoginType.Phone) ? playerPersonalDetails.mobileNo : playerPersonalDetails.socialId;
        reqData.password = (loginType == LoginType.Phone) ? playerPersonalDetails.password : playerPersonalDetails.socialId;
        reqData.LoginType = (loginType == LoginType.Phone) ? "phone" : "Facebook";
        reqData.deviceId = GlobalGameManager.instance.GetDeviceId();
        string json = JsonMapper.ToJson(reqData);
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        WebServices.instance.SendRequest(RequestType.Login, json, true, true, OnServerResponseFound);
    }

    void GetSpinPrizes()
    {
        
        MainMenuController.instance.ToggleScreen(ScreenType.LOADING, true);
        WebServices.instance.SendRequest(RequestType.GetSpinWheelPrizes, "{}", true, true, OnServerResponseFound);
    }

    /// <summary>
    /// Execuetes based on Generic Event
    /// </summary>
    /// <param name="eventName"> Name of the Event</param>
    public void OnClickOnButton(string eventName)
    {
        if (eventName == "spin")
        {
            Spin();
        }
        else if (eventName == "close")
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.FORTUNE_WHEEL, true, false);
        }
        else
        {
            Debug.LogError("Unhandled event found " + eventName);
        }
    }
    private void OnDestroy()
    {
        PlayerPrefs.SetString(PREFS_KEY, remainigTime.ToString());
    }
    public void OnServerResponseFound(RequestType requestCode, string serverResponse, bool isShowErrorMessage, string errorMessage)
    {
        Debug.Log("Enter in method OnServerResponseFound serverResponse = " + serverResponse + " requestCode = " + requestCode);

        if (!string.IsNullOrEmpty(errorMessage))
        {
            if (isShowErrorMessage)
            {
                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = "Server response not found.";
                }
                MainMenuController.instance.ShowMessage(errorMessage, null);
            }
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);
            return;
        }

        if (string.IsNullOrEmpty(serverResponse))
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);
            MainMenuController.instance.ShowMessage("Server response not found.", null);
            return;
        }

        if (requestCode == RequestType.Login)
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);

            Debug.Log(serverResponse);
            JsonData json = JsonMapper.ToObject(serverResponse);
            if (json["status"].Equals(true))
            {
                string serverTime = json["result"]["lastSpinDate"].ToString();
                SetTimer(serverTime);
            }
            else
            {
                string message = "";
                if (serverResponse.Contains("response"))
                {
                    message = json["response"].ToString();
                }
                else
                {
                    message = json["message"].ToString();
                }
                if (message.Contains("User Not Verified"))
                {
                    string emailID = json["result"][0]["emailId"].ToString();
                }
                else if (message.Contains("User is blocked by admin"))
                {
                    MainMenuController.instance.ShowMessage(message + " get in touch with us to unblock your record",
                        () => {
                           Application.OpenURL(GlobalGameManager.instance.GetPortalURL());
                        },
                        () => {


                   }, "Contact Us", "Cancel");
                    return;

                }
                else if (!message.Contains("Device Id not matched") && isShowErrorMessage && message.Length > 0)
                {
                    MainMenuController.instance.ShowMessage(message, null);

                }
            }
        }
        else if (requestCode == RequestType.AddRewardCoins)
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);
            JsonData json = JsonMapper.ToObject(serverResponse);
            if (!serverResponse.Contains("message"))
            {
                MainMenuController.instance.ShowMessage("Something went wrong.", () =>
                {
                    OnClickOnButton("close");
                    MainMenuController.instance.FetchUserRecords(false, false);
                });
                return;
            }
            string message = "";
            if (this.prizeCoins == 0)
            {
                message = "Better luck next time!";
            }
            else
            {
                message = json["message"].ToString();
            }
            MainMenuController.instance.ShowMessage(message, () =>
            {
                OnClickOnButton("close");
                MainMenuController.instance.FetchUserRecords(false, false);
            });
        }
        else if (requestCode == RequestType.GetSpinWheelPrizes)
        {
            MainMenuController.instance.DestroyOldScreens(ScreenType.LOADING, false, false);
            Debug.Log(serverResponse);
            JsonData json = JsonMapper.ToObject(serverResponse);

            if (json["status"].Equals(true))
            {
                prizes = new List<int>();
                int jsonArraySize = json["result"].Count;

                for (int i = 0; i < (jsonArraySize >= TOTAL_COLUMNS_IN_WHEEL ? TOTAL_COLUMNS_IN_WHEEL : jsonArraySize); i++)
                {
                    string prize = json["result"][i]["value"].ToString();
                    prizes.Add(int.Parse(prize));
                }

                UpdatePrizes();
            }
            else
            {

                MainMenuController.instance.ShowMessage(json["message"].ToString(), () =>
                {
                     MainMenuController.instance.ToggleScreen(ScreenType.FORTUNE_WHEEL, false);
                });
                return;
            }
        }
        else
        {
            Debug.LogError("Unhandled Server response " + requestCode);
        }
    }
    void SetTimer(string serverTimer)
    {
        if (serverTimer != "" && serverTimer != "0000-00-00 00:00:00")
        {
            remainigTime = new TimeSpan(24, 0, 0) - (DateTime.Now - DateTime.Parse(serverTimer));
        }
        else
        {
            remainigTime = new TimeSpan(0, 0, 0);
        }
       
        if (remainigTime.TotalSeconds <= 1)
        {
            ToggleSpinAvailable(true);
        }
        else
        {
            ToggleSpinAvailable(false);
            ToggleCountDown(true);
        }
        
       
    }


    void Spin()
    {
        if (isSpinning == true || isSpinAvailable == false)
        {
            return;
        }
        isSpinning = true;
        isSpinAvailable = false;
        columnIndex = UnityEngine.Random.Range(0, TOTAL_COLUMNS_IN_WHEEL);
        string prize = wheel.GetChild(columnIndex).Find("Text").GetComponent<Text>().text;
        wheel.rotation = inititalWheelRotation;

        float rotationAngle = (24 * columnIndex) + (360 * numberOfRounds);
        
        wheel.DORotate(Vector3.forward * rotationAngle, duration, RotateMode.LocalAxisAdd).OnComplete(() =>
        {
            isSpinning = false;
            remainigTime = new TimeSpan(24, 0, 0);
            ToggleCountDown(true);
            AddRewardCoins(prize);
        });



    }

    
    void UpdatePrizes()
    { 
        if(prizes.Count == 0)
        {
            return;
        }
        for (int i = 0; i < wheel.childCount; i++)
        {
            string prize = "";
            if (i <= prizes.Count - 1)
            {
                prize = "" + prizes[i];
            }
            else
            {
                prize = "" + prizes[UnityEngine.Random.Range(0, prizes.Count)];
            }
            wheel.GetChild(i).Find("Text").GetComponent<Text>().text = prize;
        }
        GetServerTime();
    }

    void UpdateTime()
    {
        remainigTime = remainigTime.Subtract(oneSecond);
        remainingTimeText.text = "Please come back after " + remainigTime.Hours + ":" + remainigTime.Minutes + ":" + remainigTime.Seconds;
        if (remainigTime.TotalSeconds <= 1)
        {
            ToggleCountDown(false);
            ToggleSpinAvailable(true);
        }
    }

    void ToggleCountDown(bool isStart)
    {
        if (isStart)
        {
            if (!IsInvoking("UpdateTime"))
            {
                InvokeRepeating("UpdateTime", 1, 1f);
            }
        }
        else
        {
            if (IsInvoking("UpdateTime"))
            {
                CancelInvoke("UpdateTime");
            }
        }
    }

    void ToggleSpinAvailable(bool isShow)
    {
        isSpinAvailable = isShow;
        if (isShow)
        {
            remainingTimeText.text = "Spin is Available";
        }
    }

    private void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.A))
        {
            Debug.LogError(remainigTime);
            remainigTime = new TimeSpan(0, 0, 2);
            isSpinning = false;
            ToggleCountDown(true);
            PlayerPrefs.SetString(PREFS_KEY, remainigTime.ToString());
        }
#endif
        
    }
}
