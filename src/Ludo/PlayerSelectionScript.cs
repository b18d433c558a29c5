/*
 * Runs a Ludo match-setup screen. Start picks the token sprite set from a saved preference and
 * creates three empty room lists, one each for two, three and four players. LoadData then writes
 * default choices into the shared MatchDetails, and every mode except offline requests room
 * details from the server. The reply passes through OnServerResponseFound to OnRoomDataFound,
 * which fills and sorts the lists. UpdateRoomDetails then shows the entry and win amounts for the
 * current player count and room index. The player, colour, mode and room controls change those
 * indexes and MatchDetails, and the play paths copy the chosen room into MatchDetails before
 * loading the game scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class PlayerSelectionScript : MonoBehaviour
    {
        public GameObject roomSelectionParent;
        public Sprite activeSprite;
        public Sprite deactiveSprite;
        public Text entryAmountText;
        public Text winAmountText;
        /// <summary>
        /// Button i stands for i + 2 players. The selected button is made non-interactable so it
        /// cannot be pressed again until another count is chosen.
        /// </summary>
        public Button[] playerCheckMark;
        public Image[] colorCheckMark;
        /// <summary>
        /// Text of each colour option. The chosen one is tinted with SelectedTokenTextColor and the
        /// rest are reset to white. The option index is cast straight to BoardColors.
        /// </summary>
        public Text[] ColorCheck;
        [SerializeField]
        private MatchDetails matchDetails;

        /// <summary>
        /// Position inside roomsList[numberOfPlayers - 2] that UpdateRoomDetails and both play
        /// paths read. It is reset to 0 whenever the player count changes through OnSelectPlayer.
        /// </summary>
        private int currentRoomIndex;
        /// <summary>
        /// Index 0 holds two-player rooms, 1 three-player and 2 four-player. Start adds the three
        /// empty lists, and OnRoomDataFound fills them and sorts each by entry amount.
        /// </summary>
        [SerializeField] private List<List<RoomData>> roomsList = new List<List<RoomData>>();
        /// <summary>
        /// Room id of the last private room in the server result. Play-with-friends uses it as the
        /// room id instead of the selected public room.
        /// </summary>
        public string friendRoom;
        public Text Header;

        public Image[] tokensSprite;
        /// <summary>
        /// Replaced in Start by one of the four token sets held by GlobalGameManager, chosen by the
        /// saved token number.
        /// </summary>
        public Sprite[] selectedTokenSprite;

        public Image[] PlayerTicks;
        /// <summary>
        /// Indexed by player count minus 2, so it needs at least three entries.
        /// </summary>
        public Sprite[] LogoAsPerPlayerNo;
        public Image Logo;

        public Button[] ModeCheckMark;
        public Image[] ModeSelectTicks;

        /// <summary>
        /// Set by SelectMode, where index 1 means quick and any other index means not quick. Copied
        /// into MatchDetails when a match starts.
        /// </summary>
        private bool isQuickMode;
        /// <summary>
        /// Flipped by OnSelectTeamUp. In this class it only drives the check image.
        /// </summary>
        private bool isTeamUp;
        public Image TeamUpCheckImage;
        public Button TeamUpBotton;
        public Color SelectedTokenTextColor;

        // The two-, three- and four-player rooms, each browsed on its own with its own texts.
        private List<RoomData> roomList2 { get { return roomsList[0]; } }
        private List<RoomData> roomList3 { get { return roomsList[1]; } }
        private List<RoomData> roomList4 { get { return roomsList[2]; } }
        public Text two_entryAmountText, two_winAmountText, three_entryAmountText, three_winAmountText, four_entryAmountText, four_winAmountText;
        /// <summary>
        /// Each panel keeps its own position, so switching between the two-, three- and four-player
        /// panels restores where that panel was. The value is copied into currentRoomIndex before
        /// the shared texts are refreshed.
        /// </summary>
        int current2RoomIndex, current3RoomIndex, current4RoomIndex;

        /// <summary>
        /// Unity calls this once before the first frame. The order matters: the room lists must
        /// exist before LoadData, because LoadData reaches UpdateRoomDetails, which indexes
        /// roomsList.
        /// </summary>
        void Start()
        {
            // Clears the button lock so OnClickOnButton accepts presses on this screen.
            MainMenuController.instance.ToggleButtonLock(false);

            // PlayerPrefs.GetInt returns 0 for a missing key, so a player who never chose a set
            // gets the first one. Any value other than 0, 1 or 2, including a negative one, falls
            // through to the fourth set.
            if (PlayerPrefs.GetInt("tokennumber") == 0)
            {
                selectedTokenSprite = GlobalGameManager.instance.tokenType1;
            }
            else if (PlayerPrefs.GetInt("tokennumber") == 1)
            {
                selectedTokenSprite = GlobalGameManager.instance.tokenType2;
            }

            else if (PlayerPrefs.GetInt("tokennumber") == 2)
            {
                selectedTokenSprite = GlobalGameManager.instance.tokenType3;
            }
            else
            {
                selectedTokenSprite = GlobalGameManager.instance.tokenType4;
            }

            // Assumes the chosen set has at least as many sprites as there are token images.
            for (int i = 0; i < tokensSprite.Length; i++)
            {
                tokensSprite[i].sprite = selectedTokenSprite[i];
            }

            // One list per supported player count, two to four. With the lists still empty,
            // UpdateRoomDetails skips every text update.
            for (int i = 0; i < 3; i++)
            {
                roomsList.Add(new List<RoomData>());
            }

            matchDetails = GlobalGameManager.instance.GetMatchDetails();
            LoadData();
            // Online and friends modes fetch rooms behind a loading screen, which
            // OnServerResponseFound removes. Offline hides the room picker and leaves the lists
            // empty.
            if (matchDetails.gameMode != GameMode.OFFLINE_LUDO)
            {
                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                WebServices.instance.SendRequest(RequestType.GetRoomDetails, "{}", true, true,
                    OnServerResponseFound);
            }
            else
            {
                roomSelectionParent.SetActive(false);
            }

            // Friends mode replaces Play with CreateRoom and JoinRoom. Online hides all three on
            // this object but leaves the Play under roomSelectionParent as it is.
            if (matchDetails.gameMode == GameMode.PlAY_WITH_FRIENDS)
            {
                transform.Find("Play").gameObject.SetActive(false);
                roomSelectionParent.transform.Find("Play").gameObject.SetActive(false);
                transform.Find("CreateRoom").gameObject.SetActive(true);
                transform.Find("JoinRoom").gameObject.SetActive(true);
                Header.text= "Private Room";
            }
            else if (matchDetails.gameMode == GameMode.ONLINE)
            {
                transform.Find("Play").gameObject.SetActive(false);
                transform.Find("CreateRoom").gameObject.SetActive(false);
                transform.Find("JoinRoom").gameObject.SetActive(false);
                Header.text = "Online Multiplayer";
            }
            else
            {

                transform.Find("Play").gameObject.SetActive(true);
                roomSelectionParent.transform.Find("Play").gameObject.SetActive(true);
                transform.Find("CreateRoom").gameObject.SetActive(false);
                transform.Find("JoinRoom").gameObject.SetActive(false);
            }

        }


        /// <summary>
        /// Resets the screen to two players, the first room, the first colour mark with blue, mode
        /// 0 (not quick) and team-up off.
        /// </summary>
        private void LoadData()
        {
            DeselectAllPlayer();
            DeselectAllTokens();

            playerCheckMark[0].interactable = false;
            PlayerTicks[0].enabled = true;
            matchDetails.numberOfPlayers = 2;
            currentRoomIndex = 0;
            UpdateRoomDetails();
            ColorCheck[0].color = SelectedTokenTextColor;
            colorCheckMark[0].enabled = true;
            // Also plays the click sound, sets the logo for two players and locks the team-up
            // button.
            OnSelectPlayer(0);
            matchDetails.userChoosenColor = BoardColors.BLUE;
            DeselectAllModes();
            SelectMode(0);
            // Setting true and then toggling leaves isTeamUp false with the tick hidden.
            isTeamUp = true;
            OnSelectTeamUp();
        }

        /// <summary>
        /// Assumes PlayerTicks is at least as long as playerCheckMark.
        /// </summary>
        private void DeselectAllPlayer()
        {
            for (int i = 0; i < playerCheckMark.Length; i++)
            {
                playerCheckMark[i].interactable = true;
                PlayerTicks[i].enabled = false;
            }
        }

        private void DeselectAllModes()
        {
            for (int i = 0; i < ModeCheckMark.Length; i++)
            {
                ModeCheckMark[i].interactable = true;
                ModeSelectTicks[i].enabled = false;
            }
        }

        /// <summary>
        /// An index outside ModeCheckMark throws before isQuickMode is updated.
        /// </summary>
        public void SelectMode(int Index)
        {
            DeselectAllModes();
            ModeCheckMark[Index].interactable = false;
            ModeSelectTicks[Index].enabled = true;
            isQuickMode = Index == 1;
        }

        private void DeselectAllTokens()
        {
            for (int i = 0; i < colorCheckMark.Length; i++)
            {
                colorCheckMark[i].enabled = false;
                ColorCheck[i].color = Color.white;
            }
        }

        /// <summary>
        /// A plain toggle. Callers that need team-up off set it to true first, as LoadData and
        /// OnPlayerChangeLogoChane do.
        /// </summary>
        public void OnSelectTeamUp()
        {
            isTeamUp = !isTeamUp;
            ToggleTeamUpTic(isTeamUp);
        }

        private void ToggleTeamUpTic(bool yes)
        {
            TeamUpCheckImage.enabled = yes;
        }

        /// <summary>
        /// playerCount is the button index 0 to 2 and maps to 2 to 4 players. Index 0 hides tick
        /// 2's object, and any other index hides tick 0's object. For example, OnSelectPlayer(2)
        /// sets four players, shows tick 2, deactivates tick 0's object and shows
        /// LogoAsPerPlayerNo[2].
        /// </summary>
        public void OnSelectPlayer(int playerCount)
        {
            Debug.Log("onselect player " + playerCount);
            SoundManager.instance.PlaySound(Sounds.Click);
            DeselectAllPlayer();
            if (playerCount == 0)
            {
                PlayerTicks[playerCount].gameObject.SetActive(true);
                PlayerTicks[playerCount].enabled = true;
                PlayerTicks[2].gameObject.SetActive(false);
            }
            else
            {
                PlayerTicks[playerCount].gameObject.SetActive(true);
                PlayerTicks[playerCount].enabled = true;
                PlayerTicks[0].gameObject.SetActive(false);
            }

            playerCheckMark[playerCount].interactable = false;
            matchDetails.numberOfPlayers = playerCount + 2;
            // The list for the new count may be shorter than the old one, so the index starts
            // again from its first room.
            currentRoomIndex = 0;
            OnPlayerChangeLogoChane(matchDetails.numberOfPlayers);
            UpdateRoomDetails();
        }

        /// <summary>
        /// With two players team-up is forced off and its button locked. Three or four players only
        /// unlock the button and keep the current isTeamUp.
        /// </summary>
        private void OnPlayerChangeLogoChane(int noOfPlayers)
        {
            Logo.sprite = LogoAsPerPlayerNo[noOfPlayers - 2];
            if (noOfPlayers == 2)
            {
                isTeamUp = true;
                OnSelectTeamUp();
                TeamUpBotton.interactable = false;
            }
            else
            {
                TeamUpBotton.interactable = true;
            }
        }

        /// <summary>
        /// The UI order of the colour options must match the order of BoardColors, because the
        /// index is cast directly.
        /// </summary>
        public void OnSelectColor(int colorIndex)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            DeselectAllTokens();
            ColorCheck[colorIndex].color = SelectedTokenTextColor;
            colorCheckMark[colorIndex].enabled = true;
            matchDetails.userChoosenColor = (BoardColors) colorIndex;
        }

        /// <summary>
        /// Steps through the list for the current player count and wraps at both ends. With 3
        /// rooms, next from index 2 gives 0 and previous from 0 gives 2. With an empty list both
        /// directions give 0.
        /// </summary>
        public void OnChangeRoom(bool isClickOnNextButton)
        {
            Debug.Log("rommsssss = " + Newtonsoft.Json.JsonConvert.SerializeObject(roomsList[0]));
            Debug.Log("change room call = " + isClickOnNextButton);
            SoundManager.instance.PlaySound(Sounds.Click);
            if (isClickOnNextButton)
            {
                currentRoomIndex++;
                if (currentRoomIndex >= roomsList[matchDetails.numberOfPlayers - 2].Count)
                {
                    currentRoomIndex = 0;
                }
            }
            else
            {
                currentRoomIndex--;
                if (currentRoomIndex < 0)
                {
                    currentRoomIndex = Math.Max(roomsList[matchDetails.numberOfPlayers - 2].Count - 1, 0);
                }
            }

            UpdateRoomDetails();
        }

        /// <summary>
        /// The same wrapping as OnChangeRoom, but on the two-player panel's own index. It also
        /// forces two players so that UpdateRoomDetails reads roomsList[0].
        /// </summary>
        public void OnChangeTwoPlayerRoom(bool isClickOnNextButton)
        {
            matchDetails.numberOfPlayers = 2;
            SoundManager.instance.PlaySound(Sounds.Click);
            if (isClickOnNextButton)
            {
                current2RoomIndex++;
                if (current2RoomIndex >= roomList2.Count)
                {
                    current2RoomIndex = 0;
                }
            }
            else
            {
                current2RoomIndex--;
                if (current2RoomIndex < 0)
                {
                    current2RoomIndex = Math.Max(roomList2.Count - 1, 0);
                }
            }


            currentRoomIndex = current2RoomIndex;
            UpdateRoomDetails();
        }

        /// <summary>
        /// Three-player twin of OnChangeTwoPlayerRoom, using roomsList[1] and current3RoomIndex.
        /// </summary>
        public void OnChangeThreePlayerRoom(bool isClickOnNextButton)
        {
            matchDetails.numberOfPlayers = 3;

            SoundManager.instance.PlaySound(Sounds.Click);
            if (isClickOnNextButton)
            {
                current3RoomIndex++;
                if (current3RoomIndex >= roomList3.Count)
                {
                    current3RoomIndex = 0;
                }
            }
            else
            {
                current3RoomIndex--;
                if (current3RoomIndex < 0)
                {
                    current3RoomIndex = Math.Max(roomList3.Count - 1, 0);
                }
            }

            currentRoomIndex = current3RoomIndex;
            UpdateRoomDetails();

        }

        /// <summary>
        /// Four-player twin of OnChangeTwoPlayerRoom, using roomsList[2] and current4RoomIndex.
        /// </summary>
        public void OnChangeFourPlayerRoom(bool isClickOnNextButton)
        {
            matchDetails.numberOfPlayers = 4;

            SoundManager.instance.PlaySound(Sounds.Click);
            if (isClickOnNextButton)
            {
                current4RoomIndex++;
                if (current4RoomIndex >= roomList4.Count)
                {
                    current4RoomIndex = 0;
                }
            }
            else
            {
                current4RoomIndex--;
                if (current4RoomIndex < 0)
                {
                    current4RoomIndex = Math.Max(roomList4.Count - 1, 0);
                }
            }


            currentRoomIndex = current4RoomIndex;
            UpdateRoomDetails();
        }

        /// <summary>
        /// Restores the remembered index for the chosen count. Any value other than 2 or 3 takes
        /// the four-player index. A value outside 2 to 4 makes UpdateRoomDetails index outside
        /// roomsList.
        /// </summary>
        public void ClickOnOnlinePlay(int player)
        {
            matchDetails.numberOfPlayers = player;
            currentRoomIndex = player == 2 ? current2RoomIndex : player == 3 ? current3RoomIndex : current4RoomIndex;
            UpdateRoomDetails();
        }

        /// <summary>
        /// Recomputes the selected room's winning amount on every call and writes it back into that
        /// RoomData. The total entry is entry × players, less commission percent of it. For
        /// example, entry 10, four players and commission 10 give 40 − 4 = 36. An index past the
        /// end of the list leaves every text unchanged.
        /// </summary>
        private void UpdateRoomDetails()
        {
            if (roomsList[matchDetails.numberOfPlayers - 2].Count > currentRoomIndex)
            {
                double totalEntryAmount = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].entryAmount *
                    matchDetails.numberOfPlayers;

                roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].winningAmount = totalEntryAmount - totalEntryAmount *
                    (roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].commission / 100f);


                // Entry is shown with two decimals in the current culture. Win goes through
                // Utility.ParseFloatIntoString.
                entryAmountText.text = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].entryAmount
                    .ToString("0.00");
                winAmountText.text = Utility.ParseFloatIntoString(
                    roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].winningAmount);
            }

            {
                // Only the panel matching the current player count is refreshed. Its entry text
                // uses the default double formatting rather than "0.00".
                if (matchDetails.numberOfPlayers == 2 && roomList2.Count > currentRoomIndex)
                {
                    two_entryAmountText.text = roomList2[currentRoomIndex].entryAmount + "";
                    two_winAmountText.text = Utility.ParseFloatIntoString(roomList2[currentRoomIndex].winningAmount) + "";
                }
                if (matchDetails.numberOfPlayers == 3 && roomList3.Count > currentRoomIndex)
                {
                    three_entryAmountText.text = roomList3[currentRoomIndex].entryAmount + "";
                    three_winAmountText.text = Utility.ParseFloatIntoString(roomList3[currentRoomIndex].winningAmount) + "";
                }
                if (matchDetails.numberOfPlayers == 4 && roomList4.Count > currentRoomIndex)
                {
                    four_entryAmountText.text = roomList4[currentRoomIndex].entryAmount + "";
                    four_winAmountText.text = Utility.ParseFloatIntoString(roomList4[currentRoomIndex].winningAmount) + "";
                }

            }

            Debug.LogError("roooms updated");
        }

        /// <summary>
        /// Does the same work as the "play" case of OnClickOnButton, without the click sound or
        /// button lock. It re-reads MatchDetails from GlobalGameManager before using
        /// numberOfPlayers.
        /// </summary>
        public void menu_request_room_create()
        {
            if (matchDetails.gameMode != GameMode.OFFLINE_LUDO)
            {
                matchDetails = GlobalGameManager.instance.GetMatchDetails();
                // Guards the indexing below when the list for this count is empty.
                if (roomsList[matchDetails.numberOfPlayers - 2].Count < 1)
                {
                    MainMenuController.instance.ShowMessage("No rooms found", null, "OK");
                    return;
                }
                Debug.LogError("before parsing");
                // Coins are parsed with the invariant culture. A coins string that is not a number
                // makes double.Parse throw here.
                if (roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].entryAmount >
                    double.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture))
                {
                    MainMenuController.instance.ShowMessage(
                        "You don't have sufficient balance please add balance to continue",
                        () => { MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement); },
                        () => { }, "Add Balance", "Cancel");
                    return;
                }

                Debug.LogError("after parsing");
                // Friends mode uses the private room id and marks this player as creator. Other
                // modes use the selected public room.
                if (matchDetails.gameMode == GameMode.PlAY_WITH_FRIENDS)
                {
                    matchDetails.isRoomCreator = true;
                    matchDetails.roomId = friendRoom;
                }
                else
                {
                    matchDetails.roomId = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].roomId;
                }

                // Entry uses the invariant culture. Winning amount below has no culture argument,
                // so it uses the current culture's decimal separator.
                matchDetails.entryAmount = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].entryAmount
                    .ToString("0.00", CultureInfo.InvariantCulture);
                matchDetails.winnigAmount = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].winningAmount
                    .ToString("0.00");
                matchDetails.isQuickMode = isQuickMode;
            }
            else
            {
                // Offline clears these fields on the object GlobalGameManager returns.
                // SetMatchDetails then stores this script's matchDetails.
                GlobalGameManager.instance.GetMatchDetails().roomId = "";
                GlobalGameManager.instance.GetMatchDetails().entryAmount = "0";
                GlobalGameManager.instance.GetMatchDetails().winnigAmount = "0";
            }

            GlobalGameManager.instance.SetMatchDetails(matchDetails);
            MainMenuController.instance.LoadInGameScene();
        }


        /// <summary>
        /// Ignores presses while the shared button lock is set. It sets the lock before acting, and
        /// Start clears it when this screen starts.
        /// </summary>
        public void OnClickOnButton(string eventName)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            if (MainMenuController.instance.ISButtonLock())
            {
                Debug.Log("Button is lock");
                return;
            }

            MainMenuController.instance.ToggleButtonLock(true);
            switch (eventName)
            {
                // Checks that rooms exist and the balance covers the entry. It then fills room id,
                // amounts and quick mode into MatchDetails and loads the game scene.
                case "play":
                {
                    if (matchDetails.gameMode != GameMode.OFFLINE_LUDO)
                    {
                        matchDetails = GlobalGameManager.instance.GetMatchDetails();
                        if (roomsList[matchDetails.numberOfPlayers - 2].Count < 1)
                        {
                            MainMenuController.instance.ShowMessage("No rooms found", null, "OK");
                            return;
                        }
                        Debug.LogError("before parsing");
                        if (roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].entryAmount >
                            double.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins, CultureInfo.InvariantCulture))
                        {
                            MainMenuController.instance.ShowMessage(
                                "You don't have sufficient balance please add balance to continue",
                                () => { MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement); },
                                () => { }, "Add Balance", "Cancel");
                            return;
                        }

                        Debug.LogError("after parsing");
                        if (matchDetails.gameMode == GameMode.PlAY_WITH_FRIENDS)
                        {
                            matchDetails.isRoomCreator = true;
                            matchDetails.roomId = friendRoom;
                        }
                        else
                        {
                            matchDetails.roomId = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex].roomId;
                        }

                        matchDetails.entryAmount = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex]
                            .entryAmount.ToString("0.00", CultureInfo.InvariantCulture);
                        matchDetails.winnigAmount = roomsList[matchDetails.numberOfPlayers - 2][currentRoomIndex]
                            .winningAmount.ToString("0.00");
                        matchDetails.isQuickMode = isQuickMode;
                    }
                    else
                    {
                        GlobalGameManager.instance.GetMatchDetails().roomId = "";
                        GlobalGameManager.instance.GetMatchDetails().entryAmount = "0";
                        GlobalGameManager.instance.GetMatchDetails().winnigAmount = "0";
                    }

                    GlobalGameManager.instance.SetMatchDetails(matchDetails);
                    MainMenuController.instance.LoadInGameScene();
                }
                    break;
                // Swaps the colour panel for the player panel and returns at once.
                case ("continue"):

                    transform.Find("ColorSelection").gameObject.SetActive(false);
                    transform.Find("PlayerSelection").gameObject.SetActive(true);
                    return;

                // Marks this player as joiner and loads the scene directly, without room or
                // balance checks.
                case "joinRoom":
                {
                    GlobalGameManager.instance.GetMatchDetails().isRoomCreator = false;
                    MainMenuController.instance.LoadInGameScene();
                }
                    break;

                // Both game-mode branches open the Ludo menu.
                case "back":
                {
                    if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE)
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
                    }
                    else
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
                    }
                }
                    break;


                // Unknown event names are logged.
                default:
                {
                    Debug.LogError("UnHandlled Event found in MainHandller = " + eventName);
                }
                    break;
            }
        }


        /// <summary>
        /// Makes two passes over the result. The first takes every private room, keeping the last
        /// one's id and its commission as a fraction. The second adds the public rooms whose mode
        /// matches matchDetails.isQuickMode as it stands when the reply arrives, not this script's
        /// isQuickMode.
        /// </summary>
        public void OnRoomDataFound(LitJson.JsonData data)
        {
            Debug.Log("room data found   =   " + data);

  for (int i = 0; i < data["result"].Count; i++)
  {
      if (data["result"][i]["isPrivate"].ToString().Contains("Yes")==true)
      {
          friendRoom = data["result"][i]["roomId"].ToString();
          // A commision of "5" is stored as 0.05.
          GlobalGameManager.instance.commisionFriend = double.Parse(data["result"][i]["commision"].ToString(), CultureInfo.InvariantCulture) / 100;
      }
  }
            for (int i = 0; i < data["result"].Count; i++)
            {
                if (data["result"][i]["isPrivate"].ToString().Contains("No") && data["result"][i]["mode"].ToString().Contains("Quick") == matchDetails.isQuickMode)
                {
                    RoomData roomData = new RoomData();
                    roomData.roomId = data["result"][i]["roomId"].ToString();
                    roomData.roomName = data["result"][i]["roomTitle"].ToString();
                    roomData.entryAmount = double.Parse(data["result"][i]["entryFee"].ToString(), CultureInfo.InvariantCulture);

                    if (matchDetails.gameMode == GameMode.PlAY_WITH_FRIENDS)
                    {
                        // Friends mode turns the stored fraction back into a percentage, so 0.05
                        // becomes 5.
                        roomData.commission = GlobalGameManager.instance.commisionFriend*100;
                    }
                    else
                    {
                        roomData.commission = double.Parse(data["result"][i]["commision"].ToString(), CultureInfo.InvariantCulture);
                    }
                    // Uses the player count selected when the reply arrives, not the room's own
                    // count. UpdateRoomDetails recomputes it later with the right count.
                    double totalEntryAmount = roomData.entryAmount * matchDetails.numberOfPlayers;

                    roomData.winningAmount = totalEntryAmount - totalEntryAmount * (roomData.commission / 100f);
                    // A players value p goes into roomsList[p - 2]. Values outside 2 to 4 land
                    // outside the three lists.
                    int playerIndex = int.Parse(data["result"][i]["players"].ToString());
                    roomsList[playerIndex - 2].Add(roomData);
                }
            }

            for (int i = 0; i < roomsList.Count; i++)
            {
                // OrderBy is stable, so rooms with equal entry amounts keep their server order.
                roomsList[i] = roomsList[i].OrderBy(e => e.entryAmount).ToList();
            }

            // Only when all three lists are empty does the player get the message and return to
            // the main menu.
            if (roomsList.All(rooms => rooms.Count < 1))
            {
                MainMenuController.instance.ShowMessage("No rooms found", () =>
                {
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                }, "OK");
                return;
            }

            UpdateRoomDetails();
        }

        /// <summary>
        /// Handles the room-details reply. The loading screen is removed first whatever the
        /// outcome. A non-empty errorMessage takes priority over the response body. The room lists
        /// are filled only when status compares equal to true. Messages appear only when
        /// isShowErrorMessage is set, and each message's OK returns to the main menu.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse,
            bool isShowErrorMessage, string errorMessage)
        {
            MainMenuController.instance.DestroyScreen(MainMenuScreens.LoadingScreen);
            if (errorMessage.Length > 0)
            {
                if (isShowErrorMessage)
                {
                    MainMenuController.instance.ShowMessage(errorMessage, () =>
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    }, "OK");
                }
            }
            else if (serverResponse.Length > 0)
            {
                if (requestType == RequestType.GetRoomDetails)
                {
                    // LitJson.JsonMapper.ToObject throws if the body is not valid JSON.
                    LitJson.JsonData data = LitJson.JsonMapper.ToObject(serverResponse);
                    if (data["status"].Equals(true))
                    {
                        OnRoomDataFound(data);
                    }
                    else
                    {
                        if (isShowErrorMessage)
                        {
                            MainMenuController.instance.ShowMessage("Serevr response not valid.", () =>
                            {
                                MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                            }, "OK");
                        }
                    }
                }
                else
                {
                    Debug.LogError("UnHandled response type found in RoomSelectopnScript = " + requestType);
                }
            }
            else
            {
                // An empty body with no error message counts as a missing response.
                if (isShowErrorMessage)
                {
                    MainMenuController.instance.ShowMessage("Server response not found", () =>
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    }, "OK");
                }
            }
        }
    }

    /// <summary>
    /// Amounts are compared against the player's coins. Commission is a percentage, and
    /// winningAmount is recomputed by UpdateRoomDetails whenever the room is shown.
    /// </summary>
    [Serializable]
    public class RoomData
    {
        public string roomId;
        public string roomName;
        public double entryAmount;
        public double winningAmount;
        public double commission;
    }
}
