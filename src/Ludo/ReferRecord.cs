/*
 * Shows the player's referral earnings as rows in a popup. Start opens the popup, which clears old
 * rows, shows the loading screen and sends a GetMyReferRecord request. The reply reaches
 * OnServerResponseFound, which either builds rows through SpawnHistoryData or closes the popup
 * with a message. Closing the popup, whether from the close button or a failed reply, returns to
 * the player profile menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Ludo
{
    public class ReferRecord : MonoBehaviour
    {
        public GameObject refferRecordScreen;
        public GameObject historyElementPrefabs;
        public Transform historyContainer;

        private int currentHistoryPageIndex = 0;
        private bool isShowingPlaygame = false;

        private void Start()
        {
            ToggleHistoryPopUp(true);
        }

        private void OnEnable()
        {
        }

        /// <summary>
        /// The lock is checked before the click sound here, so a locked tap stays silent. Otherwise
        /// the lock is set and the close or refferHistory action runs.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            if (MainMenuController.instance.ISButtonLock() == true)
            {
                Debug.Log("Button is lock");
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            MainMenuController.instance.ToggleButtonLock(true);

            switch (eventName)
            {
                case "close":
                    ToggleHistoryPopUp(false);
                    break;
                case "refferHistory":
                    ToggleHistoryPopUp(true);
                    break;
            }
        }

        /// <summary>
        /// Both directions clear the existing rows first. Destroy takes effect at the end of the
        /// frame, so the children keep their indexes while this loop walks them. Opening sends the
        /// request for all referral types, and hiding goes to the player profile menu.
        /// </summary>
        public void ToggleHistoryPopUp(bool isShow, int historyIndex = 0)
        {
            refferRecordScreen.SetActive(isShow);

            for (int i = 0; i < historyContainer.childCount; i++)
            {
                Destroy(historyContainer.GetChild(i).gameObject);
            }

            if (isShow == true)
            {
                GetRefferHistoryData getHistoryObject = new GetRefferHistoryData();
                // An empty string is sent when no user id is stored.
                getHistoryObject.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "";
                getHistoryObject.type = "All";

                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                WebServices.instance.SendRequest(RequestType.GetMyReferRecord, JsonMapper.ToJson(getHistoryObject), true, true, OnServerResponseFound);
            }
            else
            {
                MainMenuController.instance.ShowScreen(MainMenuScreens.PlayerProfileMenu);
            }
        }




        /// <summary>
        /// Builds rows from the result array. The player's own sign-up bonus comes first, taken
        /// from the first entry when above 0. Each entry then adds up to two rows: one for the
        /// registration bonus and one for the play-game bonus. Example: an entry with
        /// referalAmountRegister 10, referalAmountPlayGame 5 and matches 3 yields "+10" Register
        /// with 0 matches, then "+5" Playgame with 3. The prefab must have children Amount, matces,
        /// player, no and matces/status.
        /// </summary>
        private void SpawnHistoryData(JsonData data)
        {

            if(data["result"][0]["singupAmt"]!=null && int.Parse(data["result"][0]["singupAmt"].ToString()) > 0)
            {
                GameObject historyElement = Instantiate(historyElementPrefabs, historyContainer);
                historyElement.transform.Find("Amount").GetComponent<Text>().text = "+" + data["result"][0]["singupAmt"];
                historyElement.transform.Find("matces").GetComponent<Text>().text = "0";
                historyElement.transform.Find("player").GetComponent<Text>().text = GlobalGameManager.instance.GetPlayerPersonalDetails().userName ?? "";
                historyElement.transform.Find("matces/status").GetComponent<Text>().text = "My SignUp Bonus";
            }
                

            for (int i = 0; i < data["result"].Count; i++)
            {
                if (data["result"][i]["referalAmountRegister"] != null && int.Parse(data["result"][i]["referalAmountRegister"].ToString()) > 0)
                {
                    GameObject historyElement = Instantiate(historyElementPrefabs, historyContainer);
                    historyElement.transform.Find("Amount").GetComponent<Text>().text = "+" + data["result"][i]["referalAmountRegister"];
                    historyElement.transform.Find("matces").GetComponent<Text>().text = "0";
                    historyElement.transform.Find("player").GetComponent<Text>().text = "" + data["result"][i]["referralUser"];
                    historyElement.transform.Find("matces/status").GetComponent<Text>().text = "Register";
                }

                if (data["result"][i]["referalAmountPlayGame"] != null && int.Parse(data["result"][i]["referalAmountPlayGame"].ToString()) > 0)
                {
                    GameObject historyElement = Instantiate(historyElementPrefabs, historyContainer);
                    historyElement.transform.Find("Amount").GetComponent<Text>().text = "+" + data["result"][i]["referalAmountPlayGame"];
                    historyElement.transform.Find("matces").GetComponent<Text>().text = "" + data["result"][i]["matches"];
                    historyElement.transform.Find("player").GetComponent<Text>().text = "" + data["result"][i]["referralUser"];
                    historyElement.transform.Find("matces/status").GetComponent<Text>().text = "Playgame";
                }
            }

            // Numbers the rows 1 to n in container order once all have been spawned.
            for (int i = 0; i < historyContainer.childCount; i++)
            {
                historyContainer.GetChild(i).transform.Find("no").GetComponent<Text>().text = "" + (i + 1);
            }
        }

        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);

            // resopnse for get all rfer  list
            if (requestType == RequestType.GetMyReferRecord)
            {
                if (isShowErrorMessage)
                {
                    if (errorMessage.Length > 0)
                    {
                        MainMenuController.instance.ShowMessage(errorMessage, null, "OK");
                        ToggleHistoryPopUp(false);
                        return;
                    }

                    if (serverResponse.Length <= 0)
                    {
                        MainMenuController.instance.ShowMessage("Server response not found.", null, "OK");
                        ToggleHistoryPopUp(false);
                        return;
                    }
                }

                JsonData res = JsonMapper.ToObject(serverResponse);

                // Rows are built only for success 1 with a non-empty result. An empty result or
                // any other code shows No record found and closes the popup.
                if (int.Parse(res["success"].ToString()) == 1)
                {
                    if (res["result"].Count > 0)
                    {
                        SpawnHistoryData(res);
                    }
                    else
                    {
                        MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);

                        MainMenuController.instance.ShowMessage("No record found", null, "OK");
                        ToggleHistoryPopUp(false);
                    }
                }
                else
                {
                    MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);

                    MainMenuController.instance.ShowMessage("No record found", null, "OK");
                    ToggleHistoryPopUp(false);
                }
                return;
            }

            // Any other request type that reaches this callback is only logged.
            Debug.LogError("Unahdled server response found in wallet manager = " + requestType);
        }

        public List<ReferList> allReferList = new List<ReferList>();
    }
    [System.Serializable]
    public class ReferList
    {
        public string referalUser;
        public string referalAmount;
        public int matchCount;
    }
}
