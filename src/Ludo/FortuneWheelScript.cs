/*
 * Runs a twelve-slot prize wheel. On start it fills the slot labels and hands timing to
 * SetTimerForSpinWheel, which later allows spinning through ToggleSpinAvailable. Spin picks a
 * random slot, reads its label as the prize and tweens the wheel onto that slot; when the tween
 * completes, the result popup shows and the cooldown timer restarts. Pressing ok posts the amount
 * to the server with addcoin, then refreshes user data and returns to the main menu. The
 * isSpinning and isSpinAvailable flags together stop a second spin while one is running or before
 * the timer allows it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

using UnityEngine.Networking;

namespace Ludo
{
    public class FortuneWheelScript : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other scripts can reach the wheel through this static before their own
        /// Start runs; a later instance replaces it.
        /// </summary>
        public static FortuneWheelScript instance;
        /// <summary>
        /// The random slot index and the slot angle both come from this count, so it must match the
        /// number of labels in allPrize; 360 / 12 gives 30 degrees per slot.
        /// </summary>
        private const int TOTAL_COLUMNS_IN_WHEEL = 12;

        public Transform wheel;
        public List<Text> allPrize = new List<Text>();
        /// <summary>
        /// Captured in Start. Each spin resets the wheel to this rotation, so the added angle is
        /// measured from the same origin every time.
        /// </summary>
        private Quaternion inititalWheelRotation;
        public int columnIndex;
        private const float duration = 6.0f;
        private const int numberOfRounds = 10;
        private bool isSpinning;
        private bool isSpinAvailable;
        public string winPrize;
        public int amountWin;

        public GameObject spinWheel, message;
        void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            spinWheel.SetActive(true);
            message.SetActive(false);
            inititalWheelRotation = wheel.transform.rotation;
            winPrize = "";
            MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
            WebServices.instance.SendRequest(RequestType.GetSpinPrices, "{}", true, true, OnServerResponseFound);
            // Calling the handler directly fills the prize labels and starts the timer setup at
            // once, without waiting for the request; when the reply arrives, the same branch runs
            // again.
            OnServerResponseFound(RequestType.GetSpinPrices, "", false, "");
        }

        private void Spin()
        {
            // Taps are ignored while a tween is running or until ToggleSpinAvailable(true) has
            // been called. Availability is used up here, so another spin needs that call again.
            if (isSpinning || !isSpinAvailable)
                return;
            isSpinning = true;
            isSpinAvailable = false;

            // Random.Range with int arguments excludes the upper bound, so the slot is 0 to 11.
            columnIndex = Random.Range(0, TOTAL_COLUMNS_IN_WHEEL);

            winPrize = allPrize[columnIndex].text;
            // A label containing this marker text counts as no win. Any other label must parse as
            // an integer, so labels must stay plain digits like those set in
            // OnServerResponseFound; a label of "0" also gives zero.
            if (winPrize.Contains("Loos"))
            {
                amountWin = 0;
            }
            else
            {
                amountWin = int.Parse(winPrize);
            }
            // Resetting first makes the rotation added below start from the same pose on every
            // spin; without it, the previous spin's angle would shift where the wheel stops.
            wheel.rotation = inititalWheelRotation;
            // Each slot is 30 degrees, plus 10 full turns. For slot 3 that is 3 * 30 + 3600 = 3690
            // degrees, which leaves the wheel 90 degrees from its initial pose.
            float targetAngle = ((360f / TOTAL_COLUMNS_IN_WHEEL) * columnIndex) + (360f * numberOfRounds);

            // LocalAxisAdd adds the angle around the local -Z axis instead of rotating to an
            // absolute angle, so the 3600 degrees of full turns are actually played over the 6
            // seconds.
            wheel.DORotate(-Vector3.forward * targetAngle, duration, RotateMode.LocalAxisAdd).OnComplete(() =>
            {
                ShowPrize();
            });
        }

        void ShowPrize()
        {
            Debug.LogError("Showing Prize");
            // This is the only place the flag is cleared, so the spin guard stays closed until the
            // tween's completion callback runs.
            isSpinning = false;
            Debug.LogError("Showing Prize 1111 ");
            spinWheel.SetActive(false);
            message.SetActive(true);
            Debug.LogError("Showing Prize 3333 ");
            // Both branches write the amount into the coin label; only the headline differs
            // between a win and zero.
            if (amountWin != 0)
            {
                message.transform.Find("popup/pnl/coin/Text").GetComponent<Text>().text = "" + amountWin;
                message.transform.Find("popup/Text").GetComponent<Text>().text = "YOU WON " + amountWin + " Coins!";
                Debug.LogError("Showing Prize 22222 ");
            }
            else
            {
                message.transform.Find("popup/pnl/coin/Text").GetComponent<Text>().text = "" + amountWin;
                message.transform.Find("popup/Text").GetComponent<Text>().text = "Better Luck Next Time!";
            }
            // 60 * 60 * 24 = 86400 is passed to the timer, starting the cooldown that runs before
            // the next spin can be enabled.
            SetTimerForSpinWheel.instance.StartTimer(60 * 60 * 24);
        }

        /// <summary>
        /// Receives event names as strings from UI buttons; an unknown name is only logged.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            switch (eventName)
            {
                case "spin":
                    Spin();
                    break;

                case "close":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    break;
                case "ok":
                    Debug.LogError("calling ok hit");
                    UpdateSpinData updateSpinData = new UpdateSpinData();
                    updateSpinData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId == null ? "" : GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                    updateSpinData.userName = GlobalGameManager.instance.GetPlayerPersonalDetails().userName == null ? "" : GlobalGameManager.instance.GetPlayerPersonalDetails().userName;
                    updateSpinData.coins = "" + (amountWin);
                    // The loading screen stays up until addcoin finishes; addcoin removes it on
                    // both the error and the success path.
                    MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);

                    StartCoroutine(addcoin(amountWin));
                    break;

                default:
                    Debug.LogError("Unhandled event found " + eventName);
                    break;
            }
        }

        /// <summary>
        /// Posts the amount, user id and name as form fields and waits for the reply. On success it
        /// refreshes the player's data and returns to the main menu. A zero amount is posted the
        /// same way.
        /// </summary>
        IEnumerator addcoin(int coins)
        {
            WWWForm form = new WWWForm();
            form.AddField("amount", coins);

            form.AddField("userId", GlobalGameManager.instance.GetPlayerPersonalDetails().userId);
            Debug.Log("mu username  adddeddd=  " + GlobalGameManager.instance.GetPlayerPersonalDetails().userName);
            form.AddField("name", GlobalGameManager.instance.GetPlayerPersonalDetails().userName);

            UnityWebRequest req = UnityWebRequest.Post("https://node.gameserver.example/transferamount", form);
            yield return req.SendWebRequest();
            Debug.Log("responce add coins spin= " + req.downloadHandler.text);
            // A network or HTTP failure removes the loading screen and shows the request's error
            // text, leaving the player on this screen; yield break ends the coroutine before the
            // refresh.
            if (req.isNetworkError || req.isHttpError)
            {
                MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
                MainMenuController.instance.ShowMessage(req.error, null, "OK");
                yield break;
            }
            Debug.LogError("Time Claim  " + System.DateTime.Now);
            MainMenuController.instance.FetchUserData(true, null);
            MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
        }

        /// <summary>
        /// Opens or closes the spin gate from outside. Opening it also replaces the timer label
        /// text with the availability message.
        /// </summary>
        public void ToggleSpinAvailable(bool isShow)
        {
            isSpinAvailable = isShow;
            if (isShow)
            {
                SetTimerForSpinWheel.instance.timerText.text = "Spin is available";
            }
        }

        /// <summary>
        /// Shared callback for the spin requests; it clears the loading screen first for every
        /// request type.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            Debug.Log("wheel resounce = " + serverResponse);
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            if (requestType == RequestType.GetSpinPrices)
            {
                // The slot labels come from fixed values here, not from serverResponse: even slots
                // get 0, and odd slots get 5, 10, 5, 15, 5, 20. allPrize needs at least twelve
                // entries or these writes throw.
                allPrize[0].text = "0";
                allPrize[1].text = "5";
                allPrize[2].text = "0";
                allPrize[3].text = "10";
                allPrize[4].text = "0";
                allPrize[5].text = "5";
                allPrize[6].text = "0";
                allPrize[7].text = "15";
                allPrize[8].text = "0";
                allPrize[9].text = "5";
                allPrize[10].text = "0";
                allPrize[11].text = "20";

                // Stores the current local time as the spin timer's reference point before telling
                // the timer to start from it.
                GlobalGameManager.instance.currentSpinDatatime = System.DateTime.Now;
                SetTimerForSpinWheel.instance.AfterGetTimeFromServer();
            }
            else if (requestType == RequestType.ClaimSpinPrice)
            {
                // An error text takes precedence over an empty response. If the error flag is set
                // but neither check matches, parsing still goes ahead below.
                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                        return;
                    }
                    else if (serverResponse.Length <= 0)
                    {
                        MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                        return;
                    }
                }
                JsonData resp = JsonMapper.ToObject(serverResponse);
                // Only a status of boolean true triggers the refresh and the return to the main
                // menu; any other status leaves the screen as it is.
                if (resp["status"].Equals(true))
                {
                    Debug.LogError("Time Claim  " + System.DateTime.Now);
                    MainMenuController.instance.FetchUserData(true, null);
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                }
            }
        }
    }
}
