/*
 * Runs the waiting screen shown while a match fills. It picks the player-slot layout for the match
 * size, puts the local player in slot 0 and adds other players as their details arrive. A
 * coroutine refreshes the online-player count every second. In friends mode the screen also shows
 * the room code and the share and join controls, hides the timer, and polls the socket until the
 * game runs, then removes itself and stops the background music. Player data enters through
 * OnServerResponseFound and UpdatePlayerProfilePicture, which both refresh the slots through
 * ShowUserDetails.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

namespace Ludo
{
    public class SearchingScreenManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other components can reach the active searching screen.
        /// </summary>
        public static SearchingScreenManager instance;
        public Text remainingTime;
        public Text messageField;
        public Text onlinePlayersText;
        /// <summary>
        /// One layout per match size, indexed by numberOfPlayers minus 2, so element 0 is the
        /// two-player layout.
        /// </summary>
        public Transform[] searchingPlayerTransform;
        public Text roomcode;
        public GameObject buttonjoinrequest;
        public GameObject text_room;
        public GameObject image_;
        public GameObject time;
        MatchDetails matchDetails;
        
        /// <summary>
        /// The layout chosen in Init; ShowUserDetails looks up the numbered slots under it.
        /// </summary>
        Transform currentTransform;
        public TMPro.TMP_Text Entry_and_win_amount_txt;

        /// <summary>
        /// Sized to numberOfPlayers in Start; a null element is a seat not yet filled.
        /// </summary>
        PlayerDetails[] playersDetailsInMatch;
        [SerializeField]
        PlayerProgressData playerProgressData;
        bool isPlayWithFriends = false;
        private void Awake()
        {
            instance = this;
        }

        //Start is called before the first frame update
        private void Start()
        {
            Debug.Log(GlobalGameManager.instance.GetMatchDetails().gameMode.ToString());
            // The room-code controls appear only in friends mode, and the countdown only outside
            // it.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.PlAY_WITH_FRIENDS)
            {
                roomcode.gameObject.SetActive(false);
                image_.gameObject.SetActive(false);
                buttonjoinrequest.gameObject.SetActive(false);
                text_room.gameObject.SetActive(false);
            }
            else
            {
                time.gameObject.SetActive(false);
            }

            roomcode.text = GlobalGameManager.instance.roomCode;

            onlinePlayersText.text = "";
            matchDetails = GlobalGameManager.instance.GetMatchDetails();
            // Must be created before Init, because Init calls ShowUserDetails, which walks this
            // array.
            playersDetailsInMatch = new PlayerDetails[matchDetails.numberOfPlayers];
            isPlayWithFriends = false;
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS)
            {
                isPlayWithFriends = true;
            }
            Init();

            if (GlobalGameManager.instance.GetMatchDetails().gameMode== GameMode.ONLINE || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT)
            {
                ShowMessage("Connecting....");
            }
            else
            {
                ShowMessage("We are searching an opponent to join");
            }
            ShowRemainingTime("00");
            InGameUiManager.instance.DestroyGameHidePanel();
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS)
            {
                // The method name string must match CheckMatchIsStartedOrNot; it runs every second
                // after a one-second delay until the game starts.
                InvokeRepeating("CheckMatchIsStartedOrNot", 1, 1);
            }

            StartCoroutine(WaitAndSetOnlinePlayers());
        }
        IEnumerator WaitAndSetOnlinePlayers()
        {
            // Loops until the object is destroyed or deactivated, reading the count that fits the
            // current mode each second.
            while (true)
            {
                yield return new WaitForSeconds(1);
                if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS)
                {
                    onlinePlayersText.text = "Online Players : " +GlobalGameManager.instance.PRIVATE_TABLE_ONLINE_PLAYERS;
                }
                else
                {
                    onlinePlayersText.text = "Online Players : " + GlobalGameManager.instance.ONLINE_PLAYERS;
                }
            }
        }
        private void CheckMatchIsStartedOrNot()
        {
            // Once the socket reports Game_Running, polling stops, the screen is destroyed and the
            // music stops.
            if (SocketController.instance.GetSocketState()== SocketState.Game_Running)
            {
                CancelInvoke("CheckMatchIsStartedOrNot");
                
                InGameUiManager.instance.DestroyOldScreen(InGameScreens.SearchingScreen);
                 SoundManager.instance.bgMusic.Stop();
            }
        }

        //Initialize the searching screen with user information
        private void Init()
        {
            for (int i = 0; i < searchingPlayerTransform.Length; i++)
            {
                searchingPlayerTransform[i].gameObject.SetActive(false);
            }

            // A 4-player match uses element 2; a player count below 2 or beyond the array's length
            // throws.
            searchingPlayerTransform[matchDetails.numberOfPlayers - 2].gameObject.SetActive(true);
            currentTransform = searchingPlayerTransform[matchDetails.numberOfPlayers - 2];
            ShowUserDetails();
            currentTransform.Find("header/Heading").GetComponent<Text>().text = isPlayWithFriends?"FREINDS MULTIPLAYER":"RANDOM MULTIPLAYER";
            // Slot 0 is always the local player, so other players start at slot 1.
            currentTransform.Find("0/Name").GetComponent<Text>().text = GlobalGameManager.instance.GetPlayerPersonalDetails().userName;
            currentTransform.Find("0/Loading").gameObject.SetActive(false);
            currentTransform.Find("0/Mask/Photo").GetComponent<Image>().sprite = GlobalGameManager.userProfileSprite;
        }
        public void OnServerResponseFound(JsonData data)
        {
            // Each element of data[0] fills the seat with the same index, so more players than
            // numberOfPlayers would index past the array.
            for (int i = 0; i < data[0].Count; i++)
            {
                PlayerDetails playerDetails = new PlayerDetails();
                playerDetails.userId = data[0][i]["userId"].ToString();
                playerDetails.userName = data[0][i]["userName"].ToString();
                playerDetails.profileUrl = data[0][i]["image"].ToString();
                // Called with a null target image; ShowUserDetails below passes the slot's image
                // when a player has no picture yet.
                playerDetails.DownLoadIMage(null);
                this.playersDetailsInMatch[i] = playerDetails;
            }
            ShowUserDetails();
        }
        //Shows the existing users details on views
        private void ShowUserDetails()
        {
            // Only other players advance the slot number. With 4 seats holding A, the local user,
            // B and nothing, A goes to slot 1 and B to slot 2, and slot 2 then shows Searching for
            // the empty seat.
            int count = 1;
            for (int i = 0; i < playersDetailsInMatch.Length; i++)
            {
                if (playersDetailsInMatch[i] != null)
                {
                    if (playersDetailsInMatch[i].userId != GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                    {
                        currentTransform.Find(count + "/Name").GetComponent<Text>().text = (playersDetailsInMatch[i].userName) ?? "";
                        currentTransform.Find(count + "/Loading").gameObject.SetActive(false);

                        // A cached picture is used directly; otherwise the download is given the
                        // slot's image.
                        if (playersDetailsInMatch[i].profileImage != null)
                        {

                            currentTransform.Find(count + "/Mask/Photo").GetComponent<Image>().sprite = playersDetailsInMatch[i].profileImage;
                        }
                        else
                        {
                            playersDetailsInMatch[i].DownLoadIMage(currentTransform.Find(count + "/Mask/Photo").GetComponent<Image>());
                        }
                        count++;
                    }
                    
                }
                else
                {
                    if (currentTransform != null)
                    {
                        currentTransform.Find(count + "/Name").GetComponent<Text>().text = "Searching...";
                        currentTransform.Find(count + "/Loading").gameObject.SetActive(true);
                    }
                    else
                    {
                        Debug.LogError("current transform is null");
                    }
                }
            }
        }
        public void showUserProfile()
        {

        }
        public void shareroomcode()
        {
            NativeFunctionalityIntegration.SharedInstance.ShareRoomCode(GlobalGameManager.instance.roomCode);
        }
        public void OnClickOnBackButton()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            // The click sound plays even when the lock blocks the action.
            if (InGameUiManager.instance != null && !InGameUiManager.instance.ISButtonLock())
            {
                InGameUiManager.instance.ToggleButtonLock(true);
                InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
            }
        }
        public void join_request_show()
        {
            Debug.Log("join request show start button");
            SoundManager.instance.PlaySound(Sounds.Click);
            if (InGameUiManager.instance != null)
            {
                Debug.Log("join request show start");
                // The flag is set before the menu loads, so the menu can tell the request came
                // from the searching screen.
                GlobalGameManager.instance.joinrequiestfromsearch = true ;
                InGameUiManager.instance.ToggleButtonLock(true);
                InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
            }

        }
        //Show the message
        public void ShowMessage(string messageToShow)
        {
            if (messageField != null)
            {
                messageField.text = messageToShow;
            }
        }
        public PlayerDetails[] GetPlayerDetailsInMatch()
        {
            return playersDetailsInMatch;
        }
        //Shows the remaining time on views
        public void ShowRemainingTime(string timeToShow)
        {
            // A value of "07" is shown as "00:07".
            remainingTime.text = "00:" + timeToShow;
        }
        public void UpdatePlayerProfilePicture(List<PlayerProfileData> playerProfileDatas)
        {

            // Stops at the first empty seat; each seat takes the picture of every entry with a
            // matching userId, so the last match wins.
            for (int i = 0; i < playersDetailsInMatch.Length; i++)
            {
                if (playersDetailsInMatch[i] == null)
                {
                    break;
                }

                for (int j = 0; j < playerProfileDatas.Count; j++)
                {
                    if (playerProfileDatas[j].userId == playersDetailsInMatch[i].userId)
                    {
                        playersDetailsInMatch[i].profileImage = playerProfileDatas[j].userProfile;
                    }
                }
            }

            ShowUserDetails();
        }
    }
}
