/*
 * Fetches the list of table stakes (boots) for the player's club, builds one row for each boot
 * that matches the selected Teenpatti variant, and joins a table over the socket when a row is
 * picked. OnEnable sets the header and starts getbootslist, which posts to the server, caches the
 * raw reply in DataManager and hands it to set_bets. set_bets rebuilds the rows under Context and
 * fills betAmount, entryFee and potlimit in server order. Each Play button captures its index into
 * those lists plus the boot id. start_game reads betAmount at that index, so set_bets must have
 * run before any row is clicked, and it stores the index through betIndex, which lives in
 * PlayerPrefs.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace tp
{
    public class BetCoin : MonoBehaviour
    {

        public Button minus_btn, plus_btn;
        public Text Header_txt;
        /// <summary>
        /// Parallel lists with one entry for every boot in the server reply, of all game types and
        /// not only the shown ones, so a row's captured index addresses the same boot in each list.
        /// </summary>
        public List<float> betAmount;
        public List<float> entryFee;
        public List<float> potlimit;
        public Text bet_amount_txt;
        /// <summary>
        /// Set in Awake to the BetCoin that woke last; start_game writes betIndex through it.
        /// </summary>
        public static BetCoin Instance;

        /// <summary>
        /// Header_obj is instantiated once as the column header and Header_bet once for each
        /// matching boot; both are parented to Context, whose children set_bets clears first.
        /// </summary>
        public GameObject Header_bet, Header_obj;
        public Transform Context;
        public GameObject loading;
        /// <summary>
        /// Replaces the Play button image on rows the player cannot afford.
        /// </summary>
        public Sprite add_money_sprite;

        /// <summary>
        /// JSON envelope of the getBoots reply; set_bets builds rows only when status is true, and
        /// result holds the boot entries.
        /// </summary>
        [Serializable]
        public class responcebets

        {
       public bool status;
       public string message;
       public List<boot_data> result;
        }

        /// <summary>
        /// One stake level; the field names must equal the JSON keys for Newtonsoft to fill them.
        /// bm_amount is the boot, bm_startbuyin and bm_maxpot feed entryFee and potlimit, and
        /// bm_gametype is matched against the selected variant.
        /// </summary>
        [Serializable]
        public class  boot_data

        {
            public int bm_id;
            public int bm_amount;
            public int bm_maxpot;
            public int bm_startbuyin;
            public int bm_maxchal;
            public int bm_gametype;
        }
        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Sends club_id and fixed game type fields as a form POST, waits for the reply, and stores
        /// its raw body in DataManager.bootsResponse before passing it to set_bets. No error check
        /// happens here, so set_bets decides from the parsed status alone.
        /// </summary>
        public IEnumerator getbootslist()
        {

            WWWForm form = new WWWForm();
            form.AddField("club_id", GlobalGameManager.instance.GetPlayerPersonalDetails().clubid);
            form.AddField("gametype", "2");
            form.AddField("bm_gametype", "2");

            UnityWebRequest www = UnityWebRequest.Post(TestSocketIO.myIp + "/getBoots", form);

            yield return www.SendWebRequest();

            Debug.LogError("responce boot list = " + www.downloadHandler.text);

            DataManager.Instance.bootsResponse = www.downloadHandler.text;

            set_bets( DataManager.Instance.bootsResponse);

        }

        // Start is called before the first frame update
        void Start()
        {
         
            Debug.LogError("settiong bets "+DataManager.Instance.bootsResponse);

        }

        /// <summary>
        /// Rebuilds the boot rows from a getBoots JSON body. When the body parses to null or status
        /// is false, nothing changes, and the old rows and lists stay in place.
        /// </summary>
        public void set_bets(string data)



        {
         

        

            // Maps the selected variant to the bm_gametype code: NormalTeenpatti 1, AK47 2,
            // Muflish 3, Joker 4. Any other variant keeps 0, and then only boots with bm_gametype
            // 0 get a row.
            int bootGameType = 0;

       

            if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.AK47)
            {
                bootGameType = 2;
            }
            else if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.Muflish)
            {
                bootGameType = 3;
            }
            else if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.NormalTeenpatti)
            {
                bootGameType = 1;
            }else if(GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.Joker)
            {
                bootGameType = 4;
            }

            var result = JsonConvert.DeserializeObject<responcebets>(data);




            if (result != null && result.status)
            {
                // New lists each time, so entries from an earlier reply never mix with the new
                // indices.
                betAmount = new List<float>();
                entryFee = new List<float>();
                potlimit = new List<float>();
                foreach (Transform child in Context)
                {

                  // Destroy takes effect at the end of the frame, so the old rows are still
                  // children while the new ones are added after them.
                  Destroy(child.gameObject);
                }
                int index = 0;

                


                GameObject item_header = Instantiate(Header_obj, Context);

                foreach (boot_data boot_details in result.result)

                {
                   

                    if (boot_details.bm_gametype == bootGameType)
                    {

                        GameObject boot_object = Instantiate(Header_bet, Context);

                        boot_object.transform.Find("Boot_v").GetComponent<Text>().text = boot_details.bm_amount.ToString();
                        // The minimum entry shown is ten times the boot; for example, bm_amount 5
                        // gives 50.
                        boot_object.transform.Find("MIn_entry_v").GetComponent<Text>().text = (boot_details.bm_amount*10).ToString();

                        Debug.LogError("Main wallet = " + GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet);
                        Debug.LogError("entry fee = "+(boot_details.bm_amount*10));

                        // This log compares against mainWallet, while the branch below decides on
                        // gamePoints[0].
                        Debug.Log("compare amount = " + (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet) > boot_details.bm_amount * 10));

                        // The comparison is strictly greater. With gamePoints[0] of "50" and a
                        // boot of 5, the balance equals the entry of 50, so the row gets Add
                        // Money. A non-numeric balance makes float.Parse throw and stops the
                        // rebuild partway.
                        if (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) > boot_details.bm_amount*10)

                        {

                            // Odd positions hide the row background to give alternating stripes;
                            // the position counts every boot in the reply, shown or not.
                            if (index % 2 != 0)
                            {

                                boot_object.GetComponent<Image>().enabled = false;
                            }




                            // Copies are taken on each iteration so each listener keeps its own
                            // values; capturing index directly would give every button the count
                            // it reaches after the loop.
                            int bootIndex = index;
                            int id = boot_details.bm_id;
                        

                            boot_object.transform.Find("play_now_btn").GetComponent<Button>().onClick.AddListener(() => { start_game(bootIndex, id); });

                        }
                        else 
                        {

                            if (index % 2 != 0)
                            {

                                boot_object.GetComponent<Image>().enabled = false;
                            }

                            // Rows the player cannot afford turn the Play button into an Add Money
                            // button that opens the cash screen instead of joining.
                            boot_object.transform.Find("play_now_btn").GetComponent<Image>().sprite = add_money_sprite;

                            boot_object.transform.Find("play_now_btn/Text").GetComponent<Text>().text = "Add Money";

                            boot_object.transform.Find("play_now_btn").GetComponent<Button>().onClick.AddListener(() => { MainMenuController.instance.HandleUiEvents(MainMenuButtonEvent.ADD_CASH); });



                        }


                    }
                        // Added for every boot, matching or not, which keeps these lists aligned
                        // with index so start_game can read betAmount[bootIndex].
                        betAmount.Add(boot_details.bm_amount);
                        entryFee.Add(boot_details.bm_startbuyin);
                        potlimit.Add(boot_details.bm_maxpot);

                        index++;
                    
                 }
               

            }

        }

        /// <summary>
        /// Joins the table at the given position in betAmount, sending the boot id from the server.
        /// </summary>
        public void start_game(int index, int id)
        {
            // Copies the player's profile and first gamePoints balance into DataManager as a
            // RegisterData before joining; avtarId, isLogin and totalGamesPlayed are fixed values.
            DataManager.Instance.amount = float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]);
            DataManager.Instance.token = GlobalGameManager.USER_ID.ToString();

            RegisterData reg = new RegisterData();

            PlayerPersonalDetails player_info = GlobalGameManager.instance.GetPlayerPersonalDetails();

            reg.data = new Data()
            {
                name = player_info.userName,
                avtarId = 1,
                _id = GlobalGameManager.USER_ID.ToString(),
                isLogin = 1,
                amount = float.Parse(player_info.gamePoints[0]),
                email = player_info.emailId,
                password = player_info.password,
                mobile = player_info.mobileNo,
                totalGamesPlayed = 10
            };
            reg.token = GlobalGameManager.USER_ID.ToString();
            reg.success = true;

            DataManager.Instance.setdata(reg);

            // Stored through the PlayerPrefs-backed betIndex; the same index is also saved as
            // betpos below.
            Instance.betIndex = index;
            loading.SetActive(true);

            // Normal games use the join event and game_mode 1; every other variant falls through
            // to joinVariation with game_mode 2.
            if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.NormalTeenpatti)
            {
                PlayerPrefs.SetInt("game_mode", 1);

                JSONObject join_data = new JSONObject();
                join_data.AddField("token", GlobalGameManager.USER_ID);
                join_data.AddField("roomPrice", betAmount[index]);
                join_data.AddField("mybootId", id);

                PlayerPrefs.SetInt("betpos", index);

                TestSocketIO.Instance.SendData("join", join_data, "");
                return;
            }

            // Muflish and any variant not named here send muflis; AK47 and Joker send their own
            // names.
            string variation = "ak47";

            if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.AK47)
            {
                variation = "ak47";
            }
            else if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.Joker)
            {
                variation = "joker";
            }
            else
            {
                variation = "muflis";
            }

            Debug.Log("join varriation calling ");

            PlayerPrefs.SetInt("game_mode", 2);

            JSONObject variation_data = new JSONObject();
            variation_data.AddField("token", GlobalGameManager.USER_ID);
            variation_data.AddField("roomPrice", betAmount[index]);
            variation_data.AddField("mybootId", id);
            variation_data.AddField("v_type", variation);

            PlayerPrefs.SetInt("betpos", index);

            TestSocketIO.Instance.SendData("joinVariation", variation_data, "");

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Backed by PlayerPrefs rather than a field, so the value outlives the scene and app
        /// restarts; it reads 0 before any write.
        /// </summary>
        public int betIndex
        {
            get
            {
                return PlayerPrefs.GetInt("betIndex");
            }

            set
            {
                PlayerPrefs.SetInt("betIndex", value);
            }
        }

        /// <summary>
        /// Moves to the next stake and shows its amount. There is no upper bound check, so stepping
        /// past the last entry of betAmount throws.
        /// </summary>
        public void Increase_BetAmount_BTN()
        {
            betIndex++;
            bet_amount_txt.text = betAmount[betIndex].ToString();
        }

        public void Decrease_BetAmount_BTN()
        {

        }


        /// <summary>
        /// Runs each time the panel is shown, so the header follows the current variant and the
        /// boot list is fetched again on every opening.
        /// </summary>
        public void OnEnable()
        {

            Header_txt.text = "Teenpatti";

            if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.AK47)
            {
                Header_txt.text = "AK47 Teenpatti";
            }
            else if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.Muflish)
            {
                Header_txt.text = "Muflis Teenpatti";
            }
            else if (GlobalGameManager.instance.Teenpatti_GameType == Teenpatti_Games.Joker)
            {
                Header_txt.text = "Joker Teenpatti";
            }

            StartCoroutine(getbootslist());

        }
    }
}
