/*
 * Drives the table-theme picker and the "see cards" action of a card-game screen, and exposes
 * itself through the static Instance set in Awake. Update writes the chosen toggle's index to the
 * "table" PlayerPrefs key while the change-table window is open, and ChangeTableButton reads that
 * key back after charging one unit through the socket. setCardAfterClick reveals the local
 * player's card sprites, tells the server the hand was seen with an event picked by the
 * "game_mode" key, and adjusts the pending bet text. State is shared with the GameManage,
 * DataManager, TestSocketIO and ChalAmountPanel singletons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;
using System;

namespace tp
{
    public class GameManager : MonoBehaviour
    {
        public Sprite[] player_cards;
        public Sprite[] Tables;
        public Sprite[] Background;
        public Sprite[] ScreenShots;
        public GameObject[] userCard;
        public GameObject winner_win;
        public GameObject progress;
        public GameObject SeeBtn;
        public GameObject TableImage;
        public GameObject BGImg;
        public GameObject ChangeTableWin;
        public GameObject ScreenShotImg;
        private int k;
        int[] random = new int[52];
        int[] rary = new int[52];
        public Toggle[] toggles;

        /// <summary>
        /// Assigned in Awake, so other scripts should read it only after this object has awoken; a
        /// second GameManager would overwrite it.
        /// </summary>
        public static GameManager Instance;
        public Text challText;
        public GameObject errorPanel;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            // Writes back the stored table index, or 0 when none is stored, then shows that table;
            // ChangeTableButtonFirstTime then resets the key to 0, so each Start ends on table 0.
            PlayerPrefs.SetInt("table", PlayerPrefs.GetInt("table", 0));
                    TableImage.GetComponent<Image>().sprite = Tables[PlayerPrefs.GetInt("table", 0)];
                    BGImg.GetComponent<Image>().sprite = Background[PlayerPrefs.GetInt("table", 0)];
            SeeBtn.SetActive(false);
            ChangeTableButtonFirstTime();
        }

        /// <summary>
        /// Linear scan that returns true as soon as any element equals no; an empty array gives
        /// false.
        /// </summary>
        public bool checkRandomNumber(int[] randNo, int no)
        {
            for (int i = 0; i < randNo.Length; i++)
            {
                if (randNo[i] == no) return true;
            }
            return false;
        }

        void Update()
        {
            // Polls the toggles each frame only while the picker window is shown. The first toggle
            // that is on, checked from index 0 to 4, sets the table key; if none is on, the key
            // keeps its last value. toggles needs at least five entries, and ScreenShots needs an
            // entry for each index written.
            if (ChangeTableWin.active)
            {
                if (toggles[0].isOn)
                {
                    PlayerPrefs.SetInt("table", 0);
                }
                else if (toggles[1].isOn)
                {
                    PlayerPrefs.SetInt("table", 1);
                }
                else if (toggles[2].isOn)
                {
                    PlayerPrefs.SetInt("table", 2);
                }
                else if (toggles[3].isOn)
                {
                    PlayerPrefs.SetInt("table", 3);
                }
                else if (toggles[4].isOn)
                {
                    PlayerPrefs.SetInt("table", 4);
                }
                ScreenShotImg.GetComponent<Image>().sprite = ScreenShots[PlayerPrefs.GetInt("table", 0)];
            }
        }

        /// <summary>
        /// Passing 1 opens the change-table window; any other value closes it.
        /// </summary>
        public void changeTable(int i)
        {
            if (i == 1)
            {
                ChangeTableWin.SetActive(true);
            }
            else
            {
                ChangeTableWin.SetActive(false);
            }
        }


        public void SeeCardButton()
        {
            SeeBtn.SetActive(false);
            // Calls setCardAfterClick by name through Invoke with no delay, so renaming that
            // method breaks this call.
            Invoke("setCardAfterClick", 0f);
        }

        public void SetBlind()
        {
            challText.text = "BLIND";
        }

        public void SetChal()
        {
            challText.text = "CHAL";
        }

        public void setCardAfterClick()
        {
            challText.text = "CHAL";
            progress.SetActive(false);
            // Searches every user for the one whose userId matches the DataManager id; only that
            // player's cards are revealed.
            for (int j = 0; j < GameManage.Instance.AllUsers.Count; j++)
            {
                if (DataManager.Instance.userId == GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().userId)
                {
                    print("seen user id=" + DataManager.Instance.userId);
                        if (PlayerPrefs.GetInt("game_mode") != 3)
                        {
                            for (int i = 0; i < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCards.Length; i++)
                            {
                                // Card numbers are 1-based, so number 1 shows player_cards[0] and
                                // number 52 shows player_cards[51].
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCards[i].GetComponent<Image>().sprite = player_cards[GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCardNo[i] - 1];
                            }
                        }
                        else
                        {
                            for (int i = 0; i < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards.Length; i++)
                            {
                                // In game mode 3 the card at index 2 is also activated and has its
                                // Animator enabled before its sprite is set from myExtra2PattiNo.
                                if (i == 2)
                                {
                                    print("j=  " + i + "==" + GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtra2PattiNo[i]);
                                    GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards[i].SetActive(true);
                                    GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards[i].GetComponent<Animator>().enabled = true;
                                    print("j1=" + i);
                                }
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards[i].GetComponent<Image>().sprite = player_cards[GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtra2PattiNo[i] - 1];
                            }
                        }
                    print("after loop");
                }
                print("outside loop");
            }

            var jsonObject = new JSONObject();
            jsonObject.AddField("userId", DataManager.Instance.userId);
            jsonObject.AddField("roomId", DataManager.Instance.roomId);
            // Modes 1 and 4 send "seen" and mode 3 sends "seen2cards". Any other mode, including
            // an unset key read as 0, sends "seenVariation".
            if (PlayerPrefs.GetInt("game_mode") == 1 || PlayerPrefs.GetInt("game_mode") == 4)
            {
                TestSocketIO.Instance.SendData("seen", jsonObject, "");
            }
            else if (PlayerPrefs.GetInt("game_mode") == 3)
            {
                TestSocketIO.Instance.SendData("seen2cards", jsonObject, "");
            }
            else
            {
                TestSocketIO.Instance.SendData("seenVariation", jsonObject, "");
            }
            print("after sending");
            // This runs only while the action panel is up. With the plus flag set, the bet text is
            // parsed and written back unchanged. Otherwise it is doubled (10 becomes 20) and the
            // plus button is disabled. float.Parse throws if the text is not numeric.
            if (GameManage.Instance.ActionPanel.active == true)
            {
                float currancy;
                if (PlayerPrefs.GetInt("plus", 0) == 1)
                {
                        currancy = float.Parse(ChalAmountPanel.Instance.bet_amount_txt.text.ToString());
                        ChalAmountPanel.Instance.bet_amount_txt.text = currancy.ToString();
                }
                else
                {
                    currancy = float.Parse(ChalAmountPanel.Instance.bet_amount_txt.text.ToString());
                    ChalAmountPanel.Instance.bet_amount_txt.text = (currancy * 2).ToString();
                    ChalAmountPanel.Instance.plus_btn.interactable = false;
                }
            }
        }
        public void ChangeTableButtonFirstTime()
        {
            PlayerPrefs.SetInt("table", 0);
            TableImage.GetComponent<Image>().sprite = Tables[PlayerPrefs.GetInt("table", 0)];
            BGImg.GetComponent<Image>().sprite = Background[PlayerPrefs.GetInt("table", 0)];
            ChangeTableWin.SetActive(false);
        }
        public void ChangeTableButton()
        {
            // Charging one unit needs the balance to stay at or above the entry fee afterward and
            // to exceed 1. For example, amount 11 with fee 10 passes and leaves 10, while amount
            // 10 with fee 10 fails.
            if ((DataManager.Instance.amount - 1) >= GameManage.Instance.EntryFee() && (DataManager.Instance.amount > 1))
            {
                JSONObject jsonObject = new JSONObject();
                jsonObject.AddField("userId", DataManager.Instance.userId);
                jsonObject.AddField("roomId", DataManager.Instance.roomId);
                // The server gets a one-unit tip flagged as a table change. The local balance and
                // the AllUsers[0] label then drop by the same 1 without waiting for a reply.
                jsonObject.AddField("amount", 1);
                jsonObject.AddField("tableChange", 1);
                TestSocketIO.Instance.SendData("tip", jsonObject,"");
                DataManager.Instance.amount -= 1;
                GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().AmountTxt.text = DataManager.Instance.amount.ToString();
                // Uses the index that Update stored while the picker was open.
                TableImage.GetComponent<Image>().sprite = Tables[(PlayerPrefs.GetInt("table", 0))];
                BGImg.GetComponent<Image>().sprite = Background[PlayerPrefs.GetInt("table", 0)];
            }
            else
            {
                // When the balance is too low, the choice is dropped, table 0 is restored and the
                // error panel is shown.
                PlayerPrefs.SetInt("table", 0);
                TableImage.GetComponent<Image>().sprite = Tables[(PlayerPrefs.GetInt("table", 0))];
                BGImg.GetComponent<Image>().sprite = Background[PlayerPrefs.GetInt("table", 0)];
                errorPanel.SetActive(true);
            }
            ChangeTableWin.SetActive(false);
        }
    }
}
