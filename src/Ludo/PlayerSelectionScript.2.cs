using System.Linq;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class PlayerSelectionScript2 : MonoBehaviour
    {
        public List<RoomData2> roomList2 = new List<RoomData2>();
        public List<RoomData2> roomList3 = new List<RoomData2>();
        public List<RoomData2> roomList4 = new List<RoomData2>();
        public GameObject roomSelectionParent;
        public Sprite activeSprite, deactiveSprite;
        public Text two_entryAmountText, two_winAmountText, three_entryAmountText, three_winAmountText, four_entryAmountText, four_winAmountText;
        public Button[] playerCheckMark;
        public Image[] colorCheckMark;
        [SerializeField]
        MatchDetails matchDetails;
        int current2RoomIndex, current3RoomIndex, current4RoomIndex;
        List<RoomData2> roomsList = new List<RoomData2>();

        public Image[] tokensSprite;

        public Sprite[] selectedTokenSprite;


        void Start()
        {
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

            for (int i = 0; i < tokensSprite.Length; i++)
            {
                tokensSprite[i].sprite = selectedTokenSprite[i];
            }

            matchDetails = GlobalGameManager.instance.GetMatchDetails();
            LoadData();
            if (matchDetails.gameMode != GameMode.OFFILINE)
            {
                transform.Find("ColorSelection").gameObject.SetActive(true);
                transform.Find("PlayerSelection").gameObject.SetActive(false);

                MainMenuController.instance.ShowScreen(MainMenuScreens.LoadingScreen);
                this.roomSelectionParent.SetActive(false);
                WebServices.instance.SendRequest(RequestType.GetRoomDetails, "{}", true, true, OnServerResponseFound);
            }

            if (matchDetails.gameMode == GameMode.PlAY_WITH_FRIENDS)
            {
                transform.Find("Play").gameObject.SetActive(false);
                roomSelectionParent.transform.Find("Play").gameObject.SetActive(false);
                transform.Find("CreateRoom").gameObject.SetActive(true);
                transform.Find("JoinRoom").gameObject.SetActive(true);

            }
            MainMenuController.instance.ToggleButtonLock(false);

            OnClickOnButton("play");
        }

        void LoadData()
        {
            DeselectAllTokens();
            if (matchDetails.gameMode != GameMode.OFFILINE)
            {
                current2RoomIndex = current3RoomIndex = current4RoomIndex = 0;
                UpdateRoomDetails();
            }
            else
            {
                //player select
                DeselectAllPlayer();
                playerCheckMark[0].interactable = false;
                matchDetails.numberOfPlayers = 2;
                PlayerTicks[0].enabled = true;


            }
            colorCheckMark[0].enabled = true;
            matchDetails.userChoosenColor = BoardColors.BLUE;


        }

        void DeselectAllPlayer()
        {
            for (int i = 0; i < playerCheckMark.Length; i++)
            {
                playerCheckMark[i].interactable = true;
                PlayerTicks[i].enabled = false;
            }
        }

        void DeselectAllTokens()
        {
            for (int i = 0; i < colorCheckMark.Length; i++)
            {
                colorCheckMark[i].enabled = false;
                ColorCheck[i].color = Color.white;
            }
        }


        public void OnSelectPlayer(int playerCount)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            DeselectAllPlayer();
            PlayerTicks[playerCount].enabled = true;
            playerCheckMark[playerCount].interactable = false;
            matchDetails.numberOfPlayers = playerCount + 2;
        }

        public void OnSelectColor(int colorIndex)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            DeselectAllTokens();
            colorCheckMark[colorIndex].enabled = true;
            ColorCheck[colorIndex].color = SelectedTextColor;
            matchDetails.userChoosenColor = (BoardColors)colorIndex;
        }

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
                    current2RoomIndex = roomList2.Count - 1;
                }
            }


            currentRoomIndex = current2RoomIndex;
            UpdateRoomDetails();
        }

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
                    current3RoomIndex = roomList3.Count - 1;
                }
            }

            currentRoomIndex = current3RoomIndex;
            UpdateRoomDetails();

        }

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
                    current4RoomIndex = roomList4.Count - 1;
                }
            }


            currentRoomIndex = current4RoomIndex;
            UpdateRoomDetails();
        }

        public void ClickOnOnlinePlay(int player)
        {
            if (player == 2)
            {
                roomsList = roomList2;
            }
            else if (player == 3)
            {
                roomsList = roomList3;

            }
            else if (player == 4)
            {
                roomsList = roomList4;
            }

            matchDetails.numberOfPlayers = player;
        }
        public int currentRoomIndex = 0;
        void UpdateRoomDetails()
        {
            {
                if (matchDetails.numberOfPlayers == 2 && roomList2.Count > currentRoomIndex)
                {
                    float entryAmount = roomList2[currentRoomIndex].entryAmount * matchDetails.numberOfPlayers;
                    roomList2[currentRoomIndex].winningAmount = entryAmount - (entryAmount * (roomList2[currentRoomIndex].commission / 100));
                    two_entryAmountText.text = roomList2[currentRoomIndex].entryAmount + "";
                    two_winAmountText.text = Utility.ParseFloatIntoString(roomList2[currentRoomIndex].winningAmount) + "";
                }
                if (matchDetails.numberOfPlayers == 3 && roomList3.Count > currentRoomIndex)
                {
                    float entryAmount = roomList3[currentRoomIndex].entryAmount * matchDetails.numberOfPlayers;
                    roomList3[currentRoomIndex].winningAmount = entryAmount - (entryAmount * (roomList3[currentRoomIndex].commission / 100));
                    three_entryAmountText.text = roomList3[currentRoomIndex].entryAmount + "";
                    three_winAmountText.text = Utility.ParseFloatIntoString(roomList3[currentRoomIndex].winningAmount) + "";
                }
                if (matchDetails.numberOfPlayers == 4 && roomList4.Count > currentRoomIndex)
                {
                    float entryAmount = roomList4[currentRoomIndex].entryAmount * matchDetails.numberOfPlayers;
                    roomList4[currentRoomIndex].winningAmount = entryAmount - (entryAmount * (roomList4[currentRoomIndex].commission / 100));
                    four_entryAmountText.text = roomList4[currentRoomIndex].entryAmount + "";
                    four_winAmountText.text = Utility.ParseFloatIntoString(roomList4[currentRoomIndex].winningAmount) + "";
                }

            }

        }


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

                case ("play"):

                    break;

                case ("joinRoom"):
                    GlobalGameManager.instance.GetMatchDetails().isRoomCreator = false;
                    MainMenuController.instance.LoadInGameScene();
                    return;

                case ("continue"):

                    transform.Find("ColorSelection").gameObject.SetActive(false);
                    transform.Find("PlayerSelection").gameObject.SetActive(true);
                    return;

                case ("back"):
                    if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.ONLINE)
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
                    }

                    else
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
                    }
                    return;

                default:
                    Debug.LogError("UnHandlled Event found in MainHandller = " + eventName);
                    return;
            }


            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFILINE)
            {
                if (roomsList[currentRoomIndex].entryAmount > float.Parse(GlobalGameManager.instance.GetPlayerPersonalDetails().coins))
                {
                    MainMenuController.instance.ShowMessage("You don't have sufficient balance please add balance to continue", () =>
                    {
                        MainMenuController.instance.ShowScreen(MainMenuScreens.PayoutManagement);
                    }, () =>
                    {

                    }, "Add Balance", "Cancel");
                    return;
                }
                if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS)
                {
                    GlobalGameManager.instance.GetMatchDetails().isRoomCreator = true;
                }
                GlobalGameManager.instance.GetMatchDetails().roomId = roomsList[currentRoomIndex].roomId;
                GlobalGameManager.instance.GetMatchDetails().entryAmount = roomsList[currentRoomIndex].entryAmount.ToString("0.00");
                GlobalGameManager.instance.GetMatchDetails().winnigAmount = roomsList[currentRoomIndex].winningAmount.ToString("0.00");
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
        public void OnRoomDataFound(JsonData data)
        {
            for (int i = 0; i < data["result"].Count; i++)
            {

                if (data["result"][i]["isPrivate"].ToString().Contains("No"))
                {

                    if (!data["result"][i]["mode"].ToString().Contains("Quick") && !matchDetails.isQuickMode)
                    {
                        RoomData2 roomData = new RoomData2();
                        roomData.roomId = data["result"][i]["roomId"].ToString();
                        roomData.roomName = data["result"][i]["roomTitle"].ToString();
                        roomData.entryAmount = float.Parse(data["result"][i]["entryFee"].ToString());
                        roomData.commission = float.Parse(data["result"][i]["commision"].ToString());
                        float entryAmount = roomData.entryAmount * matchDetails.numberOfPlayers;
                        roomData.winningAmount = entryAmount - (entryAmount * (roomData.commission / 100));

                        int playerNumber = int.Parse(data["result"][i]["players"].ToString());
                        if (playerNumber == 2)
                        {
                            roomList2.Add(roomData);
                            Debug.LogError("Room data  " + data["result"][i]["mode"].ToString());
                        }
                        else if (playerNumber == 3)
                        {
                            roomList3.Add(roomData);
                        }
                        else if (playerNumber == 4)
                        {
                            roomList4.Add(roomData);
                        }
                    }
                    else if (matchDetails.isQuickMode && data["result"][i]["mode"].ToString().Contains("Quick"))
                    {
                        RoomData2 roomData = new RoomData2();
                        roomData.roomId = data["result"][i]["roomId"].ToString();
                        roomData.roomName = data["result"][i]["roomTitle"].ToString();
                        roomData.entryAmount = float.Parse(data["result"][i]["entryFee"].ToString());
                        roomData.commission = float.Parse(data["result"][i]["commision"].ToString());
                        float entryAmount = roomData.entryAmount * matchDetails.numberOfPlayers;
                        roomData.winningAmount = entryAmount - (entryAmount * (roomData.commission / 100));

                        int playerNumber = int.Parse(data["result"][i]["players"].ToString());
                        if (playerNumber == 2)
                        {
                            roomList2.Add(roomData);
                        }
                        else if (playerNumber == 3)
                        {
                            roomList3.Add(roomData);
                        }
                        else if (playerNumber == 4)
                        {
                            roomList4.Add(roomData);
                        }
                    }
                }
            }


            roomList2 = roomList2.OrderBy(e => e.entryAmount).ToList();
            roomList3 = roomList3.OrderBy(e => e.entryAmount).ToList();
            roomList4 = roomList4.OrderBy(e => e.entryAmount).ToList();

            if (roomList2.Count < 1 || roomList3.Count < 1 || roomList4.Count < 1)
            {
                MainMenuController.instance.ShowMessage("No rooms found", () =>
                {
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                }, "OK");
                return;
            }

            matchDetails.numberOfPlayers = 3;
            UpdateRoomDetails();

            matchDetails.numberOfPlayers = 4;
            UpdateRoomDetails();

            matchDetails.numberOfPlayers = 2;
            UpdateRoomDetails();


        }


        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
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
            else
            {
                if (serverResponse.Length > 0)
                {
                    if (requestType == RequestType.GetRoomDetails)
                    {
                        JsonData data = JsonMapper.ToObject(serverResponse);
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

        public Color SelectedTextColor;
        public Text[] ColorCheck;
        public Image[] PlayerTicks;
    }



    [System.Serializable]
    public class RoomData2
    {
        public string roomId, roomName;
        public float entryAmount, winningAmount, commission;


    }
}
