/*
 * Loads the player's transaction history from the server and shows it as a list, with a detail
 * view for any row. Start hides the detail view, caches its default image sprite, and calls
 * ToggleHistoryPopUp, which clears old rows and starts the transaction_data coroutine. That
 * coroutine posts the user id, deserializes the reply into nested lists of transaction, and passes
 * them to SpawnTransactionRows, which merges, sorts and classifies them into row prefabs. Clicking
 * a row passes its displayed texts and sprites to onView. A second, LitJson-based path through
 * OnServerResponseFound and SpawnHistoryData fills the same container from a differently shaped
 * reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine.UI;

namespace Ludo
{
    public class TransactionRecord : MonoBehaviour
    {
        public GameObject historyScreen;
        public GameObject historyElementPrefabs;
        public Transform historyContainer;
        /// <summary>
        /// Reset to 0 in Start and on the error paths of both response handlers.
        /// </summary>
        int currentHistoryPageIndex = 0;
        public GameObject viewTransactionScreen;
        public GameObject t_historyScreen;
        public Sprite view_red_sprite;
        /// <summary>
        /// Not serialized; filled in Start from the detail view's image so onView can restore it
        /// for rows that are not red.
        /// </summary>
        private Sprite view_green_sprite;


       
        /// <summary>
        /// The green sprite must be captured before onView ever swaps that image, so the list fetch
        /// runs last.
        /// </summary>
        void Start()
        {
            currentHistoryPageIndex = 0;
            viewTransactionScreen.SetActive(false);
            // Transform.Find also finds inactive children, so this lookup works right after the
            // screen was hidden.
            view_green_sprite = viewTransactionScreen.transform.Find("RechargeHistoryElement/Image").GetComponent<Image>().sprite;
            ToggleHistoryPopUp(true,currentHistoryPageIndex);
        }
        void OnEnable()
        {
        }
        /// <summary>
        /// Ignored while the menu button lock is set; otherwise it plays the click and sets the
        /// lock before checking the event name.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            if (MainMenuController.instance.ISButtonLock())
            {
                Debug.Log("Button is lock");
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            MainMenuController.instance.ToggleButtonLock(true);
            if (eventName == "back")
            {
                MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                return;
            }
            else if (eventName == "closeView")
            {
                // Closing the detail view swaps back to the list panel; the rows already spawned
                // are kept.
                t_historyScreen.SetActive(true);
                viewTransactionScreen.SetActive(false);
                return;

            }

        }
        /// <summary>
        /// Shows or hides the history panel and clears its rows first, so a refresh does not stack
        /// rows from an earlier call.
        /// </summary>
        public void ToggleHistoryPopUp(bool isShow, int historyIndex = 0)
        {
            
            historyScreen.SetActive(isShow);
            // Destroy only takes effect at the end of the frame, so childCount and the child
            // indexes stay stable while this loop runs.
            for (var i = 0; i < historyContainer.childCount; i++)
            {
                Destroy(historyContainer.GetChild(i).gameObject);
            }
            if (isShow)
            {
                GetTransactionData dataToPost = new GetTransactionData();
                dataToPost.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId ?? "";
                // The fetching overlay is shown here and removed by the coroutine once rows are
                // built or no records came back.
                MainMenuController.instance.ShowScreen(MainMenuScreens.FetchingData);
                StartCoroutine(transaction_data());
            }
        }
        /// <summary>
        /// Sends the history request and waits for it with yield, so the rest runs in a later frame
        /// after the reply arrives.
        /// </summary>
        public IEnumerator transaction_data()
        {
            Debug.Log("transaction data api call satrt");
            WWWForm form = new WWWForm();
            form.AddField("userId", GlobalGameManager.instance.GetPlayerPersonalDetails().userId);
            // The URL is picked from GAME_URLS by using the request type's enum value as an index.
            var requist = UnityEngine.Networking.UnityWebRequest.Post(GameConstant.GAME_URLS[(int)RequestType.GetTransactionHistoryData],form);
            yield return requist.SendWebRequest();
            Debug.Log("transaction responce = " + requist.downloadHandler.text);
            Transaction_data transaction_responce = JsonConvert.DeserializeObject<Transaction_data>(requist.downloadHandler.text);
            // A null result or any success value other than 1 takes the failure branch below.
            if (transaction_responce != null && transaction_responce.success == 1)
            {
                // This counts inner lists, not entries: lists that are present but empty still
                // pass and simply yield no rows.
                if(transaction_responce.data.Count > 0)
                {
                    // Each inner list is reversed in place before merging; since OrderByDescending
                    // is stable, this decides the order of entries that share the same created
                    // time.
                    foreach(List<transaction> t_list in transaction_responce.data)
                    {
                        t_list.Reverse();
                    }
                    SpawnTransactionRows(transaction_responce.data);

                }
                else
                {
                    // With no lists, the overlay is removed, a message is shown whose OK returns
                    // to the payout screen, and the history panel is hidden and cleared.
                    MainMenuController.instance.DestroyScreen(MainMenuScreens.FetchingData);
                    MainMenuController.instance.ShowMessage("No record found", () =>
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                    }, "OK");
                    ToggleHistoryPopUp(false, 0);
                }
            }
            else
            {
                // The message's OK button leads back to the payout screen.
                currentHistoryPageIndex = 0;
                MainMenuController.instance.ShowMessage("Server response not found.", () =>
                {
                    MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                }, "OK");
            }
        }
        /// <summary>
        /// Builds rows from a LitJson reply whose result array holds flat records with
        /// transactionDate, transactionAmount, transactionType and transactionStatus fields; each
        /// row is numbered from 1 in array order.
        /// </summary>
        void SpawnHistoryData(LitJson.JsonData data)
        {
            for (int i = 0; i < data["result"].Count; i++)
            {
                GameObject go = Instantiate(historyElementPrefabs, historyContainer);
                // Convert.ToDateTime parses with the current culture, so the date text must match
                // that culture's format.
                DateTime dt = Convert.ToDateTime(data["result"][i]["transactionDate"].ToString());
                string amount = "+" + data["result"][i]["mainWallet"];
                string mode = data["result"][i]["transactionMode"].ToString();
                int num = int.Parse(data["result"][i]["balance"].ToString()) - int.Parse(data["result"][i]["mainWallet"].ToString());
                if (num <= 0)
                {
                    num = 0;
                }
                string r_amount = "" + num;
                go.transform.Find("no").GetComponent<Text>().text = (i + 1) + "";
                // Fields are not zero-padded: a time of 9 hours, 5 minutes and 3 seconds shows as
                // 9:5:3.
                go.transform.Find("Date").GetComponent<Text>().text = dt.Day + "/" + dt.Month + "/" + dt.Year + "   " + dt.Hour + ":" + dt.Minute + ":" + dt.Second;
                // Only the exact text Deposit is shown as a green credit; every other type is a
                // red debit using the same transactionAmount.
                if (data["result"][i]["transactionType"].ToString() == "Deposit")
                {
                    amount = "+" + data["result"][i]["transactionAmount"];
                    go.transform.Find("Amount").GetComponent<Text>().text = amount;
                    go.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                }
                else
                {
                    amount = "-" + data["result"][i]["transactionAmount"];
                    go.transform.Find("Amount").GetComponent<Text>().text = amount;
                    go.transform.Find("Amount").GetComponent<Text>().color = Color.red;
                }
                
                // Any status whose text contains Success shows Success; every other value shows
                // Failed.
                if (data["result"][i]["transactionStatus"].ToString().Contains("Success"))
                {
                    go.transform.Find("Status").GetComponent<Text>().text = "Success";
                }
                else
                {
                    go.transform.Find("Status").GetComponent<Text>().text = "Failed";
                }
            }
        }
        /// <summary>
        /// Flattens the nested lists, sorts newest first, removes the fetching overlay, then spawns
        /// one prefab per entry and fills its Amount, Header_, Header_small, status and Date
        /// children according to which fields the entry carries.
        /// </summary>
        void SpawnTransactionRows(List<List<transaction>> _data)
        {
            Debug.Log("transaction lenth  =  "+ _data.Count);
            List<transaction> all_data  = new List<transaction>();
            foreach(List<transaction> t_list in _data)
            {
               if(t_list.Count > 0)
                {
                    all_data.AddRange(t_list);
                }
            }
            // Entries missing created hold DateTime's default, the earliest possible value, and so
            // end up last.
            all_data = all_data.OrderByDescending(x => x.created).ToList();
            MainMenuController.instance.DestroyScreen(MainMenuScreens.FetchingData);
            Debug.Log("all data count  = " + all_data.Count);

            for (int i = 0; i < all_data.Count; i++)
            {
                transaction entry = all_data[i];
                GameObject go = Instantiate(historyElementPrefabs, historyContainer);
                // Branch order decides the kind: isWin is checked first, then fromUserId, then
                // paymentType, and an entry with none of them falls to the withdrawal branch at
                // the end.
                if (entry.isWin != null )
                {
                    // betvalue is nullable; a null value compares unequal to 0, so such a row is
                    // kept and its amount text is just the sign.
                    if (entry.betvalue != 0)
                    {
                        Debug.Log("Win datat = " + JsonConvert.SerializeObject(entry));
                        // Only the exact text Loss counts as a loss; any other non-null isWin
                        // value is shown as a win.
                        if (entry.isWin == "Loss")
                        {
                            go.transform.Find("Amount").GetComponent<Text>().text = "-"+entry.betvalue;
                            go.transform.Find("Amount").GetComponent<Text>().color = Color.red;
                            go.transform.Find("Header_").GetComponent<Text>().text = "Lost from ";
                            go.transform.Find("Header_small").GetComponent<Text>().text = "Game Lost";
                            go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("lost");
                            // Dates read Today for the current local day, otherwise day, month
                            // number and year separated by spaces with no padding.
                            go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;
                        }
                        else
                        {
                            go.transform.Find("Amount").GetComponent<Text>().text = "+" + entry.betvalue;
                            go.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                            go.transform.Find("Header_").GetComponent<Text>().text = "Received from ";
                            go.transform.Find("Header_small").GetComponent<Text>().text = "Game Win";
                            go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("win");
                            // When created was missing from the JSON, the Date child keeps the
                            // prefab's own text.
                            if (entry.created != default)
                            {
                                go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;
                            }
                        }
                    }
                    else
                    {
                        // Zero-bet entries get no visible row; the object still receives its click
                        // listener below but is gone after this frame.
                        Destroy(go);
                    }
                }
                else if(entry.fromUserId != null )
                {
                    // Entries with fromUserId are bonus credits, named by referalAmountBy:
                    // SpinWheel, Signup, or anything else as a referral.
                    if(entry.referalAmountBy == "SpinWheel")
                    {
                        // Zero-amount spin results are dropped, unlike Signup and referral
                        // entries, which show even when the amount is 0.
                        if (entry.referalAmount != 0)
                        {
                            go.transform.Find("Amount").GetComponent<Text>().text = "+" + entry.referalAmount;
                            go.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                            go.transform.Find("Header_").GetComponent<Text>().text = "Received from ";
                            go.transform.Find("Header_small").GetComponent<Text>().text = "Spin Wheel";
                            go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("win");
                            if (entry.created != default)
                            {
                                go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;
                            }
                            else
                            {
                                // An unset created date clears the Date text here instead of
                                // leaving the prefab text.
                                go.transform.Find("Date").GetComponent<Text>().text ="";

                            }
                        }
                        else
                        {
                            Destroy(go);
                        }
                    }
                    else if(entry.referalAmountBy == "Signup")
                    {
                        go.transform.Find("Amount").GetComponent<Text>().text = "+" + entry.referalAmount;
                        go.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                        go.transform.Find("Header_").GetComponent<Text>().text = "Received from ";
                        go.transform.Find("Header_small").GetComponent<Text>().text = "Welcome bonus";
                        go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("win");
                        if (entry.created != default)
                        {
                            go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;
                        }
                        else
                        {
                            go.transform.Find("Date").GetComponent<Text>().text = "";

                        }
                    }
                    else
                    {
                        // Any other referalAmountBy value, null included, is treated as a referral
                        // reward.
                        go.transform.Find("Amount").GetComponent<Text>().text = "+" + entry.referalAmount;
                        go.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                        go.transform.Find("Header_").GetComponent<Text>().text = "Received from ";
                        go.transform.Find("Header_small").GetComponent<Text>().text = "Refer and earn";
                        go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("win");
                        if (entry.created != default)
                        {
                            go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;
                        }
                        else
                        {
                            go.transform.Find("Date").GetComponent<Text>().text = "";

                        }
                    }
                }
                else if( entry.paymentType != null)
                {
                    // For payment entries only type Withdraw is a debit; any other type is a
                    // credit, shown only when its status is neither Pending nor Failed.
                    if(entry.type != "Withdraw")
                    {
                        if(entry.status != "Pending" && entry.status != "Failed")
                        {
                            go.transform.Find("Amount").GetComponent<Text>().text = "+" + entry.amount;
                            go.transform.Find("Amount").GetComponent<Text>().color = Color.green;
                            go.transform.Find("Header_").GetComponent<Text>().text = "Received from ";
                            go.transform.Find("Header_small").GetComponent<Text>().text = "Added by online payment";
                            go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("win");
                            go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;
                        }   
                        else
                        {
                            Destroy(go);
                        }
                    }
                    else
                    {
                        // Withdrawals are shown whatever their status.
                        go.transform.Find("Amount").GetComponent<Text>().text = "-" + entry.amount;
                        go.transform.Find("Amount").GetComponent<Text>().color = Color.red;
                        go.transform.Find("Header_").GetComponent<Text>().text = "Lost from ";
                        go.transform.Find("Header_small").GetComponent<Text>().text = "Game Withdrawal";
                        go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("lost");
                        go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;
                    }
                }
                else
                {
                    // Entries with none of isWin, fromUserId or paymentType set are displayed the
                    // same way as a withdrawal.
                    go.transform.Find("Amount").GetComponent<Text>().text = "-" + entry.amount;
                    go.transform.Find("Amount").GetComponent<Text>().color = Color.red;
                    go.transform.Find("Header_").GetComponent<Text>().text = "Lost from ";
                    go.transform.Find("Header_small").GetComponent<Text>().text = "Game Withdrawal";
                    go.transform.Find("status").GetComponent<Image>().sprite = Resources.Load<Sprite>("lost");
                    go.transform.Find("Date").GetComponent<Text>().text = (entry.created.Date == DateTime.Today) ? "Today" : entry.created.Day + " " + entry.created.Month + " " + entry.created.Year;



                }
                // The listener reads the row's children when clicked, so the detail view copies
                // exactly what the row shows at that moment.
                go.GetComponent<Button>().onClick.AddListener(delegate {
                    onView(go.transform.Find("Amount").GetComponent<Text>().text, go.transform.Find("Amount").GetComponent<Text>().color, go.transform.Find("Header_").GetComponent<Text>().text, go.transform.Find("Header_small").GetComponent<Text>().text, go.transform.Find("status").GetComponent<Image>().sprite, go.transform.Find("Date").GetComponent<Text>().text);
                });
            }
            }
        /// <summary>
        /// Opens the detail card in place of the list and fills it from the values read off the
        /// clicked row, plus the player's profile picture and user name.
        /// </summary>
        void onView(string amount,Color color_,string Header,string header_small,Sprite coin_sprite,string date)
        {
            viewTransactionScreen.SetActive(true);
            t_historyScreen.SetActive(false);
            // A null date becomes an empty string.
            viewTransactionScreen.transform.Find("RechargeHistoryElement/Date").GetComponent<Text>().text = date ?? ""; ;
            // Rows are coloured with Color.red or Color.green, so exact equality with red picks
            // the red sprite; every other colour restores the sprite cached in Start.
            if(color_ == Color.red)
            {
                viewTransactionScreen.transform.Find("RechargeHistoryElement/Image").GetComponent<Image>().sprite = view_red_sprite;
            }
            else
            {
                viewTransactionScreen.transform.Find("RechargeHistoryElement/Image").GetComponent<Image>().sprite = view_green_sprite;
            }
            viewTransactionScreen.transform.Find("RechargeHistoryElement/Image/Amount").GetComponent<Text>().text = amount;
            viewTransactionScreen.transform.Find("RechargeHistoryElement/Header_").GetComponent<Text>().text = Header;
            viewTransactionScreen.transform.Find("RechargeHistoryElement/Header_small").GetComponent<Text>().text = header_small;

            // The profile card repeats the row's subtitle.
            viewTransactionScreen.transform.Find("RechargeHistoryElement_profile/Header_small").GetComponent<Text>().text = header_small;

            viewTransactionScreen.transform.Find("RechargeHistoryElement/status").GetComponent<Image>().sprite = coin_sprite;
            viewTransactionScreen.transform.Find("RechargeHistoryElement_profile/status/profile").GetComponent<Image>().sprite = GlobalGameManager.userProfileSprite;
            viewTransactionScreen.transform.Find("RechargeHistoryElement_profile/Header_").GetComponent<Text>().text = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;
        }

        /// <summary>
        /// Handles the LitJson reply for the history request: removes the loading screen, reports
        /// an error message or an empty reply, otherwise builds rows when success is 1 and results
        /// exist. Other request types are only logged.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            if (requestType == RequestType.GetTransactionHistoryData)
            {
                if (isShowErrorMessage)
                {
                    // A non-empty errorMessage takes priority over the empty-response check; both
                    // reset the page index and return before parsing.
                    if (errorMessage.Length > 0)
                    {
                        currentHistoryPageIndex = 0;
                       MainMenuController.instance.ShowMessage(errorMessage, () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                        }, "OK");
                        return;
                    }
                    else if (serverResponse.Length <= 0)
                    {
                        currentHistoryPageIndex = 0;
                        MainMenuController.instance.ShowMessage("Server response not found.", () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                        }, "OK");
                        return;
                    }
                }
                var data = LitJson.JsonMapper.ToObject(serverResponse);

                // success is read as text and then parsed, so it may arrive as a JSON number or a
                // numeric string.
                if (int.Parse(data["success"].ToString()) == 1)
                {
                    if(data["result"].Count > 0)
                    {
                        SpawnHistoryData(data);
                    }
                    else
                    {
                        MainMenuController.instance.ShowMessage("No record found", () =>
                        {
                            MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                        }, "OK");
                        // Hides and clears the panel after queuing the message.
                        ToggleHistoryPopUp(false, 0);
                    }
                }
            }
            else
            {
                Debug.LogError("Unahdled server response found in wallet manager = " + requestType);
            }
        }
    }
    /// <summary>
    /// Shape of the reply read by transaction_data; data groups transactions into separate lists
    /// that SpawnTransactionRows merges.
    /// </summary>
    class Transaction_data
    {
        public int success { get; set; }
        public string message { get; set; }
        public bool status { get; set; }
        public List<List<transaction>> data;
    }
    /// <summary>
    /// One history entry; the fields are nullable so keys absent from the JSON stay null, and
    /// SpawnTransactionRows decides the row kind from which of isWin, fromUserId and paymentType
    /// are non-null.
    /// </summary>
    public class transaction
    {
        public int? fromUserId { get; set; }
        public int? toUserId { get; set; }
        public int? userId { get; set; }
        public int? referalAmount { get; set; }
        public string referalAmountBy { get; set; }
        public int? tableId { get; set; }
        public int? betvalue { get; set; }
        public string type { get; set; }
        public string isWin { get; set; }
        public int? user_detail_id { get; set; }
        public string paymentType { get; set; }
        public int? amount { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Not nullable, so a missing created key leaves default(DateTime), which the row code
        /// compares against default.
        /// </summary>
        public DateTime created { get; set; }
    }
}
