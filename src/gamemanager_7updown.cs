/*
 * Drives the client side of a dice betting table: it shows the wallet, the betting countdown, the
 * dice result, the last trumps and the round history, and animates bet coins between seats and bet
 * areas. Its public entry points handle parts of a round, such as onplacebet, oNDICE_RESULT,
 * set_history, update_place_bet_timmer and onWinner_Update, alongside select_bet_amount,
 * click_place_bet and exit. Bets are sent only while the countdown text is visible, which OnEnable
 * hides and update_place_bet_timmer toggles. Coins dropped on a bet area carry a 7updowncoin name
 * prefix so ResetData can find them and sweep them away at the next round.
 */
using DG.Tweening;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class gamemanager_7updown : MonoBehaviour
{ 
    /// <summary>
    /// Opponent seats; ResetData picks among the first five of them, so the list needs at least
    /// five entries.
    /// </summary>
    public List<opponenet_player_scripts> players_opppent_profile;
    public int selected_bet_amount;
    public Text PlaceBet_time_txt;

    /// <summary>
    /// One container per bet type, indexed by type minus one; each needs at least 43 children
    /// because coins land on a random child from index 3 to 42.
    /// </summary>
    public Transform[] type_bets_transform;
    public GameObject Coin_prefab;
    /// <summary>
    /// Coin sprites by amount band, read by getcoinsprite; five entries are expected.
    /// </summary>
    public Sprite[] betsimages;
    /// <summary>
    /// Index 0 is where the local player's coins start; index 1 is the start for unknown bettors
    /// and the target for coins swept back in ResetData.
    /// </summary>
    public Transform[] users;

    private void Start()
    {
        referesh_usercoins();
        online_player_count.text = "Online - " + UnityEngine.Random.Range(100, 500);
        name.text = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;

        // Default bet until select_bet_amount changes it.
        selected_bet_amount = 10;
    }
    public void select_bet_amount(int amount)
    {
        selected_bet_amount = amount;
    }

    public Text online_player_count;
    public Text name;
    public RawImage profile;

    public Sprite[] Cards;
    /// <summary>
    /// One face object per value for the first and second die, ordered from one upward.
    /// </summary>
    public GameObject[] Dice_1, Dice_0;
    public GameObject Dices_prnt;

    public Sprite Back_Card_sprite;

    public Text[] Last_trumps_texts;

    public GameObject history_prefav;
    public Transform history_context;
    public Sprite isandar_sprite;

    // bets 
    public GameObject startbetting;
    public GameObject stopbetting;

    public GameObject andar_animatable_onject, bahar_animatable_onject;

    public GameObject message_pnl;
    public Text coins_user;
    public Text message_txt;

    public Animator dice_staretgameanimation, openbell_animation;
    
    public int trumpcardno;
    internal void onupdate_wallet_amount(float v)
    {
        coins_user.text =v.ToString();
    }

    /// <summary>
    /// Clears every existing history entry, then adds one prefab per record, swapping in the andar
    /// sprite when isAndar contains the character 1.
    /// </summary>
    public void set_history(List<socket_controller_7updown.last_history> data)
    {
        foreach (Transform t in history_context)
        {
            Destroy(t.gameObject);
        }

        foreach (socket_controller_7updown.last_history history in data)
        {
            GameObject g = Instantiate(history_prefav, history_context);
            Debug.Log("isandar = "+history.isAndar);
            if (history.isAndar.Contains("1"))
            {
                g.GetComponent<Image>().sprite = isandar_sprite;
            }

        }
    }
    public void settrumpcard(int cardsindex,int cardno)
    {
        trumpcardno = cardno;
    }
    /// <summary>
    /// Pulses the object twice, growing to 1.05 and back in 0.25 s steps, about one second in all.
    /// </summary>
    public IEnumerator animate_winobject(GameObject gm)
    {
        gm.transform.DOScale(new Vector3(1.05f,1.05f,1.05f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        gm.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f);
        yield return new WaitForSeconds(0.25f);

        Debug.Log("animation playing " + gm.name);
        gm.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        gm.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f);
        yield return new WaitForSeconds(0.25f);
    }

    public int cardcount;
    /// <summary>
    /// Plays the panel's animation, shows it for two seconds and then hides it; the panel is reused
    /// rather than removed.
    /// </summary>
    public IEnumerator start_betting_stop_betting_destroy(GameObject pnl)
    {
        pnl.GetComponent<AnimatableObject>().Animate(true);
        pnl.SetActive(true);
        yield return new WaitForSeconds(2f);
        pnl.SetActive(false);
    }

    /// <summary>
    /// Writes up to ten trump values into Last_trumps_texts, replacing 1, 11, 12 and 13 with A, J,
    /// Q and K; for example 12 shows as Q. The mapped letters are written back into the caller's
    /// list.
    /// </summary>
    public void set_10_History_trump_texts(List <string> lastTrumps)
    {
        for(int i = 0; i < 10 && i < lastTrumps.Count; i++)
        {
            if (lastTrumps[i] == "11")
            {
                lastTrumps[i] = "J";
            }
            if (lastTrumps[i] == "12")
            {
                lastTrumps[i] = "Q";
            }
            if (lastTrumps[i] == "13")
            {
                lastTrumps[i] = "K";
            }
            if (lastTrumps[i] == "1")
            {
                lastTrumps[i] = "A";
            }

            if (lastTrumps.Count > i)
            {
                Last_trumps_texts[i].text = lastTrumps[i];
            }
        }
    }

    /// <summary>
    /// The leave request is sent before the socket disconnects, and then scene 0 is loaded.
    /// </summary>
    public void exit()
    {
        socket_controller_7updown.instance.LeaveTable();
        socket_controller_7updown.instance.socketManager.Socket.Disconnect();
        SceneManager.LoadScene(0);
    }


    /// <summary>
    /// Opens the bell, schedules close_bell to hide the dice later, and shows one face for each
    /// die.
    /// </summary>
    public void oNDICE_RESULT(float[] dices)
    {
        openbell_animation.Play("bell_open_");
        StartCoroutine(close_bell());

        Debug.Log("dice 0 count "+Dice_0.Length);
        Debug.Log("dice 0 count " + Dice_1.Length);


        // Die values are 1-based, so a roll of 4 activates element 3.
        Dice_0[Convert.ToInt32(dices[0] - 1)].SetActive(true);
        Dice_1[Convert.ToInt32(dices[1] - 1)].SetActive(true);
    }
    /// <summary>
    /// Sweeps the previous round's coins off every bet area, then restarts the bell and
    /// start-betting animations.
    /// </summary>
    public void ResetData()
    {
        cardcount = 0;

        foreach (Transform t in type_bets_transform)
        {
            
            foreach (Transform amt in t)
            {
                if (amt.name.Contains("7updowncoin"))
                {
                    // About one coin in three flies to a random opponent among the first five
                    // seats; the rest fly to users[1]. Each is destroyed once its one-second tween
                    // ends.
                    if (UnityEngine.Random.Range(0, 3) == 1)
                    {
                        int seat = UnityEngine.Random.Range(0, 5);

                        amt.DOMove(players_opppent_profile[seat].transform.position, 1f);

                        Destroy(amt.gameObject, 1f);
                    }
                    else
                    {
                        amt.DOMove(users[1].position, 1f);
                        Destroy(amt.gameObject, 1f);
                    }
                }
            }

        }
        
        dice_staretgameanimation.Play("bell");
        StartCoroutine(start_betting_stop_betting_destroy(startbetting));
    }

    public void referesh_usercoins() {
        coins_user.text = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
    }
    /// <summary>
    /// Rejects a bet above the game points with a message; otherwise, only while the countdown is
    /// shown, deducts the amount from both mainWallet and gamePoints[0] locally before sending the
    /// bet.
    /// </summary>
    public void click_place_bet(int type)
    {
        if( selected_bet_amount > float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]))
        {
            message_pnl.SetActive(true);
            message_txt.text = "insufficient balance.";
            return;
        }

        if (PlaceBet_time_txt.gameObject.active)
        {
            GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet) - selected_bet_amount).ToString();
            GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0] = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) - selected_bet_amount).ToString();
            referesh_usercoins();
            socket_controller_7updown.instance.Place_bet(selected_bet_amount.ToString(), type.ToString());
        }
    }

    /// <summary>
    /// Spawns a coin for a bet of type 1 to 3 and flies it to a random spot in that type's area;
    /// types 4 and up are ignored.
    /// </summary>
    public void onplacebet(int userid , int betamount , int type)
    {
        if (type < 4)
        {
            if (userid == GlobalGameManager.USER_ID)
            {
                // The coin starts at the player's own spot, a matching opponent's seat, or
                // users[1] for anyone else, then is reparented to the bet area so ResetData can
                // find it.
                GameObject g = Instantiate(Coin_prefab, users[0]);
                // The prefix in this name is what ResetData matches on.
                g.name = "7updowncoin@" + betamount;
                g.GetComponent<Image>().sprite = getcoinsprite(betamount);
                g.transform.parent = type_bets_transform[type - 1];
                int spot = UnityEngine.Random.Range(3, 43);
                DG.Tweening.ShortcutExtensions.DOMove(g.transform, type_bets_transform[type-1].GetChild(spot).position, 1f, false);

            }else if(players_opppent_profile.Exists(k => int.Parse(k.userid) == userid))
            {
              GameObject g = Instantiate(Coin_prefab, players_opppent_profile.Find(k => int.Parse( k.userid) == userid).gameObject.transform);
                g.name = "7updowncoin@" + betamount;
                g.GetComponent<Image>().sprite = getcoinsprite(betamount);
                g.transform.parent = type_bets_transform[type - 1];
                int spot = UnityEngine.Random.Range(3, 43);
                DG.Tweening.ShortcutExtensions.DOMove(g.transform, type_bets_transform[type - 1].GetChild(spot).position, 1f, false);
            }
            else
            {
                GameObject g = Instantiate(Coin_prefab, users[1]);
                g.name = "7updowncoin@" + betamount;
                g.GetComponent<Image>().sprite = getcoinsprite(betamount);
                g.transform.parent = type_bets_transform[type - 1];
                int spot = UnityEngine.Random.Range(3, 43);
                DG.Tweening.ShortcutExtensions.DOMove(g.transform, type_bets_transform[type - 1].GetChild(spot).position, 1f, false);
            }
        }
    }

    /// <summary>
    /// Only the local player's winnings change the stored points; other winners are ignored.
    /// </summary>
    public void onWinner_Update(int userid, int betamount)
    {
        if (userid == GlobalGameManager.USER_ID)
        {
            GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0] = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) + betamount).ToString();
            referesh_usercoins();
        }
    }

    /// <summary>
    /// Chooses a coin sprite by amount band: up to 10, 50, 100, 1000, then anything larger; for
    /// example 75 uses betsimages[2].
    /// </summary>
    public Sprite getcoinsprite(int amt) {

        if(amt <= 10)
        {
            return betsimages[0];

        }else if(amt <= 50)
        {
            return betsimages[1];

        }else if(amt <= 100)
        {
            return betsimages[2];

        }else if(amt <= 1000)
        {
            return betsimages[3];
        }
        else
        {
            return betsimages[4];
        }
    }
    #region Instance
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened manager.
    /// </summary>
    public static gamemanager_7updown instance;
    private void Awake()
    {
        instance = this;
    }
    #endregion

    // On user profile download completed
    public void OnUserProfileDownloaded(Texture2D userProfileSprite)
    {
    }

    /// <summary>
    /// // connect to server and download image as byte array and creates a texture and returns to servealso
    /// </summary>
    /// <param name="imageUrl"> server image url</param>
    /// <param name="imageName"> name of the image /too set to its asset name</param>
    /// <returns></returns>
    private IEnumerator WaitAndDownloadImage(string imageUrl, string imageName, Action<Texture2D> callBackMathod)
    {
        WWW www = new WWW(imageUrl);// storing the webrequest
        yield return www;// waitting for webrequest to get ddownloaded
        // On failure the callback receives null; on success the image is copied into a new RGB24
        // texture without mipmaps, named imageName, and passed on.
        if (www.texture == null)
        {
            Debug.LogError("Error while downloading opponent profile picture ...");
            if (callBackMathod != null)
            {
                callBackMathod(null);
            }
        }
        else
        {
            Texture2D tex = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(tex);
            tex.name = imageName;
            if (callBackMathod != null)
            {
                callBackMathod(tex);
            }
        }
        // The request is disposed only after the callback has run.
        www.Dispose();//postclean WWW data
    }

    /// <summary>
    /// Hides the countdown so click_place_bet refuses bets until a timer update shows it.
    /// </summary>
    private void OnEnable()
    {
        PlaceBet_time_txt.gameObject.SetActive(false);
    }

    /// <summary>
    /// While isshow is true, shows the remaining seconds, such as Place Bet : 5s; when false,
    /// flashes the stop-betting panel and hides the countdown, which closes betting.
    /// </summary>
    public void update_place_bet_timmer(int time , bool isshow)
    {
        if (isshow)
        {
            PlaceBet_time_txt.gameObject.SetActive(true);
            PlaceBet_time_txt.text = "Place Bet : " + time + "s";
        }
        else
        {
            StartCoroutine(start_betting_stop_betting_destroy(stopbetting));
            PlaceBet_time_txt.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Keeps the roll on screen for three seconds, closes the bell, then after one more second
    /// hides every die face so the next roll starts clean.
    /// </summary>
    public IEnumerator close_bell()
    {
        yield return new WaitForSeconds(3f);

        openbell_animation.Play("bell_close");
        yield return new WaitForSeconds(1f);

        foreach (GameObject g in Dice_0)
        {
            g.gameObject.SetActive(false);
        }
        
        
        foreach (GameObject g in Dice_1)
        {
            g.gameObject.SetActive(false);
        }



    }
    private void Update()
    {
    }
}

/// <summary>
/// Serializable record of a player's id, name, picture and scene object.
/// </summary>
[Serializable]
public class PLayer_data_7updown
{
    public string userid;
    public string name;   
    public Sprite profile;
    public GameObject game_object;
}
