/*
 * Shows the player's game history. On start it clears the list and requests GetGameRecord for the
 * current user; the response callback then builds one row per record or reports an error or an
 * empty result. The response is parsed twice: first with LitJson to check the success flag and
 * result count, then with Newtonsoft into GameRecordSuccess to fill the rows. onView and the
 * closeView button swap a separate transaction details panel against the history panel. Button
 * presses share the global button lock with other screens.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;


namespace Ludo
{
    public class GameHistory : MonoBehaviour
    {
        public GameObject historyScreen;
        public GameObject historyElementPrefabs;
        public Transform historyContainer;
        private int currentHistoryPageIndex;
        public GameObject viewTransactionScreen;
        public GameObject t_historyScreen;

        void Start()
        {
            currentHistoryPageIndex = 0;
            // Hides the details panel before the list loads, so only the history is visible.
            viewTransactionScreen.SetActive(false);
            ToggleHistoryPopUp(true, currentHistoryPageIndex);
        }
        void OnEnable()
        {
            
        }

        public void OnClickOnButton(string eventName)
        {
            // The lock check comes first, so a locked press neither plays the click sound nor
            // flips the lock again.
            if (MainMenuController.instance.ISButtonLock())
            {
                Debug.Log("Button is lock");
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            MainMenuController.instance.ToggleButtonLock();

            switch (eventName)
            {
                case "back":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    
                    break;
                // Returns from the details panel to the history list by swapping which panel is
                // active.
                case "closeView":
                    t_historyScreen.SetActive(true);
                    viewTransactionScreen.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Clears old rows on every call. Only when showing does it send a new request, and the
        /// loading screen it opens is removed in OnServerResponseFound.
        /// </summary>
        public void ToggleHistoryPopUp(bool isShow, int historyIndex = 0)
        {
            historyScreen.SetActive(isShow);

            // Destroy is deferred until the end of the frame, so childCount stays the same during
            // the loop and every child is reached by index.
            for (int i = 0; i < historyContainer.childCount; i++)
            {
                Destroy(historyContainer.GetChild(i).gameObject);
            }
            if (isShow)
            {
                GetTransactionData getTransactionHistoryData = new GetTransactionData();
                // A null user id is sent as an empty string.
                getTransactionHistoryData.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId == null
                      ? "" : GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                string serializedData = JsonMapper.ToJson(getTransactionHistoryData);
                WebServices.instance.SendRequest(RequestType.GetGameRecord, serializedData, true, true, OnServerResponseFound);
            }
        }

        /// <summary>
        /// Takes the whole response body. Each record becomes one prefab instance under
        /// historyContainer, showing date, signed amount, game type, bet and table id.
        /// </summary>
        void SpawnHistoryData(string data)
        {
            GameRecordSuccess historyData = JsonConvert.DeserializeObject<GameRecordSuccess>(data);
            for (int i = 0; i < historyData.result.Count; i++)
            {
                GameRecord gameRecord = historyData.result[i];
                GameObject historyElement = Instantiate(historyElementPrefabs, historyContainer);
                DateTime dt = Convert.ToDateTime(gameRecord.dateAndTime);
                string amount =GetSign(gameRecord.isWin) + gameRecord.winOrLossAmount;
                // Parts are not zero-padded: a time of 09:05:07 shows as 9:5:7, and the date is
                // written day, then month, then year.
                historyElement.transform.Find("Date").GetComponent<Text>().text = dt.Day + "/" + dt.Month + "/" + dt.Year + "   "+dt.Hour+":"+dt.Minute+":"+dt.Second;
                // Only "Win" turns the amount green; every other value turns it red. GetSign gives
                // "-" only for "Loss", so a value that is neither shows a "+" in red.
                if (gameRecord.isWin == "Win")
                {
                    historyElement.transform.Find("Amount").GetComponent<Text>().text = amount;
                    historyElement.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                }
                else
                {
                    historyElement.transform.Find("Amount").GetComponent<Text>().text = amount;
                    historyElement.transform.Find("Amount").GetComponent<Text>().color = Color.red;
                }
                historyElement.transform.Find("gameType").GetComponent<Text>().text =gameRecord.gameType;
                historyElement.transform.Find("betValue").GetComponent<Text>().text = "" + gameRecord.betValue;
                historyElement.transform.Find("tableId").GetComponent<Text>().text = "" + gameRecord.tableId;
            }
        }
        /// <summary>
        /// Fills the details panel from already-formatted strings and hides the history list. A
        /// null type becomes empty, but transactionAmount must not be null, because Contains is
        /// called on it; an amount containing a minus sign turns red, otherwise green.
        /// </summary>
        void onView(string type, string status, string amount, string transactionAmount, string winAmount) {
            viewTransactionScreen.SetActive(true);
            t_historyScreen.SetActive(false);
            viewTransactionScreen.transform.Find("details/type").GetComponent<Text>().text = type == null ? "" : type;
            viewTransactionScreen.transform.Find("details/status").GetComponent<Text>().text =status ;
            viewTransactionScreen.transform.Find("details/mainWallet").GetComponent<Text>().text = amount ;
            viewTransactionScreen.transform.Find("details/winWallet").GetComponent<Text>().text = winAmount;
            viewTransactionScreen.transform.Find("details/amount").GetComponent<Text>().text = transactionAmount ;
            if (transactionAmount.Contains("-"))
            {
                viewTransactionScreen.transform.Find("details/amount").GetComponent<Text>().color = Color.red;
            }
            else {
                viewTransactionScreen.transform.Find("details/amount").GetComponent<Text>().color = Color.green;
            }
        }
        /// <summary>
        /// Any value other than "Loss" yields "+", including null.
        /// </summary>
        private string GetSign(string value)
        {
            if (value == "Loss")
            {
                return "-";
            }
            else
            {
                return "+";
            }
        }

        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            // The loading screen is removed before any branch, so it is cleared on errors too.
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            if (requestType == RequestType.GetGameRecord)
            {
                if (isShowErrorMessage)
                {
                    // With an error message, OK leads to the main menu; with an empty response, OK
                    // leads to PayoutManagement instead.
                    if (errorMessage.Length > 0)
                    {
                        currentHistoryPageIndex = 0;
                        MainMenuController.instance.ShowMessage(errorMessage, () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                        }, "OK");
                        return;
                    }
                    else if (serverResponse.Length <= 0)
                    {
                        currentHistoryPageIndex = 0;
                        MainMenuController.instance.ShowMessage("Server response not found.", () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                        }, "OK");
                        return;
                    }
                }
                JsonData resp = JsonMapper.ToObject(serverResponse);
                // success is read through ToString and int.Parse, so it may arrive as a number or
                // a numeric string; a non-numeric value throws. If success is not 1, the method
                // ends with the list left empty.
                if (int.Parse(resp["success"].ToString()) == 1)
                {
                    if (resp["result"].Count > 0)
                    {
                        // Passes the raw text rather than the parsed JsonData, because
                        // SpawnHistoryData deserializes it again into typed records.
                        SpawnHistoryData(serverResponse);
                    }
                    else
                    {
                        // An empty result shows a message and hides the history panel; OK then
                        // opens PayoutManagement.
                        MainMenuController.instance.ShowMessage("No record found", () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                        }, "OK");
                        ToggleHistoryPopUp(false, 0);
                    }
                    return;
                }
            }
            else
            {
                // Any other request type is only logged.
                Debug.LogError("Unahdled server response found in wallet manager = " + requestType);
            }
        }
    }
}
