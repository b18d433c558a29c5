/*
 * Runs one Ludo match scene. It sets up the board, the seats and each seat's waypoint path, then
 * drives turns. In COMPUTER and LOCAL_PLAYER modes Start builds the player list and calls Init at
 * once. Online play reaches Init only when OnPlayerDataFound receives a payload whose first entry
 * has isStart. After that, server payloads fill the tokenPos buffer through ReadPlayerData, and
 * WaitAndSwitchTurn applies it through SyncTokenPos once the next turn starts. The class also
 * regroups tokens that share a cell, collects winners in the shared MatchDetails.winnersList,
 * shows chat and gifts, caches opponent avatars, and leaves the table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;

namespace Ludo
{
    /// <summary>
    /// Scene-wide singleton: instance is assigned in Awake, so other components can reach it from
    /// their own Start onward.
    /// </summary>
    public class InGameManager : MonoBehaviour
    {
        /// <summary>
        /// Listeners receive the coins string after OnServerResponseFound stores a successful Login
        /// response.
        /// </summary>
        public delegate void UpdateBalance(string coin);
        public static event UpdateBalance UpdateBalanceEvent;
        /// <summary>
        /// Overwritten by every Awake, so the most recently created manager is the one reachable.
        /// </summary>
        public static InGameManager instance;
        public static PlayerScript targetPlayerForGift;

        /// <summary>
        /// Layout prefabs for stacked tokens: child (n - 1) holds the slot positions for n tokens
        /// in one cell, and AdjustTokens only reads them from a short-lived instance.
        /// </summary>
        public GameObject tokensHorizontalPosPrefab;
        public GameObject tokensVerticalPosPrefab;
        /// <summary>
        /// Kept hidden in Start and shown for two seconds by WaitAndShowTokenWinAnimation.
        /// </summary>
        public GameObject tokenAnimation;
        public GameObject tossAnimationPrefab;
        public Transform tossAnimationLayer;

        /// <summary>
        /// Four seats in board order; seat i starts at main-track index 13 * i. Seats that a 2- or
        /// 3-player game does not use are set to null in InitializeBoard, which is why every loop
        /// over this array checks for null.
        /// </summary>
        public PlayerScript[] playersScript;
        /// <summary>
        /// Sprite arrays indexed by the integer value of BoardColors (see GetPlayerProfileBg and
        /// InitializeBoard).
        /// </summary>
        public Sprite[] tokenSprites, leftPlayerSprites, boardSprites, playerProfileSprites;
        /// <summary>
        /// For each seat, the parent of its home-stretch cells; GetWayPoint appends them after the
        /// main track.
        /// </summary>
        public Transform[] childWayPoint;
        public SpriteRenderer board, background;
        /// <summary>
        /// mainWayPoints' children are the shared loop cells, and each child's name must parse as
        /// an integer sorting layer. It is destroyed at the end of Init. UiPosRef's children give
        /// target positions for playerBoardUI and are destroyed in AdjustUIPos.
        /// </summary>
        public Transform mainWayPoints, UiPosRef;
        public Transform[] playerBoardUI;

        private bool isGameEnded, isBotWinner, isTossAnimationShowed, isBoardInitialised;
        [SerializeField]
        private TokenPos tokenPos;
        /// <summary>
        /// Opponent avatars cached by userId; WaitAndDownloadOpponentProfile fills it and
        /// GetOpponentSprite reads it.
        /// </summary>
        private List<PlayerProfileData> playerProfileData = new List<PlayerProfileData>();
        /// <summary>
        /// currentPlayer is the seat whose turn is running. myPlayerObject is filled lazily by
        /// GetMyPlayerObject.
        /// </summary>
        private PlayerScript currentPlayer, myPlayerObject;

        #region LOCALPLAYER

        [Header("...Field Pop Up...")]
        public Sprite[] mainBgSprites = null;
        /// <summary>
        /// Theme sprite sets. InitializeBoard copies only the default set (theme 0) or the neon set
        /// (theme 1) into boardSprites; any other theme keeps the boardSprites assigned in the
        /// inspector.
        /// </summary>
        public Sprite[] defaultboardSprites = null;
        public Sprite[] neonboardSprites = null;
        public Sprite[] woodboardSprites = null;
        public Sprite[] snowboardSprites = null;
        public Sprite[] jungleboardSprites = null;
        public Sprite[] userNameSprites = null;
        public Sprite[] dicebgSprites = null;
        /// <summary>
        /// Copy of the grouping list that AdjustTokens last received; it is rebuilt on each call.
        /// </summary>
        public List<PlayersOnSamePos> dummyPlayersOnSamePos = null;
        #endregion




        /// <summary>
        /// Assigned in Awake rather than Start so that other objects' Start methods can already use
        /// instance.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            SoundManager.instance.StopbgSound();

            tokenAnimation.SetActive(false);
            isTossAnimationShowed = false;

            // The same MatchDetails object from GlobalGameManager is edited in place here and
            // later passed to Init.
            MatchDetails matchData = GlobalGameManager.instance.GetMatchDetails();
            // Cleared here; InitializeBoard gives it a new empty list.
            matchData.winnersList = null;

            #region Create Token data and fill default 0 start
            // Every row and entry is created up front with default values, so ReadPlayerData can
            // assign fields without allocating or null-checking.
            tokenPos = new TokenPos();
            tokenPos.playerTokenPosData= new PlayerTokenData[matchData.numberOfPlayers];
            for (int i = 0; i < tokenPos.playerTokenPosData.Length; i++)
            {
                tokenPos.playerTokenPosData[i] = new PlayerTokenData();
                tokenPos.playerTokenPosData[i].tokenPos = new TokenPosData[GameConstant.TOTAL_TOKENS];
                for (int j = 0; j < GameConstant.TOTAL_TOKENS; j++)
                {
                    tokenPos.playerTokenPosData[i].tokenPos[j] = new TokenPosData();
                }
            }
            #endregion

            GlobalGameManager.instance.ToggleFirstTimeLoadBool(false);

            #region UI Origin Adjustments
            // Both adjustments run before InitializeBoard destroys unused seat panels. AdjustUIPos
            // still places every panel, and the Destroy calls made later take effect only after
            // this frame.
            AdjustBackground();
            AdjustUIPos();
            #endregion

            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER)
            {
                SoundManager.instance.bgMusic.Stop();

                // COMPUTER mode: seat 0 is the local user shown as "You". Bots get ids from -100 +
                // i, so i = 1, 2, 3 gives "-99", "-98", "-97", plus names CPU_1, CPU_2, CPU_3.
                matchData.playerDetails = new PlayerDetails[matchData.numberOfPlayers];

                for (int i = 0; i < matchData.numberOfPlayers; i++)
                {
                    PlayerDetails playerDetails = new PlayerDetails();
                    if (i == 0)
                    {
                        playerDetails.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                        playerDetails.userName = "You";
                        playerDetails.profileImage = null;
                    }
                    else
                    {
                        playerDetails.userId = "" + (-100 + i);
                        playerDetails.userName = "CPU_" + (i);
                        playerDetails.profileImage = null;
                    }
                    matchData.playerDetails[i] = playerDetails;
                }

                Init(matchData);
            }
            else if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER)
            {
                // LOCAL_PLAYER mode takes names from playersName by seat index, so that list must
                // hold at least numberOfPlayers entries. Seat 0 keeps the real user id, so
                // GetMyPlayerObject and Init's first-turn lookup resolve to it.
                matchData.playerDetails = new PlayerDetails[matchData.numberOfPlayers];

                for (int i = 0; i < matchData.numberOfPlayers; i++)
                {
                    PlayerDetails playerDetails = new PlayerDetails();
                    if (i == 0)
                    {
                        playerDetails.userId = GlobalGameManager.instance.GetPlayerPersonalDetails().userId;
                        playerDetails.userName = GlobalGameManager.instance.playersName[0];
                        playerDetails.profileImage = null; 
                    }
                    else
                    {
                        playerDetails.userId = "" + (-100 + i); 
                        playerDetails.userName = GlobalGameManager.instance.playersName[i];
                        playerDetails.profileImage = null;
                    }
                    matchData.playerDetails[i] = playerDetails;
                }

                // In other modes Start does not call Init; the board waits for the isStart payload
                // in OnPlayerDataFound.
                Init(matchData);
            }

        }

        /// <summary>
        /// The board is built only once, guarded by isBoardInitialised. Offline, currentPlayer is
        /// set to the local user and SwitchTurn runs without play-again, so GetNextTurn advances
        /// from there: the first turn goes to the next available seat after the local player's.
        /// </summary>
        public void Init(MatchDetails matchDetails)
        {
            if (!isBoardInitialised)
            {
                InitializeBoard(matchDetails);
            }
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER)
            {
                currentPlayer = GetPlayerObject(GlobalGameManager.instance.GetPlayerPersonalDetails().userId);
                SwitchTurn();
            }

            // Setting Game_Running also makes later OnPlayerDataFound payloads take the in-game
            // branch instead of the waiting branch.
            if (SocketController.instance != null)
            {
                SocketController.instance.SetSocketState(SocketState.Game_Running);
            }
            // The paths were already copied into WayPoint arrays in InitializeBoard, so the track
            // transforms are no longer needed. GetWayPoint and GetWayPointForQuickMode cannot be
            // used after this.
            Destroy(mainWayPoints.parent.gameObject);
            // Refreshes wallet and profile fields through the Login request; the reply is handled
            // by OnServerResponseFound.
            FetchUserData();
        }

        /// <summary>
        /// Assigns colours, paths and player data to the seats. Seat i gets colour (chosen + i)
        /// wrapped at the number of BoardColors names. For example, chosen colour 2 with four
        /// colours gives seats 0..3 colours 2, 3, 0, 1. Seat 0 therefore always shows the colour
        /// the user picked.
        /// </summary>
        private void InitializeBoard(MatchDetails matchDetails)
        {
            isBoardInitialised = true;
            int boardIndex = (int)matchDetails.userChoosenColor;
            int numberOfBoard = System.Enum.GetNames(typeof(BoardColors)).Length;

            // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install gets the default
            // board set.
            if(PlayerPrefs.GetInt("themeNumber")==0)
            {
                boardSprites = defaultboardSprites;
            }
            else if(PlayerPrefs.GetInt("themeNumber") == 1)
            {
                boardSprites= neonboardSprites;
            }
            board.sprite = boardSprites[(int)matchDetails.userChoosenColor];



            int myIndexInMatchDetails;

            // Two players keep opposite corners (seats 0 and 2).
            if (matchDetails.numberOfPlayers == 2)
            {
                //Destroy side object
                playersScript[1].DestroyPlayerObject();
                playersScript[3].DestroyPlayerObject();
                playersScript[1] = null;
                playersScript[3] = null;
                Destroy(playerBoardUI[1].gameObject);
                Destroy(playerBoardUI[3].gameObject);
            }
            else if (matchDetails.numberOfPlayers == 3)
            {
                if(GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER)
                {
                    playersScript[3].DestroyPlayerObject();
                    playersScript[3] = null;
                    Destroy(playerBoardUI[3].gameObject);//kept in hierarchy just to adjust with ui; don't delete
                   
                }
                else
                {
                    //if 3 player , play with dirty mechanics
                    int myIndex = 0;
                    for (int i = 0; i < matchDetails.playerDetails.Length; i++)
                    {
                        if (matchDetails.playerDetails[i].userId == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                        {
                            //player index 
                            myIndex = i;
                        }
                    }

                    if(myIndex == 0)
                    {
                        playersScript[3].DestroyPlayerObject();
                        playersScript[3] = null;
                        Destroy(playerBoardUI[3].gameObject);//kept in hierarchy just to adjust with ui; don't delete
                    }
                    else if(myIndex== 1)
                    {
                        playersScript[2].DestroyPlayerObject();
                        playersScript[2] = null;
                        Destroy(playerBoardUI[2].gameObject);
                    }
                    else if(myIndex == 2)
                    {
                        playersScript[1].DestroyPlayerObject();
                        playersScript[1] = null;
                        Destroy(playerBoardUI[1].gameObject);
                    }
                }
            }
            
            // Stays 0 if the local id is not in playerDetails. If the id appears more than once,
            // the last match wins.
            myIndexInMatchDetails = 0;

            for (int i = 0; i < matchDetails.numberOfPlayers; i++)
            {
                if (matchDetails.playerDetails[i].userId == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                {
                    myIndexInMatchDetails = i;
                }
            }

            //winnersList holds the ids of the players who have won the game, in winning order.
            matchDetails.winnersList = new List<string>();

            // Walks the seats in order and hands out playerDetails starting from the local
            // player's index, wrapping around, so seat 0 is always the local user. boardIndex
            // advances for null seats too, so each seat's colour depends only on its position.
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    // Writes the seat's colour back into the player details that are stored in
                    // MatchDetails at the end.
                    matchDetails.playerDetails[myIndexInMatchDetails].boardColor = (BoardColors)boardIndex;
                    if (matchDetails.numberOfPlayers > 2)
                    {
                        // 13 * i is the seat's start index on the shared track and must match the
                        // offset GetWayPoint uses for the same seat.
                        playersScript[i].Init(matchDetails.playerDetails[myIndexInMatchDetails], tokenSprites[boardIndex], 13 * i, GetWayPoint(i), (BoardColors)boardIndex, playerBoardUI[i], leftPlayerSprites[boardIndex]);
                    }
                    else
                    {
                        if (i > 0)
                        {
                            playersScript[i].Init(matchDetails.playerDetails[myIndexInMatchDetails], tokenSprites[boardIndex], 13 * i, GetWayPoint(i), (BoardColors)boardIndex, playerBoardUI[i], leftPlayerSprites[boardIndex]);
                        }
                        else
                        {
                            //player manager init
                            playersScript[i].Init(matchDetails.playerDetails[myIndexInMatchDetails], tokenSprites[boardIndex], 13 * i, GetWayPoint(i), (BoardColors)boardIndex, playerBoardUI[0], leftPlayerSprites[boardIndex]);
                        }
                    }

                    // Quick mode gives the seat a second path that covers the main loop only, with
                    // no home stretch.
                    if (matchDetails.isQuickMode)
                    {
                        playersScript[i].SetQiuckModeWayPoint(GetWayPointForQuickMode(i));
                    }

                    myIndexInMatchDetails++;
                    // Wraps around, so in a 3-player game with local index 2 the details are
                    // assigned in the order 2, 0, 1.
                    if (myIndexInMatchDetails >= matchDetails.playerDetails.Length)
                    {
                        myIndexInMatchDetails = 0;
                    }
                }

                boardIndex++;
                if (boardIndex >= numberOfBoard)
                {
                    boardIndex = 0;
                }
            }

            InGameUiManager.instance.DestroyGameHidePanel();
            // Stores the edited details, including winnersList and the board colours, back as the
            // global match state.
            GlobalGameManager.instance.SetMatchDetails(matchDetails);
        }

        /// <summary>
        /// Builds a seat's full path: (main child count - 1) loop cells starting at 13 * seat and
        /// wrapping, then the seat's home cells. With 52 loop cells, seat 1 takes 13..51 and then
        /// 0..11, leaving out cell 12, which is the one just before its start.
        /// </summary>
        private WayPoint[] GetWayPoint(int boardColorIndex)
        {
            int mainWayPointloopIndex = 13 * boardColorIndex;
            int wayPointIndex = 0;

            int lastMainWayPointIndex = mainWayPoints.childCount - 1;


            WayPoint[] tempWayPoints = new WayPoint[lastMainWayPointIndex + childWayPoint[boardColorIndex].childCount];

            while (wayPointIndex < lastMainWayPointIndex)
            {
                WayPoint wayPoint = new WayPoint();
                wayPoint.pos = mainWayPoints.GetChild(mainWayPointloopIndex).position;
                // int.Parse throws FormatException if a waypoint's name is not an integer.
                wayPoint.layer = int.Parse(mainWayPoints.GetChild(mainWayPointloopIndex).name);
                tempWayPoints[wayPointIndex] = wayPoint;

                wayPointIndex++;
                mainWayPointloopIndex++;


                // lastMainWayPointIndex is childCount - 1, so this wraps at the same point as the
                // >= childCount test in the quick-mode builder.
                if (mainWayPointloopIndex > lastMainWayPointIndex)
                {
                    mainWayPointloopIndex = 0;
                }
            }

            // Home cells are appended in child order right after the loop cells, filling the rest
            // of the array.
            for (int i = 0; i < childWayPoint[boardColorIndex].childCount; i++)
            {
                WayPoint wayPoint = new WayPoint();
                wayPoint.pos = childWayPoint[boardColorIndex].GetChild(i).position;
                wayPoint.layer = int.Parse(childWayPoint[boardColorIndex].GetChild(i).name);
                tempWayPoints[wayPointIndex] = wayPoint;

                wayPointIndex++;
            }

            return tempWayPoints;
        }
        /// <summary>
        /// Quick-mode path: the whole loop of childCount cells starting at 13 * seat, with no home
        /// stretch. With 52 cells, seat 2 walks 26..51 and then 0..25.
        /// </summary>
        private WayPoint[] GetWayPointForQuickMode(int boardColorIndex)
        {
            int mainWayPointloopIndex = 13 * boardColorIndex;
            int wayPointIndex = 0;

            int mainWayPointCount = mainWayPoints.childCount;

            WayPoint[] tempWayPoints = new WayPoint[mainWayPointCount];

            while (wayPointIndex < mainWayPointCount)
            {
                WayPoint wayPoint = new WayPoint();
                wayPoint.pos = mainWayPoints.GetChild(mainWayPointloopIndex).position;
                wayPoint.layer = int.Parse(mainWayPoints.GetChild(mainWayPointloopIndex).name);
                tempWayPoints[wayPointIndex] = wayPoint;

                wayPointIndex++;
                mainWayPointloopIndex++;

                if (mainWayPointloopIndex >= mainWayPointCount)
                {
                    mainWayPointloopIndex = 0;
                }
            }

            return tempWayPoints;
        }

        public Sprite GetPlayerProfileBg(BoardColors colorName)
        {
            return playerProfileSprites[(int)colorName];
        }

        /// <summary>
        /// Sizes the background sprite to fill the orthographic camera's view. The final scale is
        /// computed from the world height (orthographicSize * 2) and the width derived from the
        /// screen aspect. For example, size 5 on a 1080×1920 screen gives 10 × 5.625 world units; a
        /// 5×10 sprite then gets x = 1.125 * 1.2 = 1.35 and y = 1 * 1.2 = 1.2.
        /// </summary>
        private void AdjustBackground()
        {
            //First Adjust Ratio
            float ratio = (2f / 3f) * ((float)Screen.height / Screen.width);
            background.transform.localScale *= ratio;


            float width = background.sprite.bounds.size.x;
            float height = background.sprite.bounds.size.y;

            double worldScreenHeight = Camera.main.orthographicSize * 2.0;
            double worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

            float scalex = (float)(worldScreenWidth / width);
            float scaley = (float)(worldScreenHeight / height);

            // Replaces the whole scale, using separate x and y factors, so the image may stretch
            // unevenly. The 1.2 factor makes it overfill the view by 20%.
            background.transform.localScale = new Vector3(scalex * 1.2f, scaley * 1.2f, 1);
        }

        /// <summary>
        /// UiPosRef needs at least as many children as playerBoardUI. Panel i moves to child i, and
        /// the reference object is then removed.
        /// </summary>
        private void AdjustUIPos()
        {
            for (int i = 0; i < playerBoardUI.Length; i++)
            {
                playerBoardUI[i].position = UiPosRef.GetChild(i).position;
            }
            Destroy(UiPosRef.gameObject);
        }

        /// <summary>
        /// Linear search over the non-null seats. Returns null when no seat's userId matches.
        /// </summary>
        public PlayerScript GetPlayerObject(string id)
        {
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    if (playersScript[i].GetPlayerData().userId == id)
                    {
                        return playersScript[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Caches only a non-null result, so a failed lookup is retried on the next call.
        /// </summary>
        public PlayerScript GetMyPlayerObject()
        {
            if (myPlayerObject == null)
            {
                myPlayerObject = GetPlayerObject(GlobalGameManager.instance.GetPlayerPersonalDetails().userId);
            }
            return myPlayerObject;
        }

        /// <summary>
        /// Applies the buffered server positions. Each tokenPos row is matched to a seat by the
        /// userId that ReadPlayerData stored. Entry i names its token by tokenId, and ids at or
        /// past the token count are skipped. Seats reported as left get OnPlayerLeft instead of
        /// position checks.
        /// </summary>
        void SyncTokenPos()
        {
            for (int j = 0; j < tokenPos.playerTokenPosData.Length; j++)
            {
                PlayerScript playerScript = GetPlayerObject(tokenPos.playerTokenPosData[j].userId);
                if (playerScript != null)
                {
                    if (!playerScript.IsLeft())
                    {
                        TokenScript[] tokens = playerScript.GetAllTokens();
                        for (int i = 0; i < tokens.Length; i++)
                        {
                            if (i < tokenPos.playerTokenPosData[j].tokenPos.Length)
                            {
                                if (tokenPos.playerTokenPosData[j].tokenPos[i].tokenId < tokens.Length)
                                {
                                    tokens[tokenPos.playerTokenPosData[j].tokenPos[i].tokenId].ValidatePos(tokenPos.playerTokenPosData[j].tokenPos[i].tokenPos);
                                }
                            }
                        }
                    }
                    else
                    {
                        playerScript.OnPlayerLeft();
                    }
                }
            }
        }

        /// <summary>
        /// Regrouping runs after POS_VALIDATE_DELAY seconds instead of at once.
        /// </summary>
        public void ValidateTokensOnSamePos()
        {
            StartCoroutine(WaitAndAdjustTokens());
        }

        IEnumerator WaitAndAdjustTokens()
        {
            yield return new WaitForSeconds(GameConstant.POS_VALIDATE_DELAY);
            ManagePlayersOnSamePos();
        }

        /// <summary>
        /// Online, the next player is the one whose id the server named; an empty id finds no seat
        /// unless a player has an empty id. Offline, isPlayAgain keeps currentPlayer for another
        /// turn instead of advancing.
        /// </summary>
        public void SwitchTurn(bool isPlayAgain = false, string userIdWhosTurn = "")
        {
            StartCoroutine(WaitAndSwitchTurn(isPlayAgain, userIdWhosTurn));
        }

        /// <summary>
        /// The delay uses the offline or the online constant depending on the game mode, and runs
        /// before any turn state changes.
        /// </summary>
        IEnumerator WaitAndSwitchTurn(bool isPlayAgain, string userIdWhosTurn)
        {
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER)
            {
                yield return new WaitForSeconds(GameConstant.TURN_SWITCH_DELAY_OFFLINE);
            }
            else
            {
                yield return new WaitForSeconds(GameConstant.TURN_SWITCH_DELAY_ONLINE);
            }

            // Every seat's turn is cleared before one seat is started, so at most one seat gets
            // OnTurnStarted here.
            ResetAllPlayersTurn();

            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER)
            {
                if (!isPlayAgain)
                {
                    currentPlayer = GetNextTurn();
                }
                if (currentPlayer != null)
                {
                    currentPlayer.OnTurnStarted();
                }
            }
            else
            {
                currentPlayer = GetPlayerObject(userIdWhosTurn);
                if (currentPlayer != null)
                {
                    currentPlayer.OnTurnStarted();
                }
            }

            // Online only: 0.1 s after the turn starts, the positions buffered by ReadPlayerData
            // are applied to the tokens.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.COMPUTER && GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.LOCAL_PLAYER)
            {
                yield return new WaitForSeconds(.1f);
                SyncTokenPos();
            }
        }

        /// <summary>
        /// A timed-out turn always moves on to the next player, never plays again.
        /// </summary>
        public void OnTurnTimeEnds()
        {
            SwitchTurn();
        }

       

        void ResetAllPlayersTurn()
        {
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    playersScript[i].ResetTurn();
                }
            }
        }

        /// <summary>
        /// Finds currentPlayer's seat by userId, then checks up to playersScript.Length seats
        /// forward, wrapping, and returns the first non-null seat where IsAvailable is true. With
        /// current seat 2 of 4 the order is 3, 0, 1, 2, so the current player keeps the turn when
        /// no other seat is available. Returns null if none qualifies or currentPlayer's id is not
        /// found.
        /// </summary>
        PlayerScript GetNextTurn()
        {
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {

                    if (playersScript[i].GetPlayerData().userId == currentPlayer.GetPlayerData().userId)
                    {
                        int index = i + 1;

                        if (index >= playersScript.Length)
                        {
                            index = 0;
                        }
                        for (int j = 0; j < playersScript.Length; j++)
                        {
                            if (playersScript[index] != null)
                            {
                                if (playersScript[index].IsAvailable())
                                {
                                    return playersScript[index];
                                }
                            }
                            index++;
                            if (index >= playersScript.Length)
                            {
                                index = 0;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects tokens from every seat whose global position equals globalPos, across all
        /// colours, in seat order.
        /// </summary>
        public TokenScript[] GetTokensAtPos(int globalPos)
        {

            List<TokenScript> tokenScripts = new List<TokenScript>();

            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    TokenScript[] tokenScript = playersScript[i].GetAllTokens();
                    for (int j = 0; j < tokenScript.Length; j++)
                    {
                        if (tokenScript[j].GetGlobalPos() == globalPos)
                        {
                            tokenScripts.Add(tokenScript[j]);
                        }
                    }
                }
            }

            return tokenScripts.ToArray();
        }

        public void LoadMainMenu(MainMenuScreens screens = MainMenuScreens.LudoMenu)
        {
            StartCoroutine(WaitAndLeaveTable(screens));
        }
        /// <summary>
        /// Called by name through Invoke in OnMatchStartCountDownFound, so renaming it breaks that
        /// timed call.
        /// </summary>
        void LoadMainMenuAfterTimeOut()
        {
            LoadMainMenu();
        }
        public void LoadMainMenu_pending(MainMenuScreens screens = MainMenuScreens.LudoMenu)
        {
            StartCoroutine(WaitAndLeaveTable_pending(screens));
        }  
        /// <summary>
        /// Like WaitAndLeaveTable, but instead of loading the main menu it clears the pending and
        /// searching screens and requests the room details for
        /// GlobalGameManager.rejoinroomtable_id.
        /// </summary>
        IEnumerator WaitAndLeaveTable_pending(MainMenuScreens screens)
        {
            InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen);
            GlobalGameManager.instance.GetMatchDetails().tableId = "";
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.COMPUTER && GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.LOCAL_PLAYER  && SocketController.instance != null)
            {
                SocketController.instance.LeaveTable();

                // The leave call and the pending reset are spaced 2 seconds apart.
                yield return new WaitForSeconds(2f);

                SocketController.instance.ResetConnection_pending();
            }

            if (AIManager.instance != null)
            {
                AIManager.instance.WriteActionParametrs();
            }
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.pending);
            InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen);
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.SearchingScreen);
            SocketController.instance.GetRoomDetails(GlobalGameManager.instance.rejoinroomtable_id);
        }

        /// <summary>
        /// Shows the loading screen and clears tableId first. Online, it sends LeaveTable, waits 2
        /// seconds, then resets the socket connection. It then calls WriteActionParametrs when an
        /// AIManager exists, and finally loads the MainMenu scene.
        /// </summary>
        IEnumerator WaitAndLeaveTable(MainMenuScreens screens = MainMenuScreens.LudoMenu)
        {
            InGameUiManager.instance.ShowScreen(InGameScreens.LoadingScreen);
            GlobalGameManager.instance.GetMatchDetails().tableId = "";
            if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.COMPUTER && GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.LOCAL_PLAYER && SocketController.instance != null)
            {
                SocketController.instance.LeaveTable();

                yield return new WaitForSeconds(2f);

                SocketController.instance.ResetConnection();
            }

            if (AIManager.instance != null)
            {
                AIManager.instance.WriteActionParametrs();
            }

           
            yield return new WaitForEndOfFrame();
            GlobalGameManager.instance.IsLoadLudo = true;
            // The requested main-menu screen is shown in the scene-load callback, once
            // MainMenuController exists.
            GlobalGameManager.instance.LoadScene(GameScenes.MainMenu, () =>
            {
                MainMenuController.instance.ShowScreen(screens);
            });
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Appends, in seat order, the id of each non-null seat not already in winnersList, so
        /// finishers keep their places and the rest follow. Returns the same MatchDetails object it
        /// edited.
        /// </summary>
        MatchDetails AddRemainingPlayersInToWinnersList(MatchDetails matchData)
        {
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    bool isPlayerExist = false;
                    for (int j = 0; j < matchData.winnersList.Count; j++)
                    {
                        if (matchData.winnersList[j] == playersScript[i].GetPlayerData().userId)
                        {
                            isPlayerExist = true;
                            break;
                        }
                    }
                    if (!isPlayerExist)
                    {
                        matchData.winnersList.Add(playersScript[i].GetPlayerData().userId);
                    }
                }
            }
            return matchData;
        }
        /// <summary>
        /// Adds playerId to winnersList once. Offline, the winner screen is queued when the list
        /// reaches numberOfPlayers - 1: with 4 players that is the third finisher, with 2 players
        /// the first. Online, the winner screen is shown from OnPlayerDataFound instead.
        /// </summary>
        public void OnPlayerWin(string playerId)
        {
            MatchDetails matchData = GlobalGameManager.instance.GetMatchDetails();

            bool isPlayerExist = false;
            for (int j = 0; j < matchData.winnersList.Count; j++)
            {
                if (matchData.winnersList[j] == playerId)
                {
                    isPlayerExist = true;
                }
            }
            if (!isPlayerExist)
            {
                matchData.winnersList.Add(playerId);
            }

            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER)
            {
                if (matchData.winnersList.Count >= matchData.numberOfPlayers - 1)
                {
                    ShowWinnerScreen();
                }
            }

            PlayerScript playerObject = GetPlayerObject(playerId);
            // In COMPUTER mode, once the local user has finished, the leave-room button is
            // enabled.
            if (playerId == GlobalGameManager.instance.GetPlayerPersonalDetails().userId && GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER)
            {
                InGameUiManager.instance.ToggleLeaveRoomButton(true);
            }

        }

        /// <summary>
        /// Groups every token by the cell it occupies, then passes the groups to AdjustTokens. A
        /// token on the loop uses its global position. A token with a negative global position but
        /// a positive current position uses currentPos + the seat's global value + 100 as its key.
        /// For example, currentPos 53 with global value 13 gives 166, which keeps home cells apart
        /// from loop cells and from other seats' home cells. Tokens with a negative global position
        /// and currentPos ≤ 0 are skipped.
        /// </summary>
        public void ManagePlayersOnSamePos()
        {
            List<PlayersOnSamePos> playersOnSamePos = new List<PlayersOnSamePos>();
            for (int i = 0; i < playersScript.Length; i++)
            {
                if (playersScript[i] != null)
                {
                    TokenScript[] tokenScripts = playersScript[i].GetAllTokens();

                    for (int j = 0; j < tokenScripts.Length; j++)
                    {
                        int globalPos = tokenScripts[j].GetGlobalPos();
                        bool isGlobalPos = true;
                        if (globalPos < 0 && tokenScripts[j].GetCurrentPos() > 0)
                        {
                            globalPos = tokenScripts[j].GetCurrentPos() + tokenScripts[j].GetParentScript().GetGlobalValue() + 100;
                            isGlobalPos = false;
                        }

                        if (globalPos >= 0)
                        {
                            int index = GetListIndex(playersOnSamePos, globalPos);
                            if (index >= 0)
                            {
                                playersOnSamePos[index].tokens.Add(tokenScripts[j]);
                            }
                            else
                            {
                                PlayersOnSamePos playerOnSamePos = new PlayersOnSamePos();
                                playerOnSamePos.tokenGlobalPos = globalPos;
                                playerOnSamePos.tokens = new List<TokenScript>();
                                playerOnSamePos.tokens.Add(tokenScripts[j]);
                                // A group's lane direction is set by the first token added to it;
                                // later tokens in the same cell share it.
                                playerOnSamePos.isOnHorizontalLane = IsOnHorizontalLane(isGlobalPos, globalPos, playersScript[i].GetGlobalValue());
                                playersOnSamePos.Add(playerOnSamePos);
                            }
                        }
                    }
                }
            }

            AdjustTokens(playersOnSamePos);
        }

        /// <summary>
        /// Loop cells use a fixed set of horizontal ranges: for example, position 12 is horizontal
        /// and 7 is vertical. For home-stretch keys the pos is ignored, and only seats with global
        /// value 0 or 26 count as horizontal.
        /// </summary>
        bool IsOnHorizontalLane(bool isGlobalPos, int pos, int globalValue)
        {

            if (isGlobalPos)
            {
                if ((pos >= 1 && pos <= 5) ||
                   (pos >= 11 && pos <= 13) ||
                   (pos >= 19 && pos <= 24) ||
                   (pos >= 26 && pos <= 31) ||
                   (pos >= 37 && pos <= 39) ||
                   (pos >= 45 && pos <= 50) ||
                   (pos >= 52))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (globalValue == 0 || globalValue == 26)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Linear search by cell key; returns -1 when no group has it yet.
        /// </summary>
        int GetListIndex(List<PlayersOnSamePos> playersOnSamePos, int globalPos)
        {
            for (int i = 0; i < playersOnSamePos.Count; i++)
            {
                if (playersOnSamePos[i].tokenGlobalPos == globalPos)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// For each group, the first token's own path and currentPos choose the cell. currentPos is
        /// 1-based, so the spawn index is currentPos - 1, with 0 kept at 0. The layer comes from
        /// wayPoints[currentPos - 1]. The prefab must have a layout child for every group size that
        /// occurs.
        /// </summary>
        void AdjustTokens(List<PlayersOnSamePos> playersOnSamePos)
        {
            dummyPlayersOnSamePos = new List<PlayersOnSamePos>(playersOnSamePos);
            for (int k = 0; k < playersOnSamePos.Count; k++)
            {
                WayPoint[] wayPoints = playersOnSamePos[k].tokens[0].GetParentScript().GetWayPoint();
                int layerToPlace = wayPoints[playersOnSamePos[k].tokens[0].GetCurrentPos() - 1].layer;
                int wayPointIndex = playersOnSamePos[k].tokens[0].GetCurrentPos();
                if (wayPointIndex > 0)
                {
                    wayPointIndex--;
                }
                Vector3 spawnPos = wayPoints[wayPointIndex].pos;

                GameObject tokensOnSamePos = null;
                if (playersOnSamePos[k].isOnHorizontalLane)
                {
                    tokensOnSamePos = Instantiate(tokensHorizontalPosPrefab, spawnPos, Quaternion.identity);
                }
                else
                {
                    tokensOnSamePos = Instantiate(tokensVerticalPosPrefab, spawnPos, Quaternion.identity);
                }
                // Layout for n tokens: with 3 tokens, child 2 is used and its children 0, 1, 2
                // give each token's position, scale and sorting order.
                Transform posToPlace = tokensOnSamePos.transform.GetChild(playersOnSamePos[k].tokens.Count - 1);
                for (int i = 0; i < playersOnSamePos[k].tokens.Count; i++)
                {
                    // Tokens still moving are not snapped; the next regrouping places them.
                    if (!playersOnSamePos[k].tokens[i].IsTokenMoving())
                    {
                        playersOnSamePos[k].tokens[i].SetPos(posToPlace.GetChild(i).position);
                        playersOnSamePos[k].tokens[i].SetScale(posToPlace.GetChild(i).localScale.x);
                        // Tokens sort above the cell's own layer by their slot's SpriteRenderer
                        // order, so overlapping tokens draw in a fixed order.
                        playersOnSamePos[k].tokens[i].SetLayer(layerToPlace + posToPlace.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder);
                    }
                }

                // The layout object exists only for reading slot transforms during this call.
                Destroy(tokensOnSamePos);
            }
        }
        /// <summary>
        /// Returns the seat array itself, including null entries for unused seats.
        /// </summary>
        public PlayerScript[] GetAllPlayers()
        {
            return playersScript;
        }

        /// <summary>
        /// Sets the ended flag, resets the socket connection when one exists, and stops every
        /// remaining seat.
        /// </summary>
        public void StopGame()
        {
            isGameEnded = true;
            if (SocketController.instance != null)
            {
                SocketController.instance.ResetConnection();
            }

            if (playersScript != null)
            {
                for (int i = 0; i < playersScript.Length; i++)
                {
                    if (playersScript[i] != null)
                    {
                        playersScript[i].StopGame();
                    }
                }
            }
        }

        public void ShowMessageAndChat(string senderId, string receiverId, string title, string desc)
        {
            StartCoroutine(WaitAndShowChatsAndGifts(senderId, receiverId, title, desc));
        }

        /// <summary>
        /// Title "m" shows desc as a chat bubble on the sender for MESSAGE_POPUP_ACTIVE_DURATION.
        /// Title "c" flies the gift sprite named by desc from the sender's gift point to the
        /// receiver's. Other titles, or an unknown sender, show nothing.
        /// </summary>
        IEnumerator WaitAndShowChatsAndGifts(string senderId, string receiverId, string title, string desc)
        {
            PlayerScript playerScript = GetPlayerObject(senderId);
            if (playerScript != null)
            {
                if (title == "m")
                {
                    GameObject messagePopUp = playerScript.GetMessagePopUp();
                    // The original scale is saved so the bubble can grow from zero to it and be
                    // restored after the shrink-out, ready for the next message.
                    Vector3 popUpTransform = messagePopUp.transform.localScale;
                    messagePopUp.transform.GetChild(0).GetComponent<Text>().text = desc;
                    messagePopUp.transform.localScale = Vector3.zero;
                    messagePopUp.SetActive(true);
                    messagePopUp.transform.DOScale(popUpTransform, GameConstant.IN_ANIMATION_TIME);
                    yield return new WaitForSeconds(GameConstant.MESSAGE_POPUP_ACTIVE_DURATION);
                    messagePopUp.transform.DOScale(Vector3.zero, GameConstant.OUT_ANIMATION_TIME);
                    yield return new WaitForSeconds(0.6f);
                    messagePopUp.SetActive(false);
                    messagePopUp.transform.localScale = popUpTransform;
                }
                else if (title == "c")
                {
                    PlayerScript receiverPlayerScript = GetPlayerObject(receiverId);
                    if (receiverPlayerScript != null)
                    {
                        Vector3 targetPos = receiverPlayerScript.GetGiftPos();
                        // Loads Resources/Gift/<desc>; if no such sprite exists, Resources.Load
                        // returns null and the gift image has no sprite.
                        Sprite sprite = Resources.Load<Sprite>("Gift/" + desc);

                        // The gift is created under the second entry of InGameUiManager's layers
                        // and destroyed after GIFT_ICON_ACTIVE_DURATION.
                        GameObject messagePopUp = Instantiate(InGameUiManager.instance.GetGiftObject(), InGameUiManager.instance.GetLayers()[1]);
                        messagePopUp.GetComponent<Image>().sprite = sprite;
                        messagePopUp.transform.position = playerScript.GetGiftPos();
                        messagePopUp.transform.localScale = Vector3.zero;
                        messagePopUp.transform.DOScale(Vector3.one, GameConstant.IN_ANIMATION_TIME);
                        messagePopUp.transform.DOMove(targetPos, GameConstant.IN_ANIMATION_TIME);
                        yield return new WaitForSeconds(GameConstant.GIFT_ICON_ACTIVE_DURATION);
                        Destroy(messagePopUp);
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }


        /// <summary>
        /// Sends a Login request built from the stored personal details; the reply goes to
        /// OnServerResponseFound. With email login, the email field carries mobileNo; with any
        /// other login type it carries socialId.
        /// </summary>
        public void FetchUserData()
        {
            PlayerPersonalDetails personalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();

            LoginData loginData = new LoginData();
            if (personalDetails.loginType == LoginType.email)
            {
                loginData.email = personalDetails.mobileNo;
            }
            else
            {
                loginData.email = personalDetails.socialId;
            }
            loginData.password = personalDetails.password;
            loginData.deviceId = SystemInfo.deviceUniqueIdentifier;
            loginData.LoginType = "" + personalDetails.loginType;

            string request = JsonMapper.ToJson(loginData);
            WebServices.instance.SendRequest(RequestType.Login, request, true, true, OnServerResponseFound);
        }

        public bool IsBotWinner()
        {
            return isBotWinner;
        }

        public bool IsGameEnded()
        {
            return isGameEnded;
        }

        /// <summary>
        /// Expects an array whose first element has from, to, title and desc; the pair of ids and
        /// the title are passed on unchanged.
        /// </summary>
        public void OnMessageFound(string serverResponse)
        {
            JsonData json = JsonMapper.ToObject(serverResponse);
            if (json[0]["from"].ToString() != GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
            {
                //to filter out on sender's case 
                ShowMessageAndChat(json[0]["from"].ToString(), json[0]["to"].ToString(), json[0]["title"].ToString(), json[0]["desc"].ToString());
            }
        }

        /// <summary>
        /// Sets the flag when the first element's text contains "Yes" and clears it otherwise, so
        /// each payload replaces the previous value.
        /// </summary>
        public void OnBotFound(string serverResponse)
        {
            JsonData json = JsonMapper.ToObject(serverResponse);
            if (json[0].ToString().Contains("Yes"))
            {
                isBotWinner = true;
            }
            else
            {
                isBotWinner = false;
            }
        }


        /// <summary>
        /// Applies another player's roll. The server sends 1-based dice, converted to a 0-based
        /// DiceNumber (6 becomes 5). Values outside the enum range, the local user's own echo, and
        /// unknown user ids are ignored. Non-numeric text makes int.Parse throw.
        /// </summary>
        public void OnDiceResultFound(string serverResponse)
        {
            JsonData json = JsonMapper.ToObject(serverResponse);
            string userId = json[0]["userId"].ToString();
            if (userId != GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
            {
                int diceNumber = int.Parse(json[0]["diceNumber"].ToString());
                diceNumber--;
                if (diceNumber >= 0 && diceNumber < System.Enum.GetNames(typeof(DiceNumber)).Length)
                {
                    PlayerScript playerScript = GetPlayerObject(userId);
                    if (playerScript != null)
                    {
                        playerScript.OnDiceRollEventFound((DiceNumber)diceNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Same filtering as OnDiceResultFound, for a move of token tokenIndex by the 1-based
        /// diceNum.
        /// </summary>
        public void OnTokenMoveEventFound(string serverResponse)
        {
            JsonData json = JsonMapper.ToObject(serverResponse);
            string userId = json[0]["userId"].ToString();
            if (userId != GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
            {
                int tokenIndex = int.Parse(json[0]["tokenIndex"].ToString());
                int diceNumber = int.Parse(json[0]["diceNum"].ToString());
                diceNumber--;
                if (diceNumber >= 0 && diceNumber < System.Enum.GetNames(typeof(DiceNumber)).Length)
                {
                    PlayerScript playerScript = GetPlayerObject(userId);
                    if (playerScript != null)
                    {
                        playerScript.OnTokenMoveEventFound(tokenIndex, (DiceNumber)diceNumber);
                    }
                }
            }
        }


        

        /// <summary>
        /// The first element is the remaining seconds as text, shown on whichever seat currently
        /// has the turn.
        /// </summary>
        public void OnPlayerTurnCountDownFound(string serverResponse)
        {
            JsonData json = JsonMapper.ToObject(serverResponse);
            if (currentPlayer != null)
            {
                currentPlayer.ShowRemainingTime(float.Parse(json[0].ToString()));
            }
        }

        public PlayerScript GetCurrentPlayer()
        {
            return currentPlayer;
        }

        /// <summary>
        /// data[0] is the list of player entries; this returns the userId of the first entry whose
        /// isturn field equals true, or "" when none does.
        /// </summary>
        string GetPlayerIdWhosTurn(JsonData data)
        {
            for (int i = 0; i < data[0].Count; i++)
            {
                if (data[0][i]["isturn"].Equals(true))
                {
                    return data[0][i]["userId"].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Same scan as GetPlayerIdWhosTurn, using isWin; returns "" when nobody has won.
        /// </summary>
        string CheckWinnerId(JsonData data)
        {
            for (int i = 0; i < data[0].Count; i++)
            {
                if (data[0][i]["isWin"].Equals(true))
                {
                    return data[0][i]["userId"].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Handles a full player-list payload. A winner is added to winnersList once and the winner
        /// screen is queued. While waiting for opponents, the searching screen is updated, and the
        /// match starts when the first entry has isStart. While the game is running, the per-player
        /// data is read and the turn is switched to the id the server marks.
        /// </summary>
        public void OnPlayerDataFound(string serverResponse)
        {
            JsonData json = JsonMapper.ToObject(serverResponse);
                string winnerId = CheckWinnerId(json);
                if (winnerId != "")
                {
                    MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();

                    bool isPlayerAlready = false;
                    for (int i = 0; i < matchDetails.winnersList.Count; i++)
                    {
                        if (winnerId == matchDetails.winnersList[i])
                        {
                            isPlayerAlready = true;
                        }
                    }
                    if (!isPlayerAlready)
                    {
                        matchDetails.winnersList.Add(winnerId);
                    }

                    ShowWinnerScreen();
                }


            // Checked after the winner handling. SocketController.instance is used here without a
            // null check.
            if (SocketController.instance.GetSocketState() == SocketState.WaitingForOpponent)
            {
                if (SearchingScreenManager.instance != null)
                {
                    SearchingScreenManager.instance.OnServerResponseFound(json);
                    SearchingScreenManager.instance.ShowMessage("Waiting For Opponent");
                }
                if (json[0].Count > 0 && json[0][0].Count > 0 && json[0][0]["isStart"].Equals(true))
                {
                    //get the tableId here
                    SocketController.instance.SetTableId(json[0][0]["tableId"].ToString());

                    // playerDetails is rebuilt in server order. InitializeBoard then rotates it so
                    // the local user sits in seat 0.
                    MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();

                    matchDetails.playerDetails = new PlayerDetails[json[0].Count];
                    for (int i = 0; i < json[0].Count; i++)
                    {
                        PlayerDetails playerDetails = new PlayerDetails();

                        if (json[0][i].Keys.Contains("isOneKill"))
                        {
                            playerDetails.isOneKill = int.Parse(json[0][i]["isOneKill"].ToString()) > 0;
                        }
                        playerDetails.userId = json[0][i]["userId"].ToString();
                        playerDetails.userName = json[0][i]["userName"].ToString();

                        // totalLifes may arrive as decimal text; the cast truncates, so "2.7"
                        // becomes 2.
                        playerDetails.playerLife = (int)float.Parse(json[0][i]["totalLifes"].ToString());

                        playerDetails.profileUrl = json[0][i]["image"].ToString();

                        playerDetails.DownLoadIMage(null);

                        matchDetails.playerDetails[i] = playerDetails;
                    }

                    GlobalGameManager.instance.SetMatchDetails(matchDetails);
                    // Init sets the socket state to Game_Running, so later payloads take the
                    // in-game branch.
                    Init(matchDetails);
                    InGameUiManager.instance.DestroyOldScreen(InGameScreens.SearchingScreen);

                    // ReadPlayerData runs after Init, because GetPlayerObject only finds seats
                    // once InitializeBoard has given them player data.
                    ReadPlayerData(json);
                    SwitchTurn(false, GetPlayerIdWhosTurn(json));
                }
            }
            else if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
            {
                ReadPlayerData(json);
                SwitchTurn(false, GetPlayerIdWhosTurn(json));
            }
        }

        /// <summary>
        /// For each server entry i, updates that seat's life and, when present, its isOneKill flag.
        /// An entry with status containing "Active" writes its token list into tokenPos row i,
        /// which uses server order, and the userId stored in the row lets SyncTokenPos find the
        /// seat. Any other status marks the player as left.
        /// </summary>
        void ReadPlayerData(JsonData data)
        {
            for (int i = 0; i < data[0].Count; i++)
            {   
                PlayerScript playerScript = GetPlayerObject(data[0][i]["userId"].ToString());
                if (playerScript != null)
                {
                    int life = (int)float.Parse(data[0][i]["totalLifes"].ToString());

                    int boosterIndex = int.Parse(data[0][i]["randomBooster"].ToString());
                    int endTurnBoosterIndex = int.Parse(data[0][i]["choiseBooster"].ToString());

                    if (data[0][i].Keys.Contains("isOneKill"))
                    {
                        playerScript.SetIsOneKill(int.Parse(data[0][i]["isOneKill"].ToString()) > 0);
                    }
                    playerScript.UpdateLife(life);
                }

                if (data[0][i]["status"].ToString().Contains("Active"))
                {
                    if (i < tokenPos.playerTokenPosData.Length)
                    {
                        tokenPos.playerTokenPosData[i].userId = data[0][i]["userId"].ToString();
                        // The token list is written only if it fits the row. Entries past its
                        // length keep their previous values.
                        if (data[0][i]["fourToken"].Count <= tokenPos.playerTokenPosData[i].tokenPos.Length)
                        {
                            for (int j = 0; j < data[0][i]["fourToken"].Count; j++)
                            {
                                tokenPos.playerTokenPosData[i].tokenPos[j].tokenId = int.Parse(data[0][i]["fourToken"][j]["tokenIndex"].ToString());
                                tokenPos.playerTokenPosData[i].tokenPos[j].tokenPos = int.Parse(data[0][i]["fourToken"][j]["position"].ToString());
                            }
                        }
                    }
                }
                else
                {
                    PlayerScript leftPlayerScript = GetPlayerObject(data[0][i]["userId"].ToString());
                    if (leftPlayerScript != null)
                    {
                        leftPlayerScript.OnPlayerLeft();
                    }
                }
            }
        }

        /// <summary>
        /// The first element is the remaining seconds. At zero or below, the timeout is reported,
        /// the table is left, and the method returns before showing a time. In TOURNAMENT mode with
        /// a truncated value of 0, a winner message is shown whose OK loads the menu; "-0.5"
        /// truncates to 0 and takes this path, while "-1" does not. Otherwise the menu loads after
        /// 2 seconds.
        /// </summary>
        public void OnMatchStartCountDownFound(string serverResponse)
        {
            JsonData json = JsonMapper.ToObject(serverResponse);
            if (SearchingScreenManager.instance != null)
            {
                int remainingTime = (int)float.Parse(json[0].ToString());

                if (float.Parse(json[0].ToString()) <= 0)
                {
                    SearchingScreenManager.instance.ShowMessage("Opponent waiting time out.");

                    if (remainingTime == 0 && GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT)
                    {
                        SocketController.instance.LeaveTable();
                        InGameUiManager.instance.ShowMessage("Opponent not found, but don't worry you will be considered as a winner for this round.", () =>
                        {
                            LoadMainMenu(MainMenuScreens.LudoMenu);
                        }, "OK");
                    }
                    else
                    {
                        SocketController.instance.LeaveTable();
                        Invoke("LoadMainMenuAfterTimeOut", 2f);
                    }
                    return;
                }

                SearchingScreenManager.instance.ShowRemainingTime(json[0].ToString());
            }

        }

        /// <summary>
        /// Only Login replies are handled, and a reply with an error message is dropped. When
        /// success is 1, the user id is stored and the KYC flag is set from whether kycStatus
        /// contains "Verified". Wallets default to "000" and coins to "0" when missing or empty.
        /// Name, email, social id, mobile and referral code are overwritten only by non-empty
        /// values. The details are then saved and UpdateBalanceEvent is raised.
        /// </summary>
        public void OnServerResponseFound(RequestType requestType, string serverResponse, bool isShowErrorMessage, string errorMessage)
        {
            PlayerPersonalDetails personalDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
            if (requestType == RequestType.Login)
            {
                if (errorMessage.Length > 0)
                {
                    return;
                }
                if (serverResponse.Length > 0)
                {
                    JsonData json = JsonMapper.ToObject(serverResponse);
                    if (int.Parse(json["success"].ToString()) == 1)
                    {
                        GlobalGameManager.instance.SetUserId(json["result"]["userId"].ToString());
                        if (json["result"]["kycStatus"] != null)
                        {
                            if (json["result"]["kycStatus"].ToString().Contains("Verified"))
                            {
                                personalDetails.isKycApproved = true;
                            }
                            else
                            {
                                personalDetails.isKycApproved = false;
                            }
                        }
                        if (json["result"]["mainWallet"] != null && json["result"]["mainWallet"].ToString().Length > 0)
                        {
                            personalDetails.mainWallet = json["result"]["mainWallet"].ToString();
                        }
                        else
                            personalDetails.mainWallet="000";
                        if (json["result"]["winWallet"] != null && json["result"]["winWallet"].ToString().Length > 0)
                        {
                            personalDetails.winWallet = json["result"]["winWallet"].ToString();
                        }
                        else
                            personalDetails.winWallet = "000";
                        if (json["result"]["name"] != null)
                        {
                            if (json["result"]["name"].ToString().Length > 0)
                            {
                                personalDetails.userName = json["result"]["name"].ToString();
                            }
                        }
                        if (json["result"]["emailId"] != null)
                        {
                            if (json["result"]["emailId"].ToString().Length > 0)
                            {
                                personalDetails.emailId = json["result"]["emailId"].ToString();
                            }
                        }
                        if (json["result"]["socialId"] != null)
                        {
                            if (json["result"]["socialId"].ToString().Length > 0)
                            {
                                personalDetails.socialId = json["result"]["socialId"].ToString();
                            }
                        }
                        if (json["result"]["mobile"] != null)
                        {
                            if (json["result"]["mobile"].ToString().Length > 0)
                            {
                                personalDetails.mobileNo = json["result"]["mobile"].ToString();
                            }
                        }
                       
                        if (json["result"]["referalCode"] != null)
                        {
                            if (json["result"]["referalCode"].ToString().Length > 0)
                            {
                                personalDetails.referralCode = json["result"]["referalCode"].ToString();
                            }
                        }
                        if (json["result"]["availableBalance"] != null && json["result"]["availableBalance"].ToString().Length > 0)
                        {
                            personalDetails.coins = json["result"]["availableBalance"].ToString();
                        }
                        else
                            personalDetails.coins = "0";
                        GlobalGameManager.instance.SetPlayerPersonalDetails(personalDetails);
                        UpdateBalanceEvent?.Invoke(personalDetails.coins);
                    }
                }
            }
        }

        /// <summary>
        /// Shown 2 seconds later via Invoke by name. Because ShowWinning returns early when the
        /// screen is already active, several win events in quick succession open it once.
        /// </summary>
        public void ShowWinnerScreen()
        {
            Invoke("ShowWinning", 2f);
        }
        void ShowWinning()
        {
            if (InGameUiManager.instance.IsScreenActive(InGameScreens.WinnerScreen))
            {
                return;
            }

            InGameUiManager.instance.ShowScreen(InGameScreens.WinnerScreen);
        }

        public void ShowTokenWinAnimation()
        {
            StartCoroutine(WaitAndShowTokenWinAnimation());
        }

        IEnumerator WaitAndShowTokenWinAnimation()
        {
            tokenAnimation.SetActive(true);
            yield return new WaitForSeconds(2f);
            tokenAnimation.SetActive(false);
        }

        /// <summary>
        /// Skips the local user and any id already in the cache; otherwise starts the download
        /// coroutine.
        /// </summary>
        public void DownloadUserProfile(string userId)
        {
            if (userId != GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
            {
                bool isExist = false;

                for (int i = 0; i < playerProfileData.Count; i++)
                {
                    if (playerProfileData[i].userId == userId)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    StartCoroutine(WaitAndDownloadOpponentProfile(userId));
               }
            }
        }


        /// <summary>
        /// Two stages, each awaited with a flag. First the opponent's progress data is fetched: a
        /// playerProgress string longer than 10 characters has its backslashes removed and is
        /// parsed. Then the avatar is chosen. With a social id and an empty or "facebook" picture,
        /// the public Graph picture is downloaded, falling back to Resources/user_icon/user on
        /// failure. A "facebook" picture without a social id, or no data, gives the default. Any
        /// other non-empty picture loads Resources/user_icon/&lt;picture&gt;.
        /// </summary>
        IEnumerator WaitAndDownloadOpponentProfile(string userId)
        {
            UserIdData userIdData = new UserIdData();
            userIdData.userId = userId;

            bool isPlayerProgressDataDownloaded = false;
            bool isProfileDownloaded = false;
            PlayerProgressData opponentProgressData = null;

            WebServices.instance.SendRequest(RequestType.GetplayerProgressData, JsonMapper.ToJson(userIdData), true, true, (requestType, serverResponse, isShowErrorMessage, errorMessage) =>
            {
                if (serverResponse.Length > 0 && errorMessage.Length <= 0)
                {
                    JsonData json = JsonMapper.ToObject(serverResponse);
                    if (json["success"].ToString().Contains("1") && json["result"]["playerProgress"] != null)
                    {
                        string resp = json["result"]["playerProgress"].ToString();
                        if(resp.Length > 10)
                        {
                            resp = resp.Replace("\\", "");
                            opponentProgressData = PlayerPrefsData.GetPlayerProgressData(resp);
                        }
                    }
                }
                // Set whatever the response held, so the coroutine never waits forever on a failed
                // request.
                isPlayerProgressDataDownloaded = true;
            });


            yield return new WaitUntil(() => isPlayerProgressDataDownloaded);

            if (opponentProgressData != null)
            {
                if ((opponentProgressData.socialId.Length > 0) && (opponentProgressData.profilePicture == "" || opponentProgressData.profilePicture.Contains(LoginType.facebook + "")))
                {
                    string url = "http://graph.facebook.com/" + opponentProgressData.socialId + "/picture?type=large";

                    WebServices.instance.DownloadImage(url, "facebook", (downloadedSprite, imageName) =>
                    {
                        if (downloadedSprite != null)
                        {
                            downloadedSprite.name = imageName;


                            PlayerProfileData playerProfileDataTemp = new PlayerProfileData();
                            playerProfileDataTemp.userProfile = downloadedSprite;
                            playerProfileDataTemp.userId = userId;
                            playerProfileData.Add(playerProfileDataTemp);
                        }
                        else
                        {
                            PlayerProfileData playerProfileDataTemp = new PlayerProfileData();
                            playerProfileDataTemp.userProfile = Resources.Load<Sprite>("user_icon/user");
                            playerProfileDataTemp.userId = userId;
                            playerProfileData.Add(playerProfileDataTemp);
                        }

                        isProfileDownloaded = true;
                    });
                }
                else if (opponentProgressData.profilePicture.Contains(LoginType.facebook + ""))
                {
                    PlayerProfileData playerProfileDataTemp = new PlayerProfileData();
                    playerProfileDataTemp.userProfile = Resources.Load<Sprite>("user_icon/user");
                    playerProfileDataTemp.userId = userId;
                    playerProfileData.Add(playerProfileDataTemp);
                    isProfileDownloaded = true;
                }
                else if (opponentProgressData.profilePicture.Length > 0)
                {
                    PlayerProfileData playerProfileDataTemp = new PlayerProfileData();
                    playerProfileDataTemp.userProfile = Resources.Load<Sprite>("user_icon/" + opponentProgressData.profilePicture);
                    playerProfileDataTemp.userId = userId;
                    playerProfileData.Add(playerProfileDataTemp);
                    isProfileDownloaded = true;
                }
                else
                {
                    PlayerProfileData playerProfileDataTemp = new PlayerProfileData();
                    playerProfileDataTemp.userProfile = Resources.Load<Sprite>("user_icon/user");
                    playerProfileDataTemp.userId = userId;
                    playerProfileData.Add(playerProfileDataTemp);
                    isProfileDownloaded = true;
                }
            }
            else
            {
                PlayerProfileData playerProfileDataTemp = new PlayerProfileData();
                playerProfileDataTemp.userProfile = Resources.Load<Sprite>("user_icon/user");
                playerProfileDataTemp.userId = userId;
                playerProfileData.Add(playerProfileDataTemp);
                isProfileDownloaded = true;
            }

            yield return new WaitUntil(() => isProfileDownloaded);

            // The sprite is pushed to the seat only while the game is running; otherwise it just
            // stays in the cache for GetOpponentSprite.
            if (SocketController.instance.GetSocketState() == SocketState.Game_Running)
            {
                PlayerScript playerScript = GetPlayerObject(userId);
                if (playerScript != null)
                {
                    playerScript.UpdatedPlayerProfile(GetOpponentSprite(userId));
                }
            }
        }

        /// <summary>
        /// Returns the first cached sprite for userId, or loads the default
        /// Resources/user_icon/user sprite when the id is not cached.
        /// </summary>
        public Sprite GetOpponentSprite(string userId)
        {
            for (int i = 0; i < playerProfileData.Count; i++)
            {
                if (playerProfileData[i].userId == userId)
                {
                    return playerProfileData[i].userProfile;
                }
            }
            return Resources.Load<Sprite>("user_icon/user");
        }
    }
}
