/*
 * Runs the client side of one table: socket callbacks set the trump, deal cards onto the two
 * sides, spawn chips for bets and update the timer, history and wallet text, while button handlers
 * pick a chip value, place bets or leave. Chips are plain UI objects whose name carries the
 * amount, so ResetData can read the bets back from the scene at round end. The round relies on
 * this order: the trump arrives before any dealt card, onWinner_Update arrives before ResetData,
 * and ResetData clears cards and chips and then shows the start-betting panel. The static instance
 * is set in Awake so other scripts can reach this screen.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// Serializable so Unity can show and store a player's id, name, picture and scene object as one
/// record.
/// </summary>
[System.Serializable]
public class PLayer_data_andar_bahar
{
    public string userid;
    public string name;
    public Sprite profile;
    public GameObject game_object;
}
/// <summary>
/// Serializable bet record with every value kept as a string: table, amount, side and user.
/// </summary>
[System.Serializable]
public class Place_bet_andar_bahar
{
    public string tableId;
    public string betamt;
    public string bettype;
    public string userId;
}

public class gamemanager_andebhr : MonoBehaviour
{
    /// <summary>
    /// Opponent seats. The chip sweep in ResetData picks indexes 0 to 4, so it needs at least five
    /// entries.
    /// </summary>
    public List<opponenet_player_scripts> players_opppent_profile
        ;

    public int selected_bet_amount;
    public Text PlaceBet_time_txt;
    public Image Joker_img;
    public Text Joker_card_count;
    /// <summary>
    /// Bet areas. Index 0 pulses on an andar match and index 1 on a bahar match, and bet types 1
    /// and 2 map to them through type - 1.
    /// </summary>
    public Transform[] type_bets_transform;
    public GameObject Coin_prefab;
    public Sprite[] betsimages;
    /// <summary>
    /// Chip anchors: users[0] is the local player's seat, and users[1] stands for any bettor not
    /// found among the opponent seats.
    /// </summary>
    public Transform[] users;
    public Text online_player_count, name;
    public RawImage profile;
    public Sprite[] Cards;
    public GameObject Card_prefab;
    public Transform Andrcardcontext,Baharcardcontext;
    public Sprite Back_Card_sprite;
  

   public Text[] Last_trumps_texts;
    public GameObject history_prefav;
    public Transform history_context;
    public Sprite isandar_sprite;
    public GameObject startbetting, stopbetting, andar_animatable_onject,bahar_animatable_onject;


    public GameObject message_pnl;
    public Text coins_user;
    public Text message_txt;
    /// <summary>
    /// Rank of the current trump, compared with each dealt card's cardno to detect the match.
    /// </summary>
    public int trumpcardno;

    /// <summary>
    /// Number of cards dealt this round across both sides. Only ResetData zeroes it.
    /// </summary>
    public int cardcount=0;







    public static gamemanager_andebhr instance;
    void Start()
    {
        // The balance text starts from gamePoints[0] and is later replaced by
        // onupdate_wallet_amount.
        coins_user.text = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]; referesh_usercoins();
       


        // Random.Range with ints excludes the upper bound, so this shows a figure from 100 to 499.
        online_player_count.text = "Online - " + UnityEngine.Random.Range(100, 500);
        name.text = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;
        profile.texture = GlobalGameManager.playerProfileImage;
        // Default chip of 10, so a bet placed before any chip button is clicked uses the smallest
        // value.
        selected_bet_amount = 10;
    }

    public void select_bet_amount(int amount)
    {
        selected_bet_amount = amount;
    }
    /// <summary>
    /// Rebuilds the history strip from scratch. An entry whose isAndar text contains "1" gets the
    /// andar sprite, and every other entry keeps the prefab's default sprite.
    /// </summary>
    public void set_history(List<Socket_Controller_andar_bahar.last_history> data)
    {
        foreach (Transform ele in history_context)
        {
            Destroy(ele.gameObject);
        }
        foreach (var item in data)
        {
            GameObject g = Instantiate(history_prefav, history_context);
            Debug.Log("isandar = "+item.isAndar);


            if (item.isAndar.Contains("1"))
            {
                g.GetComponent<Image>().sprite = isandar_sprite;
            }
        }
    }

    /// <summary>
    /// cardsindex picks the sprite, while cardno is the rank compared later. Only the counter text
    /// is reset here, and the cardcount field is zeroed in ResetData.
    /// </summary>
    public void settrumpcard(int cardsindex,int cardno)
    {
        trumpcardno = cardno;
        Joker_img.sprite = Cards[cardsindex];
        Joker_card_count.text = "0";
    }
    /// <summary>
    /// Coroutine that must be run with StartCoroutine. It shows the card back for 0.25 s, swaps in
    /// the face at the midpoint of the 0.5 s rotate tween, and then increments the shared card
    /// counter.
    /// </summary>
    public IEnumerator add_bahat_card(int cardsindex,int cardno)
    {
        SoundManager.instance.PlayCardMoveSound();

        Debug.Log("bahar matching cards = trump = " + trumpcardno + " card mo = " + cardno);
        // On a match the side label and bet area pulse in their own coroutines, so the card
        // animation below continues at the same time.
        if (trumpcardno == cardno)
        {
            Debug.Log("bahar matched");
            // animation
            StartCoroutine(animate_winobject(bahar_animatable_onject));
            StartCoroutine(animate_winobject(type_bets_transform[1].gameObject));
        }
        Debug.Log(cardsindex);
        GameObject gm = Instantiate(Card_prefab, Baharcardcontext);
        gm.GetComponent<UnityEngine.UI.Image>().sprite = Back_Card_sprite;
        gm.transform.DORotate(new Vector3(0,0,0),0.5f);
        yield return new WaitForSeconds(0.25f);
        gm.GetComponent<UnityEngine.UI.Image>().sprite = Cards[cardsindex];
        yield return new WaitForSeconds(0.25f);
        gm.transform.rotation =new Quaternion(0, 0, 0, 0);
        cardcount = cardcount + 1;
        Joker_card_count.text = cardcount.ToString();
    }
    /// <summary>
    /// Pulses an object twice to 105% scale and back, 0.25 s per step, which takes 1 s in total.
    /// Each wait matches its tween length, so the steps do not overlap.
    /// </summary>
    public IEnumerator animate_winobject(GameObject gm)
    {
        gm.transform.DOScale(new Vector3(1.05f,1.05f,1.05f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        gm.transform.DOScale(new Vector3(1f,1f,1f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        Debug.Log("animation playing "+gm.name);
        gm.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        gm.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f);
        yield return new WaitForSeconds(0.25f);

    }
    /// <summary>
    /// Shows a start or stop banner for 2 s and then only deactivates it. The object is kept for
    /// reuse.
    /// </summary>
    public IEnumerator start_betting_stop_betting_destroy(GameObject pnl)
    {
        pnl.GetComponent<AnimatableObject>().Animate(true);
        pnl.SetActive(true);
        yield return new WaitForSeconds(2);
        pnl.SetActive(false);
    }


    /// <summary>
    /// Mirrors add_bahat_card but deals into the andar container and pulses bet area 0 on a match.
    /// </summary>
    public IEnumerator add_andar_card(int cardsindex,int cardno)
    {
        SoundManager.instance.PlayCardMoveSound();

        Debug.Log(" andar matching cards = trump = " + trumpcardno + " card mo = " + cardno);
        if (trumpcardno== cardno)
        {
            Debug.Log(" andar matched");
            // animation
            StartCoroutine(animate_winobject(andar_animatable_onject));
            StartCoroutine(animate_winobject(type_bets_transform[0].gameObject));
        }
        GameObject gm = Instantiate(Card_prefab, Andrcardcontext);
        gm.GetComponent<UnityEngine.UI.Image>().sprite = Back_Card_sprite;
        gm.transform.DORotate(new Vector3(0, 0, 0), 0.5f);
        yield return new WaitForSeconds(0.25f);
        gm.GetComponent<UnityEngine.UI.Image>().sprite = Cards[cardsindex];
        yield return new WaitForSeconds(0.25f);
        gm.transform.rotation = new Quaternion(0, 0, 0, 0);
        cardcount = cardcount + 1;
        Joker_card_count.text = cardcount.ToString();
    }
    /// <summary>
    /// Fills up to ten labels and stops early when the list is shorter. Ranks 1, 11, 12 and 13
    /// become A, J, Q and K, so "12" becomes "Q" while "7" stays "7". The caller's list is changed
    /// in place.
    /// </summary>
    public void set_10_History_trump_texts(List<string> lastTrumps)
    {
        for (int i = 0; i < 10; i++)
        {
            if (lastTrumps.Count <= i) break;

            if (lastTrumps[i]=="11")   { lastTrumps[i] = "J"; }
            if (lastTrumps[i] == "12") { lastTrumps[i] = "Q"; }
            if (lastTrumps[i] == "13") { lastTrumps[i] = "K"; }
            if (lastTrumps[i] == "1") { lastTrumps[i] = "A"; }


            if (lastTrumps.Count>i)
            Last_trumps_texts[i].text = lastTrumps[i];
        }
    }
   
    /// <summary>
    /// Leaves the table while the controller still exists. Unity's Destroy takes effect only at the
    /// end of the frame, so the instance is still usable for Disconnect below, before scene 0
    /// loads.
    /// </summary>
    public void exit()
    {
        Socket_Controller_andar_bahar.instance.LeaveTable();
        Destroy(GlobalGameManager.instance.gameObject);
        if (SocketIO_tp.SocketIOComponent.instance != null)
            Destroy(SocketIO_tp.SocketIOComponent.instance.gameObject);
        if (tp.TestSocketIO.Instance != null)
            Destroy(tp.TestSocketIO.Instance.gameObject);
        if (tp.DataManager.Instance != null)
            Destroy(tp.DataManager.Instance.gameObject);
        Destroy(Socket_Controller_andar_bahar.instance.gameObject);
        Socket_Controller_andar_bahar.instance.socketManager.Socket.Disconnect();
        SceneManager.LoadScene(0);
    }
    /// <summary>
    /// Ends the round: clears the dealt cards, returns the local winnings as chips taken from the
    /// table, sends every other chip off to other seats and then shows the start-betting banner.
    /// </summary>
    public void ResetData()
    {
        cardcount = 0;
        Joker_card_count.text = cardcount.ToString();
        List<GameObject> gms = new List<GameObject>();


       
        // destroy cards
        foreach (Transform ele in Andrcardcontext)
        {
            Destroy(ele.gameObject);
        }
        foreach (Transform ele in Baharcardcontext)
        {
            Destroy(ele.gameObject);
        }

        // One pool per chip value, named by the value it holds.
        List<GameObject> coins_10 = new List<GameObject>();
        List<GameObject> coins_50 = new List<GameObject>();
        List<GameObject> coins_100 = new List<GameObject>();
        List<GameObject> coins_1000 = new List<GameObject>();
        List<GameObject> coins_5000 = new List<GameObject>();

        foreach (var item in type_bets_transform)
        {
            foreach (Transform ele2 in item)
            {
                if (ele2.name.Contains("andrbaharcoin"))
                {
                    // The amount is read back from the chip name: "andrbaharcoin@100_b" splits on
                    // '@' to "100_b" and then on '_' to "100". Amounts other than the five values
                    // go into no pool, but the sweep below still removes them.
                    int coin_amount = Convert.ToInt32(ele2.name.Split('@')[1].Split('_')[0]);
                    Debug.Log("bet_amount data add = " + coin_amount);
                    if (coin_amount == 10) { coins_10.Add(ele2.gameObject); }
                    else if (coin_amount == 50) { coins_50.Add(ele2.gameObject); }
                    else if (coin_amount == 100) { coins_100.Add(ele2.gameObject); }
                    else if (coin_amount == 1000) { coins_1000.Add(ele2.gameObject);  }
                    else if (coin_amount == 5000) { coins_5000.Add(ele2.gameObject); }
                }
            }
        }
        // The winnings are consumed here and zeroed, so they must arrive through onWinner_Update
        // before this call. Otherwise no chips return to the player.
        int reset_bet_amount = winning_amount;
        winning_amount = 0;
        Debug.LogError("reset_bet_amount = " + reset_bet_amount);
        // Works greedily from the largest value down and takes at most the chips present in each
        // pool. With 1160 and pools of two 1000s, three 100s, no 50s and five 10s, the steps give
        // 1000 (left 160), then 100 (left 60), then no 50s, then all five 10s (left 10).
        if (reset_bet_amount >= 5000)
        {
            int no_of_coin = reset_bet_amount / 5000;
            if (no_of_coin < coins_5000.Count)
            {
                reset_bet_amount = reset_bet_amount - (no_of_coin * 5000);
                gms.AddRange(coins_5000.GetRange(0, no_of_coin));
            }
            else
            {
                reset_bet_amount = reset_bet_amount - (coins_5000.Count * 5000);
                gms.AddRange(coins_5000.GetRange(0, coins_5000.Count));
            }
        }
        if (reset_bet_amount >= 1000)
        {
            int no_of_coin = reset_bet_amount / 1000;
            if (no_of_coin < coins_1000.Count)
            {
                reset_bet_amount = reset_bet_amount - (no_of_coin * 1000);
                gms.AddRange(coins_1000.GetRange(0, no_of_coin));
            }
            else
            {
                reset_bet_amount = reset_bet_amount - (coins_1000.Count * 1000);
                gms.AddRange(coins_1000.GetRange(0, coins_1000.Count));
            }
        }
        if (reset_bet_amount >= 100)
        {
            int no_of_coin = reset_bet_amount / 100;
            if (no_of_coin < coins_100.Count)
            {
                reset_bet_amount = reset_bet_amount - (no_of_coin * 100);
                gms.AddRange(coins_100.GetRange(0, no_of_coin));
            }
            else
            {
                reset_bet_amount = reset_bet_amount - (coins_100.Count * 100);
                gms.AddRange(coins_100.GetRange(0, coins_100.Count));
            }
        }
        if (reset_bet_amount >= 50)
        {
            int no_of_coin = reset_bet_amount / 50;
            if (no_of_coin < coins_50.Count)
            {
                reset_bet_amount = reset_bet_amount - (no_of_coin * 50);
                gms.AddRange(coins_50.GetRange(0, no_of_coin));
            }
            else
            {
                reset_bet_amount = reset_bet_amount - (coins_50.Count * 50);
                gms.AddRange(coins_50.GetRange(0, coins_50.Count));
            }
        }
        if (reset_bet_amount >= 10)
        {
            int no_of_coin = reset_bet_amount / 10;
            if (no_of_coin < coins_10.Count)
            {
                reset_bet_amount = reset_bet_amount - (no_of_coin * 10);
                gms.AddRange(coins_10.GetRange(0, no_of_coin));
                coins_10.RemoveRange(0, no_of_coin);
            }
            else
            {
                reset_bet_amount = reset_bet_amount - (coins_10.Count * 10);
                gms.AddRange(coins_10.GetRange(0, coins_10.Count));
                coins_10.RemoveAll(x => true);
            }
        }
        // A remainder of 1 to 9 that is still owed costs one extra 10 chip, if one is left.
        if ((reset_bet_amount < 10) && coins_10.Count > 0 && reset_bet_amount != 0)
        {
            gms.Add(coins_10[0]);
        }
        Debug.Log("Gms COunt = " + gms.Count);
        foreach (var item in gms)
        {
            // Reparenting to users[0] also takes these chips out of the bet areas, so the sweep
            // below does not send them elsewhere. Destroy waits 1.2 s so the 1 s tween finishes
            // first.
            item.transform.SetParent(users[0]);
            item.transform.DOMove(users[0].transform.position, 1f);
            Destroy(item.gameObject,1.2f);
        }
        foreach (var item in type_bets_transform)
        {
            foreach (Transform ele in item)
            {
               
                if (ele.name.Contains("andrbaharcoin"))
                {
                    // Random index
                    if (UnityEngine.Random.Range(0, 3) == 1)
                    {
                        int _index = UnityEngine.Random.Range(0, 5);
                        ele.DOMove(players_opppent_profile[_index].transform.position, 1f);
                        Destroy(ele.gameObject, 1.2f);
                    }
                    else
                    {
                        ele.DOMove(users[1].transform.position, 1f);
                        Destroy(ele.gameObject, 1.2f);
                    }
                  
                }
            }
        }
        StartCoroutine(start_betting_stop_betting_destroy(startbetting));
    }
    public void referesh_usercoins()
    {
        coins_user.text = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
    }

    /// <summary>
    /// type is 1-based (1 or 2). The bet is refused when the chip exceeds the displayed points
    /// balance.
    /// </summary>
    public void click_place_bet(int type)
    {
        
        if (selected_bet_amount >  float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]))
        {
            message_pnl.SetActive(true);
            message_txt.text = "insufficient balance.";
            return; 
        }


        // The timer label doubles as the betting-open flag. OnEnable hides it and
        // update_place_bet_timmer shows or hides it, so clicks outside the betting window do
        // nothing.
        if (PlaceBet_time_txt.gameObject.active)
        {
            GameObject g = Instantiate(Coin_prefab, users[0]);
            // This name format is what ResetData parses later to count the chip's value.
            g.name = "andrbaharcoin@" + selected_bet_amount + "_b";
            g.GetComponent<Image>().sprite = getcoinsprite(selected_bet_amount);
            g.transform.parent = type_bets_transform[type - 1];
            // Picks one of the area's first 20 children as the landing spot, so each bet area must
            // hold at least 20 children.
            int index = UnityEngine.Random.Range(0, 20);
            g.transform.DOMove(type_bets_transform[type - 1].GetChild(index).position, 1f);

            // Deducts the bet from mainWallet and the shown balance locally before the server is told about it.
            GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet) - (selected_bet_amount)).ToString();
            GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0] = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) - selected_bet_amount).ToString();
            referesh_usercoins();
            Socket_Controller_andar_bahar.instance.Place_bet(selected_bet_amount.ToString(), type.ToString());
        }
    }
    // update oppenenet coins
    public void onplacebet(int userid,int betamount,int type)
    {
        GetComponent<AudioSource>().Play();
        // The local user's own bets are skipped because click_place_bet has already spawned that
        // chip.
        if (userid != GlobalGameManager.USER_ID)
        {
           
            // Opponent ids are stored as strings and parsed for the match, so a non-numeric id
            // makes int.Parse throw. A bettor with no matching seat gets a chip from users[1].
            if (players_opppent_profile.Exists(x => int.Parse(x.userid) == userid))
            {
                GameObject coingm= Instantiate(Coin_prefab, players_opppent_profile.Find(x => int.Parse(x.userid) == userid).gameObject.transform);
                coingm.name = "andrbaharcoin@" + betamount + "_b";
                coingm.GetComponent<Image>().sprite = getcoinsprite(betamount);
                coingm.transform.parent = type_bets_transform[type - 1];
                int index = UnityEngine.Random.Range(0, 20);
                coingm.transform.DOMove(type_bets_transform[type - 1].GetChild(index).position, 1f);
            }
            else
            {
                GameObject g = Instantiate(Coin_prefab, users[1]);
                g.name = "andrbaharcoin@" + betamount + "_b";
                g.GetComponent<Image>().sprite = getcoinsprite(betamount);
                g.transform.parent = type_bets_transform[type - 1];
                int index = UnityEngine.Random.Range(0, 20);
                g.transform.DOMove(type_bets_transform[type - 1].GetChild(index).position, 1f);
            }
        }

        }
    
   public int winning_amount;
    /// <summary>
    /// Only the local user's win is stored and added to the shown balance, and ResetData later turns it
    /// into returning chips.
    /// </summary>
    public void onWinner_Update(int userid, int betamount)
    {
        GetComponent<AudioSource>().Play();
        if (userid == GlobalGameManager.USER_ID)
        {
            winning_amount = betamount;
            Debug.LogError("winning amount = " + winning_amount);
            GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0] = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) + betamount).ToString();
            referesh_usercoins();
        }
    }
   
    
    /// <summary>
    /// Picks the chip image by upper bound: 7 uses image 0, 75 uses image 2, 1000 uses image 3, and
    /// anything above 1000 uses image 4.
    /// </summary>
    public Sprite getcoinsprite(int amt)
    {
        if (amt <= 10) { return betsimages[0]; }
        if (amt <= 50) { return betsimages[1]; }
        if (amt <= 100) { return betsimages[2]; }
        if (amt <= 1000) { return betsimages[3]; }
        { return betsimages[4]; }
    }

   
    /// <summary>
    /// Awake runs before any Start, so other scripts see the instance as soon as they start.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }
    public void OnUserProfileDownloaded(Texture2D userProfileSprite)
    {

    }
    /// <summary>
    /// Downloads an image and copies it into a new RGB24 texture named imageName, then passes the
    /// texture, or null on failure, to the callback and disposes of the request.
    /// </summary>
    private IEnumerator WaitAndDownloadImage(string imageUrl, string imageName, System.Action<Texture2D> callBackMathod)
    {
        WWW www = new WWW(imageUrl);
        yield return www;
        if (www.texture != null)
        {
            Texture2D texture = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(texture);
            texture.name = imageName;
            callBackMathod?.Invoke(texture);
        }
        else
        {
            Debug.LogError("Error while downloading opponent profile picture ...");
            callBackMathod?.Invoke(null);
        }
        www.Dispose();
    }




    /// <summary>
    /// Hiding the timer here keeps betting closed until the first timer update arrives.
    /// </summary>
    private void OnEnable()
    {
        PlaceBet_time_txt.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// When isshow is true the timer reads, for example, "Place Bet : 15s". When it is false,
    /// betting closes and the stop banner shows for 2 s.
    /// </summary>
    public void update_place_bet_timmer(int time,bool isshow)
    {
        if (isshow) { PlaceBet_time_txt.gameObject.SetActive(true); PlaceBet_time_txt.text = "Place Bet : " + time + "s"; }
        else
        {
            StartCoroutine(start_betting_stop_betting_destroy(stopbetting));
            PlaceBet_time_txt.gameObject.SetActive(false);
        }
    }



    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Replaces the balance text with the value sent in, formatted with float.ToString.
    /// </summary>
    internal void onupdate_wallet_amount(float v)
    {
        coins_user.text = v.ToString();
        
    }
}
