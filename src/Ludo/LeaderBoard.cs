/*
 * Fetches a leaderboard for a day, week or month window and fills rows under a container. Start
 * and each period button show the FetchingData screen, then run LeaderBoard_data. That coroutine
 * sends a GET to the URL at index 20 of GameConstant.GAME_URLS with a duration query and
 * deserializes the reply into LeaderBoardData. SpawnLeaderBoardRows builds the rows and removes
 * the FetchingData screen when done; each failure path removes it too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Networking;


namespace Ludo {
    /// <summary>
    /// Newtonsoft maps the reply's fields by these names; data holds the candidate rows.
    /// </summary>
    [System.Serializable]
    public class LeaderBoardData {
        public string message;
        public int success;
        public bool status;
        public List<LeaderBoardDetails> data;
    }

    /// <summary>
    /// When rows are spawned, entries with a null or empty user_name, or a winWallet of 0 or less,
    /// are skipped.
    /// </summary>
    [System.Serializable]
    public class LeaderBoardDetails {
        public string user_name;
        public int userId;
        public int winWallet;
    }
    public class LeaderBoard : MonoBehaviour
    {
        public GameObject playerPrefab;
        public Transform leadreBoardContainer;
        public Image day_btn , month_btn , week_btn; 
        

        void Start()
        {
            MainMenuController.instance.ShowScreen(MainMenuScreens.FetchingData);
            StartCoroutine(LeaderBoard_data("day"));
        }

        /// <summary>
        /// Highlights the chosen period by loading sprites from Resources by name, then fetches
        /// again. The week and month buttons follow the same pattern.
        /// </summary>
        public void day_button_click() {
            MainMenuController.instance.ShowScreen(MainMenuScreens.FetchingData);
            month_btn.sprite = Resources.Load<Sprite>("w_btn");
            week_btn.sprite = Resources.Load<Sprite>("w_btn");
            day_btn.sprite = Resources.Load<Sprite>("y_btn");
            StartCoroutine(LeaderBoard_data("day"));
        }

        public void week_button_click() {
            MainMenuController.instance.ShowScreen(MainMenuScreens.FetchingData);
            month_btn.sprite = Resources.Load<Sprite>("w_btn");
            week_btn.sprite = Resources.Load<Sprite>("y_btn");
            day_btn.sprite = Resources.Load<Sprite>("w_btn");
            StartCoroutine(LeaderBoard_data("week"));
        }

        public void month_button_click() {
            MainMenuController.instance.ShowScreen(MainMenuScreens.FetchingData);
            month_btn.sprite = Resources.Load<Sprite>("y_btn");
            week_btn.sprite = Resources.Load<Sprite>("w_btn");
            day_btn.sprite = Resources.Load<Sprite>("w_btn");
            StartCoroutine(LeaderBoard_data("month"));
        }

        public IEnumerator LeaderBoard_data(string duration) {
            Debug.Log("leaderbairad data api call satrt   =   "+ GameConstant.GAME_URLS[20]+"      "+duration);
            WWWForm form = new WWWForm();
            form.AddField("userId", GlobalGameManager.instance.GetPlayerPersonalDetails().userId);
            UnityWebRequest req = UnityWebRequest.Get(GameConstant.GAME_URLS[20] + "?duration=" + duration);
            yield return req.SendWebRequest();
            Debug.Log("transaction responce = " + req.downloadHandler.text);
            // A network or HTTP error skips deserialization and takes the same path as a success
            // value other than 1.
            LeaderBoardData _data = req.isNetworkError || req.isHttpError ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<LeaderBoardData>(req.downloadHandler.text);
            if (_data != null && _data.success == 1)
            {
                // An empty list only removes the loading screen, so rows from the previous period
                // stay on screen.
                if (_data.data.Count > 0)
                {
                    SpawnLeaderBoardRows(_data.data);                  
                }
                else
                {
                    MainMenuController.instance.DestroyScreen(MainMenuScreens.FetchingData);
                }
            }
            else
            {
                MainMenuController.instance.DestroyScreen(MainMenuScreens.FetchingData);
                MainMenuController.instance.ShowMessage("Server response not found.", () =>
                {
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                }, "OK");
            }
        }


        void SpawnLeaderBoardRows(List<LeaderBoardDetails> _data)
        {

            // Keeps the first entry per userId. GroupBy keeps groups in the order of first
            // appearance, so the server's order is preserved; no sorting happens here.
            _data = _data.GroupBy(x => x.userId)
       .Select(g => g.First())
       .ToList();
            

            // Destroy is deferred to the end of the frame, so iterating the container's children
            // while destroying them still visits every child.
            foreach (Transform child in leadreBoardContainer)
            {
                Destroy(child.gameObject);
            }
            // Rank counts only the rows actually shown: for entries A 50, B 0 and C 30, A gets
            // rank 1 and C gets rank 2.
            int rank = 0;
            for (int i = 0; i < _data.Count; i++)
            {
                LeaderBoardDetails details = _data[i];
                if (details.user_name != null && details.winWallet > 0 && details.user_name != "")
                {
                    GameObject playerRow = Instantiate(playerPrefab, leadreBoardContainer);
                    playerRow.transform.Find("Amount").GetComponent<Text>().text = (details.winWallet).ToString();
                    playerRow.transform.Find("no").GetComponent<Text>().text = (++rank).ToString();
                    playerRow.transform.Find("Header_").GetComponent<Text>().text = (details.user_name).ToString();

                }
            }
            MainMenuController.instance.DestroyScreen(MainMenuScreens.FetchingData);
        }


        public void OnClickOnButton(string eventName)
        {
            // The click sound plays before the lock check, so a locked press still makes a sound.
            if (SoundManager.instance != null)
            {
                SoundManager.instance.PlaySound(Sounds.Click);
            }
            if (MainMenuController.instance.ISButtonLock())
            {
                Debug.Log("Button is lock");
                return;
            }
            MainMenuController.instance.ToggleButtonLock();
            if (eventName == "back")
            {
                MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
            }
            else
            {
                Debug.LogError("UnHandlled Event found in MainHandller = " + eventName);
            }
        }
    }
}
