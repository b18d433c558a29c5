/*
 * Turns the server's round events into table visuals and changes to the local balance. Seats are
 * laid out once on Start. Later handlers find a seat by matching the message's userId against
 * AllUsers and skip ids that have no seat. The local player is taken to be AllUsers[0]. The amount
 * in DataManager is the only balance kept here: it drops by the boot at each round start and rises
 * by the pot when the local player wins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    /// <summary>
    /// The table: seats the players of DataManager.playerdata around the table with the local player
    /// in the first seat, and keeps the seated players' objects in AllUsers and their card targets in
    /// target. The server's round events land here: the deal's start, whose turn it is and at what
    /// stake, each seen and move, side shows, the winner and chat.
    /// </summary>
    public class GameManage : MonoBehaviour
    {
        public static GameManage Instance;
        public GameObject[] seats;
        public List<GameObject> AllUsers;
        public List<GameObject> target;
        public GameObject ActionPanel;
        public GameObject ErrorMsgPanel;
        public Text totalAmount_Txt;
        public int blindCount;
        public GameObject tableScreen;
        public Sprite cardBack;
        public GameObject winCoin;
        public GameObject sideShowPanel;
        public Text sideShowTxt;
        public Text resultTxt;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            OnSetPlayerData();
        }

        /// <summary>
        /// Both lists are rebuilt from scratch, so calling this again after the player list changes
        /// drops stale seats.
        /// </summary>
        public void OnSetPlayerData()
        {
            AllUsers.Clear();
            target.Clear();
            List<DataManager.playerData> players = DataManager.Instance.playerdata;
            DataManager.playerData me = players.Find(p => p.userId == DataManager.Instance.userId);
            // If the local player is not in the list, seats are placed as if the local seat were
            // 0, and the table screen is not switched on.
            int mySeat = me == null ? 0 : me.seatNo;
            if (me != null)
            {
                HomeScreenManager.instance.gameObject.SetActive(false);
                tableScreen.SetActive(true);
            }
            for (int i = 0; i < seats.Length; i++)
            {
                // Rotates server seat numbers so the local player lands on seat 0. With 5 seats
                // and local seat 3, server seat 1 goes to (1 - 3 + 5) % 5 = 3. If two players
                // share a seat number, Find keeps the first.
                DataManager.playerData player = players.Find(p => (p.seatNo - mySeat + seats.Length) % seats.Length == i);
                seats[i].SetActive(player != null);
                if (player == null)
                {
                    continue;
                }
                PlayerDataList seat = seats[i].GetComponent<PlayerDataList>();
                seat.no = i;
                seat.userId = player.userId;
                seat.playerName = player.name;
                seat.avtarId = player.avatarId;
                seat.roomId = player.roomId;
                seat.seatNo = player.seatNo;
                seat.isInGame = player.isHaveCard;
                seat.playerNameText.text = player.name;
                // Only the local balance is known here, so other seats show no amount.
                seat.AmountTxt.text = player == me ? DataManager.Instance.amount.ToString() : "";
                // Only occupied seats are added, in seat order, so indexes in AllUsers and target
                // match each other but not the indexes of seats.
                AllUsers.Add(seats[i]);
                target.Add(seat.toTarget);
            }
        }

        public float EntryFee()
        {
            // PlayerPrefs returns 0 when betpos was never saved, so the first entry fee is used.
            return BetCoin.Instance.entryFee[PlayerPrefs.GetInt("betpos")];
        }

        PlayerDataList Seat(JSONObject data, string field)
        {
            string userId = data.GetField(field).str;
            GameObject seat = AllUsers.Find(s => s.GetComponent<PlayerDataList>().userId == userId);
            // Returns null when no seated player has that id.
            return seat == null ? null : seat.GetComponent<PlayerDataList>();
        }

        /// <summary>A new round: every seat's cards, pack and label are reset, the boot is paid into the pot
        /// and the local player's three cards (numbered 1..52) are kept for seeing them.</summary>
        public void OnRoundStart(JSONObject data)
        {
            foreach (GameObject user in AllUsers)
            {
                PlayerDataList seat = user.GetComponent<PlayerDataList>();
                seat.pack.SetActive(false);
                seat.frame.SetActive(false);
                seat.seeblindtxt.gameObject.SetActive(true);
                seat.seeblindtxt.transform.parent.gameObject.SetActive(true);
                seat.seeblindtxt.text = "BLIND";
                // Clears the seat's card-target counter for the new deal.
                seat.toTarget.GetComponent<CardShuffelTrigger>().cnt = 0;
                foreach (GameObject card in seat.myCards)
                {
                    card.SetActive(false);
                    card.GetComponent<Image>().sprite = cardBack;
                }
                seat.myCardNo.Clear();
            }
            // Relies on OnSetPlayerData having placed the local player in the first seat.
            PlayerDataList me = AllUsers[0].GetComponent<PlayerDataList>();
            JSONObject cards = data.GetField("cards");
            for (int i = 0; i < cards.Count; i++)
            {
                // A JSON number's text is its digits, so int.Parse reads the card number directly.
                me.myCardNo.Add(int.Parse(cards[i].ToString()));
            }
            // The boot is deducted locally, while the pot text is the server's total rather than a
            // sum kept here.
            DataManager.Instance.amount -= float.Parse(data.GetField("boot").ToString());
            me.AmountTxt.text = DataManager.Instance.amount.ToString();
            totalAmount_Txt.text = data.GetField("pot").ToString();
            blindCount = 0;
            resultTxt.text = "";
            GameManager.Instance.SeeBtn.SetActive(false);
            GameManager.Instance.progress.SetActive(true);
            // Switching the canvas off and on makes its disable and enable callbacks run again,
            // even when it was already shown.
            if (PlayerPrefs.GetInt("game_mode") == 2)
            {
                VariationManager.Instance.VariationCanvas.SetActive(false);
                VariationManager.Instance.VariationCanvas.SetActive(true);
            }
        }

        public void OnSeen(JSONObject data)
        {
            PlayerDataList seat = Seat(data, "userId");
            if (seat != null)
            {
                seat.seeblindtxt.text = "SEEN";
            }
        }

        /// <summary>Lights the seat whose turn it is; on the local player's turn the action panel opens
        /// at the stake the server asks of that player (doubled once seen).</summary>
        public void OnTurn(JSONObject data)
        {
            bool mine = data.GetField("userId").str == DataManager.Instance.userId;
            foreach (GameObject user in AllUsers)
            {
                PlayerDataList seat = user.GetComponent<PlayerDataList>();
                // One frame lights up, or none if that user id has no seat.
                seat.frame.SetActive(seat.userId == data.GetField("userId").str);
            }
            // The waiting indicator shows on every turn except the local player's.
            CoinChalGenrator.Instance.waitwin.SetActive(!mine);
            // The panel is closed first so it does not stay open once the turn passes on.
            ActionPanel.SetActive(false);
            if (mine)
            {
                ActionPanel.SetActive(true);
                ChalAmountPanel.Instance.bet_amount_txt.text = data.GetField("chalAmount").ToString();
            }
        }

        /// <summary>Another player's chaal flies a coin from that seat to the pot; a pack turns the seat's
        /// cards over. The pot shows the server's total.</summary>
        public void OnMove(JSONObject data)
        {
            // The pot is updated before the seat lookup, so it stays current even for a sender
            // with no seat.
            totalAmount_Txt.text = data.GetField("pot").ToString();
            PlayerDataList seat = Seat(data, "userId");
            if (seat == null)
            {
                return;
            }
            if (data.GetField("isPack").b)
            {
                seat.pack.SetActive(true);
                seat.frame.SetActive(false);
                seat.seeblindtxt.transform.parent.gameObject.SetActive(false);
                foreach (GameObject card in seat.myCards)
                {
                    card.SetActive(false);
                }
            }
            else if (seat.userId != DataManager.Instance.userId)
            {
                // Reached only for another player's chaal. A coin labelled with the stake flies
                // from their card target to the pot over 3 seconds.
                GameObject coin = Instantiate(CoinChalGenrator.Instance.coin, seat.toTarget.transform);
                coin.transform.Find("Text").GetComponent<Text>().text = "₹ " + data.GetField("chalAmount");
                iTween.MoveTo(coin, CoinChalGenrator.Instance.ToTarget.transform.position, 3);
            }
        }

        public void OnSideShowRequest(JSONObject data)
        {
            sideShowTxt.text = data.GetField("name").str + " asks you for a side show";
            sideShowPanel.SetActive(true);
        }

        public void SideShowAnswer(bool accept)
        {
            // Accept and decline share this path, and only the accept flag in the reply differs.
            sideShowPanel.SetActive(false);
            JSONObject answer = new JSONObject();
            answer.AddField("userId", DataManager.Instance.userId);
            answer.AddField("roomId", DataManager.Instance.roomId);
            answer.AddField("accept", accept);
            TestSocketIO.Instance.SendData("sideShowAnswer", answer, "");
        }

        public void OnSideShowResult(JSONObject data)
        {
            // A denied side show turns up no cards and changes no seat.
            if (!data.GetField("accepted").b)
            {
                resultTxt.text = "Side show denied";
                return;
            }
            ShowCards(data.GetField("cards"));
            PlayerDataList winner = Seat(data, "userId");
            resultTxt.text = "Side show: " + winner.playerName + " wins";
        }

        /// <summary>The round's end: the shown hands are turned up, the pot flies to the winner's seat and
        /// is added to the local balance when the local player won.</summary>
        public void OnWinner(JSONObject data)
        {
            ActionPanel.SetActive(false);
            ShowCards(data.GetField("cards"));
            string hand = data.GetField("hand").str;
            // An empty hand drops the suffix. A pot of 300 with hand "Pair" reads "... wins ₹300
            // with Pair".
            resultTxt.text = data.GetField("name").str + " wins ₹" + data.GetField("pot") + (hand == "" ? "" : " with " + hand);
            PlayerDataList winner = Seat(data, "userId");
            // The result text is set even when the winner has no seat; only the coin and the
            // balance need one.
            if (winner == null)
            {
                return;
            }
            winner.frame.SetActive(false);
            // The coin starts at the pot and moves to the winner's card target over 1 second.
            iTween.MoveTo(Instantiate(winCoin, CoinChalGenrator.Instance.ToTarget.transform), winner.toTarget.transform.position, 1);
            if (winner.userId == DataManager.Instance.userId)
            {
                // Only the local winner's balance grows here, since other balances are not
                // tracked.
                DataManager.Instance.amount += float.Parse(data.GetField("pot").ToString());
                winner.AmountTxt.text = DataManager.Instance.amount.ToString();
            }
        }

        void ShowCards(JSONObject cards)
        {
            // cards maps each user id to an array of card numbers. Ids with no seat are skipped.
            foreach (string userId in cards.keys)
            {
                GameObject user = AllUsers.Find(s => s.GetComponent<PlayerDataList>().userId == userId);
                if (user == null)
                {
                    continue;
                }
                PlayerDataList seat = user.GetComponent<PlayerDataList>();
                for (int i = 0; i < seat.myCards.Length; i++)
                {
                    seat.myCards[i].SetActive(true);
                    // Card numbers start at 1, so card 14 shows player_cards[13]. Each array needs
                    // at least as many entries as the seat has card objects.
                    seat.myCards[i].GetComponent<Image>().sprite = GameManager.Instance.player_cards[int.Parse(cards.GetField(userId)[i].ToString()) - 1];
                }
            }
        }

        /// <summary>A chat line shows at the sender's seat; an emoji ("_emogi_:" and its number) shows on
        /// the seat's gift button until GiftSelfDestroy puts the gift back.</summary>
        public void OnChat(JSONObject data)
        {
            PlayerDataList seat = Seat(data, "userId");
            string message = data.GetField("Message").str;
            if (seat == null)
            {
                return;
            }
            if (message.StartsWith("_emogi_:"))
            {
                // The prefix "_emogi_:" is eight characters long, so "_emogi_:3" shows emoji[3].
                seat.Giftimg.sprite = SendGift.instance.emoji[int.Parse(message.Substring(8))];
            }
            else
            {
                // Plain text opens the seat's chat bubble showing the message.
                seat.chat_.SetActive(true);
                seat.chat_txt.text = message;
            }
        }
    }
}
