using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    /// <summary>
    /// The table: seats the players of DataManager.playerdata around the table with the local player
    /// in the first seat, and keeps the seated players' objects in AllUsers and their card targets in
    /// target.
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

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            OnSetPlayerData();
        }

        public void OnSetPlayerData()
        {
            AllUsers.Clear();
            target.Clear();
            List<DataManager.playerData> players = DataManager.Instance.playerdata;
            DataManager.playerData me = players.Find(p => p.userId == DataManager.Instance.userId);
            int mySeat = me == null ? 0 : me.seatNo;
            for (int i = 0; i < seats.Length; i++)
            {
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
                AllUsers.Add(seats[i]);
                target.Add(seat.toTarget);
            }
        }

        public float EntryFee()
        {
            return BetCoin.Instance.entryFee[PlayerPrefs.GetInt("betpos")];
        }
    }
}
