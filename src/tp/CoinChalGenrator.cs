/*
 * Handles the local player's chaal, pack and show actions. Each one first checks that the wait
 * window is not showing and that more than one player is listed, then hides the action panel and
 * builds a JSON message with user, room and seat. It sends the message through TestSocketIO under
 * an event name picked from the "game_mode" preference. Chaal and show require enough balance,
 * deduct the amount in chalAmu_txt locally and refresh the seat's amount label. Chaal also
 * animates a coin and raises the table total, while pack pays nothing and marks the seat as
 * folded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace tp
{
    public class CoinChalGenrator : MonoBehaviour
    {
        public GameObject coin;
        public GameObject ToTarget, FromTarget;
        public AudioSource Asrc;
        public AudioClip shuffelMusic;

        public Text chalAmu_txt;
        public GameObject waitwin;
        #region Coin_Behaviour
        /// <summary>
        /// Set in Awake; ChalAmountPanel.SideShow reads chalAmu_txt through this reference.
        /// </summary>
        public static CoinChalGenrator Instance;
        private void Awake()
        {
            Instance = this;
        }
        #endregion
        /// <summary>
        /// The amount comes from chalAmu_txt, and float.Parse throws if it is not a number.
        /// Clearing isPlusClick here means a later pack reports the label's amount as it stands.
        /// </summary>
        public void ChaalButton()
        {     
            Debug.LogError("chall button clicked = va1 "+!waitwin.activeInHierarchy+"val 2 "+GameManage.Instance.AllUsers.Count);
            if (!waitwin.activeInHierarchy && GameManage.Instance.AllUsers.Count > 1)
            {
                Debug.Log("InSide Chall Button Func1");
                ChalAmountPanel.Instance.isPlusClick = false;
                Debug.Log("InSide Chall Button Func2");

                string chalAmountStr_temp = chalAmu_txt.text.ToString();
                Debug.Log("InSide Chall Button Func3");
                float chalAmount = float.Parse(chalAmountStr_temp);
                Debug.Log("InSide Chall Button Func4");
                // If the balance is too low, the error panel opens and the action panel stays up,
                // so another action can be chosen.
                if (DataManager.Instance.amount >= chalAmount)
                {
                    GameManage.Instance.ActionPanel.SetActive(false);

                    Debug.Log("InSide Chall Button Func5");

                    if (GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().seeblindtxt.text != "SEEN")
                    {
                        // blindCount goes up for each paid move made without seeing the cards,
                        // here as well as in ShowButton and ChalAmountPanel.SideShow.
                        GameManage.Instance.blindCount++;
                        Debug.Log("InSide Chall Button Func6");

                    }

                    if (MusicManager.Instance.IsSound == 1)
                    {
                        Asrc.clip = shuffelMusic;
                        Asrc.Play();
                        Debug.Log("InSide Chall Button Func7");

                    }
                    // The coin is created as a child of FromTarget, its child named Text shows the
                    // amount (for example "₹ 5"), and iTween moves it to ToTarget's world position
                    // over 3 seconds.
                    GameObject adddedcoin = Instantiate(coin, FromTarget.transform);
                    Debug.Log("InSide Chall Button Func8");

                    adddedcoin.transform.Find("Text").GetComponent<Text>().text = "₹ " + chalAmount + "";
                    Debug.Log("InSide Chall Button Func9");

                    iTween.MoveTo(adddedcoin, ToTarget.transform.position, 3);
                    Debug.Log("InSide Chall Button Func10");

                    JSONObject move = new JSONObject();
                    move.AddField("userId", DataManager.Instance.userId);
                    move.AddField("roomId", DataManager.Instance.roomId);
                    // roomPrice is read from BetCoin's bet table at the current betIndex.
                    move.AddField("roomPrice", BetCoin.Instance.betAmount[BetCoin.Instance.betIndex]);

                    //send data to chaal
                    move.AddField("chalAmount", chalAmount);
                    move.AddField("isPack", false);
                    move.AddField("isShow", false);

                    DataManager.Instance.amount = DataManager.Instance.amount - chalAmount;
                    Debug.Log("InSide Chall Button Func11");

                    GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().AmountTxt.text = DataManager.Instance.amount.ToString();
                    Debug.Log("InSide Chall Button Func12");

                    for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
                    {
                        Debug.Log("InSide Chall Button Func13");

                        // Only the entry whose userId matches the local user adds seen and
                        // currentSeatNo. If no entry matches, the message is sent without them.
                        if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().userId == DataManager.Instance.userId)
                        {
                            Debug.Log("InSide Chall Button Func14");

                            // A substring test is used here, whereas the other handlers compare
                            // the label with "SEEN" exactly.
                            if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seeblindtxt.text.ToString().Contains("SEEN"))
                            {
                                move.AddField("seen", true);
                            }
                            else
                            {
                                move.AddField("seen", false);
                                Debug.Log("InSide Chall Button Func15");

                            }
                            move.AddField("currentSeatNo", GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seatNo);
                            Debug.Log("InSide Chall Button Func16");


                        }
                    }
                    // Mode 1 or 4 sends move, mode 3 sends move2cards, and any other mode sends
                    // moveVariation.
                    if (PlayerPrefs.GetInt("game_mode") == 1 || PlayerPrefs.GetInt("game_mode") == 4)
                    {
                        Debug.Log("InSide Chall Button Socket");
                        TestSocketIO.Instance.SendData("move", move, "");
                    }
                    else if (PlayerPrefs.GetInt("game_mode") == 3)
                    {
                        TestSocketIO.Instance.SendData("move2cards", move, "");
                    }
                    else
                    {
                        TestSocketIO.Instance.SendData("moveVariation", move, "");
                    }

                    // Adds the paid amount to the pot label locally, so 40 plus 5 shows 45.
                    // ShowButton does not do this.
                    float totalAmount = float.Parse(GameManage.Instance.totalAmount_Txt.text);
                    GameManage.Instance.totalAmount_Txt.text = (totalAmount + chalAmount).ToString();

                }
                else
                {
                    GameManage.Instance.ErrorMsgPanel.SetActive(true);
                }
            }

        }

        /// <summary>
        /// Folds with no balance check or deduction. If plus doubled the label, the reported amount
        /// is halved back, so a label of 10 after doubling 5 reports 5.
        /// </summary>
        public void PackButton()
        {
            if (!waitwin.activeInHierarchy && GameManage.Instance.AllUsers.Count > 1)
            {
                GameManage.Instance.ActionPanel.SetActive(false);
                JSONObject move = new JSONObject();
                move.AddField("userId", DataManager.Instance.userId);
                move.AddField("roomId", DataManager.Instance.roomId);
                move.AddField("isShow", false);

                if (!ChalAmountPanel.Instance.isPlusClick)
                {
                    move.AddField("chalAmount", float.Parse(chalAmu_txt.text.ToString()));

                }
                else
                {
                    move.AddField("chalAmount", float.Parse(chalAmu_txt.text.ToString())/2);
                }

                move.AddField("roomPrice", BetCoin.Instance.betAmount[BetCoin.Instance.betIndex]);
                move.AddField("isPack", true);

                for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
                {
                    if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().userId == DataManager.Instance.userId)
                    {
                        if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seeblindtxt.text == "SEEN")
                        {
                            move.AddField("seen", true);
                        }
                        else
                        {
                            move.AddField("seen", false);
                        }

                        // Marks the local seat as folded. The pack marker shown here is what
                        // ChalAmountPanel's active-player counts test. The frame, the seen label
                        // and its parent, and the first three card objects are hidden, so myCards
                        // needs at least three entries.
                        GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().pack.SetActive(true);
                        GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().frame.SetActive(false);
                        GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seeblindtxt.gameObject.SetActive(false);
                        GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seeblindtxt.transform.parent.gameObject.SetActive(false);
                        GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seeblindtxt.transform.parent.gameObject.SetActive(false);

                        for (int j = 0; j < 3; j++)
                        {

                            GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().myCards[j].SetActive(false);
                        }

                        move.AddField("currentSeatNo", GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seatNo);
                    }
                }
                if (PlayerPrefs.GetInt("game_mode") == 1 || PlayerPrefs.GetInt("game_mode") == 4)
                {
                    TestSocketIO.Instance.SendData("move", move, "");
                }
                else if (PlayerPrefs.GetInt("game_mode") == 3)
                {
                    TestSocketIO.Instance.SendData("move2cards", move, "");
                }
                else
                {
                    TestSocketIO.Instance.SendData("moveVariation", move, "");
                }
            }
        }

        /// <summary>
        /// Requests a show at the current chaal amount, with seen always true and isShow set. It
        /// uses the same balance check and local deduction as ChaalButton, but has no coin
        /// animation.
        /// </summary>
        public void ShowButton()
        {

            if (!waitwin.activeInHierarchy && GameManage.Instance.AllUsers.Count > 1)
            {

                float chalAmount = float.Parse(chalAmu_txt.text.ToString());
                if (DataManager.Instance.amount >= chalAmount)
                {
                    //for check blind and seen count

                    GameManage.Instance.ActionPanel.SetActive(false);
                    if (GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().seeblindtxt.text != "SEEN")
                    {
                        GameManage.Instance.blindCount++;
                    }

                    JSONObject move = new JSONObject();
                    move.AddField("userId", DataManager.Instance.userId);
                    move.AddField("roomId", DataManager.Instance.roomId);
                    move.AddField("chalAmount", float.Parse(chalAmu_txt.text.ToString()));
                    move.AddField("roomPrice", BetCoin.Instance.betAmount[BetCoin.Instance.betIndex]);
                    move.AddField("seen", true);
                    move.AddField("isPack", false);
                    move.AddField("isShow", true);
                    DataManager.Instance.amount = DataManager.Instance.amount - float.Parse(chalAmu_txt.text.ToString());
                    GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().AmountTxt.text = DataManager.Instance.amount.ToString();

                    for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
                    {
                        if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().userId == DataManager.Instance.userId)
                        {
                            move.AddField("currentSeatNo", GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seatNo);

                        }
                    }
                    if (PlayerPrefs.GetInt("game_mode") == 1 || PlayerPrefs.GetInt("game_mode") == 4)
                    {
                        TestSocketIO.Instance.SendData("move", move, "");
                    }
                    else if (PlayerPrefs.GetInt("game_mode") == 3)
                    {
                        TestSocketIO.Instance.SendData("move2cards", move, "");
                    }
                    else
                    {
                        TestSocketIO.Instance.SendData("moveVariation", move, "");
                    }


                }
                else
                {
                    GameManage.Instance.ErrorMsgPanel.SetActive(true);

                }
            }
        }
    }
}
