/*
 * Keeps the signed-in player's profile and settings in PlayerPrefs through wrapper properties,
 * filled either from a RegisterData handed to setdata or from the server's /api/auth/me response
 * read by GetUserData. One instance is published through the static Instance and survives scene
 * loads, so every script shares the same values. OnJoinUser rebuilds playerdata from a socket JSON
 * object, moves to build index 2 if needed and then asks GameManage to seat the players. The two
 * disconnect handlers find the leaving user, reset and remove the matching seat object from
 * GameManage.Instance.AllUsers and append the remaining seats' toTarget to
 * GameManage.Instance.target, with the "DisconnectUserPending" pref written by OnDisconnectUser
 * and emptied by OnDisconnectUserAgain.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
namespace tp {
    public class DataManager : MonoBehaviour
    {
        public Sprite[] avtarSprite;
        /// <summary>
        /// Set in Awake, so the last DataManager to wake is the one other scripts reach.
        /// </summary>
        public static DataManager Instance;
        /// <summary>
        /// Stays null until setdata runs or GetUserData gets a response whose success flag is true.
        /// </summary>
        public RegisterData registerData = null;
        /// <summary>
        /// Overwritten for every player read in OnJoinUser, so it ends up holding the roomId of the
        /// last key in the join data.
        /// </summary>
        public string roomId;
        public int roomPrice;

        public Image profileImg;
       
        [Serializable]
        public class UserData
        {
            public int avtarId, totalGamesPlayed, won, loss, music, sound, vibration, amount, isLogin, isFacebookLogin;
            public string _id, name, email, mobile, password, deviceId;
        }
    
        /// <summary>
        /// Assigning Instance here, rather than in Start, makes it usable by other components'
        /// Start methods; DontDestroyOnLoad keeps this object and its fields alive when OnJoinUser
        /// loads scene 2.
        /// </summary>
        public void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this);
          
        }
        

        #region User Data Assign
        public void Start()
        {
            
            // A missing "isLogin" key reads as 0, so the profile is fetched only when some other
            // code has stored exactly 1 there.
            if(PlayerPrefs.GetInt("isLogin") == 1)
            {
                StartCoroutine(GetUserData());
            }
            
               

        }
        /// <summary>
        /// Each property below reads or writes PlayerPrefs directly with no cached field, so values
        /// persist between sessions and a getter returns its default whenever the key has never
        /// been set.
        /// </summary>
        public string userName
        {
            get
            {
                return PlayerPrefs.GetString("userName", "");
            }
            set
            {
                PlayerPrefs.SetString("userName", value);


            }
        }
        public string userId
        {
            get
            {
                return PlayerPrefs.GetString("userId", "");
            }
            set
            {
                PlayerPrefs.SetString("userId", value);
            }
        }
        public string token
        {
            get
            {
                return PlayerPrefs.GetString("token", "");
            }
            set
            {
                PlayerPrefs.SetString("token", value);
            }
        }
        public int avtarId
        {
            get
            {
                return PlayerPrefs.GetInt("avtarId", 0);
            }
            set
            {
                PlayerPrefs.SetInt("avtarId", value);
            }
        }
        public int totalGamesPlayed
        {
            get
            {
                return PlayerPrefs.GetInt("totalGamesPlayed", 0);
            }
            set
            {
                PlayerPrefs.SetInt("totalGamesPlayed", value);
            }
        }
        public int won
        {
            get
            {
                return PlayerPrefs.GetInt("won", 0);
            }
            set
            {
                PlayerPrefs.SetInt("won", value);
            }
        }
        public int loss
        {
            get
            {
                return PlayerPrefs.GetInt("loss", 0);
            }
            set
            {
                PlayerPrefs.SetInt("loss", value);
            }
        }
        /// <summary>
        /// Music, sound and vibration default to 1 when unset, while the game statistics above
        /// default to 0.
        /// </summary>
        public int music
        {
            get
            {
                return PlayerPrefs.GetInt("music", 1);
            }
            set
            {
                PlayerPrefs.SetInt("music", value);
            }
        }
        public int sound
        {
            get
            {
                return PlayerPrefs.GetInt("sound", 1);
            }
            set
            {
                PlayerPrefs.SetInt("sound", value);
            }
        }
        public int vibration
        {
            get
            {
                return PlayerPrefs.GetInt("vibration", 1);
            }
            set
            {
                PlayerPrefs.SetInt("vibration", value);
            }
        }
        /// <summary>
        /// Stored as a float and read back as 1 when the key is absent, not 0.
        /// </summary>
        public float amount
        {
            get
            {
                return PlayerPrefs.GetFloat("amount", 1);
            }
            set
            {
                PlayerPrefs.SetFloat("amount", value);
            }
        }

        /// <summary>
        /// Filled from the server's mobile field by both setdata and GetUserData.
        /// </summary>
        public string contact
        {
            get
            {
                return PlayerPrefs.GetString("contact", "");
            }
            set
            {
                PlayerPrefs.SetString("contact", value);
            }
        }
        public string email
        {
            get
            {
                return PlayerPrefs.GetString("email", "");
            }
            set
            {
                PlayerPrefs.SetString("email", value);
            }
        }
        #endregion
        /// <summary>
        /// Stores the given response and copies its data fields into the PlayerPrefs properties;
        /// GetUserData repeats the same assignments, so a new profile field has to be added in both
        /// places.
        /// </summary>
        public void setdata(RegisterData register)
        {
            registerData = register;
            userName = registerData.data.name;
            avtarId = registerData.data.avtarId;
            userId = registerData.data._id;
            totalGamesPlayed = registerData.data.totalGamesPlayed;
            won = registerData.data.won;
            loss = registerData.data.loss;
            music = registerData.data.music;
            sound = registerData.data.sound;
            vibration = registerData.data.vibration;
            amount = registerData.data.amount;
            contact = registerData.data.mobile;
            Debug.Log("Second Data From Server for Amount is : " + registerData.data.amount);


        }
        /// <summary>
        /// Coroutine started from Start; it sends the stored token as the bearer value and, on
        /// success, overwrites registerData and the stored profile.
        /// </summary>
        public IEnumerator GetUserData()
        {

            UnityWebRequest www = UnityWebRequest.Get(TestSocketIO.myIp+ "/api/auth/me");
            www.SetRequestHeader("Authorization", "Bearer " + token);
            yield return www.SendWebRequest();
            // UnityWebRequest sets error for connection failures and for HTTP error codes, and in
            // either case the method stops with the stored profile unchanged.
            if (www.error != null)
            {
                Debug.Log("Erro: " + www.error);
                yield break;
            }
            else
            {
                // JsonUtility fills RegisterData by matching field names and leaves unmatched
                // fields at their defaults; a reply with success false only prints a message and
                // changes nothing.
                RegisterData response = JsonUtility.FromJson<RegisterData>(www.downloadHandler.text);
                if (response.success == true)
                {
                    registerData = response;
                    userName = registerData.data.name;
                    avtarId = registerData.data.avtarId;
                    userId = registerData.data._id;
                    totalGamesPlayed = registerData.data.totalGamesPlayed;
                    won = registerData.data.won;
                    loss = registerData.data.loss;
                    music = registerData.data.music;
                    sound = registerData.data.sound;
                    vibration = registerData.data.vibration;
                    amount = registerData.data.amount;
                    contact = registerData.data.mobile;
                    Debug.Log("Second Data From Server for Amount is : " + registerData.data.amount);
                }
                else
                {
                    print("Register Error:::::::::::::::");
                }
            }
        }
        /// <summary>
        /// One entry per seated player as sent by the server; avatarId is kept as the trimmed
        /// string from the JSON, not parsed to a number.
        /// </summary>
        [Serializable]
        public class playerData
        {
            public string name, userId, avatarId, roomId;
            public int seatNo;
            public bool isHaveCard;
        }
        internal int playerNo;
        internal string bootsResponse;
        public List<playerData> playerdata;
        /// <summary>
        /// Expects an object keyed by user id, where each value holds name, avtarId, roomId, seatNo
        /// and an optional cards field; the list is cleared first so it mirrors only this snapshot.
        /// </summary>
        public void OnJoinUser(JSONObject data)
        {
            playerdata.Clear();
            // LoadSceneAsync finishes on a later frame, so when a switch starts here the build
            // index is still not 2 at the final check and OnSetPlayerData is not called from this
            // method.
            if (SceneManager.GetActiveScene().buildIndex != 2)
            {
                SceneManager.LoadSceneAsync(2);
            }
          

            for (int i = 0; i < data.keys.Count; i++)
            {
                // ToString on a JSON string keeps its surrounding quotes, so each value is trimmed
                // of them; a key written as "abc" becomes abc, which is stored as the player's
                // userId.
                string playerUserId = data.keys[i].ToString().Trim('"');
                string name = data.GetField(playerUserId).GetField("name").ToString().Trim('"');
                string avatarId = data.GetField(playerUserId).GetField("avtarId").ToString().Trim('"');
                string roomId = data.GetField(playerUserId).GetField("roomId").ToString().Trim('"');
                this.roomId = roomId;
                int seatNo;
                // int.Parse throws on a non-numeric value, which stops the loop and leaves
                // playerdata holding only the players read so far; a seatNo sent as 3 or "3" both
                // end up as 3.
                seatNo = int.Parse(data.GetField(playerUserId).GetField("seatNo").ToString().Trim('"'));

                // Indexing with i finds the entry just added because the list was cleared and
                // exactly one entry is added per key.
                playerdata.Add(new playerData());
                playerdata[i].avatarId = avatarId;
                playerdata[i].name = name;
                playerdata[i].userId = playerUserId;
                playerdata[i].roomId = roomId;
                playerdata[i].seatNo = seatNo;
                // The field test counts as true when the player's entry has a cards field and
                // false when it has none.
                if (data.GetField(playerUserId).GetField("cards"))
                {
                    print("cards field");
                    playerdata[i].isHaveCard = true;
                }
                else
                {
                    playerdata[i].isHaveCard = false;
                }
                

                Debug.Log("first data");
            }
           

            Debug.Log("calling on seated call start");

            // Checked again because the scene may have been switched above; only when scene 2 is
            // already active does GameManage seat players from playerdata now.
            if (SceneManager.GetActiveScene().buildIndex == 2)
            {
                Debug.Log("calling on seated call");
                GameManage.Instance.OnSetPlayerData();
            }
        }

        /// <summary>
        /// Takes the bare user id; it clears the "DisconnectUserPending" pref only when that id is
        /// found in playerdata, and playerdata itself is left unchanged.
        /// </summary>
        public void OnDisconnectUserAgain(string data)
        {
            string leavingUserId = data;
            for (int i = 0; i < playerdata.Count; i++)
            {
                if (playerdata[i].userId == leavingUserId)
                {
                    Debug.Log("[[[[[[[[[[[[[[[[[[[[[[[[[[[ Player Prefab Cleared");

                    PlayerPrefs.SetString("DisconnectUserPending", "");
                    // For the matching seat the object is hidden and every PlayerDataList field is
                    // reset: text fields to empty, no, seatNo and score to -1, isInGame to false,
                    // card objects deactivated and the card-number lists cleared.
                    for (int j = 0; j < GameManage.Instance.AllUsers.Count; j++)
                    {
                        if (GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().userId == leavingUserId)
                        {
                            GameManage.Instance.AllUsers[j].SetActive(false);
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().userId = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().playerName = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().avtarId = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().roomId = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().no = -1;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().seatNo = -1;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().score = -1;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().isInGame = false;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().playerNameText.text = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().seeblindtxt.text = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().animationImg.SetActive(false);

                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().pack.SetActive(false);
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().frame.SetActive(false);




                            for (int k = 0; k < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCards.Length; k++)
                            {
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCards[k].SetActive(false);
                            }
                            for (int k = 0; k < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtraCards.Length; k++)
                            {
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtraCards[k].SetActive(false);
                            }
                            for (int k = 0; k < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards.Length; k++)
                            {
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards[k].SetActive(false);
                            }
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCardNo.Clear();
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtraCardNo.Clear();
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCard2PattiNo.Clear();
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtra2PattiNo.Clear();
                            // Removes the seat from AllUsers only; the GameObject stays in the
                            // scene, inactive.
                            GameManage.Instance.AllUsers.RemoveAt(j);
                        }
                    }
                }
            }
            // Runs whether or not the id matched and appends each remaining seat's toTarget to
            // target without clearing it first.
            for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
            {
                GameObject seat = GameManage.Instance.AllUsers[i];
                GameManage.Instance.target.Add(seat.GetComponent<PlayerDataList>().toTarget);
            }
        }


        /// <summary>
        /// Takes an object whose "data" field holds the user id and records it as pending before
        /// searching, so the id is stored even if no seated player has it.
        /// </summary>
        public void OnDisconnectUser(JSONObject data)
        {
            string leavingUserId = data.GetField("data").ToString().Trim('"');
            PlayerPrefs.SetString("DisconnectUserPending", leavingUserId);
            Debug.Log("[[[[[[[[[[[[[[[[[[[[[[[[[[[ Player Prefab Added" + PlayerPrefs.GetString("DisconnectUserPending"));


            for (int i = 0; i < playerdata.Count; i++)
            {
                if (playerdata[i].userId == leavingUserId)
                {
                    for (int j = 0; j < GameManage.Instance.AllUsers.Count; j++)
                    {

                        // The seat reset here is the same as in OnDisconnectUserAgain, so a new
                        // PlayerDataList field that must be cleared on disconnect needs to be
                        // added in both handlers.
                        if (GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().userId == leavingUserId)
                        {
                            GameManage.Instance.AllUsers[j].SetActive(false);
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().userId = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().playerName = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().avtarId = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().roomId = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().no = -1;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().seatNo = -1;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().score = -1;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().isInGame = false;
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().playerNameText.text = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().seeblindtxt.text = "";
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().animationImg.SetActive(false);
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().pack.SetActive(false);
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().frame.SetActive(false);

                            for (int k = 0; k < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCards.Length; k++)
                            {
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCards[k].SetActive(false);
                            }
                            for (int k = 0; k < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtraCards.Length; k++)
                            {
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtraCards[k].SetActive(false);
                            }
                            for (int k = 0; k < GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards.Length; k++)
                            {
                                GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().my2PattiCards[k].SetActive(false);
                            }
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCardNo.Clear();
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtraCardNo.Clear();
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myCard2PattiNo.Clear();
                            GameManage.Instance.AllUsers[j].GetComponent<PlayerDataList>().myExtra2PattiNo.Clear();
                            GameManage.Instance.AllUsers.RemoveAt(j);
                        }
                    }
                }
            }
            // As in OnDisconnectUserAgain, this runs even when no seat was removed and appends to
            // target rather than rebuilding it.
            for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
            {
                GameObject seat = GameManage.Instance.AllUsers[i];
                GameManage.Instance.target.Add(seat.GetComponent<PlayerDataList>().toTarget);
            }
        }
    }
}
