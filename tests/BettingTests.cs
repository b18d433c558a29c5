/*
 * Drives the three betting games end to end against their live socket.io tables. Each test starts
 * a scene through the Engine base and uses RunUntil to wait until the game's own socket controller
 * has a table id and, in most tests, the betting timer shows. A test may add a second player whose
 * separate SocketManager joins the same table as user 7 and records every payload it receives in
 * seen. Assertions then compare what the UI shows (balance text, sprites, coin objects, history)
 * with those recorded server events. The static helpers pick the per-scene singleton, so the scene
 * string must be one of the three keys in Urls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class BettingTests : Engine
    {
        /// <summary>
        /// Set by each test from Start; its Execute runs the click and call commands used below.
        /// </summary>
        GamesHost.Session session;
        SocketManager other;
        // What the other player's device got from the table, by event.
        readonly Dictionary<string, List<object>> seen = new Dictionary<string, List<object>>();

        /// <summary>
        /// Socket server per scene key; OtherPlayer appends the socket.io path to these, and an
        /// unknown key throws there.
        /// </summary>
        static readonly Dictionary<string, string> Urls = new Dictionary<string, string>
        {
            { "andarbahar", GameConstants.andarbahar_socket_url }, { "dragontiger", GameConstants.dragon_vs_tiger_socket_url }, { "sevenupdown", GameConstants._7updown_socket_url },
        };

        /// <summary>
        /// Any scene other than the first two keys falls through to the 7 up down controller; Game,
        /// TableId and State choose the same way.
        /// </summary>
        static SocketManager Manager(string scene)
        {
            return scene == "andarbahar" ? Socket_Controller_andar_bahar.instance.socketManager
                : scene == "dragontiger" ? Dragon_socket_controller.instance.socketManager : socket_controller_7updown.instance.socketManager;
        }

        /// <summary>
        /// Returned as dynamic so tests can read PlaceBet_time_txt and coins_user on whichever
        /// manager type the scene has.
        /// </summary>
        static dynamic Game(string scene)
        {
            return scene == "andarbahar" ? gamemanager_andebhr.instance : scene == "dragontiger" ? Dragon_gamemanager.instance : (object)gamemanager_7updown.instance;
        }

        static string TableId(string scene)
        {
            return scene == "andarbahar" ? Socket_Controller_andar_bahar.instance.GetTableId()
                : scene == "dragontiger" ? Dragon_socket_controller.instance.GetTableId() : socket_controller_7updown.instance.GetTableId();
        }

        /// <summary>Starts the scene and waits until the player sits at a table with betting open.</summary>
        void Join(string scene, Text timer)
        {
            // An empty table id means the controller has not been seated yet; the timer being
            // active marks betting as open.
            RunUntil(() => TableId(scene) != "" && timer.gameObject.activeSelf);
        }

        /// <summary>A second player (user 7) at the same table, on his own device; seated when seat shows him.</summary>
        void OtherPlayer(string scene, opponenet_player_scripts seat = null)
        {
            // A separate SocketManager, not the game's, so the second device's events are recorded
            // apart from the client under test.
            other = new SocketManager(new Uri(Urls[scene] + "/socket.io/"));
            foreach (string e in new[] { "playerObject", "leaveUser", "TrumpCard", "andarCard", "baharCard", "winCardNo", "winDiceNo", "updateWinning", "resetData", "lastWinnings" })
                other.Socket.On(e, (s, p, args) => { if (!seen.ContainsKey(e)) seen[e] = new List<object>(); seen[e].Add(args.Length > 0 ? args[0] : null); });
            other.Socket.Emit("joinRoom", new Dictionary<string, object> { { "userId", "7" } });
            // When a seat is passed, the wait also requires that opponent slot to show user 7, so
            // the game client has seen the join.
            RunUntil(() => seen.ContainsKey("playerObject") && (seat == null || seat.userid == "7" && seat.gameObject.activeSelf));
        }

        void Bet(int type, int amount)
        {
            // The server gets amount and type as strings; type 2 shows up on the Bahar area in
            // Andar Bahar and under type_bets_transform[1] in Dragon Tiger.
            other.Socket.Emit("placingBet", new Dictionary<string, object> { { "betamt", "" + amount }, { "bettype", "" + type } });
        }

        object Last(string e) { return seen[e].Last(); }
        /// <summary>
        /// Payloads are read as parsed JSON, objects as string-keyed dictionaries and every number
        /// as a double, so the cast fails if the key is missing or holds another type.
        /// </summary>
        static double Number(object o, string key) { return (double)((Dictionary<string, object>)o)[key]; }
        static List<double> Numbers(object o) { return ((List<object>)o).Cast<double>().ToList(); }
        void Click(string path) { Assert.True(session.Execute("click " + path)); }
        /// <summary>
        /// The coins text must be a plain number; float.Parse throws on anything else.
        /// </summary>
        static float Balance(Text coins) { return float.Parse(coins.text); }

        /// <summary>The player's winnings this round, as the server told the table.</summary>
        double MyWinnings()
        {
            // Waits with a limit of 30, since lastWinnings arrives only after the round has been
            // settled.
            RunUntil(() => seen.ContainsKey("lastWinnings"), 30);
            // The client under test appears to the other device as user 0, so only its entries
            // count; all updateWinning entries gathered over the test are summed, e.g. one entry
            // of 20 gives 20 and none gives 0.
            return seen["updateWinning"].Where(w => Number(w, "userId") == 0).Sum(w => Number(w, "winAmt"));
        }

        public override void Dispose()
        {
            // The null-conditional reads cover singletons of scenes the test never loaded, and
            // other is null when no second player joined; the managers are closed before the base
            // cleanup.
            foreach (SocketManager m in new[] { Socket_Controller_andar_bahar.instance?.socketManager, Dragon_socket_controller.instance?.socketManager, socket_controller_7updown.instance?.socketManager, other })
                m?.Close();
            base.Dispose();
        }

        [Fact]
        public void AndarBaharRoundShowsBetsJokerCardsWinnerWinningsAndHistory()
        {
            session = Start("andarbahar");
            gamemanager_andebhr game = gamemanager_andebhr.instance;
            Join("andarbahar", game.PlaceBet_time_txt);
            OtherPlayer("andarbahar", game.players_opppent_profile[0]);
            float start = Balance(game.coins_user);

            // The 5000 chip is expected to exceed the balance, so the bet is refused with a
            // message that must be closed before the next click.
            Click("AndarBahar/Chips/5000");
            Click("AndarBahar/Andar");
            Assert.Equal("insufficient balance.", game.message_txt.text);
            Click("AndarBahar/message_pnl/Close");
            Click("AndarBahar/Chips/10");
            Click("AndarBahar/Andar");
            Assert.Equal(start - 10, Balance(game.coins_user));
            // The second player's 50 must appear on the Bahar side as a coin named after its
            // amount, next to this player's 10 on Andar.
            Bet(2, 50);
            RunUntil(() => GameObject.Find("AndarBahar/Bahar/andrbaharcoin@50_b") != null);
            Assert.NotNull(GameObject.Find("AndarBahar/Andar/andrbaharcoin@10_b"));

            RunUntil(() => game.Andrcardcontext.childCount > 0, 15);
            // cardIndexNo is 1-based, so a value of 1 selects Cards[0].
            Assert.Same(game.Cards[(int)Number(Last("TrumpCard"), "cardIndexNo") - 1], game.Joker_img.sprite);
            RunUntil(() => game.startbetting.activeSelf, 20);
            double won = MyWinnings();
            // Andar wins when the last card dealt to Andar has the joker's cardNo; with no
            // andarCard event at all the round counts as lost.
            bool andarWon = seen.ContainsKey("andarCard") && Number(((List<object>)Last("andarCard")).Last(), "cardNo") == Number(Last("TrumpCard"), "cardNo");
            // A winning 10 stake pays 20 and a loss pays nothing; the balance must then show start
            // minus 10 plus that.
            Assert.Equal(andarWon ? 20 : 0, won);
            Assert.Equal(start - 10 + won, Balance(game.coins_user));
            // Children under users[0] must appear exactly when this player won something.
            Assert.Equal(won > 0, game.users[0].childCount > 0);
            RunUntil(() => game.Last_trumps_texts[0].text != "");
            // The newest history entry is the last child and shows the Andar sprite only for an
            // Andar win.
            Assert.Equal(andarWon, game.history_context.GetChild(game.history_context.childCount - 1).GetComponent<Image>().sprite == game.isandar_sprite);
            // At this point a click on Andar must not take any coins.
            Click("AndarBahar/Andar");
            Assert.Equal(start - 10 + won, Balance(game.coins_user));
        }

        [Fact]
        public void DragonTigerRoundFlipsBothCardsPaysTheHigherCardAndKeepsTheLastTenResults()
        {
            session = Start("dragontiger");
            Dragon_gamemanager game = Dragon_gamemanager.instance;
            Join("dragontiger", game.PlaceBet_time_txt);
            OtherPlayer("dragontiger", game.players_opppent_profile[0]);
            float start = Balance(game.coins_user);
            // The starting chip is 10, which is why the balance check below subtracts 10.
            Click("DragonTiger/Dragon");
            Bet(2, 50);
            RunUntil(() => game.type_bets_transform[1].childCount > 43);

            RunUntil(() => seen.ContainsKey("winCardNo"), 15);
            // winCardNo carries the dragon card first and the tiger card second, each a 1-based
            // index into Cards.
            List<double> cards = Numbers(Last("winCardNo"));
            // Waits for the tiger sprite, then expects the dragon sprite to be set already.
            RunUntil(() => game.Tiger_side_card_transform.GetChild(0).GetComponent<Image>().sprite == game.Cards[(int)cards[1] - 1]);
            Assert.Same(game.Cards[(int)cards[0] - 1], game.Dragon_side_card_transform.GetChild(0).GetComponent<Image>().sprite);
            // Rank ignores suit: card number n has rank (n - 1) % 13, so 1 and 14 both rank 0 and
            // 13 ranks 12.
            double dragon = (cards[0] - 1) % 13, tiger = (cards[1] - 1) % 13;
            RunUntil(() => game.startbetting.activeSelf, 10);
            double won = MyWinnings();
            // Only a strictly higher dragon pays 20 on the 10 stake; equal ranks or a higher tiger
            // pay nothing.
            Assert.Equal(dragon > tiger ? 20 : 0, won);
            Assert.Equal(start - 10 + won, Balance(game.coins_user));

            // After 1.5 more seconds no coin object whose name starts with andrbaharcoin may
            // remain under any bet area.
            Run(1.5f);
            Assert.DoesNotContain(game.type_bets_transform.SelectMany(a => a.Cast<Transform>()), c => c.name.StartsWith("andrbaharcoin"));
            // The history row holds ten entries, with the newest at index 9.
            RunUntil(() => game.history_context.childCount == 10);
            string last = dragon > tiger ? "DragonHistory(Clone)" : "TigerHistory(Clone)";
            Assert.Equal(last, game.history_context.GetChild(9).name);
        }

        [Fact]
        public void SevenUpDownRoundOnItsOwnManagerShowsTheDiceAndPaysAboveSeven()
        {
            session = Start("sevenupdown");
            gamemanager_7updown game = gamemanager_7updown.instance;
            Join("sevenupdown", game.PlaceBet_time_txt);
            OtherPlayer("sevenupdown", game.players_opppent_profile[0]);
            float start = Balance(game.coins_user);
            Click("SevenUpDown/Up");
            // The chip object must show under the Up area before the balance is checked.
            RunUntil(() => GameObject.Find("SevenUpDown/Up/7updowncoin@10") != null);
            Assert.Equal(start - 10, Balance(game.coins_user));

            RunUntil(() => seen.ContainsKey("winDiceNo"), 15);
            // winDiceNo holds the two dice values, each 1 to 6, used as 1-based indices into
            // Dice_0 and Dice_1.
            List<double> dice = Numbers(Last("winDiceNo"));
            RunUntil(() => game.Dice_0[(int)dice[0] - 1].activeSelf && game.Dice_1[(int)dice[1] - 1].activeSelf);
            double won = MyWinnings();
            // Above seven pays: 4 + 5 = 9 gives 20 on the 10 stake, while 3 + 4 = 7 gives 0.
            Assert.Equal(dice.Sum() > 7 ? 20 : 0, won);
            RunUntil(() => game.history_context.childCount > 0);
            Assert.Equal(start - 10 + won, Balance(game.coins_user));
        }

        [Theory]
        [InlineData("andarbahar", "AndarBahar")]
        [InlineData("dragontiger", "DragonTiger")]
        [InlineData("sevenupdown", "SevenUpDown")]
        public void LeavingTellsTheTableBeforeClosingAndGoesBackToTheHub(string scene, string table)
        {
            session = Start(scene);
            // Only a table id is awaited here, so the exit may come in any phase of the round.
            RunUntil(() => TableId(scene) != "");
            // No seat is passed, so the wait ends once the second device has its playerObject.
            OtherPlayer(scene);

            Click(table + "/Exit");
            RunUntil(() => seen.ContainsKey("leaveUser") && GameObject.Find("MainMenu(Clone)/Layer1/MAIN_MENU") != null);
            // The leaving client is user 0 as the other device sees it.
            Assert.Equal(0, Number(Last("leaveUser"), "userId"));
            Assert.Equal("hub", SceneManager.GetActiveScene().name);
        }

        [Theory]
        [InlineData("andarbahar", "AndarBahar/Andar", "AndarBahar/Bahar")]
        [InlineData("dragontiger", "DragonTiger/Dragon", "DragonTiger/Tiger", "DragonTiger/Tie")]
        [InlineData("sevenupdown", "SevenUpDown/Down", "SevenUpDown/Seven", "SevenUpDown/Up")]
        public void DroppedConnectionReconnectsToTheSameTable(string scene, params string[] sides)
        {
            // A random user id from 1000 to 999999 gives each run a fresh player.
            PlayerPrefs.SetInt("UserId", new System.Random().Next(1000, 1000000));
            session = Start(scene);
            dynamic game = Game(scene);
            Join(scene, game.PlaceBet_time_txt);
            string table = TableId(scene);
            // The table's only player bets on every side (one bet wins), the bets go out, and the player is away for
            // longer than a tick of the table's round: the round goes on and pays.
            float start = Balance(game.coins_user), staked = 10 * sides.Length;
            // One 10 chip per side, so staked is 30 with three sides and 20 with two.
            foreach (string side in sides) Click(side);
            Assert.Equal(start - staked, Balance(game.coins_user));
            // The condition never holds, so this just runs the engine for 1.5 seconds, letting the
            // bets go out.
            EngineLoop.Run(1.5f, () => false);

            Manager(scene).Close();
            // Blocks the thread in real time with no engine ticks, so the table's round moves on
            // while the client is away.
            System.Threading.Thread.Sleep(1500);
            RunUntil(() => GameObject.Find("InGameUiManager/Layer5/SocketMessage/Text")?.GetComponent<Text>().text == "ReConnecting");
            Func<SocketState> state = scene == "andarbahar" ? Socket_Controller_andar_bahar.instance.GetSocketState
                : scene == "dragontiger" ? Dragon_socket_controller.instance.GetSocketState : (Func<SocketState>)socket_controller_7updown.instance.GetSocketState;
            // state is bound to the scene's controller once, then polled until the reconnect
            // completes.
            RunUntil(() => state() == SocketState.Game_Running);
            // Reconnecting must rejoin the same table id rather than a new one.
            Assert.Equal(table, TableId(scene));
            Run(0.1f);
            // The reconnect banner must be gone a moment after the game runs again.
            Assert.Null(GameObject.Find("InGameUiManager/Layer5/SocketMessage"));
            // One of the bets wins, so the balance eventually rises above start minus staked.
            RunUntil(() => Balance(game.coins_user) > start - staked);
        }

        /// <summary>
        /// Same scene dispatch as TableId, returning the controller's connection state.
        /// </summary>
        static SocketState State(string scene)
        {
            return scene == "andarbahar" ? Socket_Controller_andar_bahar.instance.GetSocketState()
                : scene == "dragontiger" ? Dragon_socket_controller.instance.GetSocketState() : socket_controller_7updown.instance.GetSocketState();
        }

        [Theory]
        [InlineData("andarbahar")]
        [InlineData("dragontiger")]
        [InlineData("sevenupdown")]
        public void ReconnectingClosesTheAttemptItGivesUpOn(string scene)
        {
            session = Start(scene);
            Join(scene, Game(scene).PlaceBet_time_txt);
            // A slow network: an attempt that is not up within the reconnect loop's first second is given up for a
            // new one (an attempt here may be up at once: the connection then drops again).
            SocketManager first = null;
            // Repeats for up to three drops until the reconnect has replaced the manager; while
            // first is still the current manager the loop drops the connection again.
            for (int drop = 0; drop < 3 && (first == null || first == Manager(scene)); drop++)
            {
                Manager(scene).Close();
                RunUntil(() => State(scene) == SocketState.ReConnecting);
                first = Manager(scene);
                EngineLoop.Step(1.1f);
                RunUntil(() => State(scene) == SocketState.Game_Running);
            }
            // The manager in use after reconnecting must be a new one, and after another second
            // the abandoned one's socket must be closed.
            Assert.NotSame(first, Manager(scene));
            EngineLoop.Run(1f, () => false);
            Assert.False(first.Socket.IsOpen);
        }

        [Theory]
        [InlineData("andarbahar")]
        [InlineData("dragontiger")]
        [InlineData("sevenupdown")]
        public void DroppedConnectionReconnectsWithoutTheInGameUi(string scene)
        {
            session = Start(scene);
            Join(scene, Game(scene).PlaceBet_time_txt);
            // With the in-game UI singleton cleared, the reconnect must still reach Game_Running.
            InGameUiManager.instance = null;
            Manager(scene).Close();
            RunUntil(() => State(scene) == SocketState.Game_Running);
        }

        [Fact]
        public void HubOpensSevenUpDownAndItsExitReturnsToTheHub()
        {
            session = Start("hub");
            RunUntil(() => GameObject.Find("MainMenu(Clone)/Layer1/MAIN_MENU/SevenUpDown") != null);
            // Opens the game through the hub button's open7updown method rather than a click.
            Assert.True(session.Execute("call MainMenu(Clone)/Layer1/MAIN_MENU/SevenUpDown game7updown.open7updown"));
            RunUntil(() => gamemanager_7updown.instance && socket_controller_7updown.instance.GetTableId() != "");
            // The test expects build index 4 for the 7 up down scene and index 0 for the hub.
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal("Guest", gamemanager_7updown.instance.name.text);

            Click("SevenUpDown/Exit");
            RunUntil(() => GameObject.Find("MainMenu(Clone)/Layer1/MAIN_MENU") != null);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
