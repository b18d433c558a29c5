/*
 * Shows the end-of-match result and records it in the player's win/loss counters. Start resets the
 * socket state and runs ShowPlayersDetails before calling InGameManager.StopGame.
 * ShowPlayersDetails picks a layout by game mode and, where a list is shown, calls SpawnWinner to
 * list players by rank. It then increments one cell of ludoWinMatches and calls SetPlayerProgressData.
 * SpawnWinner looks up each player through InGameManager.GetPlayerObject.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Ludo
{
    public class WinnerScreenManager : ScrollViewSpawner
    {
        public Sprite[] rankSprites;
        public GameObject ScrollViewGameObject;
        public Text MessageToShow;

        void Start()
        {
            if (SocketController.instance != null)
            {
                SocketController.instance.SetSocketState(SocketState.NULL);
            }
            ShowPlayersDetails();
            InGameManager.instance.StopGame();
        }
        public void OnClickOnButton(string eventName)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            // The click sound plays even when the lock rejects the click.
            if (InGameUiManager.instance.ISButtonLock())
                return;
            InGameUiManager.instance.ToggleButtonLock(true);

            switch (eventName)
            {
                case "back":
                    InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                    break;
                case "home":
                    InGameManager.instance.LoadMainMenu(MainMenuScreens.LudoMenu);
                    break;
            }
        }

        /// <summary>
        /// ludoWinMatches is indexed [(int)gameMode, column]: column 0 counts normal wins, 1 quick-mode
        /// wins, 2 normal losses and 3 quick-mode losses. The local player counts as the winner
        /// only when winnersList is non-empty and its first entry equals their userId. For example,
        /// winnersList ["12","7"] with userId "7" records a loss.
        /// </summary>
        void ShowPlayersDetails()
        {
            MatchDetails matchData = GlobalGameManager.instance.GetMatchDetails();
            // COINS and every mode other than TOURNAMENT share the same layout and counting; only
            // TOURNAMENT differs.
            if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.COINS)
            {
                ScrollViewGameObject.SetActive(true);
                MessageToShow.transform.gameObject.SetActive(false);
                SpawnWinner(matchData);
                // The Count check keeps an empty winnersList from throwing on index 0.
                if (matchData.winnersList.Count > 0 && matchData.winnersList[0] == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                {
                    //Player Win
                    if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 1] += 1;
                    }
                    else
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 0] += 1;
                    }

                }
                else
                {
                    if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 3] += 1;
                    }
                    else
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 2] += 1;
                    }
                }
            }
            else if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.TOURNAMENT)
            {
                // A tournament win hides the ranked list and shows a message instead.
                if (matchData.winnersList.Count > 0 && matchData.winnersList[0] == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                {
                    ScrollViewGameObject.SetActive(false);
                    MessageToShow.transform.gameObject.SetActive(true);
                    MessageToShow.text = "You won this round. Go ahead in same contest and check status.";
                    if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 1] += 1;
                    }
                    else
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 0] += 1;
                    }
                }
                else
                {
                    // The loss branch only sets the message text and leaves the list and the
                    // message as active as the scene has them.
                    MessageToShow.text = "You lost this round. Better luck in next tournament.";
                    if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 3] += 1;
                    }
                    else
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 2] += 1;
                    }
                }
            }
            else
            {
                ScrollViewGameObject.SetActive(true);
                MessageToShow.transform.gameObject.SetActive(false);
                SpawnWinner(matchData);
                if (matchData.winnersList.Count > 0 && matchData.winnersList[0] == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                {
                    //Player Win
                    if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 1] += 1;
                    }
                    else
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 0] += 1;
                    }
                }
                else
                {
                    if (GlobalGameManager.instance.GetMatchDetails().isQuickMode)
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 3] += 1;
                    }
                    else
                    {
                        GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GlobalGameManager.instance.GetMatchDetails().gameMode, 2] += 1;
                    }
                }
            }
            // Called once, after whichever counter changed: saved and sent to the server.
            GlobalGameManager.instance.SetPlayerProgressData(GlobalGameManager.instance.GetPlayerProgressData(), true);
        }

        /// <summary>
        /// Rows are spawned in rank order: first every entry of winnersList, then every player in
        /// playerDetails who is not in that list. rankSprites must have at least as many entries as
        /// the ranks reached, or the lookup throws an IndexOutOfRangeException.
        /// </summary>
        bool SpawnWinner(MatchDetails matchData)
        {
            bool isplayerWin = false;
            for (int i = 0; i < matchData.winnersList.Count; i++)
            {
                PlayerScript player = InGameManager.instance.GetPlayerObject(matchData.winnersList[i]);
                // A player with no PlayerScript gets no row, but the crown index i still advances,
                // so later winners keep their own rank sprites.
                if (player != null)
                {
                    GameObject row = SpawnElement();
                    row.transform.Find("Name").GetComponent<Text>().text = player.GetPlayerData().userName;
                    row.transform.Find("Crwon").GetComponent<Image>().sprite = rankSprites[i];
                    // Only the first winner's row shows winnigAmount and keeps its background.
                    // Lower winners have the coin icon, the coin text and the background Image
                    // hidden.
                    if (i == 0)
                    {
                        row.transform.Find("Coins").GetComponent<Text>().text = GlobalGameManager.instance.GetMatchDetails().winnigAmount ?? "";
                        if (matchData.winnersList[i] == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                        {
                            isplayerWin = true;
                            // The local player's photo comes from the shared userProfileSprite;
                            // other players' photos come from their PlayerScript.
                            row.transform.Find("Profile/Mask/Photo").GetComponent<Image>().sprite = GlobalGameManager.userProfileSprite;
                        }
                        else
                        {
                            row.transform.Find("Profile/Mask/Photo").GetComponent<Image>().sprite = player.GteProfileSprite();
                        }
                    }
                    else
                    {
                        row.transform.Find("CoinIcon").gameObject.SetActive(false);
                        row.transform.Find("Coins").gameObject.SetActive(false);
                        row.GetComponent<Image>().enabled = false;
                    }
                }
            }
            int count = 0;
            for (int i = 0; i < matchData.playerDetails.Length; i++)
            {
                // isInWinnersList becomes true when the player is found in winnersList, so the block
                // below handles only players who are not listed.
                bool isInWinnersList = false;
                for (int j = 0; j < matchData.winnersList.Count; j++)
                {
                    if (matchData.winnersList[j] == matchData.playerDetails[i].userId)
                    {
                        isInWinnersList = true;
                    }
                }
                if (!isInWinnersList)
                {
                    // count rises before the null check, so ranks continue after the winners even
                    // when a player object is missing. With 1 winner, the first unlisted player
                    // gets rankSprites[1] and the second gets rankSprites[2].
                    count++;
                    PlayerScript player = InGameManager.instance.GetPlayerObject(matchData.playerDetails[i].userId);
                    if (player != null)
                    {
                        GameObject row = SpawnElement();
                        row.transform.Find("Name").GetComponent<Text>().text = player.GetPlayerData().userName;
                        row.transform.Find("Crwon").GetComponent<Image>().sprite = rankSprites[matchData.winnersList.Count + count - 1];
                        row.transform.Find("Coins").GetComponent<Text>().text = "0";
                        if (matchData.playerDetails[i].userId == GlobalGameManager.instance.GetPlayerPersonalDetails().userId)
                        {
                            // isplayerWin is set here as well, so the result is true whenever the
                            // local player got a row in either loop.
                            isplayerWin = true;
                            row.transform.Find("Profile/Mask/Photo").GetComponent<Image>().sprite = GlobalGameManager.userProfileSprite;
                        }
                        else
                        {
                            row.transform.Find("Profile/Mask/Photo").GetComponent<Image>().sprite = player.GteProfileSprite();
                        }
                    }
                }
            }
            return isplayerWin;
        }
    }
}
