/*
 * Drives the card game's client through xunit facts that open a table from the hub's main menu and
 * play it as a user would. Each fact sends text commands (tap, click, call, type, key) to a
 * GamesHost.Session and reads scene objects back by their hierarchy paths. Play advances the
 * engine loop in short real-time steps scaled by Pace until a condition holds, so every wait is
 * bounded and fails with "timed out waiting". OpenTable must run first in each fact, because it
 * creates the session whose captured output Do and Text report on failure. Helpers such as
 * ShowWithTheCardDrawn, Result and OtherDevice chain these steps, and facts that open a second
 * socket close it once done.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>The card game's table (jobs R1-R14), opened from the hub's menu as a player does.</summary>
    public class RummyTests : Engine
    {
        /// <summary>
        /// Root object name of the table scene; every table path below is built by appending to it.
        /// </summary>
        const string Table = "InGame(Clone)";
        /// <summary>
        /// Static, so one generator serves the whole class; it is used only when PlayerPrefs holds
        /// no UserId yet.
        /// </summary>
        static readonly System.Random Ids = new System.Random();
        /// <summary>
        /// Set by OpenTable on each call and replaced again in the resume fact after Quit, so it
        /// always refers to the latest hub run.
        /// </summary>
        GamesHost.Session session;
        /// <summary>
        /// Collects the session's output; Do passes its whole text as the assertion message, so a
        /// rejected command fails with the log attached.
        /// </summary>
        readonly System.IO.StringWriter output = new System.IO.StringWriter();

        /// <summary>The server stand-in's pace (GAMES_SERVER_SPEED); the tests run the client's time at the same pace.</summary>
        static float Pace { get { return float.Parse(Environment.GetEnvironmentVariable("GAMES_SERVER_SPEED"), System.Globalization.CultureInfo.InvariantCulture); } }

        /// <summary>
        /// Runs once when the assembly loads, before any fact, so Pace finds a value; an existing
        /// GAMES_SERVER_SPEED is kept and only a missing one becomes "4".
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void SetPace()
        {
            if (Environment.GetEnvironmentVariable("GAMES_SERVER_SPEED") == null) Environment.SetEnvironmentVariable("GAMES_SERVER_SPEED", "4");
        }

        /// <summary>
        /// Read on each use because the instance changes as tables open and close; it is null
        /// before the table scene exists, which Dealt and MyTurnToDraw check first.
        /// </summary>
        static InGameManager Game { get { return InGameManager.instance; } }
        /// <summary>
        /// Dereferences Game, so it throws while Game is null; callers test Game != null first and
        /// rely on &amp;&amp; short-circuiting.
        /// </summary>
        static Player Me { get { return Game.GetMyPlayerObject(); } }

        /// <summary>
        /// Fails the fact when the session returns false for a command, with everything the session
        /// has printed so far as the message.
        /// </summary>
        void Do(string command) { Assert.True(session.Execute(command), output.ToString()); }

        /// <summary>
        /// Recurses up to the root and joins names with "/", e.g. a "Card" under "allCards" under
        /// "InGame(Clone)" gives "InGame(Clone)/allCards/Card".
        /// </summary>
        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        string Text(string path)
        {
            // Looks the object up by path on each call, so the text is read from whatever is on
            // screen at that moment.
            GameObject go = GamesHost.Session.Find(path);
            // On a missing object the message joins session.Lines(null) one per line, so the
            // failure shows the session's lines instead of only a null reference.
            Assert.True(go != null, path + " not shown:\n" + string.Join("\n", session.Lines(null)));
            return go.GetComponent<Text>().text;
        }

        /// <summary>A touch on a card or a pile.</summary>
        void Tap(GameObject go)
        {
            // Sibling cards can share one name, so the path alone is ambiguous; n is this object's
            // position among active siblings of the same name. E.g. with three active "Card"
            // siblings and this one second, the command ends "Card 1"; inactive siblings are not
            // counted.
            int n = go.transform.parent.Cast<Transform>().Where(t => t.name == go.name && t.gameObject.activeInHierarchy).ToList().IndexOf(go.transform);
            Do("tap " + PathOf(go.transform) + " " + n);
        }

        /// <summary>Runs the game (the client and the server stand-in alike) until the condition holds.</summary>
        static void Play(Func<bool> condition, float seconds = 60f)
        {
            // The timeout is measured in real seconds, not game seconds.
            var watch = Stopwatch.StartNew();
            // Elapsed time at the previous step, so each engine step gets only the time that
            // passed since then.
            double last = 0;
            // The condition is tested before every step, so a condition already true returns
            // without stepping the engine at all.
            while (!condition() && watch.Elapsed.TotalSeconds < seconds)
            {
                Thread.Sleep(10);
                double now = watch.Elapsed.TotalSeconds;
                // Game time runs Pace times faster than real time: at Pace 4 a 10 ms sleep
                // advances the loop by about 40 ms.
                EngineLoop.Step((float)(now - last) * Pace);
                last = now;
            }
            // Tests the condition once more, so a condition that turned true on the last step
            // still passes.
            Assert.True(condition(), "timed out waiting");
        }

        /// <summary>Starts the hub as a signed-in player of its own (the server keeps a player's seat between runs),
        /// or signs in the given account from the menu, opens TABLE_SELECTION from the main menu and picks the room.</summary>
        void OpenTable(string roomId, string mobile = null, string password = null)
        {
            // Next(1, 800000) gives 1 to 799999; the id is stored only when none is saved, so
            // later facts keep the same player and seat.
            if (!PlayerPrefs.HasKey("UserId")) PlayerPrefs.SetInt("UserId", Ids.Next(1, 800000));
            // The server must be up before the session starts and connects.
            GamesHost.ServerStandIn.EnsureRunning();
            // A new session on each call; it replaces the field and writes into the same output
            // log.
            session = new GamesHost.Session("hub", output);
            Run(0.5f);
            if (mobile != null)
            {
                const string registration = "MainMenu(Clone)/Layer1/REGISTRATION";
                // Opens the REGISTRATION screen through the menu controller, with the remaining
                // arguments passed as they stand.
                Do("call MainMenu(Clone) MainMenuController.ToggleScreen REGISTRATION true false 0");
                Do("type " + registration + "/SignIn/Mobile " + mobile);
                Do("type " + registration + "/SignIn/Password " + password);
                Do("call " + registration + " RegistationController.OnClickOnSignIn");
                // The personal details carry the typed mobile number only after the sign-in has
                // been taken, so this waits for it before going on.
                RunUntil(() => GlobalGameManager.instance.GetPlayerPersonalDetails().mobileNo == mobile);
            }
            Do("call MainMenu(Clone) MainMenuController.ToggleScreen TABLE_SELECTION");
            string room = "MainMenu(Clone)/Layer1/TABLE_SELECTION/container/" + roomId;
            // The room's button appears only after the selection screen fills its container;
            // clicking earlier would make Do fail.
            RunUntil(() => GamesHost.Session.Find(room) != null);
            Do("click " + room);
        }

        /// <summary>The server has started this player's turn: its count-down has begun (a drop before that is not taken).</summary>
        bool MyTurnCounting()
        {
            // Besides the draw state, the seat's count-down text must parse as an int below
            // TURN_TIMER; an empty text fails the parse, and a full value means no tick yet.
            return MyTurnToDraw() && int.TryParse(Text(Seats + "Seat0/Number"), out int left) && left < GameConstants.TURN_TIMER;
        }

        static bool MyTurnToDraw()
        {
            // tableCards[0] active means the table cards are laid out after the deal; PickCard
            // means this player is the one to draw.
            return Game != null && Me != null && Game.tableCards[0].activeInHierarchy && Me.GetPlayerAction() == PlayerAction.PickCard;
        }

        [Fact]
        public void R14_OfflineTableDealsAgainstTheComputerAndTurnsGoRound()
        {
            UnityEngine.Random.InitState(12); // the computer then shows after this player's second discard
            OpenTable("rummy-offline-2");
            Play(MyTurnToDraw);
            // Lets the deal finish playing out before the hand is counted.
            Run(1.5f);
            Assert.Equal(13, Me.GetCards().Count);
            // Discard count over every player before this turn, so the later check can expect
            // exactly two more: this player's discard and the computer's.
            int discarded = Game.GetComponent<DiscardedCardHistoryManager>().GetDiscardedCardHistoryData().playerDiscardedCardHistory.Sum(p => p.cards.Count);

            // Taps the closed stack; tableCards is indexed by the CardType value.
            Tap(Game.tableCards[(int)CardType.Stack]);
            // The draw has landed once the action switches to PutCard and the hand holds 14 cards.
            Play(() => Me.GetPlayerAction() == PlayerAction.PutCard && Me.GetCards().Count == 14);
            // The test takes the last card of the hand as the one just drawn.
            Card drawn = Me.GetCards().Last();
            Tap(drawn.gameObject);
            // Selecting a card opens the discard pop-up at once, without running the loop.
            Assert.NotNull(GamesHost.Session.Find(Table + "/Layer3/DiscardPopUp"));
            Do("call " + Table + " InGameUiManager.HandleUiEvents Discard");
            Play(() => Game.GetCurrentTurn() != GlobalGameManager.USER_ID);
            Assert.Equal(13, Me.GetCards().Count);
            // The open discard pile now shows the sprite of the card just discarded.
            Assert.Equal(drawn.GetCardData().cardsSprite, Game.tableCards[(int)CardType.DiscardedCard].GetComponent<SpriteRenderer>().sprite);

            Play(MyTurnToDraw);
            // After one full round back to this player, the history holds two more discards than
            // the baseline.
            Assert.Equal(discarded + 2, Game.GetComponent<DiscardedCardHistoryManager>().GetDiscardedCardHistoryData().playerDiscardedCardHistory.Sum(p => p.cards.Count));

            // The computer shows: this player's cards go in, each seat's result is counted here and the game ends.
            Tap(Game.tableCards[(int)CardType.Stack]);
            // Second draw from the stack, followed by the discard that ends this player's turn.
            Play(() => Me.GetCards().Count == 14);
            Tap(Me.GetCards().Last().gameObject);
            Do("call " + Table + " InGameUiManager.HandleUiEvents Discard");
            // The card submission screen opens only when someone has shown.
            Play(() => GamesHost.Session.Find(Table + "/Layer2/SendCard") != null);
            // At this point the current turn is the computer's, so its user name is read to find
            // its result row.
            string computer = Game.GetPlayerObject(Game.GetCurrentTurn()).GetPlayerData().userName;
            Do("call " + Table + "/Layer2/SendCard CardSubmissionManager.SendCards");
            Assert.Equal("Lost", MyResult("Result"));
            // The expected points come from AIBrainScript's scoring of this player's current
            // groups, so the result screen must agree with that same count.
            Assert.Equal(AIBrainScript.CalculateCardPoints(Me.GetAllCardsGroup()).totalCardGroupPoint.ToString(), MyResult("Points"));
            Assert.Equal(new[] { "Winner", "0" }, new[] { "Result", "Points" }.Select(column => Result(computer, column)));
            Play(() => Text(Table + "/Layer2/ResultScreen/timerText").StartsWith("Game Ends in "));
            // The game is over once the main menu is back and the table object is gone.
            Play(() => GamesHost.Session.Find("MainMenu(Clone)/Layer1/MAIN_MENU") != null && GamesHost.Session.Find(Table) == null);

            // This player shows a hand that is not valid: a wrong show, and the computer wins.
            Do("call MainMenu(Clone) MainMenuController.ToggleScreen TABLE_SELECTION");
            // Reopens the same offline room from the table selection, as in OpenTable.
            RunUntil(() => GamesHost.Session.Find("MainMenu(Clone)/Layer1/TABLE_SELECTION/container/rummy-offline-2") != null);
            Do("click MainMenu(Clone)/Layer1/TABLE_SELECTION/container/rummy-offline-2");
            ShowWithTheCardDrawn();
            Do("call " + Table + "/Layer2/SendCard CardSubmissionManager.SendCards");
            Assert.Equal(new[] { "Wrong Show", "80" }, new[] { "Result", "Points" }.Select(MyResult));
            // Single throws unless exactly one other player sits at this two-seat table.
            Assert.Equal("Winner", Result(Game.GetMatchDetals().players.Single(p => p != Me).GetPlayerData().userName, "Result"));
        }

        /// <summary>
        /// For each non-joker card a, collects in hand order up to three cards b with together(a,
        /// b) and returns the first group of exactly three; First throws when no card yields one. A
        /// predicate that also holds for a with itself counts a in its own group.
        /// </summary>
        static Card[] Meld(Func<Card, Card, bool> together)
        {
            var cards = Me.GetCards().Where(c => c.GetCardData().cardNumber != CardNumber.JOKER).ToList();
            return cards.Select(a => cards.Where(b => together(a, b)).Distinct().Take(3).ToArray()).First(m => m.Length == 3);
        }

        [Fact]
        public void R5_CardsAreSortedGroupedAndTheGroupsLabelled()
        {
            UnityEngine.Random.InitState(4); // this player's hand then holds a pure sequence and a set
            OpenTable("rummy-offline-2");
            Play(() => Game != null && Me != null && Game.tableCards[0].activeInHierarchy);
            Run(1.5f);

            Do("call " + Table + " InGameUiManager.HandleUiEvents Sort");
            Run(1f);
            // After Sort there is one group per distinct suit (cardIcon) among the hand's cards.
            Assert.Equal(Me.GetCards().Select(c => c.GetCardData().cardIcon).Distinct().Count(), Me.GetAllCardsGroup().Count);

            // Same suit and a number 0 to 2 above a, so a itself counts (difference 0); e.g. from
            // a 5 it takes the 5, 6 and 7 of that suit when held.
            Card[] sequence = Meld((a, b) => b.GetCardData().cardIcon == a.GetCardData().cardIcon
                && b.GetCardData().cardNumber - a.GetCardData().cardNumber >= 0 && b.GetCardData().cardNumber - a.GetCardData().cardNumber <= 2);
            // Cards of the same number as a, with no group at all when CardsManager.IsJokerCard
            // holds for a.
            Card[] set = Meld((a, b) => b.GetCardData().cardNumber == a.GetCardData().cardNumber && !CardsManager.IsJokerCard(a.GetCardData()));
            foreach (Card[] meld in new[] { sequence, set })
            {
                // Each tap adds a card to the selection; with the three selected the group pop-up
                // is shown.
                foreach (Card card in meld) Tap(card.gameObject);
                Assert.NotNull(GamesHost.Session.Find(Table + "/Layer3/GroupPopUp"));
                Do("call " + Table + " InGameUiManager.HandleUiEvents Group");
                Run(1f);
                // A new group is appended last; both sides are ordered by card number before they
                // are compared.
                Assert.Equal(meld.OrderBy(c => c.GetCardData().cardNumber), Me.GetAllCardsGroup().Last().OrderBy(c => c.GetCardData().cardNumber));
            }
            // One CardStrip per group under allCardsParent, which the next assertion checks
            // against the group count.
            string[] labels = Game.allCardsParent.GetComponentsInChildren<CardStrip>().Select(strip => strip.text.text).ToArray();
            Assert.Equal(Me.GetAllCardsGroup().Count, labels.Length);
            Assert.Contains("Pure Life", labels);
            Assert.Contains("2nd Life Needed", labels);
        }

        [Fact]
        public void R12_SettingsAndTheDeviceBackKey()
        {
            OpenTable("rummy-offline-2");
            Play(() => Game != null && Me != null);
            Run(1f);

            // The first Escape opens the leave prompt; a second Escape, after a second of play,
            // closes it.
            Do("key Escape");
            Assert.Equal("Do you want to leave this table?", Text(Table + "/Layer4/LeavePopUp/messageText"));
            Run(1f);
            Do("key Escape");
            Run(0.1f);
            Assert.Null(GamesHost.Session.Find(Table + "/Layer4/LeavePopUp"));

            Run(1f);
            Do("call " + Table + " InGameUiManager.HandleUiEvents Settings");
            string sound = Table + "/Layer1/Settings/Black_BG/BackgroundSoundSettings/ToggleButton";
            // Music is playing before the toggle, so the checks below show the click turned it
            // off.
            Assert.True(SoundManager.instance.bgMusic.isPlaying);
            // The one click is checked in four places: the playing music, the settings data, the
            // saved JSON and the button's sprite.
            Do("click " + sound);
            Assert.False(SoundManager.instance.bgMusic.isPlaying);
            Assert.False(GlobalGameManager.instance.GetSettingsData().settings[(int)SettingsType.BackgroundSoundSettings]);
            // The saved JSON array has the first entry false and the second true.
            Assert.Contains("\"settings\":[false,true]", PlayerPrefs.GetString("Settings"));
            Assert.Equal("offSprite", GamesHost.Session.Find(sound).GetComponent<Image>().sprite.name);
        }

        /// <summary>
        /// Base path of the two-seat board's seats; Seat0 holds this player and Seat1 the opponent.
        /// </summary>
        const string Seats = Table + "/boardParent/Table2(Clone)/";

        /// <summary>
        /// The same deal check as the inline lambdas in R5 and R12, without requiring this player's
        /// turn.
        /// </summary>
        static bool Dealt() { return Game != null && Me != null && Game.tableCards[0].activeInHierarchy; }

        [Fact]
        public void R1_TableWaitsForAnOpponentAndTakesTheSeatsTheServerGives()
        {
            OpenTable("rummy-point-2");
            // The table shows this message while only this player is seated.
            Play(() => Game != null && Game.GetComponent<InGameUiManager>().tableMessageText.text.StartsWith("Waiting For Opponent: "));
            // The seat name is "Guest" followed by the user id.
            Assert.Equal("Guest" + GlobalGameManager.USER_ID, Text(Seats + "Seat0/Name"));
            Assert.Null(GamesHost.Session.Find(Seats + "Seat1"));
            // The table id is also saved in PlayerPrefs under "TableId".
            Assert.Equal(SocketController.instance.GetTableId(), PlayerPrefs.GetString("TableId"));

            // Seat1 is created only when an opponent has been seated.
            Play(() => GamesHost.Session.Find(Seats + "Seat1") != null);
            Assert.NotEqual("", Text(Seats + "Seat1/Name"));
        }

        [Fact]
        public void R2_TheCutForSeatNamesThePlayerWhoStarts()
        {
            OpenTable("rummy-point-2");
            // The notification is captured as soon as it first shows.
            Play(() => Game != null && Game.GetComponent<InGameUiManager>().tableNotificationText.gameObject.activeSelf);
            string cut = Game.GetComponent<InGameUiManager>().tableNotificationText.text;
            Play(Dealt);
            PlayerData starter = Game.GetPlayerObject(Game.GetCurrentTurn()).GetPlayerData();
            // The message joins the starter's name and id with no space between them.
            Assert.Equal(starter.userName + starter.userId + " has won Cut for seat, and will start the hand", cut);
        }

        [Fact]
        public void R3_ThirteenCardsAreDealtWithTheWildJoker()
        {
            OpenTable("rummy-point-2");
            Play(Dealt);
            Assert.Equal(13, Me.GetCards().Count);
            // Every card shows its face sprite, not its back.
            Assert.All(Me.GetCards(), c => Assert.Equal(c.GetCardData().cardsSprite, c.GetComponent<SpriteRenderer>().sprite));
            // No Card objects under allCardsParent besides the 13 in the hand.
            Assert.Equal(13, Game.allCardsParent.GetComponentsInChildren<Card>().Length);
            // tableCards[3] shows the wild joker's sprite.
            Assert.Equal(CardsManager.GetWildJokerCard().cardsSprite, Game.tableCards[3].GetComponent<SpriteRenderer>().sprite);
            // Label format is "Points" followed by three spaces and the table id.
            Assert.Equal("Points   " + SocketController.instance.GetTableId(), Text(Table + "/tableIdText"));
        }

        [Fact]
        public void R4_ATurnDrawsFromTheDiscardPileDiscardsAndPassesTheTurn()
        {
            OpenTable("rummy-point-2");
            Play(MyTurnToDraw);
            Run(1.5f);
            // The open card's sprite is recorded before the draw, to be matched with the drawn
            // card.
            Sprite open = Game.tableCards[(int)CardType.DiscardedCard].GetComponent<SpriteRenderer>().sprite;

            Tap(Game.tableCards[(int)CardType.DiscardedCard]);
            Play(() => Me.GetCards().Count == 14);
            Card drawn = Me.GetCards().Last();
            Assert.Equal(open.name, drawn.GetCardData().cardsSprite.name);
            // Any card other than the one drawn.
            Card discard = Me.GetCards().First(c => c != drawn);
            Tap(discard.gameObject);
            Do("call " + Table + " InGameUiManager.HandleUiEvents Discard");
            Play(() => Game.GetCurrentTurn() != GlobalGameManager.USER_ID);
            Assert.Equal(13, Me.GetCards().Count);
            Assert.Equal(discard.GetCardData().cardsSprite.name, Game.tableCards[(int)CardType.DiscardedCard].GetComponent<SpriteRenderer>().sprite.name);
            // Turn passing is seen when the opponent's count-down shows while this seat's is
            // cleared.
            Play(() => Text(Seats + "Seat1/Number") != "");
            Assert.Equal("", Text(Seats + "Seat0/Number"));
        }

        /// <summary>
        /// Prefix of the message pop-up; the trailing slash lets child names be appended directly.
        /// </summary>
        const string Popup = Table + "/Layer4/MessageScreen/";

        /// <summary>The result row of this player, once the round's results are in.</summary>
        string MyResult(string column) { return Result("Guest", column); }

        /// <summary>The result row of the named player, once the round's results are in.</summary>
        string Result(string name, string column)
        {
            // Waits until at least one row exists, then scans the rows once; First throws when no
            // row has that name at that moment.
            Play(() => GamesHost.Session.Find(Table + "/Layer2/ResultScreen/container/ResultRow(Clone)") != null);
            Transform row = GamesHost.Session.Find(Table + "/Layer2/ResultScreen/container").transform.Cast<Transform>()
                .First(r => r.Find("Name").GetComponent<Text>().text == name);
            return row.Find(column).GetComponent<Text>().text;
        }

        /// <summary>On this player's turn: draws from the stack and shows with the card drawn; the hand goes to the submission screen.</summary>
        void ShowWithTheCardDrawn()
        {
            Play(MyTurnToDraw);
            Run(1.5f);
            Tap(Game.tableCards[(int)CardType.Stack]);
            Play(() => Me.GetCards().Count == 14);
            // Tapping the drawn card selects it as the card the show is made with.
            Tap(Me.GetCards().Last().gameObject);
            // Finish brings up the confirmation, which the text check and the yes click below go
            // through.
            Do("call " + Table + " InGameUiManager.HandleUiEvents Finish");
            Assert.Equal("Are you sure you wanted to show cards?", Text(Popup + "messageText"));
            Do("click " + Popup + "yesButton");
            // The show is confirmed once the card submission screen exists.
            Play(() => GamesHost.Session.Find(Table + "/Layer2/SendCard") != null);
        }

        [Fact]
        public void R6_AShowWithAnInvalidHandCostsEightyPoints()
        {
            OpenTable("rummy-point-2");
            ShowWithTheCardDrawn();
            // The card the show was made with has left the hand, leaving 13.
            Assert.Equal(13, Me.GetCards().Count);

            Do("call " + Table + "/Layer2/SendCard CardSubmissionManager.SendCards");
            // The game records 80 submitted points, and a pop-up blocks the table.
            Assert.Equal(80, Game.GetSubmitedCardsPoint());
            Assert.True(Game.userBlockPopUp.activeSelf);
            Assert.Equal("Wrong Show", MyResult("Result"));
            Assert.Equal("80", MyResult("Points"));
        }

        [Fact]
        public void R7_ADropBeforeDrawingFoldsTheHandAndCostsTwentyThenTheGameEnds()
        {
            OpenTable("rummy-point-2");
            Play(MyTurnToDraw); // the drop is offered as the deal ends, on the first turn before the server starts it
            Do("call " + Table + " InGameUiManager.HandleUiEvents Drop");
            Assert.Equal("Are you sure you want to drop?", Text(Popup + "messageText"));
            Do("click " + Popup + "yesButton");
            // After the confirmation the drop button is hidden.
            Assert.False(Game.GetComponent<InGameUiManager>().dropButton.activeSelf);
            // The folded hand is turned face down.
            Assert.All(Me.GetCards(), c => Assert.Equal(CardsManager.GetCardBackSideSprite(), c.GetComponent<SpriteRenderer>().sprite));

            Assert.Equal("Drop", MyResult("Result"));
            Assert.Equal("20", MyResult("Points"));
            // Game over: the end count-down runs and play returns to the main menu.
            Play(() => Text(Table + "/Layer2/ResultScreen/timerText").StartsWith("Game Ends in "));
            Play(() => GamesHost.Session.Find("MainMenu(Clone)/Layer1/MAIN_MENU") != null && GamesHost.Session.Find(Table) == null);
        }

        [Fact]
        public void R8_PoolResultsScoreboardAndTheNextRound()
        {
            OpenTable("rummy-pool201-6");
            // The second device is joined only once this client has a table id.
            Play(() => Game != null && SocketController.instance.GetTableId() != "");
            // The second device joins under the next user id, so it is a different player in the
            // same room.
            BestHTTP.SocketIO.SocketManager other = OtherDevice(GlobalGameManager.USER_ID + 1);
            // The other player shows as its first turn starts (0 points: the server takes the show), once; bots fill the seats left.
            bool shown = false;
            // Set when the server sends showCardTime, which stops the emits below.
            other.Socket.On("showCardTime", (s, p, a) => shown = true);
            other.Socket.On("cardDropTimeCount", (s, p, a) =>
            {
                // On each count-down tick before showCardTime, emits getCard, showCards and
                // sendShowCards with 0 points.
                if (!shown) foreach (string e in new[] { "getCard", "showCards", "sendShowCards" }) s.Emit(e, new System.Collections.Generic.Dictionary<string, object> { { "point", 0 } });
            });
            try
            {
                // Up to 90 seconds, since the other players' turns come first.
                Play(() => Find(Table + "/Layer2/SendCard") != null, 90);
                Do("call " + Table + "/Layer2/SendCard CardSubmissionManager.SendCards"); // the result screen opens before the round ends
                // This player's round points, to be matched against the scoreboard.
                string points = MyResult("Points");
                Play(() => Text(Table + "/Layer2/ResultScreen/timerText").StartsWith("Next match will start in "));
                // Looked up afresh on each call; null while the score container is missing (the ?.
                // operator) or no row named "Guest" exists.
                Func<Transform> score = () => Find(Table + "/Layer2/ResultScreen/scoreContainer")?.transform.Cast<Transform>()
                    .FirstOrDefault(r => r.Find("Name").GetComponent<Text>().text == "Guest");
                // Waits up to 10 seconds for the Rounds column to be filled.
                Play(() => score() != null && score().Find("Rounds").GetComponent<Text>().text != "", 10);
                // After the first round both Rounds and Total equal that round's points.
                Assert.Equal(points, score().Find("Rounds").GetComponent<Text>().text);
                Assert.Equal(points, score().Find("Total").GetComponent<Text>().text);

                // The next round has begun once the result screen is gone, cards are dealt and the
                // round number reads 2.
                Play(() => Find(Table + "/Layer2/ResultScreen") == null && Dealt() && SocketController.instance.GetRoundNo() == 2);
                Assert.Equal(13, Me.GetCards().Count);
                // The id label ends with "-" and the round number.
                Assert.Equal("Pool-201   " + SocketController.instance.GetTableId() + "-2", Text(Table + "/tableIdText"));
            }
            finally
            {
                // Closed in finally, so the extra socket is shut even when an assertion fails.
                other.Close();
            }
        }

        /// <summary>
        /// Shorthand for the session's path lookup; returns null when nothing is at the path.
        /// </summary>
        static GameObject Find(string path) { return GamesHost.Session.Find(path); }

        /// <summary>Another device joining this player's room as the given user; it plays nothing by itself (the server plays its turns).</summary>
        static BestHTTP.SocketIO.SocketManager OtherDevice(int userId)
        {
            // The room details of this player's room feed the join payload, so the second device
            // asks for the same room, seat count, value and game type.
            RoomData room = GlobalGameManager.instance.GetRoomDetails();
            var other = new BestHTTP.SocketIO.SocketManager(new Uri(GameConstants.Rummy_socket_url + "/socket.io/"));
            // User ids go into the payload as strings.
            other.Socket.Emit("joinRoom", new System.Collections.Generic.Dictionary<string, object>
            {
                { "userId", "" + userId }, { "userName", "Other" }, { "roomId", room.roomId }, { "players", room.playersCount },
                { "value", room.values }, { "gameType", "" + room.gameType }, { "gameOrpoint", room.gameOrPoint },
            });
            // The returned manager stays open; each caller closes it.
            return other;
        }

        [Fact]
        public void R8_ARematchAfterGameOverStaysAtTheTable()
        {
            OpenTable("rummy-point-2");
            Play(() => Game != null && SocketController.instance.GetTableId() != "");
            BestHTTP.SocketIO.SocketManager other = OtherDevice(GlobalGameManager.USER_ID + 1);
            try
            {
                // Waits up to 90 seconds for this player's count-down, so the drop below is taken.
                Play(MyTurnCounting, 90);
                Do("call " + Table + " InGameUiManager.HandleUiEvents Drop");
                Do("click " + Popup + "yesButton");
                Assert.Equal("Drop", MyResult("Result"));
                // Rematch is clicked on the result screen while the end count-down runs.
                Do("call " + Table + "/Layer2/ResultScreen ResultScreenManager.OnClickOnRematch");
                Play(() => Text(Table + "/Layer2/ResultScreen/timerText").StartsWith("Game Ends in "));
                Play(() => Find(Table + "/Layer2/ResultScreen") == null && Dealt());
                // The hub's main menu is not loaded, so the player stayed at the table.
                Assert.Null(Find("MainMenu(Clone)"));
                // Both players keep their seats: this player in Seat0 and the second device's
                // user, named "Other" plus its id, in Seat1.
                Assert.Equal(new[] { "Guest" + GlobalGameManager.USER_ID, "Other" + (GlobalGameManager.USER_ID + 1) },
                    new[] { Text(Seats + "Seat0/Name"), Text(Seats + "Seat1/Name") });
            }
            finally
            {
                other.Close();
            }
        }

        [Fact]
        public void R9_TheTableRefreshesTheSignedInPlayersCoins()
        {
            OpenTable("rummy-point-2", "9876500001", "secret1");
            // Waits until the coins text has been filled in.
            Play(() => Game != null && Text(Table + "/coinsText") != "");
            Assert.Equal("750", Text(Table + "/coinsText"));
            // A later refresh shows the same amount with two decimals, which the next check
            // expects.
            Play(() => Dealt() && Text(Table + "/coinsText") != "750");
            Assert.Equal("750.00", Text(Table + "/coinsText"));
        }

        [Fact]
        public void R10_ChatAndEmojisAtTheTable()
        {
            OpenTable("rummy-point-2");
            Play(Dealt);
            Do("call " + Table + " InGameUiManager.HandleUiEvents Chat");
            Do("type " + Table + "/Layer1/Chat/inputField hello table");
            Do("call " + Table + "/Layer1/Chat ChatUiManager.OnClickOnSend");
            // Sending closes the chat panel.
            Assert.Null(Find(Table + "/Layer1/Chat"));
            Run(1f);
            // Reopened to read the message list.
            Do("call " + Table + " InGameUiManager.HandleUiEvents Chat");
            // The sent line is prefixed with "Guest : ".
            Assert.Equal("Guest : hello table", Text(Table + "/Layer1/Chat/container/ChatMessage(Clone)/Me/Text"));

            // Clicking seat 1 opens the emoji panel aimed at that player.
            Do("call " + Table + " InGameManager.OnClickOnPlayer 1");
            Do("click " + Table + "/Layer1/Emoji/normalContainer/emojiObj(Clone)");
            Assert.Null(Find(Table + "/Layer1/Emoji"));
            Play(() => Find(Seats + "Seat1/Emoji") != null);
            // The emoji shown on Seat1 must be the first one in emojiSprites.
            Assert.Equal(Game.emojiSprites[0].name, Find(Seats + "Seat1/Emoji").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void R10_AnEmojiForAllReachesEveryOpponent()
        {
            OpenTable("rummy-point-6");
            Play(Dealt);
            var opponents = Game.GetMatchDetals().players.Where(p => p != Me).ToList();
            // The six-seat room must seat at least two opponents for the test to mean anything.
            Assert.True(opponents.Count > 1);
            Do("call " + Table + " InGameManager.OnClickOnPlayer 1");
            Do("call " + Table + "/Layer1/Emoji EmojiScript_teenpatti.OnClickOnButton forAll");
            Do("click " + Table + "/Layer1/Emoji/normalContainer/emojiObj(Clone)");
            var reached = new System.Collections.Generic.HashSet<Player>();
            // reached keeps every opponent whose emoji was ever active during the wait, so an
            // emoji that shows briefly still counts; the limit is 20 seconds.
            Play(() => { reached.UnionWith(opponents.Where(p => p.GetEmojiTransform().gameObject.activeSelf)); return reached.Count == opponents.Count; }, 20);
        }

        [Fact]
        public void R11_TheDiscardedCardHistoryListsThePlayersDiscards()
        {
            OpenTable("rummy-point-2");
            Play(MyTurnToDraw);
            Run(1.5f);
            Tap(Game.tableCards[(int)CardType.Stack]);
            Play(() => Me.GetCards().Count == 14);
            Card discard = Me.GetCards().Last();
            Tap(discard.gameObject);
            Do("call " + Table + " InGameUiManager.HandleUiEvents Discard");
            Play(() => Game.GetCurrentTurn() != GlobalGameManager.USER_ID);
            // The history closes as the turn comes back (SwitchTurn), so it is opened on the player's own turn.
            Play(MyTurnToDraw);

            // Opens the discarded card history on this player's own turn.
            Do("call " + Table + " InGameUiManager.ToggleScreen OpenCardHistory");
            Play(() => Find(Table + "/Layer1/OpenCardHistory/container/PlayerHistory(Clone)") != null);
            Transform mine = Find(Table + "/Layer1/OpenCardHistory/container").transform.Cast<Transform>()
                .First(r => r.Find("Name").GetComponent<Text>().text == "Guest");
            // This player's row lists exactly one card, the one discarded.
            Assert.Equal(new[] { discard.GetCardData().cardsSprite.name }, mine.Find("Cards").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        }

        [Fact]
        public void R13_ATableLeftRunningIsResumedFromTheMainMenu()
        {
            OpenTable("rummy-point-2");
            Play(Dealt);
            // Card ids sorted, so they can be compared regardless of hand order.
            int[] hand = Me.GetCards().Select(c => c.GetCardData().cardId).OrderBy(id => id).ToArray();
            // Quits the session and resets the engine loop so the new session starts like a fresh
            // launch, while the server keeps the table.
            session.Quit();
            EngineLoop.Reset();

            session = new GamesHost.Session("hub", output);
            // The main menu offers a running game button for the table left behind.
            Play(() => Find("MainMenu(Clone)/runningGameButton") != null);
            Assert.Equal("POINT", Text("MainMenu(Clone)/runningGameText"));
            Do("call MainMenu(Clone) MainMenuController.OnClickOnRunningGame");
            Play(Dealt);
            // The first 13 sorted card ids after resuming are compared with the saved hand.
            Assert.Equal(hand, Me.GetCards().Select(c => c.GetCardData().cardId).OrderBy(id => id).Take(13));

            Play(MyTurnToDraw);
            Do("call " + Table + " InGameUiManager.HandleUiEvents Drop");
            Do("click " + Popup + "yesButton");
            // Waits until the main menu is back and its previous-game check object is gone.
            Play(() => Find("MainMenu(Clone)/Layer1/MAIN_MENU") != null && Find("MainMenu(Clone)/CheckPreviousGameStatus") == null);
            Assert.Null(Find("MainMenu(Clone)/runningGameButton")); // the game is over: its table is not offered
        }

        [Fact]
        public void R13_AnotherSessionOfTheSameAccountLogsThisOneOut()
        {
            OpenTable("rummy-point-2");
            Play(Dealt);
            // Joins with this player's own user id, so the server sees a second session of the
            // same account.
            BestHTTP.SocketIO.SocketManager other = OtherDevice(GlobalGameManager.USER_ID);
            Play(() => Find(Popup + "messageText") != null);
            // Closed as soon as the message shows, before the checks.
            other.Close();
            Assert.Equal("Another session is running with same account", Text(Popup + "messageText"));
            Do("click " + Popup + "okButton");
            // The OK button asks the application to quit.
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void R13_TheTableReconnectsAfterTheConnectionDrops()
        {
            OpenTable("rummy-point-2");
            // Waits for the deal and for the socket to report a running game before cutting the
            // network.
            Play(() => Dealt() && SocketController.instance.GetSocketState() == SocketState.Game_Running);
            try
            {
                // Marks the network unreachable to make the connection drop; the finally block
                // restores reachability even if the wait fails.
                Application.internetReachability = NetworkReachability.NotReachable;
                Play(() => Find(Table + "/Layer5/SocketMessage") != null);
                Assert.Equal("ReConnecting", Text(Table + "/Layer5/SocketMessage/Text"));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // The table has reconnected once the socket message is gone and the game is running
            // again.
            Play(() => Find(Table + "/Layer5/SocketMessage") == null && SocketController.instance.GetSocketState() == SocketState.Game_Running);
            // At least 13 cards, since a draw may have happened during the drop.
            Assert.True(Me.GetCards().Count >= 13);
        }
    }
}
