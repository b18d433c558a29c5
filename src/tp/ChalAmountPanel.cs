/*
 * Drives the chaal amount panel for the local player. When the panel is enabled it loads the
 * current bet into a label, decides which of the plus and minus buttons can be pressed, and picks
 * Show or Side Show from how many seated players are still in the hand and unpacked. The plus and
 * minus handlers double and halve the shown amount, and isPlusClick and the "plus" preference
 * record the doubling. ForMakeSideShowBtnOn saves the side show partner's list index in the
 * "sideshowPos" preference, and SideShow later reads it to name the opponent it sends over the
 * socket.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class ChalAmountPanel : MonoBehaviour
    {
        public Button minus_btn, plus_btn;
        public Text bet_amount_txt;
        /// <summary>
        /// Set in Awake to the latest instance. Other scripts such as CoinChalGenrator reach the
        /// panel through it.
        /// </summary>
        public static ChalAmountPanel Instance;
        /// <summary>
        /// Set to true after the plus button doubles the amount. CoinChalGenrator.PackButton reads
        /// it to halve the amount it reports, and both ChaalButton and the over-limit branch of
        /// OnEnable clear it.
        /// </summary>
        public bool isPlusClick;
        public GameObject ShowBtn, SideShowBtn;

        /// <summary>
        /// Indexed by BetCoin.Instance.betIndex in OnEnable to get the starting amount; for
        /// example, index 3 yields 2.
        /// </summary>
        private float[] betAmount = {0.1f, 0.5f, 1, 2, 5, 10, 15, 20, 50, 80, 100, 150, 200, 250, 300, 350, 400, 450, 500};
        private float[] entryFee = {1, 5, 10, 20, 50, 100, 150, 200, 500, 800, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000};
        private float[] potlimit = {102.4f, 512, 1024, 2048, 5120, 10240, 15360, 20480, 51200, 81920, 102400, 153600, 204800, 256000, 307200, 358400, 409600, 460800, 512000};
        /// <summary>
        /// Upper bound for the starting amount, looked up by the "betpos" preference, which reads 0
        /// (limit 12.8) when unset. At or above the bound, neither plus nor minus can be pressed.
        /// </summary>
        private float[] chalLimit = { 12.8f, 64, 128, 256, 640, 1280, 1920, 2560, 6400, 10240, 12800, 19200, 25600, 32000, 38400, 44800, 51200, 57600, 64000};

        private void Awake()
        {
            Instance = this;
            print("awake");
        }

        /// <summary>
        /// Stored in PlayerPrefs under "chalIndex", so it survives restarts; it reads 0 when
        /// nothing has been stored.
        /// </summary>
        public int chalIndex
        {
            get
            {
                return PlayerPrefs.GetInt("chalIndex", 0);
            }
            set
            {
                PlayerPrefs.SetInt("chalIndex", value);
            }
        }

        /// <summary>
        /// Doubles the number in the label (5 becomes 10), then locks plus and unlocks minus, so
        /// only one doubling can happen before a halving. float.Parse throws if the label does not
        /// hold a number.
        /// </summary>
        public void Increase_BetAmount_BTN()
        {
            isPlusClick = true;
            float bet_amunt = float.Parse(bet_amount_txt.text.ToString());
            bet_amount_txt.text = ((bet_amunt) * 2).ToString();
            plus_btn.interactable = false;
            minus_btn.interactable = true;
            PlayerPrefs.SetInt("plus", 1);
        }
        /// <summary>
        /// Halves the label (10 back to 5) and restores the plus-only state.
        /// </summary>
        public void Decrease_BetAmount_BTN()
        {
            float bet_amunt = float.Parse(bet_amount_txt.text.ToString());
            bet_amount_txt.text = ((bet_amunt) / 2).ToString();
            plus_btn.interactable = true;
            minus_btn.interactable = false;
            PlayerPrefs.SetInt("plus", 0);
        }


        /// <summary>
        /// Runs every time the panel becomes active, so the buttons are rebuilt each turn. Both
        /// show buttons are hidden first and are turned back on only by the checks below.
        /// </summary>
        public void OnEnable()
        {
            ShowBtn.SetActive(false);
            SideShowBtn.SetActive(false);
            bet_amount_txt.text = betAmount[BetCoin.Instance.betIndex].ToString();

            float chalamount = float.Parse(bet_amount_txt.text.ToString());
            PlayerPrefs.SetInt("plus", 0);
            if (chalamount < chalLimit[PlayerPrefs.GetInt("betpos")])
            {
                    plus_btn.interactable = true;
                    minus_btn.interactable = false;
            }
            else
            {
                isPlusClick = false;
                plus_btn.interactable = false;
                minus_btn.interactable = false;
            }

            // A player counts as active when they are in the game and their pack marker is hidden,
            // meaning they have not folded.
            int activeUsers = 0;
            for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
            {
                //for counting how many players playing
                if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().isInGame &&
                    !GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().pack.active)
                {
                    activeUsers++;
                }
            }
            print("counter for show button=hgvhvghvhvhvh" + activeUsers);
            // With exactly two active players only Show is offered. Any other count, including
            // fewer than two, goes to the side show logic.
            if (activeUsers == 2)
            {
                print("inside show btn" + activeUsers);
                //show btn on
                ShowBtn.SetActive(true);
                SideShowBtn.SetActive(false);
            }
            else
            {
                print("inside side show btn" + activeUsers);

                ShowBtn.SetActive(false);
                ForMakeSideShowBtnOn();
            }

        }

       
        #region
        /// <summary>
        /// Turns on Side Show only when more than two players are active, the local player (list
        /// entry 0) has seen their cards, and the nearest matching earlier seat holds an unpacked
        /// player who has also seen. Seats count down from the local seat, wrapping from 0 to 4,
        /// for at most three steps: seat 1 checks 0, then 4, then 3. A blind unpacked player stops
        /// the search with the button off, and any other seat moves on.
        /// </summary>
        public void ForMakeSideShowBtnOn()
        {
            int activeUsers = 0;
            for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
            {
                //for counting how many players playing
                if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().isInGame &&
                    !GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().pack.active)
                {
                    activeUsers++;
                }
            }
            // Two or fewer active players fall back to Show. With more than two active but the
            // local player still blind, this method changes neither button, so when called from
            // OnEnable both stay hidden.
            if (activeUsers > 2)
            {
                print("else for side show");
                if (GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().seeblindtxt.text == "SEEN")
                {
                    int afterSeatNo;
                    int temppos = -1;
                    afterSeatNo = GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().seatNo;
                    print("else for side show seat no = " + afterSeatNo);
                    for (int i = 0; i < 3; i++)
                    {
                        //get previous seat no value
                        if (afterSeatNo == 0)
                        {
                            afterSeatNo = 4;
                        }
                        else
                        {
                            afterSeatNo = afterSeatNo - 1;
                        }

                        //get list pos of seat no
                        for (int j = 0; j < GameManage.Instance.AllUsers.Count; j++)
                        {
                            if (GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().seatNo == afterSeatNo)
                            {
                                temppos = j;
                                break;
                            }
                        }
                        print("temp pos=" + temppos);
                        if (temppos != -1)
                        {

                            //check for sideshow player
                            if (GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().isInGame &&
                                !GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().pack.active &&
                                GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().seeblindtxt.text.ToString().Equals("SEEN"))
                            {

                                // The saved list index is read by SideShow to get the opponent's
                                // userId.
                                PlayerPrefs.SetInt("sideshowPos", temppos);

                                print("temp pos inner=" + temppos);
                                print("isingame" + GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().isInGame.ToString());
                                print("is pack=" + GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().pack.active.ToString());
                                print("blind = " + GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().seeblindtxt.text);
                                //side show btn ON
                                SideShowBtn.SetActive(true);
                                return;

                            }else if(GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().isInGame &&
                                  !GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().pack.active &&
                                 GameManage.Instance.AllUsers[temppos].GetComponent<PlayerDataList>().seeblindtxt.text.ToString().Equals("BLIND"))
                            {

                                SideShowBtn.SetActive(false);
                                return;
                            }
                            else
                            {

                                SideShowBtn.SetActive(false);
                            }

                        }
                    }

                }


            }
            else
            {
                SideShowBtn.SetActive(false);
                ShowBtn.SetActive(true);
            }
        }
        #endregion

        /// <summary>
        /// Pays the chaal amount shown in CoinChalGenrator's label and sends a side show request
        /// naming the player saved in "sideshowPos" (index 0 if nothing was saved). If the balance
        /// is short, only the error panel opens and nothing is sent.
        /// </summary>
        public void SideShow()
        {
            float chalAmount = float.Parse(CoinChalGenrator.Instance.chalAmu_txt.text.ToString());

            if (DataManager.Instance.amount >= chalAmount)
            {
                GameManage.Instance.ActionPanel.SetActive(false);
                if (GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().seeblindtxt.text != "SEEN")
                {
                    GameManage.Instance.blindCount++;
                }

                JSONObject move = new JSONObject();
                move.AddField("userId", DataManager.Instance.userId);
                move.AddField("roomId", DataManager.Instance.roomId);
                //send data to chaal
                move.AddField("chalAmount", float.Parse(CoinChalGenrator.Instance.chalAmu_txt.text.ToString()));

                // The balance is deducted locally before sending, and the seat label is updated to
                // match.
                DataManager.Instance.amount = DataManager.Instance.amount - float.Parse(CoinChalGenrator.Instance.chalAmu_txt.text.ToString());
                GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().AmountTxt.text = DataManager.Instance.amount.ToString();

                move.AddField("userId1", GameManage.Instance.AllUsers[PlayerPrefs.GetInt("sideshowPos")].GetComponent<PlayerDataList>().userId);

                for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
                {
                    if (GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().userId == DataManager.Instance.userId)
                    {
                        move.AddField("currentSeatNo", GameManage.Instance.AllUsers[i].GetComponent<PlayerDataList>().seatNo);
                    }
                }
                move.AddField("isPack", false);
                // Mode 1 or 4 sends sideShow, mode 3 sends sideShow2cards, and any other mode
                // sends sideShowVariation. This mirrors the mode mapping of the move handlers in
                // CoinChalGenrator.
                if (PlayerPrefs.GetInt("game_mode") == 1 || PlayerPrefs.GetInt("game_mode") == 4)
                {
                    TestSocketIO.Instance.SendData("sideShow", move, "");
                }
                else if (PlayerPrefs.GetInt("game_mode") == 3)
                {
                    TestSocketIO.Instance.SendData("sideShow2cards", move, "");
                }
                else
                {
                    TestSocketIO.Instance.SendData("sideShowVariation", move, "");
                }
            }
            else
            {
                GameManage.Instance.ErrorMsgPanel.SetActive(true);
            }
        }
    }
}
