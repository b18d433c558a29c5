/*
 * Runs the play-with-friends flow. A room creator asks the socket layer for a new private room,
 * and a joiner fetches the room list over the web service; the manager then fills and switches
 * between the room-code, join-room and room-details screens. Start picks the path from the shared
 * match details. OnRoomDataFound stores the room id, entry fee, player count, mode and table id
 * into GlobalGameManager before showing a screen, and OnServerResponseFound collects the public
 * rooms. Button presses go through OnClickOnButton, which compares the coin balance with the entry
 * fee before sending the private-room joining request.
 */
using LitJson;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Ludo
{
    public class PlayWithFriendsModeManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other components reach the active manager; a second instance would
        /// overwrite it.
        /// </summary>
        public static PlayWithFriendsModeManager instance;
        /// <summary>
        /// Indexed by casting a PlayWithFriendsScreens value to int, so the array order in the
        /// scene must match the enum order.
        /// </summary>
        public GameObject[] screens;
        /// <summary>
        /// Code that is shown, shared and sent with join requests; it is replaced by the typed code
        /// or by the tableId from room details.
        /// </summary>
        string roomCode = "R1434434HGL";
        string winningAmount = "80";
        /// <summary>
        /// Compared with the player's coin balance before any join; OnRoomDataFound overwrites it
        /// with the room's parsed betValue.
        /// </summary>
        double entryAmount = 50;
        MatchDetails matchDetails;
        /// <summary>
        /// Fraction of the pot withheld, so 0.1 keeps 10 percent; Start and OnRoomDataFound reload
        /// it from GlobalGameManager.commisionFriend.
        /// </summary>
        double commission = 0.1f;
        List<RoomData> roomsList = new List<RoomData>();
        /// <summary>
        /// Set when the room lookup started from the menu is pending, so the room-list reply leaves
        /// the loading screen up once and then clears the flag.
        /// </summary>
        bool isJoinFromMenuRequest = false;
       
        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {


        // A join requested from the menu looks up the stored table id over the socket, and the
        // global flag is cleared so the lookup is not repeated on the next load.
        if(GlobalGameManager.instance.join_create_match_menu)
            {
                InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen);
                SocketController.instance.GetRoomDetails(GlobalGameManager.instance.rejoinroomtable_id);
                GlobalGameManager.instance.join_create_match_menu = false;
                isJoinFromMenuRequest = true;
            }


            // Must be read before the web request below, because the reply handler multiplies by
            // matchDetails.numberOfPlayers.
            matchDetails = GlobalGameManager.instance.GetMatchDetails();
            if (matchDetails.isRoomCreator)
            {
                // Creators wait until the socket is ready before asking for a new room.
                StartCoroutine(WaitAndSendCreateRoomRequest());

            }
            else
            {
                if (GlobalGameManager.instance.join_create_match_menu)
                {
                    InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen);
                }
               
                // Joiners fetch the room list, and the reply arrives in OnServerResponseFound.
                WebServices.instance.SendRequest(RequestType.GetRoomDetails, "{}", true, true, OnServerResponseFound);
            }
            commission = GlobalGameManager.instance.commisionFriend;
        }

        //Shows the requested screen and hides the others
        private void ShowScreen(PlayWithFriendsScreens screenName)
        {
            //Hide previous screens
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i].SetActive(false);
            }

            //Show the requested screen
            screens[(int)screenName].SetActive(true);

            //Logic
            switch (screenName)
            {
                // The room-code screen also shows the entry fee; a null entry amount becomes an
                // empty string.
                case PlayWithFriendsScreens.RoomCode:
                    {
                        int index = (int)screenName;
                        screens[index].transform.Find("RoomCode/Text").GetComponent<Text>().text = roomCode;
                        screens[index].transform.Find("Entry/Text").GetComponent<Text>().text = (GlobalGameManager.instance.GetMatchDetails().entryAmount) ?? "";
                        break;
                    }
                case PlayWithFriendsScreens.JoinRoom:
                    {
                        int index = (int)screenName;
                        screens[index].transform.Find("RoomCode").GetComponent<InputField>().text = "";
                        break;
                    }
                
                // Coins and entry fall back to empty strings when null; the winning amount is the
                // string that OnRoomDataFound formatted.
                case PlayWithFriendsScreens.RoomDetails:
                    {
                        int index = (int)screenName;
                        screens[index].transform.Find("Coin/Text").GetComponent<Text>().text = (GlobalGameManager.instance.GetPlayerPersonalDetails().coins) ?? "";
                        screens[index].transform.Find("Winning/Text").GetComponent<Text>().text = GlobalGameManager.instance.GetMatchDetails().winnigAmount;

                        screens[index].transform.Find("Entry/Text").GetComponent<Text>().text = (GlobalGameManager.instance.GetMatchDetails().entryAmount) ?? "";

                        
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        //Gets the current screen
        private PlayWithFriendsScreens GetActiveScreen()
        {
            // Returns the first active screen, so if several are active the lowest index wins.
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i].activeInHierarchy == true)
                {
                    return (PlayWithFriendsScreens)i;
                }
            }

            //If no screen is active then just return the first screen
            return PlayWithFriendsScreens.JoinRoom;
        }

        //Runs when the user clicks on back(Left top arrow) Key
        public void OnClickOnBackKey()
        {
            // On room details the back key returns to the screen for the player's role; on any
            // other screen it leaves for the Ludo menu.
            PlayWithFriendsScreens currentScreen = GetActiveScreen();
            if (currentScreen == PlayWithFriendsScreens.RoomDetails)
            {
                if (matchDetails.isRoomCreator)
                {
                    ShowScreen(PlayWithFriendsScreens.RoomCode);
                }
                else
                {
                    ShowScreen(PlayWithFriendsScreens.JoinRoom);
                }
            }
            else
            {
                InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen);
                InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
            }
        }

        //Called when a button is pressed
        public void OnClickOnButton(string eventName)
        {
            // Presses are ignored while the shared lock is set, and the lock is set before this
            // click is handled.
            if (InGameUiManager.instance.ISButtonLock())
            {
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            InGameUiManager.instance.ToggleButtonLock(true);
            //Logic
            switch (eventName)
            {
                case "back":
                    {
                        OnClickOnBackKey();

                        break;
                    }

                case "join_room":
                    {

                        ShowScreen(PlayWithFriendsScreens.JoinRoom);

                        break;
                    }

                case "share_room_code":
                    {
                        NativeFunctionalityIntegration.SharedInstance.ShareRoomCode(roomCode);
                        break;
                    }
                case "play_room_code":
                    {
                        
                        // double.Parse with the invariant culture expects a dot-decimal string
                        // such as "120.5" and throws on text that is not a number. With an entry
                        // of 50 and coins "40", the join is refused.
                        if (entryAmount > double.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture))
                        {
                          InGameUiManager.instance.ShowMessage("You dont have sufficient balance to play, please recharge your account.", null);
                            return;
                        }
                        // Reached only when the balance covers the entry; the searching screen is
                        // shown before the join request is sent.
                        InGameUiManager.instance.showGameHidePanel();

                        InGameUiManager.instance.ShowScreen(InGameScreens.SearchingScreen);
                        SocketController.instance.SendPrivateRoomJoiningRequst(roomCode);
                        break;
                    }
                case "submit_room_code":
                    {
                        // Any non-empty text is taken as the room code and looked up over the
                        // socket; an empty field shows a prompt instead.
                        string roomId = screens[(int)PlayWithFriendsScreens.JoinRoom].transform.Find("RoomCode").GetComponent<InputField>().text;
                        if (roomId.Length > 0)
                        {
                            roomCode = roomId;
                            InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen);
                            SocketController.instance.GetRoomDetails(roomCode);
                        }
                        else
                        {
                            InGameUiManager.instance.ShowMessage("Please enter room code", null);
                        }
                        break;
                    }
                
                case "play_details":
                    {
                        // Same balance check as play_room_code, but here the join request goes out
                        // before the searching screen is shown.
                        if (entryAmount > double.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture))
                        {
                            InGameUiManager.instance.ShowMessage("You dont have sufficient balance to play, please recharge your account.", null);
                            return;
                        }
                        InGameUiManager.instance.showGameHidePanel();
                        SocketController.instance.SendPrivateRoomJoiningRequst(roomCode);

                        InGameUiManager.instance.ShowScreen(InGameScreens.SearchingScreen);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// Polls the socket state until it reads WaitingForOpponent and then sends the create-room
        /// request. The pause grows by one second after each failed check, so the waits are 1, 2, 3
        /// … seconds. A reconnect is made on every fifth check, and after 31 failed checks (496
        /// seconds in total) the loading screen is removed and the player is asked to retry.
        /// </summary>
        IEnumerator WaitAndSendCreateRoomRequest()
        {
            float waitingDuration = 1;
            bool isConnectedToServer = false;
            // If the socket is already waiting for an opponent, the room is created at once
            // without any delay.
            if (SocketController.instance.GetSocketState() == SocketState.WaitingForOpponent)
            {
                isConnectedToServer = true;
                SocketController.instance.SendCreateRoomRequest();
            }
            else
            {
                int counter = 0;
                int maxCounter = 30;
                while (!isConnectedToServer)
                {
                    yield return new WaitForSeconds(waitingDuration);
                    counter++;
                    if (SocketController.instance.GetSocketState() == SocketState.WaitingForOpponent)
                    {

                        SocketController.instance.SendCreateRoomRequest();
                        isConnectedToServer = true;
                    }
                    else
                    {
                        waitingDuration++;
                        // The counter passes 30 on the 31st failed check; setting
                        // isConnectedToServer only ends the loop and does not mean a connection
                        // was made.
                        if (counter > maxCounter)
                        {
                            isConnectedToServer = true;
                            InGameUiManager.instance.DestroyOldScreen(InGameScreens.LoadingScreen);
                            InGameUiManager.instance.ShowMessage("Unable to connect to server please check your internet connection", () =>
                             {
                                 // Yes starts a fresh coroutine, so the counter and wait restart
                                 // at 0 and 1 second; No returns to the Ludo menu.
                                 StartCoroutine(WaitAndSendCreateRoomRequest());
                             }, () =>
                            {
                                InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                            }, "Yes", "No");
                        }
                        else
                        {
                            // Reconnects at checks 5, 10, 15, 20, 25 and 30.
                            if (counter % 5 == 0)
                            {
                                SocketController.instance.ReConnect();
                            }
                        }
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
        /// <summary>
        /// Finds the room's commission percent in roomsList and returns it as a fraction, so 10
        /// becomes 0.1; an unknown id gives 0.10.
        /// </summary>
        private double GetRoomCommision(string roomId)
        {
            for (int i = 0; i < this.roomsList.Count; i++)
            {
                if (this.roomsList[i].roomId == roomId)
                {
                    return this.roomsList[i].commission/100;
                }

            }
            return 0.10f;
        }
        /// <summary>
        /// Handles a room-details reply. It copies the room fields into the shared match details,
        /// derives the winning amount after commission and shows the screen for the player's role.
        /// It removes the loading screen whether the reply succeeds or fails.
        /// </summary>
        public void OnRoomDataFound(string serverResponse)
        {
            Debug.Log("on room data dfound  = " + serverResponse);
            JsonData response = JsonMapper.ToObject(serverResponse);

            // The reply is a JSON array whose first element carries the fields; success passes
            // when its text contains "1".
            if (response[0]["success"].ToString().Contains("1"))
            {
                GlobalGameManager.instance.GetMatchDetails().roomId = (response[0]["roomId"].ToString());
                GlobalGameManager.instance.GetMatchDetails().entryAmount = response[0]["betValue"].ToString();
                GlobalGameManager.instance.GetMatchDetails().numberOfPlayers = int.Parse(response[0]["players"].ToString());
                // Any mode text without "Classic" is treated as quick mode.
                if (response[0]["gameMode"].ToString().Contains("Classic"))
                {
                    GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
                }
                else
                {
                    GlobalGameManager.instance.GetMatchDetails().isQuickMode = true;
                }
                // The table id becomes the room code here, globally and in the socket layer, so
                // later join requests use it.
                roomCode = response[0]["tableId"].ToString();
                GlobalGameManager.instance.roomCode = roomCode;
                SocketController.instance.SetTableId(roomCode);
                entryAmount = double.Parse(GlobalGameManager.instance.GetMatchDetails().entryAmount, CultureInfo.InvariantCulture);
                commission = GlobalGameManager.instance.commisionFriend;
                // The winning amount is the pot less commission: an entry of 50 with 4 players and
                // a commission of 0.1 gives 200 - 20 = 180, stored as "180.00".
                double winning = (entryAmount * GlobalGameManager.instance.GetMatchDetails().numberOfPlayers);
                winning = (winning - (winning * commission));
                GlobalGameManager.instance.GetMatchDetails().winnigAmount = winning.ToString("0.00");
                if (matchDetails.isRoomCreator)
                {
                    ShowScreen(PlayWithFriendsScreens.RoomCode);
                }
                else
                {
                    ShowScreen(PlayWithFriendsScreens.RoomDetails);
                }
            }
            else
            {
                Debug.LogError("Room Details Response is not valid = " + serverResponse);
                InGameUiManager.instance.ShowMessage("Room details not found", null);
            }
            // Runs after both branches, so a failed lookup also clears the loading screen.
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.LoadingScreen);
        }
       
        //Called when the server response is found
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            // Any error text takes priority over the response body; when the error is shown,
            // closing the message returns to the Ludo menu.
            if (errorMessage.Length > 0)
            {
                if (isShowErrorMessage)
                {
                    InGameUiManager.instance.ShowMessage(errorMessage, () =>
                    {
                        InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                    });
                }
            }
            else
            {
                if (serverResponse.Length > 0)
                {
                    // Only GetRoomDetails replies are parsed; other request types with a body are
                    // ignored.
                    if (requestType == RequestType.GetRoomDetails)
                    {
                        JsonData response = JsonMapper.ToObject(serverResponse);
                        if (response["status"].Equals(true))
                        {
                            // Only rooms whose isPrivate text contains "No" are kept. Entries are
                            // appended without clearing roomsList, so a repeated reply adds them
                            // again.
                            for (int i = 0; i < response["result"].Count; i++)
                            {
                                if (response["result"][i]["isPrivate"].ToString().Contains("No"))
                                {
                                    RoomData roomData = new RoomData();
                                    roomData.roomId = response["result"][i]["roomId"].ToString();
                                    roomData.roomName = response["result"][i]["roomTitle"].ToString();
                                    roomData.entryAmount = double.Parse(response["result"][i]["entryFee"].ToString(), CultureInfo.InvariantCulture);
                                    // The commission here is a percent, unlike the fraction in the
                                    // commission field.
                                    roomData.commission = double.Parse(response["result"][i]["commision"].ToString(), CultureInfo.InvariantCulture);
                                    double totalEntryAmount = roomData.entryAmount * matchDetails.numberOfPlayers;
                                    // With an entry fee of 50, 2 players and a commission of 10,
                                    // the pot of 100 loses 10, giving 90.
                                    roomData.winningAmount = totalEntryAmount - ((totalEntryAmount) * roomData.commission/100);
                                    this.roomsList.Add(roomData);
                                }
                            }
                            // The join-room screen is shown only when no request window is
                            // pending. A menu rejoin keeps the loading screen for its own lookup
                            // and consumes the flag.
                            if (!GlobalGameManager.instance.Request_show_window)
                            {
                                Debug.Log("create match menu from request= "+ isJoinFromMenuRequest);
                                if (!isJoinFromMenuRequest)
                                {
                                    InGameUiManager.instance.DestroyOldScreen(InGameScreens.LoadingScreen);
                                }
                                else
                                {
                                    isJoinFromMenuRequest = false;
                                }
                                Debug.Log("Show join room screen by condition = "+ GlobalGameManager.instance.Request_show_window);
                                ShowScreen(PlayWithFriendsScreens.JoinRoom);
                            }
                        }
                        else
                        {
                            if (isShowErrorMessage)
                            {
                                InGameUiManager.instance.ShowMessage("Serever response not valid.", () =>
                                {
                                    InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                                });
                            }
                        }
                    }
                }
                else
                {
                    if (isShowErrorMessage)
                    {
                        InGameUiManager.instance.ShowMessage("Server response not found", () =>
                            {
                                InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                            }
                        );
                    }
                }
            }
        }
    }
}
