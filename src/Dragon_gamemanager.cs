/*
 * Runs the table screen of a two-sided card betting round, with a Dragon side and a Tiger side. It
 * shows the player's name, photo and balance, and draws coins onto the bet areas for the local
 * player and for others. It deals face-down cards, flips them to the values it receives, and shows
 * dice, a win history and trump labels. The balance is a string in GlobalGameManager's player
 * details (gamePoints[0]); it is parsed, changed and written back on bets and wins, then copied
 * into coins_user. Each coin stores its value in its object name, "andrbaharcoin@<amount>_b", and
 * ResetData reads it back to choose which coins fly to the player.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using tp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene-level controller whose public and internal methods each handle one round event, such as a
/// bet, a winner, dice, card values or the timer. They share the card slots, the bet areas and the
/// winning_amount field.
/// </summary>
public class Dragon_gamemanager : MonoBehaviour
{
    /// <summary>
    /// Opponent seats, looked up by their string userid in onplacebet. ResetData picks a random
    /// index from 0 to 4, so the list needs at least five entries.
    /// </summary>
    public List<opponenet_player_scripts> players_opppent_profile;

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened manager.
    /// </summary>
    public static Dragon_gamemanager instance;
    /// <summary>
    /// Stake used by click_place_bet. Start sets it to 10 and select_bet_amount changes it.
    /// </summary>
    public int selected_bet_amount;
    /// <summary>
    /// Whether this text's object is active is also the open-betting flag checked by
    /// click_place_bet. OnEnable hides it and update_place_bet_timmer shows or hides it.
    /// </summary>
    public Text PlaceBet_time_txt;
    /// <summary>
    /// Bet areas indexed by bet type minus one. Their children include slot markers used as coin
    /// targets, and placed coins are parented here too.
    /// </summary>
    public Transform[] type_bets_transform;
    public GameObject Coin_prefab;
    /// <summary>
    /// Five coin sprites, picked by amount tier in getcoinsprite.
    /// </summary>
    public Sprite[] betsimages;
    /// <summary>
    /// users[0] is where the local player's coins spawn and where winnings return. users[1] is
    /// where coins from unseated bettors come from and where leftover coins go in ResetData.
    /// </summary>
    public Transform[] users;
    public Text online_player_count;
  
    public Text name;
    public RawImage profile;
    /// <summary>
    /// Card faces indexed by card value minus one.
    /// </summary>
    public Sprite[] Cards;
    /// <summary>
    /// Each die's face objects are indexed by face value minus one, so index 0 shows a one.
    /// </summary>
    public GameObject[] Dice_1;
    public GameObject[] Dice_0;
    public GameObject Dices_prnt;
    public Sprite Back_Card_sprite;
    public Text[] Last_trumps_texts;
    public GameObject dragon_history_prefav;
    public GameObject Tiger_history_prefav;
    public Transform history_context;
    public Sprite isandar_sprite;
    public GameObject startbetting;
    public GameObject stopbetting;
    public GameObject andar_animatable_onject,bahar_animatable_onject;
    public GameObject message_pnl;
    public Text coins_user;
    public Text message_txt;
    public Transform Dragon_side_card_transform;
    public Transform Tiger_side_card_transform;
    public Transform vs_dragon_transform;
    public Transform vs_Tiger_transform;
    public GameObject Card_prefab;
   

    // Start is called before the first frame update
    void Start()
    {
        referesh_usercoins();
        coins_user.text = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
        // Random.Range with ints excludes the maximum, so this shows a value from 100 to 499 that
        // does not come from any server data.
        online_player_count.text = "Online - " + Random.Range(100, 500);
        name.text = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;
        profile.texture = GlobalGameManager.playerProfileImage;
        selected_bet_amount = 10;

    }

  

    public void select_bet_amount(int amount)
    {
        selected_bet_amount = amount;
    }
   
    /// <summary>
    /// Rebuilds the history strip from scratch with at most the ten newest entries. For example, 14
    /// entries give GetRange(4, 10), which keeps items 4 to 13.
    /// </summary>
    public void set_history(List<Dragon_socket_controller.last_history> data)
    {
        if (data.Count > 10)
        {
            data = data.GetRange(data.Count - 10, 10);
        }

        foreach(Transform _t in history_context)
        {
            Destroy(_t.gameObject);
        }
        foreach (var _hist in data)
        {
            // Order matters: "Tie" itself contains "T", so ties must be checked first. A tie uses
            // the Tiger prefab with red text, any other text containing "T" counts as Tiger, and
            // everything else counts as Dragon.
            if(_hist.winningTypeText.Contains("Tie"))
            {
                GameObject _tie_object = Instantiate(Tiger_history_prefav, history_context);
                _tie_object.transform.Find("Text").GetComponent<Text>().color = Color.red;
                Debug.Log("isandar = " + _hist.winningTypeText);
            }
            else if (_hist.winningTypeText.Contains("T"))
            {
                GameObject _t = Instantiate(Tiger_history_prefav, history_context);
                
                Debug.Log("isandar = " + _hist.winningTypeText);
            }
            else
            {
                GameObject _t = Instantiate(dragon_history_prefav, history_context);
               
                Debug.Log("isandar = " + _hist.winningTypeText);
            }
        }

    }
    public int trumpcardno;
    public void settrumpcard(int cardsindex, int cardno)
    {
        trumpcardno = cardno;
    }

 
    /// <summary>
    /// Pulses the object twice, scaling to 1.05 and back over 0.25 seconds each step. Each tween is
    /// waited out, so the whole effect takes about one second.
    /// </summary>
    public IEnumerator animate_winobject(GameObject gm)
    {
        gm.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        gm.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        Debug.Log("animation playing " + gm.name);
        gm.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.25f);
        yield return new WaitForSeconds(0.25f);
        gm.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f);
        yield return new WaitForSeconds(0.25f);
    }

    /// <summary>
    /// Shows a banner panel for two seconds, starting its AnimatableObject animation first if it
    /// has one.
    /// </summary>
    public IEnumerator start_betting_stop_betting_destroy(GameObject pnl)
    {
        if (pnl.GetComponent<AnimatableObject>() != null)
        {
            pnl.GetComponent<AnimatableObject>().Animate(true);
        }
        pnl.SetActive(true);
        yield return new WaitForSeconds(2f);
        pnl.SetActive(false);
    }
   public int cardcount = 0;
    /// <summary>
    /// Deals only when both card slots are empty, so repeated calls within a round don't stack
    /// cards. Each slot gets a card that tweens to its vs position over one second, and the
    /// start-betting banner appears.
    /// </summary>
    internal void setcard_first()
    {
        if (Dragon_side_card_transform.childCount == 0 && Tiger_side_card_transform.childCount == 0)
        {
            var _gm2 = Instantiate(Card_prefab, Tiger_side_card_transform);
            var _gm = Instantiate(Card_prefab, Dragon_side_card_transform);
            _gm2.transform.DOMove(vs_Tiger_transform.position, 1);
            _gm.transform.DOMove(vs_dragon_transform.position, 1);
            SoundManager.instance.PlayCardMoveSound();
            StartCoroutine(start_betting_stop_betting_destroy(startbetting));
        }
            
    }

    /// <summary>
    /// Turns numeric ranks into face letters in place, which changes the caller's list. For
    /// example, ["1","7","12"] writes A, 7 and Q into the first three labels. At most ten labels
    /// are written, and if fewer values arrive the remaining labels keep their old text.
    /// </summary>
    public void set_10_History_trump_texts(List<string> lastTrumps)
    {
        for (int sj = 0; sj < 10 && sj < lastTrumps.Count; sj++)
        {
            if (lastTrumps[sj] == "11")
            {
                lastTrumps[sj] = "J";
            }
            if (lastTrumps[sj] == "12")
            {
                lastTrumps[sj] = "Q";
            }
            if (lastTrumps[sj] == "13")
            {
                lastTrumps[sj] = "K";
            }
            if (lastTrumps[sj] == "1")
            {
                lastTrumps[sj] = "A";
            }
            if (lastTrumps.Count > sj)
            {
                Last_trumps_texts[sj].text = lastTrumps[sj];
            }
        }
    }

    /// <summary>
    /// LeaveTable runs while the socket is still connected. Only then are the persistent managers
    /// and sockets destroyed, the socket disconnected, and scene 0 loaded.
    /// </summary>
    public void exit()
    {
        Dragon_socket_controller.instance.LeaveTable();
        Destroy(GlobalGameManager.instance.gameObject);
        if (SocketIO_tp.SocketIOComponent.instance != null)
            Destroy(SocketIO_tp.SocketIOComponent.instance.gameObject);
        if (TestSocketIO.Instance != null)
            Destroy(TestSocketIO.Instance.gameObject);
        if (DataManager.Instance != null)
            Destroy(DataManager.Instance.gameObject);
        Dragon_socket_controller.instance.socketManager.Socket.Disconnect();
        Destroy(Dragon_socket_controller.instance.gameObject);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Die values from 1 to 6 map to face index value minus one. For example, [3,5] shows Dice_0[2]
    /// and Dice_1[4]. close_bell hides every face four seconds later.
    /// </summary>
    public void oNDICE_RESULT(float[] dices)
    {
      
        StartCoroutine(close_bell());
        Debug.Log("dice 0 count " + Dice_0.Length);
        Debug.Log("dice 0 count " + Dice_1.Length);
        Dice_0[System.Convert.ToInt32(dices[0] - 1)].SetActive(true);
        Dice_1[System.Convert.ToInt32(dices[1] - 1)].SetActive(true);
    }
    public int winning_amount;
    /// <summary>
    /// Only a winner event for the local user is applied. The amount is kept in winning_amount for
    /// ResetData, and the balance string is parsed, increased and written back, so "250" plus 100
    /// becomes "350".
    /// </summary>
    public void onWinner_Update(int userid,int betamount)
    {
        if(userid==GlobalGameManager.USER_ID)
        {
            winning_amount = betamount;
            GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0] = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) + betamount).ToString();
            referesh_usercoins();
        }
    }

    /// <summary>
    /// Ends a round. It clears both card slots, flies coins worth the local win to users[0],
    /// scatters the rest of the table's coins, then deals a new face-down pair.
    /// </summary>
    public void ResetData()
    {
        foreach (Transform _child in Dragon_side_card_transform)
        {
            Destroy(_child.gameObject);
        }
        foreach (Transform _child in Tiger_side_card_transform)
        {
            Destroy(_child.gameObject);
        }
        cardcount = 0;
        List<GameObject> _temp_list = new List<GameObject>();

        List<GameObject> _temp_list_10 = new List<GameObject>();
        List<GameObject> _temp_list_50 = new List<GameObject>();
        List<GameObject> _temp_list_100 = new List<GameObject>();
        List<GameObject> _temp_list_1000 = new List<GameObject>();
        List<GameObject> _temp_list_5000 = new List<GameObject>();

        // Sorts coins by the value parsed from their name. For "andrbaharcoin@50_b", splitting on
        // '@' gives "50_b" and splitting on '_' gives "50". Amounts outside the five denominations
        // are not collected.
        foreach (Transform _place in type_bets_transform)
        {

            foreach (Transform _t in _place)
            {
                if (_t.name.Contains("andrbaharcoin"))
                {
                    int coin_amount = int.Parse(_t.name.Split('@')[1].Split('_')[0]);
                    if (coin_amount == 10)
                    {
                        _temp_list_10.Add(_t.gameObject);
                    }
                    else if (coin_amount == 50)
                    {
                        _temp_list_50.Add(_t.gameObject);
                    }
                    else if (coin_amount == 100)
                    {
                        _temp_list_100.Add(_t.gameObject);
                    }
                    else if (coin_amount == 1000)
                    {
                        _temp_list_1000.Add(_t.gameObject);
                    }
                    else if (coin_amount == 5000)
                    {
                        _temp_list_5000.Add(_t.gameObject);
                    }
                }
            }
        }
        // Greedily picks coins from the highest denomination down, limited by how many coins of
        // each kind lie on the table. Example: a win of 1160 with three 1000-coins, no 100-coins,
        // two 50-coins and ten 10-coins takes one 1000 (160 left), no 100s, both 50s (60 left) and
        // six 10s (0 left). The amount is reset to zero so a later round starts clean.
        int temp_winn = winning_amount;
        winning_amount = 0;
        if (temp_winn >= 5000)
        {
            int temps = temp_winn / 5000;
            if (temps < _temp_list_5000.Count)
            {
                temp_winn -= temps * 5000;
                _temp_list.AddRange(_temp_list_5000.GetRange(0, temps));
            }
            else
            {
                temp_winn -= ((_temp_list_5000.Count * 5000));
                _temp_list.AddRange(_temp_list_5000.GetRange(0, _temp_list_5000.Count));
            }
        }

        if (temp_winn >= 1000)
        {
            int temps = temp_winn / 1000;
            if (temps < _temp_list_1000.Count)
            {
                temp_winn -= temps * 1000;
                _temp_list.AddRange(_temp_list_1000.GetRange(0, temps));
            }
            else
            {
                temp_winn -= ((_temp_list_1000.Count * 1000));
                _temp_list.AddRange(_temp_list_1000.GetRange(0, _temp_list_1000.Count));
            }
        }

        if (temp_winn >= 100)
        {
            int temps = temp_winn / 100;
            if (temps < _temp_list_100.Count)
            {
                temp_winn -= temps * 100;
                _temp_list.AddRange(_temp_list_100.GetRange(0, temps));
            }
            else
            {
                temp_winn -= ((_temp_list_100.Count * 100));
                _temp_list.AddRange(_temp_list_100.GetRange(0, _temp_list_100.Count));
            }
        }

        if (temp_winn >= 50)
        {
            int temps = temp_winn / 50;
            if (temps < _temp_list_50.Count)
            {
                temp_winn -= temps * 50;
                _temp_list.AddRange(_temp_list_50.GetRange(0, temps));
            }
            else
            {
                temp_winn -= ((_temp_list_50.Count * 50));
                _temp_list.AddRange(_temp_list_50.GetRange(0, _temp_list_50.Count));
            }
        }

        if (temp_winn >= 10)
        {
            int temps = temp_winn / 10;
            if (temps < _temp_list_10.Count)
            {
                temp_winn -= temps * 10;
                _temp_list.AddRange(_temp_list_10.GetRange(0, temps));
                // Only the 10-coin list drops its picked coins, so the step below can choose an
                // extra coin that was not already taken.
                _temp_list_10.RemoveRange(0, temps);
            }
            else
            {
                temp_winn -= ((_temp_list_10.Count * 10));
                _temp_list.AddRange(_temp_list_10.GetRange(0, _temp_list_10.Count));
                _temp_list_10.RemoveAll(x => true);
            }
        }
        // A remainder from 1 to 9, such as 5, earns one more 10-coin if any is left.
        if (temp_winn < 10)
        {
            if (_temp_list_10.Count > 0)
            {
                if (temp_winn != 0)
                {
                    _temp_list.Add(_temp_list_10[0]);
                }
            }
        }
        foreach (var _gm in _temp_list)
        {
            // Reparenting takes these coins out of the bet areas, so the scatter loop below no
            // longer finds them. They are destroyed after 1.2 seconds, once the one-second tween
            // has finished.
            _gm.transform.SetParent(users[0]);
            _gm.transform.DOMove(users[0].transform.position, 1);
            Destroy(_gm.gameObject, 1.2f);
        }

            
        Debug.Log("resetdata gamecontroller" + type_bets_transform);
        foreach (Transform _place in type_bets_transform)
        {
            
            foreach (Transform _t in _place)
            {
                if (_t.name.Contains("andrbaharcoin"))
                {
                    // About one in three remaining coins flies to a random opponent seat from 0 to
                    // 4. The rest go to users[1], and each coin is destroyed after its one-second
                    // move.
                    if (Random.Range(0, 3) == 1)
                    {
                        var seat = Random.Range(0, 5);
                        _t.transform.DOMove(players_opppent_profile[seat].transform.position, 1);
                        Destroy(_t.gameObject, 1f);
                    }
                   
                    else
                    {
                        _t.transform.DOMove(users[1].transform.position, 1);
                        Destroy(_t.gameObject, 1f);
                    }
                }
            }
        }

        // Deals the next face-down pair and shows the start banner, as setcard_first does but
        // without checking whether the slots are empty.
        var _gm2 = Instantiate(Card_prefab, Tiger_side_card_transform);
        var _gm1 = Instantiate(Card_prefab, Dragon_side_card_transform);
        _gm2.transform.DOMove(vs_Tiger_transform.position, 1);
        _gm1.transform.DOMove(vs_dragon_transform.position, 1);
        SoundManager.instance.PlayCardMoveSound();
        StartCoroutine(start_betting_stop_betting_destroy(startbetting));
    }

    public void referesh_usercoins()
    {
        coins_user.text = GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0];
    }

    /// <summary>
    /// The type is 1-based. The stake is first compared with the parsed balance: a stake of 100
    /// against "80" shows the insufficient-balance message. A coin is placed only while the timer
    /// text is active.
    /// </summary>
    public void click_place_bet(int type)
    {
        if (selected_bet_amount > float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]))
        {
            message_pnl.SetActive(true);
            message_txt.text = "insufficient balance.";
            return;
        }
        if (PlaceBet_time_txt.gameObject.active)
        {
            var _newcoin = Instantiate(Coin_prefab, users[0]);
            _newcoin.name = "andrbaharcoin@" + selected_bet_amount + "_b";
            _newcoin.GetComponent<Image>().sprite = getcoinsprite(selected_bet_amount);
            // Assigning parent keeps the world position, so the coin starts at the avatar and then
            // tweens to a random slot from child 0 to 19, which needs at least 20 children.
            _newcoin.transform.parent = type_bets_transform[type - 1];
            var randomplace = Random.Range(0, 20);
            _newcoin.transform.DOMove(type_bets_transform[type - 1].GetChild(randomplace).position, 1);
            // Both mainWallet and gamePoints are debited locally before the bet is sent as strings
            // of stake and type.
            GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().mainWallet) - selected_bet_amount).ToString();
            GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0] = (float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().gamePoints[0]) - selected_bet_amount).ToString();
            referesh_usercoins();
            Dragon_socket_controller.instance.Place_bet(selected_bet_amount.ToString(), type.ToString());
        }
        
    }
    
   
    /// <summary>
    /// Handles bets of types 1 to 3. The local user's own bets are skipped, since click_place_bet
    /// already drew that coin. A seated opponent's coin starts at their seat and an unseated
    /// bettor's at users[1]. The slot index runs from 3 to 42, so each area needs at least 43
    /// children.
    /// </summary>
    public void onplacebet(int userid ,int betamount,int type)
    {
        if(type < 4)
        {
            if (userid != GlobalGameManager.USER_ID)
            {
                if (players_opppent_profile.Exists(x => int.Parse(x.userid) == userid))
                {
                    var _newcoin = Instantiate(Coin_prefab, players_opppent_profile.Find(x => int.Parse(x.userid) == userid).gameObject.transform);
                    _newcoin.name = "andrbaharcoin@" + betamount + "_b";
                    _newcoin.GetComponent<Image>().sprite = getcoinsprite(betamount);
                    _newcoin.transform.parent = type_bets_transform[type - 1];
                    var randomplace = Random.Range(3, 43);
                    _newcoin.transform.DOMove(type_bets_transform[type - 1].GetChild(randomplace).position, 1);

                }
                else
                {
                    var _newcoin = Instantiate(Coin_prefab, users[1]);
                    _newcoin.name = "andrbaharcoin@" + betamount + "_b";
                    _newcoin.GetComponent<Image>().sprite = getcoinsprite(betamount);
                    _newcoin.transform.parent = type_bets_transform[type - 1];
                    var randomplace = Random.Range(3, 43);
                    _newcoin.transform.DOMove(type_bets_transform[type - 1].GetChild(randomplace).position, 1);
                }
            }

        }
    }

    /// <summary>
    /// Picks a sprite by upper bounds 10, 50, 100 and 1000, and uses the last sprite above that.
    /// For example, 500 uses betsimages[3] and 2000 uses betsimages[4].
    /// </summary>
    public  Sprite getcoinsprite(int amt)
    {
        if(amt<= 10)
        {
            return betsimages[0];
        }
        else if (amt <= 50)
        {
            return betsimages[1];
        }
        else if (amt <= 100)
        {
            return betsimages[2];
        }
        else if (amt <= 1000)
        {
            return betsimages[3];
        }
        else
            return betsimages[4];
    }

    /// <summary>
    /// Shows the given value as it is, without updating the stored gamePoints.
    /// </summary>
    internal void onupdate_wallet_amount(float v)
    {
        coins_user.text = v.ToString();
    }

    private void Awake()
    {
        instance = this;
    }

    public void OnUserProfileDownloaded(Texture2D userProfileSprite)
    {
    }

    /// <summary>
    /// Downloads an image and passes the callback either null on failure or a new RGB24 copy named
    /// imageName. The WWW object is disposed on both paths.
    /// </summary>
    private IEnumerator WaitAndDownloadImage(string imageUrl, string imageName, System.Action<Texture2D> callBackMathod)
    {
        WWW _www = new WWW(imageUrl);
        yield return _www;
        if (_www.texture == null)
        {
            Debug.LogError("Error while downloading opponent profile picture ...");
            if (callBackMathod != null)
            {
                callBackMathod(null);
            }
        }
        else
        {
            Texture2D _downloadedTexture = new Texture2D(_www.texture.width, _www.texture.height, TextureFormat.RGB24, false);
            _www.LoadImageIntoTexture(_downloadedTexture);
            _downloadedTexture.name = imageName;
            if (callBackMathod != null)
            {
                callBackMathod(_downloadedTexture);
            }
        }
        _www.Dispose();
    }
    /// <summary>
    /// Betting starts closed until the first timer update shows the text.
    /// </summary>
    private void OnEnable()
    {
        PlaceBet_time_txt.gameObject.SetActive(false);
    }
    /// <summary>
    /// When isshow is true, the text reads like "Place Bet : 12s". When it is false, the stop
    /// banner plays and hiding the text closes click_place_bet.
    /// </summary>
    public void update_place_bet_timmer(int time, bool isshow)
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
    /// Waits four seconds in total, then hides every die face on both dice.
    /// </summary>
    public IEnumerator close_bell()
    {
        yield return new WaitForSeconds(3f);
        yield return new WaitForSeconds(1f);
        foreach(var _gm in Dice_0)
        {
            _gm.gameObject.SetActive(false);
        }
        foreach (var _gm in Dice_1)
        {
            _gm.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// list[0] is the Dragon card and list[1] is the Tiger card. A value v shows Cards[v-1], so 13
    /// shows Cards[12].
    /// </summary>
    internal void set_card_value(List<float> list)
    {
       
        StartCoroutine(set_Win_card(System.Convert.ToInt32(list[0]) - 1, Dragon_side_card_transform));
        StartCoroutine(set_Win_card(System.Convert.ToInt32(list[1]) - 1, Tiger_side_card_transform));
    }

    /// <summary>
    /// Flips the first card in the slot: it sets the back sprite, rotates to zero over 0.5 seconds,
    /// swaps in the face at the halfway point, then sets the rotation directly. An empty slot is
    /// left unchanged.
    /// </summary>
    public IEnumerator set_Win_card(int cardsindex, Transform side)
    {
        SoundManager.instance.PlayCardMoveSound();
        if (side.transform.childCount > 0)
        {
            var _gm = side.GetChild(0);
            _gm.GetComponent<Image>().sprite = Back_Card_sprite;
            _gm.transform.DORotate(new Vector3(0, 0, 0), 0.50f, RotateMode.Fast);
            yield return new WaitForSeconds(0.25f);
            _gm.GetComponent<Image>().sprite = Cards[cardsindex];
            yield return new WaitForSeconds(0.25f);
            _gm.transform.rotation = new Quaternion(0, 0, 0, 0);
        }
      
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
