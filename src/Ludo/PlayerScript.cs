/*
 * Runs one seat in a Ludo match: Init finds the player's tokens, dice and UI panel by child name
 * and must run before the other methods. A turn goes OnTurnStarted, then a dice roll that reports
 * back through OnDiceNumberFound, then a token move, then OnTurnCompleted, which in computer and
 * local modes tells InGameManager whether to pass the turn on. In online play, remote rolls and
 * moves arrive through OnDiceRollEventFound and OnTokenMoveEventFound. diceResult is shared state
 * and is always set before a token is clicked, and isPass doubles as the won flag. The quick-mode
 * flags pick the waypoint path until a kill opens the gate. PlayerDetails carries the serialized
 * player data and caches the profile picture.
 */
using DG.Tweening;
using Ludo;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{

    public class PlayerScript : MonoBehaviour
    {

        [SerializeField]
        PlayerDetails playerDetails;

        TokenScript[] tokens;

        [SerializeField]
        WayPoint[] wayPoints;
        [SerializeField]
        WayPoint[] quickModeWayPoints;

        DiceScript dice;

        [SerializeField]
        Image profileImage;

        [SerializeField]
        Image timerBar;

        Text playerName;

        bool isPass;

        bool isLeft;

        DiceNumber diceResult;

        [SerializeField]
        int globalValue;

        int turnRemainingTime;

        GameObject turnGlowAnimation;

        GameObject leftImage;

        GameObject messagePopUp;

        GameObject userNameBg;

        GameObject Gate;

        Transform playerUI;

        Image[] lifeImages;

        bool _isOffline = false;

        Button chat;

        bool isQick = false;

        bool isOneTokenKilled = false;

        /// <summary>
        /// In quick mode this also drives the gate: a kill hides it and clearing the kill shows it
        /// again. Outside quick mode only the flag changes.
        /// </summary>
        public void SetIsOneKill(bool isTrue)
        {
            isOneTokenKilled = isTrue;
            if (!isQuickMode())
                return;
            if (isOneTokenKilled)
                OpenGate();
            else
                CloseGate();
        }

        public void Init(PlayerDetails playerData, Sprite tokenSprite, int globalValueToAssign, WayPoint[] wayPointToAssign, BoardColors tokenColorIndex, Transform belongingPlayerUI, Sprite leftPlayerSprite)
        {
            // Computer and local-player matches count as offline. They skip lives, gifts and
            // profile downloads, and they are the only modes in which OnTurnCompleted switches
            // turns.
            _isOffline = GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER;
            // The event is accessed through the type, so it is static. OnDestroy removes this
            // handler so a destroyed player is not called.
            SettingsData.OnChatOnEvent += OnChatEventTrigger;
            playerUI = belongingPlayerUI;
            globalValue = globalValueToAssign;
            playerDetails = playerData;

            // Tokens must be children named "0" up to TOTAL_TOKENS minus one. Each one gets its
            // index and this player as owner.
            tokens = new TokenScript[GameConstant.TOTAL_TOKENS];
            for (int i = 0; i < GameConstant.TOTAL_TOKENS; i++)
            {
                tokens[i] = transform.Find("" + i).gameObject.GetComponent<TokenScript>();
                tokens[i].Init(this, tokenSprite, i, tokenColorIndex);
            }

            playerUI.transform.Find("Bg").GetComponent<Image>().sprite = InGameManager.instance.GetPlayerProfileBg(tokenColorIndex);

            // PlayerPrefs returns 0 when "themeNumber" was never saved, so the first user-name
            // sprite is the fallback.
            playerUI.transform.Find("Bg/Image").GetComponent<Image>().sprite = InGameManager.instance.userNameSprites[PlayerPrefs.GetInt("themeNumber")];

            dice = playerUI.transform.Find("dice").GetComponent<DiceScript>();

            playerName = playerUI.transform.Find("UserName").GetComponent<Text>();

            profileImage = playerUI.transform.Find("PhotoBG/Photo").GetComponent<Image>();

            timerBar = playerUI.transform.Find("Timer/Bar").GetComponent<Image>();

            turnGlowAnimation = transform.Find("TurnGlowEffect").gameObject;

            leftImage = transform.Find("Left_Image").gameObject;

            messagePopUp = playerUI.Find("Message").gameObject;

            Gate = transform.Find("Gate").gameObject;

            // OnDiceNumberFound is the callback the dice uses to report each roll, which ties the
            // dice into the turn flow.
            dice.Init(this, OnDiceNumberFound, playerData.boardColor.ToString());

            playerUI.Find("Boosters").gameObject.SetActive(false);

            Transform lifeContainer = playerUI.transform.Find("Life_Container");
            // The life array is sized from the container's children, so adding or removing life
            // icons in the scene changes how many lives UpdateLife can show.
            lifeImages = new Image[lifeContainer.childCount];
            for (int i = 0; i < lifeContainer.transform.childCount; i++)
            {
                lifeImages[i] = lifeContainer.GetChild(i).GetComponent<Image>();
            }
            // Offline matches hide the lives and mark every icon as filled. Online matches show
            // the count stored in PlayerDetails.
            if (_isOffline)
            {
                lifeContainer.gameObject.SetActive(false);
                UpdateLife(lifeImages.Length);
            }
            else
            {
                UpdateLife(GetPlayerData().playerLife);
            }
            leftImage.GetComponent<SpriteRenderer>().sprite = leftPlayerSprite;
            // Offline, gifts are always hidden, and chat is hidden only on the seat that belongs
            // to the logged-in user.
            if (_isOffline)
            {
                if (IsMe() && GetPlayerData().userId == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                {
                    playerUI.transform.Find("Chat").gameObject.SetActive(false);
                    playerUI.transform.Find("Gift").gameObject.SetActive(false);
                }
                else
                    playerUI.transform.Find("Gift").gameObject.SetActive(false);
            }
            else
            {
                // Online, only the local user's seat gets a chat listener and a cached chat
                // button. Other seats leave chat null, which OnChatEventTrigger checks for.
                if (IsMe())
                {
                    chat = playerUI.transform.Find("Chat").GetComponent<Button>();
                    playerUI.transform.Find("Chat").GetComponent<Button>().onClick.AddListener(OnClickOnChat);
                    playerUI.transform.Find("Gift").GetComponent<Button>().onClick.AddListener(OnClickOnGift);
                }
                else
                {
                    playerUI.transform.Find("Gift").GetComponent<Button>().onClick.AddListener(OnClickOnGift);
                }

            }
            playerName.text = playerData.userName;
            wayPoints = wayPointToAssign;
            // OnPlayerLeft returns early while playerUI is null. A leave that arrived before Init
            // only set isLeft, and it is replayed here once the UI exists.
            if (isLeft)
            {
                OnPlayerLeft();
            }

            // The local online user uses the globally stored profile sprite, and other online
            // players download theirs. Offline seats keep whatever image the prefab has.
            if (IsMe() && !_isOffline)
            {
                UpdatedPlayerProfile(GlobalGameManager.userProfileSprite);
            }
            else if (!_isOffline)
            {
                Debug.Log("profile script profile image ");
                playerDetails.DownLoadIMage(profileImage);
            }
            // This runs after the subscription made above, so any OnChatOnEvent it raises also
            // reaches this seat's chat button.
            GlobalGameManager.instance.GetSettingsData().CallChatEVent();
        }

        public Sprite GteProfileSprite()
        {
            return profileImage.sprite;
        }

        public void UpdatedPlayerProfile(Sprite userProfile)
        {
            profileImage.sprite = userProfile;
        }

        public TokenScript[] GetAllTokens()
        {
            return tokens;
        }

        public DiceNumber GetDiceResult()
        {
            return diceResult;
        }

        /// <summary>
        /// Resets the turn timer to USER_TURN_TIME so IsTimeAvailableToPlay is true again. In
        /// computer mode a bot seat then rolls by itself.
        /// </summary>
        public void OnTurnStarted()
        {
            if (InGameManager.instance.IsGameEnded())
                return;
            if (IsMe())
                SoundManager.instance.PlaySound(Sounds.Turn);
            ToggleTurnGlowEffect(true);
            turnRemainingTime = GameConstant.USER_TURN_TIME;
            dice.ToggleDice(true, true);
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER)
            {
                if (!IsMe())
                {
                    StartCoroutine(WaitAndRollDice());
                }
            }
        }

        void OnChatEventTrigger(bool isTrue)
        {
            if (IsMe() && chat != null)
                chat.interactable = isTrue;
        }

        IEnumerator WaitAndRollDice()
        {
            // The float overload of Random.Range is used here, giving a delay between one and two
            // seconds before the bot clicks its dice.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1, 2f));
            dice.OnClickOnDice(true);
        }

        public void OnDiceRollEventFound(DiceNumber diceNumber)
        {
            dice.OnClickOnDice(true, true, diceNumber);
        }

        /// <summary>
        /// diceResult is stored before the token is clicked, so the move uses the remote player's
        /// number. A tokenId outside the array is ignored.
        /// </summary>
        public void OnTokenMoveEventFound(int tokenId, DiceNumber diceNumber)
        {
            diceResult = diceNumber;
            if (tokenId >= 0 && tokenId < tokens.Length)
            {
                tokens[tokenId].OnClickOnToken(true);
            }
        }

        bool IsMovingAnyToken()
        {
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].IsTokenMoving())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The dice is toggled the same way in both branches. The only difference is that tokens
        /// are highlighted only when none is still moving.
        /// </summary>
        public void OnDiceNumberFound(DiceNumber diceNumber)
        {

            diceResult = diceNumber;
            if (IsMovingAnyToken())
            {
                dice.ToggleDice(true, false);
                ToggleMovableToken(false);
            }
            else
            {
                dice.ToggleDice(true, false);
                ToggleMovableToken(true, diceNumber);
            }
            // In computer mode the human seat moves automatically only when the choice is
            // unambiguous, while bot seats ask AIManager for a token. Online, only the local
            // user's seat auto-moves, and remote moves come through OnTokenMoveEventFound. In
            // local-player mode IsMe is always true, so every seat takes the auto-move path.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER)
            {
                if (IsMe())
                {
                    TokenScript tokenToMove = GetDefaultTokenToMove();
                    if (tokenToMove != null)
                    {
                        tokenToMove.OnClickOnToken();
                    }
                }
                else
                {
                    TokenScript tokenToMove = AIManager.instance.GetBestTokenToMove(AIManager.instance.GetTokenStats(this, diceResult), this, diceResult);
                    if (tokenToMove != null)
                    {
                        tokenToMove.OnClickOnToken(true);
                    }
                }

            }
            else if (IsMe())
            {
                TokenScript tokenToMove = GetDefaultTokenToMove();
                if (tokenToMove != null)
                {
                    tokenToMove.OnClickOnToken();
                }
            }
        }

        /// <summary>
        /// With isShow true, this counts the tokens that can move with diceNumber. If none can, it
        /// ends the turn at once with isTokenNotAvailableToMove set. The diceNumber default is only
        /// read in the show branch.
        /// </summary>
        public void ToggleMovableToken(bool isShow, DiceNumber diceNumber = DiceNumber.ONE)
        {
            int activeTokenCount = 0;
            if (isShow)
            {
                for (int i = 0; i < tokens.Length; i++)
                {
                    if (tokens[i].CheckMovableToken(diceNumber))
                        activeTokenCount++;
                }
                if (activeTokenCount <= 0)
                {
                    OnTurnCompleted(false, false, true);
                }
            }
            else
            {
                for (int i = 0; i < tokens.Length; i++)
                {
                    tokens[i].ToggleMovableToken(false);
                }
            }
        }

        /// <summary>
        /// The same-position check and the win check run in every mode, but switching turns happens
        /// only in computer mode, or in local mode while the game is still running.
        /// </summary>
        public void OnTurnCompleted(bool isKilledAnyToken = false, bool isTokenPass = false, bool isTokenNotAvailableToMove = false)
        {
            InGameManager.instance.ValidateTokensOnSamePos();
            // CheckIfWin can set isPass here, so a winning move always reaches SwitchTurn(false)
            // below.
            CheckIfWin();
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COMPUTER || (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER && !InGameManager.instance.IsGameEnded()))
            {
                // The non-short-circuit | still evaluates all three flags. For example, rolling
                // three and killing a token gives SwitchTurn(true), while rolling six with no
                // movable token gives SwitchTurn(false).
                if (GetDiceResult() == DiceNumber.SIX | isKilledAnyToken | isTokenPass)
                {
                    if (isTokenNotAvailableToMove || isPass)
                    {
                        InGameManager.instance.SwitchTurn(false);
                    }
                    else
                    {
                        InGameManager.instance.SwitchTurn(true);
                    }
                }
                else
                {
                    InGameManager.instance.SwitchTurn(false);
                }
            }
        }

        /// <summary>
        /// Before Init the tokens are null, so only the glow effect is touched.
        /// </summary>
        public void ResetTurn()
        {
            if (tokens != null)
            {
                timerBar.fillAmount = 0;
                dice.ToggleDice(false, false);
                for (int i = 0; i < tokens.Length; i++)
                {
                    tokens[i].ResetTurn();
                }
            }
            ToggleTurnGlowEffect(false);
        }

        void ToggleTurnGlowEffect(bool isShow)
        {
            turnGlowAnimation.SetActive(isShow);
        }

        public PlayerDetails GetPlayerData()
        {
            return playerDetails;
        }

        /// <summary>
        /// A player is available while they have neither finished (isPass) nor left the match.
        /// </summary>
        public bool IsAvailable()
        {
            if (!isPass && !isLeft)
                return true;
            else
                return false;
        }

        public bool IsLeft()
        {
            return isLeft;
        }

        /// <summary>
        /// Quick-mode players follow the quick path until one of their tokens kills, then switch to
        /// the normal path.
        /// </summary>
        public WayPoint[] GetWayPoint()
        {
            if (IsStillOnQuickModePath()) { return quickModeWayPoints; }
            else return wayPoints;
        }


        /// <summary>
        /// This logs on every call, and GetWayPoint calls it each time a path is requested.
        /// </summary>
        public bool IsStillOnQuickModePath()
        {
            Debug.Log(string.Format("quickModeisStillOn : {0} , isQuickMode {1} , isOneToeknKilled {2}", isQick && !isOneTokenKilled, isQick, isOneTokenKilled));
            return (isQick && !isOneTokenKilled);
        }
        public bool isQuickMode()
        {
            return isQick;
        }
        public WayPoint[] GetQickModeWayPoints()
        {
            return quickModeWayPoints;
        }
        public int GetGlobalValue()
        {
            return globalValue;
        }

        /// <summary>
        /// A win needs every token at END_POS. Once reached, OnPlayerWin sets isPass, which IsWon
        /// and IsAvailable read.
        /// </summary>
        void CheckIfWin()
        {
            int count = 0;
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].GetCurrentPos() == TokenScript.END_POS)
                    count++;
            }
            if (count >= tokens.Length)
            {
                OnPlayerWin();
            }
        }

        void OnPlayerWin()
        {
            transform.Find("WinEffect").gameObject.SetActive(true);
            isPass = true;
            InGameManager.instance.OnPlayerWin(GetPlayerData().userId);
        }

        public bool IsWon()
        {
            return isPass;
        }

        public void DestroyPlayerObject()
        {
            if (playerUI != null)
                Destroy(playerUI.gameObject);
            Destroy(gameObject);
        }
        /// <summary>
        /// Three seconds are taken off the reported time, floored at zero, and the bar fills
        /// against 17. For example, 20 becomes 17 and a full bar, 10 becomes 7 and about 0.41, and
        /// 3.5 becomes 0.5, which disables the dice and stores 0.
        /// </summary>
        public void ShowRemainingTime(float remainigTime)
        {
            if (remainigTime < 3)
                remainigTime = 0;
            else
                remainigTime -= 3;
            if (remainigTime <= 1)
            {
                dice.ToggleDice(false, false);
            }
            turnRemainingTime = (int)remainigTime;
            timerBar.fillAmount = remainigTime / 17;
        }

        /// <summary>
        /// turnRemainingTime holds the truncated value from ShowRemainingTime, so anything under
        /// one second counts as no time left.
        /// </summary>
        public bool IsTimeAvailableToPlay()
        {
            if (turnRemainingTime > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the first active token only when every active token stands on the same position,
        /// since any of them would then give the same move. For example, active tokens at 0 and 0
        /// return the first, tokens at 0 and 12 return null, and no active token also returns null.
        /// </summary>
        TokenScript GetDefaultTokenToMove()
        {
            TokenScript tokenToMove = null;
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].IsActive())
                {
                    if (tokenToMove == null)
                    {
                        tokenToMove = tokens[i];
                    }
                    else if (tokens[i].GetCurrentPos() != tokenToMove.GetCurrentPos())
                    {
                        return null;
                    }
                }
            }
            return tokenToMove;
        }

        /// <summary>
        /// In local-player mode every seat counts as the user, because all seats are played on one
        /// device.
        /// </summary>
        public bool IsMe()
        {
            if (GetPlayerData().userId == GlobalGameManager.instance.GetPlayerPersonalDetails().userId || GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.LOCAL_PLAYER)
                return true;
            else
                return false;
        }

        public DiceScript GetDice()
        {
            return dice;
        }

        public void StopGame()
        {
            if (tokens != null)
            {
                for (int i = 0; i < tokens.Length; i++)
                {
                    tokens[i].StopGame();
                }
                ResetTurn();
            }
        }

        public void OnClickOnGift()
        {
            InGameManager.targetPlayerForGift = this;
            InGameUiManager.instance.ShowScreen(InGameScreens.Gift);
        }

        public void OnClickOnChat()
        {
            InGameUiManager.instance.ShowScreen(InGameScreens.Chat);
        }

        /// <summary>
        /// True as soon as any token's distance to END_POS is strictly greater than the integer
        /// value of diceNumber.
        /// </summary>
        bool IsMovableWithDice(DiceNumber diceNumber)
        {

            for (int i = 0; i < tokens.Length; i++)
            {
                if (TokenScript.END_POS - tokens[i].GetCurrentPos() > (int)diceNumber)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The gate is shown while closed and hidden while open. SetQiuckModeWayPoint closes it,
        /// and a kill in quick mode opens it.
        /// </summary>
        public void CloseGate()
        {
            Gate.SetActive(true);
        }

        public void OpenGate()
        {
            Gate.SetActive(false);
        }

        /// <summary>
        /// The flag is set before the null check, so a leave reported before Init still counts for
        /// IsAvailable and is shown later by Init. If leftImage was never cached, the child is
        /// looked up and hidden instead.
        /// </summary>
        public void OnPlayerLeft()
        {
            isLeft = true;
            if (playerUI == null)
            {
                return;
            }
            for (int i = 0; i < tokens.Length; i++)
            {
                tokens[i].OnPlayerLeft();
            }
            if (leftImage != null)
            {
                leftImage.SetActive(true);
            }
            else
                transform.Find("Left_Image").gameObject.SetActive(false);
        }


        /// <summary>
        /// The first lifeCount icons are filled and the rest are emptied. With five icons and
        /// lifeCount 3, icons 0 to 2 are filled and 3 and 4 empty, and a count above the icon total
        /// just fills them all.
        /// </summary>
        public void UpdateLife(int lifeCount)
        {
            for (int i = 0; i < lifeCount; i++)
            {
                if (lifeImages.Length > i)
                    lifeImages[i].sprite = InGameUiManager.instance.filledLifeSprite;
            }

            for (int i = lifeCount; i < lifeImages.Length; i++)
            {
                if (lifeImages.Length > i)
                    lifeImages[i].sprite = InGameUiManager.instance.emptyLifeSprite;
            }
        }

        public GameObject GetMessagePopUp()
        {
            return messagePopUp;
        }

        public Vector3 GetGiftPos()
        {
            return timerBar.transform.position;
        }

        /// <summary>
        /// Goes up by one on each six and down by one on each other number, never below zero. While
        /// it is one or more, the next roll gets no forced-six chance.
        /// </summary>
        int continuesSixAppearCount = 0;
        public DiceNumber GetDiceNumber()
        {
            DiceNumber number = DiceNumber.ONE;
            // Random.Range(0, 20) gives 0 to 19, so "<= 5" forces a six 6 times in 20 (30%) and
            // "<= 2" forces one 3 times in 20 (15%).
            if (continuesSixAppearCount < 1)
            {
                bool isAllOut = true;
                for (int i = 0; i < tokens.Length; i++)
                {
                    // isAllOut stays true only when no token has a position above 0.
                    if (tokens[i].GetCurrentPos() > 0)
                    {
                        isAllOut = false;
                        break;
                    }

                }
                // When InGameManager reports a bot winner, players with every token still at home
                // keep the 30% six chance and the others drop to 15%. Otherwise the chance is
                // always 30%.
                if (InGameManager.instance.IsBotWinner())
                {
                    if (isAllOut)
                    {
                        if (UnityEngine.Random.Range(0, 20) <= 5)
                            number = DiceNumber.SIX;
                        else
                            number = (DiceNumber)UnityEngine.Random.Range(0, Enum.GetNames(typeof(DiceNumber)).Length - 1);
                    }
                    else
                    {
                        if (UnityEngine.Random.Range(0, 20) <= 2)
                            number = DiceNumber.SIX;
                        else
                            number = (DiceNumber)UnityEngine.Random.Range(0, Enum.GetNames(typeof(DiceNumber)).Length - 1);
                    }
                }
                else
                {
                    if (UnityEngine.Random.Range(0, 20) <= 5)
                        number = DiceNumber.SIX;
                    else
                        number = (DiceNumber)UnityEngine.Random.Range(0, Enum.GetNames(typeof(DiceNumber)).Length - 1);
                }
            }
            else
            {
                number = (DiceNumber)UnityEngine.Random.Range(0, Enum.GetNames(typeof(DiceNumber)).Length - 1);
            }

            // For example, a six raises the counter to 1, so the next roll goes to the purely
            // random branch. A non-six then lowers it back to 0 and restores the bias.
            if (number == DiceNumber.SIX)
                continuesSixAppearCount++;
            else
            {
                if (continuesSixAppearCount > 0)
                    continuesSixAppearCount--;
            }
            return number;
        }

        /// <summary>
        /// The flag is set and the gate closed together, so IsStillOnQuickModePath stays true until
        /// SetIsOneKill(true) reopens the gate.
        /// </summary>
        public void SetQiuckModeWayPoint(WayPoint[] getWayPointForQuickMode)
        {
            isQick = true;
            Debug.Log(string.Format("setting quick mode {0}", isQick));
            quickModeWayPoints = getWayPointForQuickMode;
            CloseGate();
        }

        private void OnDestroy()
        {
            SettingsData.OnChatOnEvent -= OnChatEventTrigger;
        }
    }

    /// <summary>
    /// Serialized player data for one seat. profileImage caches the downloaded picture so that
    /// later calls to DownLoadIMage reuse it.
    /// </summary>
    [Serializable]
    public class PlayerDetails
    {
        public string userId;

        public string userName;

        public Sprite profileImage;

        public BoardColors boardColor;

        public bool isPlayerLeft;

        public int playerLife;

        public string profileUrl;

        public bool isOneKill = false;

        public delegate void isOneQuillTrigger(bool isTrue);
        public event isOneQuillTrigger IsOneKillEvent;

        /// <summary>
        /// Returns without doing anything when there is no URL, even if a sprite is already cached.
        /// A cached sprite is applied right away. Otherwise the sprite is downloaded through
        /// WebServices, named, cached and applied when the callback runs, and a null download or a
        /// null image leaves the target unchanged.
        /// </summary>
        public void DownLoadIMage(Image image)
        {
            if (string.IsNullOrEmpty(profileUrl))
                return;
            if (profileImage != null)
            {
                if (image != null)
                    image.sprite = profileImage;
                return;
            }
            WebServices.instance.DownloadImage(profileUrl, "facebook", (Sprite downloadedSprite, string imageName) =>
            {
                if (downloadedSprite != null)
                {
                    downloadedSprite.name = imageName;
                    profileImage = downloadedSprite;
                    if (image == null)
                        return;
                    image.sprite = profileImage;
                }

            });
        }
    }
}
