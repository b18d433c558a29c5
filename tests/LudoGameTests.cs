/*
 * Plays Ludo's matchmaking and board through the ludo scene. SignIn makes and verifies an account
 * over HTTP, funds it and then logs in through the UI. Choose, SearchOnline, FriendsSelection and
 * StartLocalGame lead from the home screen to a table. The online seat opposite the app is a
 * Rival, a Socket.IO connection of its own that records events and emits moves for its user. Roll
 * forces dice faces, Settle waits for the board to come to rest, and MyTurn and PlayToTheEnd play
 * by hand. The instance owns rivals, serverLog and the console redirect, and Dispose undoes them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using BestHTTP.SocketIO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>Ludo's board jobs (LG1-LG15) from the ludo scene; the other seats of an online table are played by a socket of the test's own.</summary>
    public class LudoGameTests : Engine
    {
        /// <summary>
        /// These are paths to the menu, the auth screens and the in-game canvas. Screens is a
        /// prefix that ends in a slash, and Message is the in-game popup, kept apart from the
        /// menu's Popup.
        /// </summary>
        const string Menu = "MainMenu(Clone)", Home = Menu + "/Layer1/MainMenu(Clone)", Auth = Menu + "/Layer1/Registration(Clone)";
        const string Login = Auth + "/Login(Clone)", Otp = Auth + "/OTP_Verification(Clone)", Popup = Menu + "/Layer3/Message(Clone)";
        const string Game = "InGame(Clone)", Screens = Game + "/Canvas/Layer1/", Message = Game + "/Canvas/Layer3/Message(Clone)";
        static readonly HttpClient http = new HttpClient();
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// FriendsScreen is the friends screen object itself; Friends is the same path with a
        /// slash, used as a prefix for its children.
        /// </summary>
        const string FriendsScreen = Screens + "PlayWithFriends(Clone)", Friends = FriendsScreen + "/";
        /// <summary>
        /// Holds the lines the server prints; SmsTo searches them for SMS.
        /// </summary>
        readonly ConcurrentQueue<string> serverLog = new ConcurrentQueue<string>();
        /// <summary>
        /// Captures Console output so that "[native] ..." lines can be asserted; console keeps the
        /// original writer for Dispose.
        /// </summary>
        readonly System.IO.StringWriter engineLog = new System.IO.StringWriter();
        readonly System.IO.TextWriter console = Console.Out;
        /// <summary>
        /// Every Rival made by NewRival goes here, so Dispose closes all of their sockets even
        /// after a failed test.
        /// </summary>
        readonly List<Rival> rivals = new List<Rival>();
        GamesHost.Session session;
        /// <summary>
        /// Set by SignIn from the signUp reply and kept as a string; the chat and progress checks
        /// compare against it.
        /// </summary>
        string userId;

        public LudoGameTests()
        {
            GamesHost.ServerStandIn.EnsureRunning();
            GamesHost.ServerStandIn.OutputLine += serverLog.Enqueue;
            Console.SetOut(System.IO.TextWriter.Synchronized(engineLog));
        }

        public override void Dispose()
        {
            GamesHost.ServerStandIn.OutputLine -= serverLog.Enqueue;
            Console.SetOut(console);
            rivals.ForEach(r => r.Close());
            base.Dispose();
        }

        static bool Shown(string path) { return GameObject.Find(path) != null; }
        static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
        /// <summary>
        /// A missing object makes GetComponent throw rather than return null, so At is used only
        /// where the object must exist.
        /// </summary>
        static T At<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }
        static Ludo.MatchDetails Match() { return GlobalGameManager.instance.GetMatchDetails(); }
        void Do(string command) { Assert.True(session.Execute(command), command); }
        /// <summary>
        /// Run(0.6f) first outlasts the half-second button lock left by the last tap or screen
        /// change.
        /// </summary>
        void Tap(string path) { Run(0.6f); Do("click " + path); }

        static JObject Post(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return JObject.Parse(http.PostAsync(HostMap.Rewrite("https://node.cardgameserver.example/" + path), content).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>Does the action; the SMS the server then sends to the mobile: its code, and the password if one is sent.</summary>
        Match SmsTo(string mobile, Action action)
        {
            serverLog.Clear();
            action();
            string line = null;
            RunUntil(() => (line = serverLog.FirstOrDefault(l => l.StartsWith("SMS to " + mobile + ": "))) != null);
            // Group 1 is the OTP. Group 2, the password, matches only in the signUp SMS and is
            // empty for a login SMS.
            return Regex.Match(line, @"OTP is (\d+)(?:\. Your password is (\d+))?");
        }

        /// <summary>A verified account with coins on the server, signed in on the Ludo menu.</summary>
        void SignIn(string name, int coins = 500)
        {
            // "9" plus nine random digits makes a ten-digit mobile that is unlikely to match an
            // earlier account.
            string mobile = "9" + random.Next(100000000, 999999999);
            JObject reply = null;
            Match sms = SmsTo(mobile, () => reply = Post("signUp", new { name, mobile, referalCode = "", deviceId = "" }));
            Post("OtpVerify", new { mobile, otp = sms.Groups[1].Value });
            userId = (string)reply["result"]["userId"];
            // The coins are put on the server before the app starts, so the menu's balance
            // reflects them.
            Post("transferamount", new { userId, amount = coins });
            session = Start("ludo");
            RunUntil(() => Shown(Login) && Shown(Popup));
            Tap(Popup + "/okButton");
            Do("type " + Login + "/Bg/Mobile " + mobile);
            Do("type " + Login + "/Bg/Password " + sms.Groups[2].Value);
            // A correct login answers with an OTP SMS; its code is then keyed on the OTP screen.
            string otp = SmsTo(mobile, () => Tap(Login + "/Submit")).Groups[1].Value;
            RunUntil(() => Shown(Otp));
            Run(0.1f);
            foreach (char digit in otp) Do("click " + Otp + "/Keypad/" + digit);
            Tap(Otp + "/Submit");
            // A filled balance text shows that the menu has loaded the account from the server.
            RunUntil(() => Shown(Home) && !Shown(Auth) && At<Ludo.MenuHandller>(Home).currentBalanceText.text != "");
        }

        /// <summary>From the home screen to a selection screen, with the number of players chosen.</summary>
        string Choose(string button, string screen, int players = 2)
        {
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton " + button);
            string select = Menu + "/Layer1/" + screen + "(Clone)";
            // The selection screen counts as ready only once the Layer4 loading screen is gone.
            RunUntil(() => Shown(select) && !Shown(Menu + "/Layer4/LoadingScreen(Clone)"));
            Run(0.6f);
            // OnSelectPlayer takes the player count minus 2: 2 players gives 0, 3 gives 1 and 4
            // gives 2.
            Do("call " + select + " PlayerSelectionScript.OnSelectPlayer " + (players - 2));
            return select;
        }

        /// <summary>An account made on another phone; its userId.</summary>
        static string Account(string name)
        {
            return (string)Post("signUp", new { name, mobile = "9" + random.Next(100000000, 999999999), referalCode = "", deviceId = "" })["result"]["userId"];
        }

        static Dictionary<string, object> Data(params object[] pairs)
        {
            var data = new Dictionary<string, object>();
            // Arguments alternate key and value, so Data("userId", 7) gives {userId: 7}. A
            // repeated key keeps its last value, and an odd count runs past the end on the last
            // key.
            for (int i = 0; i < pairs.Length; i += 2) data[(string)pairs[i]] = pairs[i + 1];
            return data;
        }

        /// <summary>Another player's app at the same table: a socket of the test's own, its events kept in order.</summary>
        class Rival
        {
            public readonly string UserId;
            /// <summary>
            /// Events are kept in arrival order, each as a name plus its first argument or null.
            /// Socket callbacks add them, and tests read them by name.
            /// </summary>
            public readonly List<KeyValuePair<string, object>> Got = new List<KeyValuePair<string, object>>();
            readonly BestHTTP.SocketIO.SocketManager manager;

            public Rival(string userId, string server = "https://ludo-server.example")
            {
                UserId = userId;
                manager = new BestHTTP.SocketIO.SocketManager(new Uri(server + "/socket.io/"));
                // Only these event names are recorded. name is the foreach variable, so each
                // handler tags its own event.
                foreach (string name in new[] { "playerObject", "diceResult", "moveTokenResult", "sendMessage", "getPrivateRoomDetails", "getPendingMatches", "receiveJoinRequest", "approveJoinRequest", "userReconnectMsg", "onlinePlayerCount" })
                    manager.Socket.On(name, (socket, packet, args) => Got.Add(new KeyValuePair<string, object>(name, args.Length > 0 ? args[0] : null)));
                // The first emit ties this socket to the user id, with an empty socketId.
                Emit("connnectsenduserid", "userId", userId, "socketId", "");
            }

            public string SocketId { get { return manager.Socket.Id; } }
            public void Emit(string name, params object[] pairs) { manager.Socket.Emit(name, Data(pairs)); }
            /// <summary>
            /// Returns the newest payload of that event as a dictionary, or null when none has
            /// arrived or it is not a dictionary.
            /// </summary>
            public Dictionary<string, object> Last(string name) { return Got.Where(e => e.Key == name).Select(e => e.Value as Dictionary<string, object>).LastOrDefault(); }
            public List<object> Players { get { return Got.Where(e => e.Key == "playerObject").Select(e => (List<object>)e.Value).LastOrDefault(); } }
            /// <summary>
            /// Reads the table id from the first entry of the newest playerObject list; it throws
            /// before any playerObject has arrived.
            /// </summary>
            public string TableId { get { return (string)((Dictionary<string, object>)Players[0])["tableId"]; } }
            /// <summary>
            /// True when the newest playerObject marks this user's entry isturn; false before any
            /// playerObject has arrived.
            /// </summary>
            public bool HasTurn { get { return Players != null && Players.Cast<Dictionary<string, object>>().Any(p => (string)p["userId"] == UserId && (bool)p["isturn"]); } }
            public void Close() { manager.Close(); }
            /// <summary>
            /// Only emits leftFromTable; the socket itself stays open until Close.
            /// </summary>
            public void Leave() { manager.Socket.Emit("leftFromTable", ""); }

            /// <summary>Rolls the given numbers, moving the given token after each, while it keeps the turn.</summary>
            public void Play(int token, params int[] dice)
            {
                foreach (int number in dice)
                {
                    // The playerObject count before the roll is the marker. Each number's step
                    // ends when a newer playerObject arrives, so the next roll waits for the
                    // server's state after the move.
                    int seen = Got.Count(e => e.Key == "playerObject");
                    RunUntil(() => HasTurn);
                    // isTest "Yes" sends the wanted number with the roll, and moveToken follows
                    // straight away for the given token.
                    Emit("diceRoll", "userId", UserId, "tableId", TableId, "diceNumber", number, "isTest", "Yes", "playerType", "Real");
                    Emit("moveToken", "userId", UserId, "tableId", TableId, "tokenIndex", token, "status", "active", "playerType", "Real");
                    RunUntil(() => Got.Count(e => e.Key == "playerObject") > seen);
                }
            }
        }

        /// <summary>From the home screen into an online match's search: two players, the first room of the mode.</summary>
        void SearchOnline(bool quick = false)
        {
            // Quick play uses the quick_play button and mode 1; otherwise the online button and
            // mode 0.
            string select = Choose(quick ? "quick_play" : "online", "ColorSelection");
            // The entry text fills once the rooms have loaded, so the mode and play calls act on
            // real rooms.
            RunUntil(() => TextAt(select + "/entryAmountText") != "");
            Do("call " + select + " PlayerSelectionScript.SelectMode " + (quick ? 1 : 0));
            Do("call " + select + " PlayerSelectionScript.OnClickOnButton play");
            // "Waiting For Opponent" shows that the search is registered and no other player has
            // joined yet.
            RunUntil(() => Shown(Screens + "SearchingScreen(Clone)") && TextAt(Screens + "SearchingScreen(Clone)/messageField") == "Waiting For Opponent");
        }

        /// <summary>A rival joins the table the player searches; the board opens.</summary>
        Rival Opponent(string name)
        {
            Rival rival = NewRival(Account(name));
            // The rival joins with the room id, entry amount and mode that the app stored in its
            // MatchDetails, so both end up at one table.
            rival.Emit("joinRoom", "userId", rival.UserId, "roomId", Match().roomId, "players", "2", "gameMode", Match().isQuickMode ? "Quick" : "Classic", "value", Match().entryAmount);
            RunUntil(() => Shown(Game + "/Canvas/Player2/UserName") && TextAt(Game + "/Canvas/Player2/UserName") == name && !Shown(Screens + "SearchingScreen(Clone)"));
            return rival;
        }

        Rival NewRival(string userId, string server = "https://ludo-server.example")
        {
            // Adding the rival to rivals before returning it is what lets Dispose close it.
            rivals.Add(new Rival(userId, server));
            return rivals.Last();
        }

        /// <summary>A rival's private table, waiting for players: its code.</summary>
        static string PrivateTable(Rival rival, string betValue = "10")
        {
            // The server answers createPrivateRoom with getPrivateRoomDetails, whose tableId is
            // the code a friend types.
            rival.Emit("createPrivateRoom", "players", "2", "gameMode", "Classic", "betValue", betValue, "roomId", "19", "playerType", "Real", "isFree", "No");
            RunUntil(() => rival.Last("getPrivateRoomDetails") != null);
            string code = (string)rival.Last("getPrivateRoomDetails")["tableId"];
            // The creator then joins its own table and waits there for a second player.
            rival.Emit("joinPrivateRoom", "userId", rival.UserId, "tableId", code);
            return code;
        }

        /// <summary>From the home screen to the friends' selection screen, rooms loaded.</summary>
        string FriendsSelection()
        {
            string select = Choose("play_with_friends", "ColorSelection");
            RunUntil(() => TextAt(select + "/entryAmountText") != "");
            // The header confirms that the friends button opened the private-room variant of the
            // shared selection screen.
            Assert.Equal("Private Room", TextAt(select + "/Header"));
            Run(0.6f);
            return select;
        }

        bool Playing(string rival) { return Shown(Game + "/Canvas/Player2/UserName") && TextAt(Game + "/Canvas/Player2/UserName") == rival && !Shown(Screens + "SearchingScreen(Clone)"); }

        /// <summary>The player's turn by hand: the dice, then the first token that may move, until the rival has the turn.</summary>
        void MyTurn(Rival rival)
        {
            // Loops until the rival holds the turn. Each pass waits for the app to offer a roll or
            // a token, rolls if it can, taps the lowest-numbered active token, and steps 0.05 s so
            // the tap is processed.
            while (!rival.HasTurn)
            {
                RunUntil(() => rival.HasTurn || At<Ludo.DiceScript>(Dice(0)).IsDiceRollAvailable() || Enumerable.Range(0, 4).Any(t => Token(0, t).IsActive()));
                if (At<Ludo.DiceScript>(Dice(0)).IsDiceRollAvailable()) Do("click " + Dice(0));
                for (int t = 0; t < 4; t++)
                    if (Token(0, t).IsActive())
                    {
                        Do("call " + Seat(0) + "/" + t + " TokenScript.OnClickOnToken");
                        break;
                    }
                Run(0.05f);
            }
        }

        /// <summary>A dice to roll or a token to choose, nothing moving.</summary>
        static bool Settled()
        {
            // Seats 0 and 2 are the two seats a two-player board uses. Any token still moving
            // means the board is not settled.
            bool moving = new[] { 0, 2 }.Any(seat => Enumerable.Range(0, 4).Any(t => Token(seat, t).IsTokenMoving()));
            return !moving && new[] { 0, 2 }.Any(seat => At<Ludo.DiceScript>(Dice(seat)).IsDiceRollAvailable() || Enumerable.Range(0, 4).Any(t => Token(seat, t).IsActive()));
        }

        /// <summary>Runs until the board settles: in engine time on one device, at the clock's pace with a server.</summary>
        static void Settle(bool online)
        {
            // Online, the server's replies need wall-clock time, so RunUntil waits first. The loop
            // then always steps at least once, 0.1 s at a time, and stops when Settled holds or
            // after 400 steps, which is 40 engine seconds.
            if (online) RunUntil(Settled);
            for (int i = 0; i < 400 && (i == 0 || !Settled()); i++) Run(0.1f);
        }

        /// <summary>Opens a pass-and-play game for two from the home screen and lets the board settle.</summary>
        void StartLocalGame()
        {
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton localplayer");
            RunUntil(() => Shown(Menu + "/Layer1/LocalPlayerSelection(Clone)"));
            Run(0.6f);
            Do("call " + Menu + "/Layer1/LocalPlayerSelection(Clone) LocalPlayerSelectionScript.OnClickOnButton play");
            RunUntil(() => Shown(Game));
            Settle(false);
        }

        /// <summary>Rolls the given face for the seat whose turn it is (the dice's own roll with its number chosen), then taps a token if asked.</summary>
        void Roll(int seat, string face, int tap = -1, bool online = false)
        {
            if (online) RunUntil(() => At<Ludo.DiceScript>(Dice(seat)).IsDiceRollAvailable());
            Assert.True(At<Ludo.DiceScript>(Dice(seat)).IsDiceRollAvailable(), "seat " + seat + " to roll");
            // Passes false, true and the face name to OnClickOnDice, so the dice runs its own roll
            // with the chosen number.
            Do("call " + Dice(seat) + " DiceScript.OnClickOnDice false true " + face);
            Settle(online);
            if (tap >= 0)
            {
                // The tap settles a choice the board left open, such as which token to move after
                // a six.
                Do("call " + Seat(seat) + "/" + tap + " TokenScript.OnClickOnToken");
                Settle(online);
            }
        }

        /// <summary>
        /// Position 0 is a token in the yard, and position 1 is a token that has just come out.
        /// </summary>
        static int[] Positions(int seat) { return Enumerable.Range(0, 4).Select(t => Token(seat, t).GetCurrentPos()).ToArray(); }

        /// <summary>
        /// Tokens live under Players/PlayerN and the dice and HUD under Canvas/PlayerN; both use
        /// the same seat number.
        /// </summary>
        static string Seat(int seat) { return Game + "/Players/Player" + seat; }
        static string Dice(int seat) { return Game + "/Canvas/Player" + seat + "/dice"; }
        static Ludo.TokenScript Token(int seat, int token) { return At<Ludo.TokenScript>(Seat(seat) + "/" + token); }

        /// <summary>Plays the given seats by hand (dice, then the first token that may move) until the winner screen opens.</summary>
        void PlayToTheEnd(params int[] seats)
        {
            // At most 40000 passes of 0.2 s each, which is 8000 engine seconds. The winner screen
            // is checked before each pass.
            for (int i = 0; i < 40000 && !Shown(Screens + "WinnerScreen(Clone)"); i++)
            {
                Run(0.2f);
                foreach (int seat in seats)
                {
                    // A seat whose object is gone is skipped rather than looked up.
                    if (!Shown(Seat(seat))) continue;
                    if (At<Ludo.DiceScript>(Dice(seat)).IsDiceRollAvailable()) Do("click " + Dice(seat));
                    for (int t = 0; t < 4; t++)
                        if (Token(seat, t).IsActive())
                        {
                            Do("call " + Seat(seat) + "/" + t + " TokenScript.OnClickOnToken");
                            break;
                        }
                }
            }
            // Half a second more lets the winner screen fill in its texts.
            Run(0.5f);
        }

        [Fact]
        public void LG1_ChoosePlayersColourModeAndARoomTheBalanceAllows()
        {
            SignIn("Neha", coins: 20);
            string select = Choose("quick_play", "ColorSelection", players: 3);
            RunUntil(() => TextAt(select + "/entryAmountText") != "");
            // With three players the prize is the entry times the players less 10%: 10 × 3 = 30,
            // so 27.00.
            Assert.Equal(("10.00", "27.00", "Online Multiplayer"), (TextAt(select + "/entryAmountText"), TextAt(select + "/winAmountText"), TextAt(select + "/Header")));
            Do("call " + select + " PlayerSelectionScript.OnChangeRoom true");
            // For the next room, 50 × 3 = 150 less 10% is 135.00. 20 coins cannot cover a 50
            // entry, so play raises the balance popup.
            Assert.Equal(("50.00", "135.00"), (TextAt(select + "/entryAmountText"), TextAt(select + "/winAmountText")));
            // Colour 3 is expected to appear as YELLOW in the match details below.
            Do("call " + select + " PlayerSelectionScript.OnSelectColor 3");
            Do("call " + select + " PlayerSelectionScript.SelectMode 1");
            Do("call " + select + " PlayerSelectionScript.OnClickOnButton play");
            RunUntil(() => Shown(Popup));
            Assert.Equal("You don't have sufficient balance please add balance to continue", TextAt(Popup + "/messageText"));
            Tap(Popup + "/noButton");

            Do("call " + select + " PlayerSelectionScript.OnChangeRoom false");
            Run(0.6f);
            Do("call " + select + " PlayerSelectionScript.OnClickOnButton play");
            // The three-seat layout of the searching screen shows that the player count carried
            // over.
            RunUntil(() => Shown(Screens + "SearchingScreen(Clone)/Players3"));
            Ludo.MatchDetails match = Match();
            Assert.Equal((3, "10.00", "27.00", true, Ludo.BoardColors.YELLOW), (match.numberOfPlayers, match.entryAmount, match.winnigAmount, match.isQuickMode, match.userChoosenColor));
            Assert.Equal("Neha", TextAt(Screens + "SearchingScreen(Clone)/Players3/0/Name"));
            RunUntil(() => TextAt(Screens + "SearchingScreen(Clone)/messageField") == "Waiting For Opponent");
            Assert.Equal("Searching...", TextAt(Screens + "SearchingScreen(Clone)/Players3/1/Name"));
            Run(0.6f);
            // The back button cancels the search and returns to LudoMenu.
            Do("call " + Screens + "SearchingScreen(Clone) SearchingScreenManager.OnClickOnBackButton");
            RunUntil(() => Shown(Menu + "/Layer1/LudoMenu(Clone)"));
        }

        [Fact]
        public void LG1_TwoPlayerPlayAfterBrowsingFourPlayerRoomsBooksATwoPlayerRoom()
        {
            SignIn("Ketan");
            string select = Choose("online", "ColorSelection", players: 4);
            RunUntil(() => TextAt(select + "/entryAmountText") != "");
            // Four-player rooms are stepped through twice, yet choosing two-player online play
            // books the two-player room: 10 × 2 = 20 less 10% is 18.00.
            Do("call " + select + " PlayerSelectionScript.OnChangeFourPlayerRoom true");
            Do("call " + select + " PlayerSelectionScript.OnChangeFourPlayerRoom true");
            Do("call " + select + " PlayerSelectionScript.ClickOnOnlinePlay 2");
            Do("call " + select + " PlayerSelectionScript.OnClickOnButton play");
            // The match details are read right after the tap, without any wait.
            Assert.Equal((2, "10.00", "18.00"), (Match().numberOfPlayers, Match().entryAmount, Match().winnigAmount));
        }

        [Fact]
        public void LG3_ATournamentRoundWonWhenTheOpponentLeaves()
        {
            SignIn("Tara");
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton tournament");
            // The tournament fields are written straight into MatchDetails after the tournament
            // menu opens. A random room id keeps tables from other runs out, and LoadInGameScene
            // then searches with these values.
            Ludo.MatchDetails match = Match();
            (match.roomId, match.numberOfPlayers, match.entryAmount, match.winnigAmount, match.isQuickMode) = ("T" + random.Next(100000), 2, "20", "36", false);
            (match.currentTournamentRound, match.remainingTime) = (1, "30");
            Do("call " + Menu + " MainMenuController.LoadInGameScene");
            RunUntil(() => Shown(Screens + "SearchingScreen(Clone)") && TextAt(Screens + "SearchingScreen(Clone)/messageField") == "Waiting For Opponent");
            // This rival connects to a server address of its own, the one the app's tournament
            // search is expected to use.
            Rival rival = NewRival(Account("Vikram"), "http://203.0.113.10:3003");
            rival.Emit("joinTournament", "userId", rival.UserId, "roomId", match.roomId, "players", "2", "currentRound", "1", "remainingTable", "30", "gameMode", "Classic");
            RunUntil(() => Playing("Vikram"));
            // The opponent leaving mid-round is what wins the round here.
            rival.Leave();
            RunUntil(() => Shown(Screens + "WinnerScreen(Clone)/tournamentModeScreen/Message"));
            Run(0.1f);
            Assert.Equal("You won this round. Go ahed in same contest and check status.", TextAt(Screens + "WinnerScreen(Clone)/tournamentModeScreen/Message"));
            // Left_Image on seat 2 marks the player who left.
            Assert.True(Shown(Seat(2) + "/Left_Image"));
        }

        [Fact]
        public void TournamentOpponentNotFoundCountsTheRoundAsWon()
        {
            SignIn("Farah");
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton tournament");
            // remainingTime "2" leaves two seconds for an opponent to appear, and none does.
            Ludo.MatchDetails match = Match();
            (match.roomId, match.numberOfPlayers, match.entryAmount, match.remainingTime) = ("T" + random.Next(100000), 2, "20", "2");
            Do("call " + Menu + " MainMenuController.LoadInGameScene");
            // The 15-second limit covers those two seconds plus the server's reply.
            RunUntil(() => Shown(Message), 15);
            Assert.Equal("Opponent not found, but don't worry you will be considered as a winner for this round.", TextAt(Message + "/messageText"));
            Tap(Message + "/okButton");
            RunUntil(() => Shown(Menu + "/Layer1/LudoMenu(Clone)"));
        }

        [Fact]
        public void LG4_CreateAPrivateRoomShareItsCodeAndLetAPlayerIn()
        {
            SignIn("Rohan");
            Do("call " + FriendsSelection() + " PlayerSelectionScript.menu_request_room_create");
            RunUntil(() => Shown(Friends + "RoomCode"));
            string code = TextAt(Friends + "RoomCode/RoomCode/Text");
            // The shown code is the table id itself, and the entry is 10.
            Assert.Equal((Match().tableId, "10"), (code, TextAt(Friends + "RoomCode/Entry/Text")));
            Run(0.6f);
            Do("call " + FriendsScreen + " PlayWithFriendsModeManager.OnClickOnButton share_room_code");
            // Sharing goes through the native layer, which logs the code on Console.
            Assert.Contains("[native] ShareRoomCode: " + code, engineLog.ToString());
            Run(0.6f);
            Do("call " + FriendsScreen + " PlayWithFriendsModeManager.OnClickOnButton play_room_code");
            RunUntil(() => Shown(Screens + "SearchingScreen(Clone)") && TextAt(Screens + "SearchingScreen(Clone)/messageField") == "Waiting For Opponent");
            Assert.Equal(code, TextAt(Screens + "SearchingScreen(Clone)/roomcode"));

            Rival rival = NewRival(Account("Kabir"));
            rival.Emit("getPendingMatches", "userId", rival.UserId);
            RunUntil(() => rival.Got.Any(e => e.Key == "getPendingMatches"));
            // The rival looks up the pending table by code. The socketId of players1[0] is the
            // host, that is the app, and the join request is addressed to that socket.
            var table = ((List<object>)rival.Got.Last(e => e.Key == "getPendingMatches").Value).Cast<Dictionary<string, object>>().Single(t => t["tableId"].ToString() == code);
            string host = (string)((Dictionary<string, object>)((List<object>)table["players1"])[0])["socketId"];
            // Both the table and the sender are sent as numbers, parsed from their string forms.
            rival.Emit("sendJoinRequest", "tableIdTOJoin", int.Parse(code), "senderUserId", int.Parse(rival.UserId), "senderUserName", "Kabir", "senderSocketId", rival.SocketId, "receiverSocketId", host);
            string request = Game + "/Canvas/Layer3/JoinRequest_msg(Clone)";
            RunUntil(() => Shown(request));
            Assert.Equal("Kabir want to join your table", TextAt(request + "/descText"));
            Do("call " + request + " Join_request_msg.OnClickOnYes");
            RunUntil(() => rival.Last("approveJoinRequest") != null);
            // One frame after the approval, the request popup should be gone.
            Run(0.1f);
            Assert.False(Shown(request));
            // The rival joins with the table id carried in the approval.
            rival.Emit("joinPrivateRoom", "userId", rival.UserId, "tableId", (string)rival.Last("approveJoinRequest")["tableId"]);
            RunUntil(() => Playing("Kabir"));
        }

        [Fact]
        public void LG5_JoinAFriendsRoomByItsCode()
        {
            SignIn("Anil");
            Rival rival = NewRival(Account("Diya"));
            // An entry of 10.5 tests a fractional bet and its prize.
            string code = PrivateTable(rival, "10.5");
            Do("call " + FriendsSelection() + " PlayerSelectionScript.OnClickOnButton joinRoom");
            RunUntil(() => Shown(Friends + "JoinRoom"));
            Run(0.6f);
            // Code 1 matches no table, so submitting it brings the "not found" message.
            Do("type " + Friends + "JoinRoom/RoomCode 1");
            Do("call " + FriendsScreen + " PlayWithFriendsModeManager.OnClickOnButton submit_room_code");
            RunUntil(() => Shown(Message));
            Assert.Equal("Room details not found", TextAt(Message + "/messageText"));
            Tap(Message + "/okButton");

            Do("type " + Friends + "JoinRoom/RoomCode " + code);
            Do("call " + FriendsScreen + " PlayWithFriendsModeManager.OnClickOnButton submit_room_code");
            RunUntil(() => Shown(Friends + "RoomDetails"));
            // 10.5 × 2 = 21 less 5% gives 19.95. The 500 matches the coins that SignIn grants.
            Assert.Equal(("10.5", "19.95", "500"), (TextAt(Friends + "RoomDetails/Entry/Text"), TextAt(Friends + "RoomDetails/Winning/Text"), TextAt(Friends + "RoomDetails/Coin/Text")));
            Run(0.6f);
            Do("call " + FriendsScreen + " PlayWithFriendsModeManager.OnClickOnButton play_details");
            RunUntil(() => Playing("Diya"));
            Assert.Equal(code, Match().tableId);
        }

        [Fact]
        public void LG6_BrowseOpenTablesAskToJoinOneAndGetLetIn()
        {
            SignIn("Pooja");
            Rival rival = NewRival(Account("Sameer"));
            PrivateTable(rival);
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton Request");
            string row = Game + "/Canvas/Layer3/pending(Clone)/leadreBoardContainer/PendingTable(Clone)";
            RunUntil(() => Shown(row));
            // The row shows the creator, a bet of 10, a prize of 19 (10 × 2 less 5%) and 2
            // players.
            Assert.Equal(("Sameer", "10", "19", "2"), (TextAt(row + "/no"), TextAt(row + "/bootamt"), TextAt(row + "/winamt"), TextAt(row + "/players")));
            Run(0.6f);
            Do("click " + row + "/Button");
            // The row button reads Connecting straight after the tap, before any reply.
            Assert.Equal("Connecting", TextAt(row + "/Button/Text"));
            RunUntil(() => rival.Last("receiveJoinRequest") != null);
            Dictionary<string, object> request = rival.Last("receiveJoinRequest");
            Assert.Equal("Pooja", request["senderUserName"]);
            // The rival approves using the table and sender socket given in the request.
            rival.Emit("approveJoinRequest", "tableIdTOJoin", request["tableIdTOJoin"], "senderSocketId", request["senderSocketId"]);
            RunUntil(() => Shown(Friends + "RoomDetails"));
            Run(0.6f);
            Do("call " + FriendsScreen + " PlayWithFriendsModeManager.OnClickOnButton play_details");
            RunUntil(() => Playing("Sameer"));
        }

        [Fact]
        public void LG9_TheRulesSixToLeaveTheYardKillsSafeSquaresExactHomeAndExtraTurns()
        {
            SignIn("Zara");
            StartLocalGame();
            // Seat 2 rolls a three with every token in the yard, so nothing may move and the turn
            // passes.
            Roll(2, "THREE");
            Assert.Equal(new[] { 0, 0, 0, 0 }, Positions(2));
            // A six brings token 0 out to position 1 and seat 0 rolls again; a five then takes it
            // to 6.
            Roll(0, "SIX");
            Assert.Equal(new[] { 1, 0, 0, 0 }, Positions(0));
            Roll(0, "FIVE");
            Assert.Equal(6, Token(0, 0).GetCurrentPos());

            Roll(2, "SIX");
            Roll(2, "SIX");
            // The second six leaves a choice between a yard token and token 0. A real mouse press
            // on token 0's screen point picks it: 1 + 6 = 7.
            Input.mousePosition = Camera.main.WorldToScreenPoint(GameObject.Find(Seat(2) + "/0").transform.position);
            Input.PressKey(KeyCode.Mouse0);
            Settle(false);
            // Four more sixes on token 0 take it from 7 to 7 + 24 = 31.
            foreach (int i in Enumerable.Range(0, 4)) Roll(2, "SIX", tap: 0);
            Assert.Equal(31, Token(2, 0).GetCurrentPos());
            // A one takes seat 2 to 32, the square that seat 0's token holds at 6, and that token
            // goes back to 0.
            Roll(2, "ONE");
            Assert.Equal((32, 0), (Token(2, 0).GetCurrentPos(), Token(0, 0).GetCurrentPos()));
            Roll(2, "THREE");
            // Seat 0's token comes out again and moves 1 + 6 + 2 = 9, while seat 2's token at 35
            // is not captured.
            Roll(0, "SIX");
            Roll(0, "SIX", tap: 0);
            Roll(0, "TWO");
            Assert.Equal((9, 35), (Token(0, 0).GetCurrentPos(), Token(2, 0).GetCurrentPos()));

            // Three sixes take seat 2 from 35 to 53. A five would pass 57, so the token stays at
            // 53.
            foreach (int i in Enumerable.Range(0, 3)) Roll(2, "SIX", tap: 0);
            Roll(2, "FIVE");
            Assert.Equal(53, Token(2, 0).GetCurrentPos());
            Roll(0, "ONE");
            // A four reaches exactly 57, and the dice is offered to seat 2 again.
            Roll(2, "FOUR");
            Assert.Equal(57, Token(2, 0).GetCurrentPos());
            Assert.True(At<Ludo.DiceScript>(Dice(2)).IsDiceRollAvailable());
        }

        [Fact]
        public void LG9_AMoveNearTwoOpponentTokensIsLearnedOnceForEachKindOfMove()
        {
            SignIn("Sunil");
            StartLocalGame();
            // AI_Data's actions array is read in pairs, one pair for each ActionStates value.
            int[] before = JObject.Parse(PlayerPrefs.GetString("AI_Data"))["actions"].Select(a => (int)a).ToArray();
            foreach (int token in new[] { 0, 1 })
            {
                // Seat 2's tokens 0 and 1 each come out and reach 1 + 18 + 1 = 20; seat 0 rolls a
                // three once between them.
                foreach (int i in Enumerable.Range(0, 4)) Roll(2, "SIX", tap: token);
                Roll(2, "ONE", tap: token);
                if (token == 0) Roll(0, "THREE");
            }
            // Seat 0's token comes out and reaches 1 + 2 = 3.
            Roll(0, "SIX");
            Roll(0, "TWO");
            Assert.Equal(("20,20,0,0", "3,0,0,0"), (string.Join(",", Positions(2)), string.Join(",", Positions(0))));
            Run(0.6f);
            // AI_Data is read again after leaving the game through back and yes.
            Do("call " + Game + " InGameUiManager.OnClickOnButton back");
            Tap(Message + "/yesButton");
            RunUntil(() => Shown(Menu + "/Layer1/LudoMenu(Clone)"));
            int[] after = JObject.Parse(PlayerPrefs.GetString("AI_Data"))["actions"].Select(a => (int)a).ToArray();
            // For each pair, the first counter must grow no more than the second; the action's
            // name is the failure message.
            foreach (int action in Enumerable.Range(0, before.Length / 2))
                Assert.True(after[action * 2] - before[action * 2] <= after[action * 2 + 1] - before[action * 2 + 1], ((Ludo.ActionStates)action).ToString());
        }

        [Fact]
        public void LG10_TheTurnTimerCostsALifeAndALeaverIsShownLeft()
        {
            SignIn("Omkar");
            SearchOnline();
            Rival rival = Opponent("Lata");
            MyTurn(rival);
            string bar = Game + "/Canvas/Player2/Timer/Bar", life = Game + "/Canvas/Player2/Life_Container/2";
            // A fill above 0.8 shows the rival's turn timer running while life 2 is still full.
            RunUntil(() => At<Image>(bar).fillAmount > 0.8f);
            Assert.Equal("filledLifeSprite", At<Image>(life).sprite.name);
            // Left idle, the rival's turn runs out within 25 seconds and empties life 2, while
            // life 1 stays full.
            RunUntil(() => At<Image>(life).sprite.name == "emptyLifeSprite", 25);
            Assert.Equal("filledLifeSprite", At<Image>(Game + "/Canvas/Player2/Life_Container/1").sprite.name);
            rival.Leave();
            RunUntil(() => Shown(Seat(2) + "/Left_Image"));
            // The leaver's tokens are moved to (1000, 1000, 1000).
            Assert.Equal(Vector3.one * 1000, GameObject.Find(Seat(2) + "/0").transform.position);
        }

        [Fact]
        public void QuickModeGateOpensAfterTheFirstKill()
        {
            SignIn("Gopal");
            SearchOnline(quick: true);
            Rival rival = Opponent("Hema");
            // In quick mode both seats start with a gate.
            Assert.True(Shown(Seat(0) + "/Gate") && Shown(Seat(2) + "/Gate"));
            // Seat 0's token comes out on the six and the five takes it to 6.
            Roll(0, "SIX", online: true);
            Roll(0, "FIVE", online: true);
            RunUntil(() => rival.HasTurn);
            // Six sixes and a one: the token comes out to 1, then 1 + 30 + 1 = 32, the square
            // where seat 0's token stands, and that token is captured.
            rival.Play(0, 6, 6, 6, 6, 6, 6, 1);
            // The capture opens seat 2's gate, while seat 0, with no capture of its own, keeps its
            // gate.
            RunUntil(() => !Shown(Seat(2) + "/Gate") && Token(0, 0).GetCurrentPos() == 0 && Token(2, 0).GetCurrentPos() == 32);
            Assert.True(Shown(Seat(0) + "/Gate"));
        }

        [Fact]
        public void LG11_TheMatchGoesOnAfterTheNetworkDrops()
        {
            SignIn("Devika");
            SearchOnline();
            Rival rival = Opponent("Yash");
            // Reachability off sends the app's socket to ReConnecting; the finally block restores
            // it even if that never happens.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                RunUntil(() => Ludo.SocketController.instance.GetSocketState() == SocketState.ReConnecting);
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // After recovery the match goes on: a turn by hand, then a rival move seen on seat 2's
            // token 1.
            RunUntil(() => Ludo.SocketController.instance.GetSocketState() == SocketState.Game_Running, 20);
            MyTurn(rival);
            rival.Play(1, 6);
            RunUntil(() => Token(2, 1).GetCurrentPos() == 1);

            // An attempt that is not up within the reconnect loop's first second is given up for a new one.
            FieldInfo field = typeof(Ludo.SocketController).GetField("socketManager", BindingFlags.Instance | BindingFlags.NonPublic);
            // Manager reads the private socketManager field through reflection, to see which
            // manager instance is live.
            SocketManager Manager() => (SocketManager)field.GetValue(Ludo.SocketController.instance);
            SocketManager first = null;
            // Up to three drops are tried. The loop stops once the manager after recovery differs
            // from the one seen at ReConnecting.
            for (int drop = 0; drop < 3 && (first == null || first == Manager()); drop++)
            {
                Manager().Close();
                RunUntil(() => Ludo.SocketController.instance.GetSocketState() == SocketState.ReConnecting);
                first = Manager();
                // A single 1.1 s engine step carries the loop past that first second in one go.
                EngineLoop.Step(1.1f);
                RunUntil(() => Ludo.SocketController.instance.GetSocketState() == SocketState.Game_Running, 20);
            }
            Assert.NotSame(first, Manager());
            EngineLoop.Run(1f);
            // After one more second, the abandoned manager's socket must be closed.
            Assert.False(first.Socket.IsOpen);
        }

        [Fact]
        public void LG12_ResumeAnUnfinishedMatchAfterARestartAndSeeWhoIsOnline()
        {
            SignIn("Esha");
            SearchOnline();
            // The searching screen shows the server's online player count.
            RunUntil(() => TextAt(Screens + "SearchingScreen(Clone)/onlinePlayersText") == "Online Players : " + GlobalGameManager.instance.ONLINE_PLAYERS);
            Rival rival = Opponent("Farhan");
            string table = Match().tableId;
            // Quitting and resetting mid-match leaves the match open on the server; the restart
            // should offer it within 20 seconds.
            session.Quit();
            EngineLoop.Reset();

            session = Start("ludo");
            RunUntil(() => Shown(Popup + "/yesButton"), 20);
            Assert.Equal("Previous match is not ended yet, do you wants to continue from last match?", TextAt(Popup + "/messageText"));
            Assert.True(GlobalGameManager.instance.ONLINE_PLAYERS >= 1);
            Tap(Popup + "/yesButton");
            RunUntil(() => Shown(Game) && Playing("Farhan"));
            // Resuming puts the app back at the same table.
            Assert.Equal(table, Match().tableId);
        }

        [Fact]
        public void LG13_ChatAndGiftsReachTheOtherSeat()
        {
            SignIn("Kirti");
            SearchOnline();
            Rival rival = Opponent("Nisha");
            string chat = Screens + "Chat(Clone)";
            Run(0.6f);
            Do("call " + Game + " InGameUiManager.OnClickOnButton chat");
            Run(0.6f);
            // Sending with an empty input is refused with a message.
            Do("call " + chat + " ChatManager.OnClickOnButton send");
            Assert.Equal("Please enter any message to send", TextAt(Message + "/messageText"));
            Tap(Message + "/okButton");
            Do("type " + chat + "/inputField Well played");
            Run(0.6f);
            Do("call " + chat + " ChatManager.OnClickOnButton send");
            // The message shows at once on seat 0 and reaches the rival with title "m".
            Assert.Equal("Well played", TextAt(Game + "/Canvas/Player0/Message/Text"));
            RunUntil(() => rival.Last("sendMessage") != null);
            Assert.Equal((userId, "m", "Well played"), ((string)rival.Last("sendMessage")["from"], (string)rival.Last("sendMessage")["title"], (string)rival.Last("sendMessage")["desc"]));

            // A gift is a sendMessage with title "c" and the gift's name as desc; "rose" becomes
            // the icon's sprite.
            rival.Emit("sendMessage", "from", rival.UserId, "to", userId, "title", "c", "desc", "rose", "tableId", rival.TableId, "userId", rival.UserId, "playerType", "Real");
            RunUntil(() => Shown(Game + "/Canvas/Layer2/GiftIcon(Clone)"));
            Assert.Equal("rose", At<Image>(Game + "/Canvas/Layer2/GiftIcon(Clone)").sprite.name);
            Run(0.6f);
            Do("click " + Game + "/Canvas/Player2/Gift");
            Run(0.6f);
            // The icon object is passed as the argument, and its name, "kiss", is what the rival
            // receives as desc.
            Do("call " + Screens + "Gift(Clone) GiftManager.OnClickOnGiftIcon " + Screens + "Gift(Clone)/Icons/kiss");
            RunUntil(() => (string)rival.Last("sendMessage")["desc"] == "kiss");
            Assert.Equal((rival.UserId, "c"), ((string)rival.Last("sendMessage")["to"], (string)rival.Last("sendMessage")["title"]));
        }

        [Fact]
        public void LG14_InGameSettingsAndTheHudButtons()
        {
            SignIn("Manav");
            SearchOnline();
            Rival rival = Opponent("Ritu");
            // 490 is the 500 coins from SignIn less the 10 entry.
            RunUntil(() => TextAt(Game + "/Canvas/Balance") == "490");
            foreach (string button in new[] { "trophy", "info" })
            {
                Run(0.6f);
                Do("call " + Game + " InGameUiManager.OnClickOnButton " + button);
            }
            Run(0.5f);
            // The trophy and info popups show the bet and prize and the variation.
            Assert.Equal(("bet:20 prize:18.00", "variation: Classic"), (TextAt(Game + "/Canvas/trophyPopUp/Text"), TextAt(Game + "/Canvas/infoPopup/Text")));

            Run(0.6f);
            Do("call " + Game + " InGameUiManager.OnClickOnButton settings");
            string settings = Screens + "Settings(Clone)/";
            Run(0.1f);
            Do("click " + settings + "musicButton");
            Do("click " + settings + "gameChatButton");
            // Music off swaps the music sprite and clears isMusicOn; game chat off disables seat
            // 0's chat button.
            Assert.Equal(("offSprite", false), (At<Image>(settings + "musicImage").sprite.name, GlobalGameManager.instance.GetSettingsData().isMusicOn));
            Assert.False(At<Button>(Game + "/Canvas/Player0/Chat").interactable);
            Do("click " + settings + "BackButton");
            Run(0.1f);
            // BackButton closes the settings screen.
            Assert.False(Shown(settings + "BackButton"));

            Run(0.6f);
            Do("call " + Game + " InGameUiManager.OnClickOnButton back");
            // Back asks for confirmation, and no keeps the game open.
            Assert.Equal("Are you sure you wants to exit?", TextAt(Message + "/messageText"));
            Tap(Message + "/noButton");
            Run(0.6f);
            Do("call " + Game + " InGameUiManager.OnClickOnButton addcash");
            Assert.Equal("Are you sure you wants to leave game and add cash?", TextAt(Message + "/messageText"));
            // Add cash asks whether to leave the game, and yes opens PayoutManagement.
            Tap(Message + "/yesButton");
            RunUntil(() => Shown(Menu + "/Layer1/PayoutManagement(Clone)"));
        }

        [Fact]
        public void LG15_TheWinnerScreenCountsTheWinSavesAndSendsItAndPaysThePot()
        {
            SignIn("Bhavna");
            SearchOnline();
            Rival rival = Opponent("Chirag");
            // The rival leaving at once makes the app the winner.
            rival.Leave();
            string winner = Screens + "WinnerScreen(Clone)/";
            RunUntil(() => Shown(winner + "messageText"));
            Run(0.1f);
            // The prize is 10 × 2 = 20 less 10%, so +18.00, with 1 win and 0 losses.
            Assert.Equal(("You win", "+18.00", "1", "0"), (TextAt(winner + "messageText"), TextAt(winner + "onlineModeScreen/Profile/Coins"), TextAt(winner + "onlineModeScreen/Wins/Text"), TextAt(winner + "onlineModeScreen/Lose/Text")));
            // The win is counted in PlayerPrefs under ludoWinMatches[ONLINE, 0].
            Assert.Equal(1, JsonUtility.FromJson<PlayerProgressData>(PlayerPrefs.GetString("PlayerProgressData")).ludoWinMatches[(int)GameMode.ONLINE, 0]);
            // The server's copy of the progress is polled until it holds ludoWinMatches.
            RunUntil(() => Post("getplayerProgress", new { userId })["result"]["playerProgress"].ToString().Contains("ludoWinMatches"));
            Run(0.6f);
            Do("call " + winner.TrimEnd('/') + " WinningScreenManager.OnClickOnButton home");
            // Back home, coins read 500 − 10 + 18 = 508.
            RunUntil(() => Shown(Menu + "/Layer1/LudoMenu(Clone)") && GlobalGameManager.instance.GetPlayerPersonalDetails().coins == "508");
        }

        [Fact]
        public void LG7_PlayTheComputerToTheEndAndItLearnsFromYourMoves()
        {
            SignIn("Kavya");
            string select = Choose("offline", "OfflineColorSelection");
            Do("call " + select + " PlayerSelectionScript.OnSelectColor 2");
            Do("call " + select + " PlayerSelectionScript.OnClickOnButton play");
            RunUntil(() => Shown(Game));
            Assert.Equal(GameMode.COMPUTER, Match().gameMode);
            Run(1f);
            Assert.Equal(("You", "CPU_1"), (TextAt(Game + "/Canvas/Player0/UserName"), TextAt(Game + "/Canvas/Player2/UserName")));
            PlayToTheEnd(0);
            string result = TextAt(Screens + "WinnerScreen(Clone)/messageText");
            // The result picks the column, 0 after a win and 2 otherwise, and exactly one match is
            // counted there.
            int column = result == "You win" ? 0 : 2;
            Assert.Equal(1, GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GameMode.COMPUTER, column]);

            Run(0.6f);
            Do("call " + Screens + "WinnerScreen(Clone) WinningScreenManager.OnClickOnButton back");
            RunUntil(() => Shown(Menu + "/Layer1/LudoMenu(Clone)"));
            JArray weights = (JArray)JObject.Parse(PlayerPrefs.GetString("AI_Data"))["actions"];
            // The Move action's second counter must exceed 10 after a full match.
            Assert.True((int)weights[(int)Ludo.ActionStates.Move * 2 + 1] > 10);
        }

        [Fact]
        public void LG8_PassAndPlayOnOneDevice()
        {
            SignIn("Ishaan");
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton localplayer");
            string select = Menu + "/Layer1/LocalPlayerSelection(Clone)", names = select + "/TwoPlayerObject/FirstColor/";
            RunUntil(() => Shown(select));
            Run(0.6f);
            Do("type " + names + "Player1 Asha");
            Do("type " + names + "Player2 Ravi");
            // Setting themeNumber 1 before play makes the board use one of the neon sprites.
            PlayerPrefs.SetInt("themeNumber", 1);
            Do("call " + select + " LocalPlayerSelectionScript.OnClickOnButton play");
            RunUntil(() => Shown(Game));
            Run(1f);
            Ludo.InGameManager game = UnityEngine.Object.FindObjectOfType<Ludo.InGameManager>();
            Assert.Contains(game.board.sprite, game.neonboardSprites);
            Assert.Equal(("Asha", "Ravi"), (TextAt(Game + "/Canvas/Player0/UserName"), TextAt(Game + "/Canvas/Player2/UserName")));
            // No SocketController object is present, so pass-and-play does not open a socket.
            Assert.False(Shown(Game + "/SocketController"));
            PlayToTheEnd(0, 2);
            Run(0.5f);
            string winner = TextAt(Screens + "WinnerScreen(Clone)/Players/0/Name");
            Assert.Contains(winner, new[] { "Asha", "Ravi" });
            // "You win" is shown only when the first typed name wins.
            Assert.Equal(winner == "Asha" ? "You win" : "You Lose", TextAt(Screens + "WinnerScreen(Clone)/messageText"));
        }

        [Fact]
        public void LG2_OnlineMatchBetweenTwoPlayersShowsTurnsDiceAndMovesOnBoth()
        {
            SignIn("Arjun");
            SearchOnline();
            // The search countdown reads "00:" followed by seconds.
            Assert.Matches(@"^00:\d+$", TextAt(Screens + "SearchingScreen(Clone)/remainingTime"));
            Rival rival = Opponent("Meera");
            Assert.Equal(Match().tableId, rival.TableId);

            RunUntil(() => At<Ludo.DiceScript>(Dice(0)).IsDiceRollAvailable());
            Do("click " + Dice(0));
            RunUntil(() => rival.Last("diceResult") != null);
            // The rival sees the rolled face, and the app's dice sprite index is one less; for
            // example, face 4 shows WhiteDice_3.
            int face = Convert.ToInt32(rival.Last("diceResult")["diceNumber"]);
            RunUntil(() => At<Image>(Dice(0)).sprite.name == "WhiteDice_" + (face - 1));
            MyTurn(rival);
            // A six takes token 0 out, and the rival sees tokenIndex parsed as 0.0.
            if (face == 6) Assert.Equal(0.0, rival.Last("moveTokenResult")["tokenIndex"]);

            rival.Play(1, 6, 3);
            // The rival's token 1 comes out on the six to 1 and moves three to 4; seat 2's dice
            // then shows WhiteDice_2 and the turn passes back.
            RunUntil(() => Token(2, 1).GetCurrentPos() == 4 && !rival.HasTurn && At<Image>(Dice(2)).sprite.name == "WhiteDice_2");
        }
    }
}
