/*
 * Drives the Teen Patti table through a host session's text commands (type, call, click) and
 * checks what the table shows and what GameManage and DataManager hold afterwards. The helpers
 * build on each other in a fixed order: Open starts the scene, gives the player a random user id
 * and a 5000-point wallet, then signs in; Sit picks a variant and a boot row; Dealt waits out the
 * deal until the first turn is local; ChaalRound plays one stake and waits for the turn to come
 * back. Every helper works through the shared session field, and Open reassigns it, so a test that
 * sits twice must quit the session and reset the engine loop in between. OtherRun starts a second
 * host process that plays against the same server and is read back through its standard output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using tp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>The Teen Patti table from `host teenpatti`: a hub player with 5000 points signs in, takes a boot
    /// and plays against the two bots the server seats beside a lone player (they see at their first turn and
    /// chaal; the first packs at its second turn), or against a second host run.</summary>
    public class TeenPattiTableTests : Engine
    {
        const string Home = "TeenPatti/home_screen_win";
        const string Table = "Table/Screen";
        /// <summary>
        /// Set by Open and, in the private-table test, by PrivateTable directly; the Do helper
        /// always works on the most recent one.
        /// </summary>
        GamesHost.Session session;
        /// <summary>
        /// Chosen before sign-in so the local seat can be checked against the name "Player
        /// &lt;id&gt;" and the seat's userId.
        /// </summary>
        int userId;

        /// <summary>
        /// Asserts that Execute returned true, with the command as the failure message, so a path
        /// or method the host cannot reach fails the test at that step instead of at a later null.
        /// </summary>
        void Do(string command) { Assert.True(session.Execute(command), command); }
        /// <summary>
        /// GameObject.Find returns null for missing or inactive objects, and the helpers below
        /// dereference it directly, so TextAt and SpriteAt throw when the path is not showing.
        /// </summary>
        static GameObject At(string path) { return GameObject.Find(path); }
        static string TextAt(string path) { return At(path).GetComponent<Text>().text; }
        static string SpriteAt(string path) { return At(path).GetComponent<Image>().sprite.name; }
        /// <summary>
        /// Seat 0 is the local player's seat in these tests; the other indices follow the table's
        /// seat order.
        /// </summary>
        static PlayerDataList Seat(int i) { return GameManage.Instance.seats[i].GetComponent<PlayerDataList>(); }
        static string Pot() { return TextAt(Table + "/Pot/totalAmount_Txt"); }
        /// <summary>
        /// The local player's turn is judged only by whether the action panel exists.
        /// </summary>
        static bool MyTurn() { return At(Table + "/ActionPanel") != null; }

        void Open()
        {
            session = Start("teenpatti");
            Run(0.1f);
            // Random.Next excludes its upper bound, so the id is always six digits (100000 to
            // 999998).
            userId = new System.Random().Next(100000, 999999);
            GlobalGameManager.USER_ID = userId;
            PlayerPersonalDetails player = GlobalGameManager.instance.GetPlayerPersonalDetails();
            // The chained assignment puts "5000" into both the main wallet and the first
            // game-points entry before sign-in reads them.
            player.gamePoints[0] = player.mainWallet = "5000";
            player.clubid = "1";
            Do("type TeenPatti/login_win/login_activity/email_login_txt asha@example.com");
            Do("type TeenPatti/login_win/login_activity/password_login_txt asha1234");
            Do("call TeenPatti Login_Screen_Management.signIn_Btn_Click");
            RunUntil(() => At(Home) != null);
        }

        /// <summary>Opens the variant's boot list and presses the row's play button.</summary>
        void Sit(int variant = 0, int row = 0)
        {
            Open();
            Do("call " + Home + " HomeScreenManager.OnGameSelect " + variant);
            Transform[] rows = null;
            // The boot list fills asynchronously, so rows is rebuilt on every poll, and the array
            // from the successful poll stays in rows for the next line. The condition Length > row
            // guarantees that the requested index exists.
            RunUntil(() => (rows = At(Home + "/BetPanel/Context").transform.Cast<Transform>().Where(r => r.name == "Header_bet(Clone)").ToArray()).Length > row);
            // All rows share the clone name, so a path would only ever reach the first one; the
            // row's button is clicked through its pointer handler instead.
            rows[row].Find("play_now_btn").GetComponent<Button>().OnPointerClick(new PointerEventData());
            RunUntil(() => At(Table) != null);
        }

        /// <summary>Sits and waits for the round: the bots come, the cards fly (about 6 s of the table's time) and
        /// the first turn is the local player's.</summary>
        void Dealt(int variant = 0, int row = 0)
        {
            Sit(variant, row);
            // Seat 0's label turning to BLIND marks the moment the round has started and the deal
            // begins.
            RunUntil(() => Seat(0).seeblindtxt.text == "BLIND");
            // Seven seconds leaves about a second of margin over the deal before the first turn is
            // checked.
            Run(7);
            Assert.True(MyTurn());
        }

        /// <summary>Chaals and waits for the turn to come back after both bots.</summary>
        void ChaalRound()
        {
            Do("click " + Table + "/ActionPanel/Chaal");
            // Waiting for the panel to close first keeps the next wait from matching the turn that
            // was just played.
            RunUntil(() => !MyTurn());
            RunUntil(MyTurn);
        }

        [Fact]
        public void JoiningATableOfEachVariantSeatsThePlayerThere()
        {
            var rooms = new List<string>();
            for (int variant = 0; variant < 4; variant++)
            {
                Sit(variant);
                // The game_mode preference is 1 for the first variant and 2 for the other three.
                Assert.Equal(variant == 0 ? 1 : 2, PlayerPrefs.GetInt("game_mode"));
                Assert.Null(At(Home));
                Assert.Equal("Player " + userId, TextAt(Table + "/Seat0/playerNameText"));
                Assert.Equal(userId.ToString(), Seat(0).userId);
                // Three users means the local player plus the two bots the server seats beside a
                // lone player.
                RunUntil(() => GameManage.Instance.AllUsers.Count == 3);
                Assert.Equal(new[] { "Meera", "Arjun" }, new[] { Seat(1).playerName, Seat(2).playerName });
                rooms.Add(DataManager.Instance.roomId);
                // Quitting and resetting the loop lets the next Sit start a fresh scene and
                // session.
                session.Quit();
                EngineLoop.Reset();
            }
            // Four distinct room ids show that each variant was seated in a room of its own.
            Assert.Equal(4, rooms.Distinct().Count());
        }

        [Fact]
        public void TheDealFliesThreeCardsToEachSeat()
        {
            Sit();
            RunUntil(() => Seat(0).seeblindtxt.text == "BLIND");
            // Pot 3 is a boot of 1 from each of the three seats, and the balance falls from 5000
            // to 4999.
            Assert.Equal("3", Pot());
            Assert.Equal("4999", TextAt(Table + "/Seat0/AmountTxt"));
            Assert.Null(At(Table + "/SeeBtn"));
            // Four seconds into the deal, the shuffle object still sits under the dealer.
            Run(4);
            Assert.NotNull(At("Table/Screen/Dealer/cardshuffel(Clone)"));
            Run(3);
            // By seven seconds all three cards of every seat are active, the shuffle object has
            // been destroyed, and only then does the See button appear.
            for (int i = 0; i < 3; i++) Assert.All(Seat(i).myCards, card => Assert.True(card.activeSelf));
            Assert.Null(At("Table/Screen/Dealer/cardshuffel(Clone)"));
            Assert.NotNull(At(Table + "/SeeBtn"));
        }

        [Fact]
        public void SeeingShowsTheOwnCardsAndDoublesTheStake()
        {
            Dealt();
            // A blind player's stake is 1 and the chaal button reads BLIND.
            Assert.Equal(("1", "BLIND"), (TextAt(Table + "/ActionPanel/bet_amount_txt"), TextAt(Table + "/ActionPanel/Chaal/challText")));
            Do("click " + Table + "/SeeBtn");
            // Seeing doubles the stake to 2, and the button label changes to CHAL.
            Assert.Equal(("2", "CHAL"), (TextAt(Table + "/ActionPanel/bet_amount_txt"), TextAt(Table + "/ActionPanel/Chaal/challText")));
            string[] ranks = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
            // A card number n maps to rank (n-1)%13 and suit (n-1)/13 over "SHDC". For example,
            // n=14 gives ranks[0]="2" and suit "H", so "2H"; n=13 gives "A" and "S". Each of the
            // seat's sprites must carry exactly that name.
            Assert.Equal(Seat(0).myCardNo.Select(n => ranks[(n - 1) % 13] + "SHDC"[(n - 1) / 13]),
                Seat(0).myCards.Select(c => c.GetComponent<Image>().sprite.name));
            RunUntil(() => Seat(0).seeblindtxt.text == "SEEN");
            // Seeing uncovers only the local player's cards, so a bot's first card still shows the
            // back sprite.
            Assert.Equal("back", SpriteAt(Table + "/Seat1/Cards/Card0"));
        }

        [Fact]
        public void ChaalNeedsTheBalanceAndFliesTheStakeIntoThePot()
        {
            Dealt();
            // A balance below the blind stake of 1 makes the chaal fail: the error panel opens and
            // the turn stays with the player.
            DataManager.Instance.amount = 0.5f;
            Do("click " + Table + "/ActionPanel/Chaal");
            Assert.NotNull(At(Table + "/ErrorMsgPanel"));
            Assert.True(MyTurn());
            Do("click " + Table + "/ErrorMsgPanel/Close");
            // Restoring 4999 makes the balance match the displayed amount again, so the next
            // chaal's arithmetic holds.
            DataManager.Instance.amount = 4999;

            Do("click " + Table + "/ActionPanel/Chaal");
            // The blind chaal of 1 takes the balance from 4999 to 4998 and the pot from 3 to 4.
            Assert.Equal(("4998", "4"), (TextAt(Table + "/Seat0/AmountTxt"), Pot()));
            GameObject coin = At("Table/Screen/Seat0/toTarget/coin(Clone)");
            Assert.Equal("₹ 1", coin.transform.Find("Text").GetComponent<Text>().text);
            // The coin still exists at two seconds and is gone by three. Unity's overloaded ==
            // returns true for a destroyed object, so comparing the held reference with null
            // checks its destruction.
            Run(2f);
            Assert.False(coin == null);
            Run(1f);
            Assert.True(coin == null);
            Assert.NotNull(At(Table + "/waitwin"));
            RunUntil(() => Seat(1).frame.activeSelf);
            // The first bot sees and chaals a seen stake of 2, so the pot goes from 4 to 6.
            RunUntil(() => Pot() == "6");
            Assert.Equal("SEEN", Seat(1).seeblindtxt.text);
        }

        [Fact]
        public void PackingFoldsTheSeatAndTheOthersPlayOn()
        {
            Dealt();
            // Packing raises the pack marker on seat 0 and hides all three of its cards.
            Do("click " + Table + "/ActionPanel/Pack");
            Assert.True(Seat(0).pack.activeSelf);
            Assert.All(Seat(0).myCards, card => Assert.False(card.activeSelf));
            RunUntil(() => TextAt(Table + "/resultTxt") != "");
            // The pot is 3 plus 2 from each bot's seen chaal, which makes 7. The first bot packs
            // at its second turn, which leaves the seat-2 bot alone to win.
            Assert.Equal("Arjun wins ₹7", TextAt(Table + "/resultTxt"));
            Assert.True(Seat(1).pack.activeSelf);
            // Only the boot of 1 left the balance, because packing at the first turn pays nothing
            // more.
            Assert.Equal(4999f, DataManager.Instance.amount);
        }

        [Fact]
        public void ShowWithTwoLeftTurnsUpBothHandsAndPaysTheWinner()
        {
            Dealt();
            ChaalRound();
            // After one round three players remain, so no Show button is offered.
            Assert.Null(At(Table + "/ActionPanel/ShowBtn"));
            ChaalRound();
            // At the second round the first bot has packed; with two players left, Show appears
            // and side show does not.
            Assert.True(Seat(1).pack.activeSelf);
            Assert.NotNull(At(Table + "/ActionPanel/ShowBtn"));
            Assert.Null(At(Table + "/ActionPanel/SideShowBtn"));

            float before = DataManager.Instance.amount;
            Do("click " + Table + "/ActionPanel/ShowBtn");
            RunUntil(() => TextAt(Table + "/resultTxt") != "");
            string result = TextAt(Table + "/resultTxt");
            // The pot is 3 + 1 + 2 + 2 (first round) + 1 + 2 (second round, the first bot packing)
            // + 1 for the show itself, which makes 12.
            Assert.Matches(@"^(Player \d+|Arjun) wins ₹12 with (High Card|Pair|Colour|Sequence|Pure Sequence|Trail)$", result);
            Assert.All(Seat(2).myCards, card => Assert.NotEqual("back", card.GetComponent<Image>().sprite.name));
            // The show costs the blind stake of 1, and the 12 pot comes back only when the local
            // player wins.
            Assert.Equal(before - 1 + (result.StartsWith("Player") ? 12 : 0), DataManager.Instance.amount);
        }

        [Fact]
        public void SideShowWithTheSeenPlayerBeforePacksTheWeakerHand()
        {
            Dealt();
            // After seeing, the local stake is 2, and the round's chaal costs 2.
            Do("click " + Table + "/SeeBtn");
            ChaalRound();
            Assert.Equal("SEEN", Seat(2).seeblindtxt.text);
            // With three players still in, only a side show against the seen seat-2 bot is
            // offered, not a show.
            Assert.Null(At(Table + "/ActionPanel/ShowBtn"));
            Do("click " + Table + "/ActionPanel/SideShowBtn");
            // Starting from 4999, the seen chaal of 2 and the side show's 2 leave 4995.
            Assert.Equal(4999 - 2 - 2f, DataManager.Instance.amount);
            string result = null;
            RunUntil(() => (result = TextAt(Table + "/resultTxt")).StartsWith("Side show"));
            bool won = result == "Side show: Player " + userId + " wins";
            Assert.True(won || result == "Side show: Arjun wins");
            // The loser of the side show is the one packed: seat 2 when the local player wins,
            // otherwise seat 0.
            Assert.True((won ? Seat(2) : Seat(0)).pack.activeSelf);
            // The side show uncovers the seat-2 bot's cards to the local player.
            Assert.All(Seat(2).myCards, card => Assert.NotEqual("back", card.GetComponent<Image>().sprite.name));
        }

        [Fact]
        public void RaisedStakeIsTheOneSentAndTheNextPlayerMatchesIt()
        {
            Dealt();
            // Plus doubles the blind stake from 1 to 2 and then disables itself, so 2 is the
            // highest raise offered here.
            Do("click " + Table + "/ActionPanel/plus_btn");
            Assert.Equal("2", TextAt(Table + "/ActionPanel/bet_amount_txt"));
            Assert.False(At(Table + "/ActionPanel/plus_btn").GetComponent<Button>().interactable);
            Do("click " + Table + "/ActionPanel/minus_btn");
            Assert.Equal("1", TextAt(Table + "/ActionPanel/bet_amount_txt"));
            Do("click " + Table + "/ActionPanel/plus_btn");
            Do("click " + Table + "/ActionPanel/Chaal");
            // The raised stake of 2 is the one sent, so the pot goes from 3 to 5.
            Assert.Equal("5", Pot());
            // Each bot then pays 2, so the pot goes from 5 through 7 to 9.
            RunUntil(() => Pot() == "9");
            RunUntil(MyTurn);
            // The raised stake carries into the next turn, so the action panel offers 2 again.
            Assert.Equal("2", TextAt(Table + "/ActionPanel/bet_amount_txt"));
        }

        [Fact]
        public void InformationWindowShowsTheChosenBootsLimits()
        {
            // Row 1 is the second boot of the first variant, with a boot of 5; the pot and chaal
            // limits shown are 1024 and 128 times that boot.
            Sit(0, 1);
            Do("click " + Table + "/Info_btn");
            Assert.Equal(new[] { "₹5", "₹5120", "₹640" },
                new[] { "bootLimitTxt", "potLimitTxt", "chalLimitTxt" }.Select(t => TextAt(Table + "/InfoWindow/" + t)));
        }

        [Fact]
        public void TableThemeCostsACoinAndNeedsTheBalance()
        {
            Dealt();
            Do("click " + Table + "/ChangeTable_btn");
            Do("click " + Table + "/ChangeTableWin/Table2");
            Run(0.1f);
            // Choosing Table2 first only previews it in the screenshot image; nothing is charged
            // until Buy.
            Assert.Equal("2", SpriteAt(Table + "/ChangeTableWin/ScreenShotImg"));
            Do("click " + Table + "/ChangeTableWin/Buy");
            // Buying sets both the table and background sprites to "2" and costs 1 coin, so 4999
            // becomes 4998.
            Assert.Equal(("2", "2", "4998"), (SpriteAt(Table + "/TableImage"), SpriteAt(Table + "/BGImg"), TextAt(Table + "/Seat0/AmountTxt")));
            Assert.Null(At(Table + "/ChangeTableWin"));

            // With a balance of 10 the Table3 purchase is refused: the error panel opens and the
            // balance stays 10.
            DataManager.Instance.amount = 10;
            Do("click " + Table + "/ChangeTable_btn");
            Do("click " + Table + "/ChangeTableWin/Table3");
            Do("click " + Table + "/ChangeTableWin/Buy");
            Assert.NotNull(At(Table + "/errorPanel"));
            Assert.Equal(("0", 10f), (SpriteAt(Table + "/TableImage"), DataManager.Instance.amount));
        }

        [Fact]
        public void DealerCostsTenCoins()
        {
            Dealt();
            Do("click " + Table + "/Dealer_btn");
            Do("click " + Table + "/GirlShop/mainpanel/Girl3");
            Assert.Equal("Rose", SpriteAt(Table + "/GirlShop/setgirlPanel/setWinGirl"));
            Do("click " + Table + "/GirlShop/setgirlPanel/Buy");
            Assert.Null(At(Table + "/GirlShop"));
            // The dealer costs 10 coins, so 4999 becomes 4989, and the dealer button takes the
            // chosen sprite.
            Assert.Equal(("Rose", "4989"), (SpriteAt(Table + "/Dealer_btn"), TextAt(Table + "/Seat0/AmountTxt")));
        }

        [Fact]
        public void EmojiShowsAtTheSendersSeatForTenSeconds()
        {
            Dealt();
            // The gift window is opened from seat 1, but the emoji appears at the sender's seat 0
            // while seat 1 keeps its gift sprite.
            Do("click " + Table + "/Seat1/Gift");
            Do("click " + Table + "/GiftWin/Emoji2");
            Assert.Null(At(Table + "/GiftWin"));
            RunUntil(() => SpriteAt(Table + "/Seat0/Gift") == "2");
            Assert.Equal("gift", SpriteAt(Table + "/Seat1/Gift"));
            // Just over ten seconds later the sender's seat goes back to the gift sprite.
            Run(10.2f);
            Assert.Equal("gift", SpriteAt(Table + "/Seat0/Gift"));
        }

        [Fact]
        public void VariationTableCountsDownTenSecondsAtEachRound()
        {
            // Variant 1 opens a countdown canvas at the start of each round.
            Sit(1);
            RunUntil(() => At(Table + "/VariationCanvas") != null);
            Run(0.05f);
            // The countdown reads 10 just after the canvas opens and 6 four seconds later, so it
            // counts whole seconds down from ten.
            Assert.Equal("10", TextAt(Table + "/VariationCanvas/secondTxt"));
            Run(4);
            Assert.Equal("6", TextAt(Table + "/VariationCanvas/secondTxt"));
            // After a little over eleven seconds in all the canvas is gone.
            Run(7.1f);
            Assert.Null(At(Table + "/VariationCanvas"));
            // Packing ends the rounds within the countdown: the next round's countdown starts from ten again.
            PackUntilTheNextRound();
            PackUntilTheNextRound();
            Run(0.05f);
            Assert.Equal("10", TextAt(Table + "/VariationCanvas/secondTxt"));
            Run(4);
            Assert.Equal("6", TextAt(Table + "/VariationCanvas/secondTxt"));
        }

        void PackUntilTheNextRound()
        {
            // The round is over once seat 0's pack marker clears, because a new round resets it.
            RunUntil(MyTurn);
            Do("click " + Table + "/ActionPanel/Pack");
            RunUntil(() => !Seat(0).pack.activeSelf);
        }

        [Fact]
        public void PlayerLeavingTheTableEmptiesTheirSeat()
        {
            // User id 4242 gives the other run a seat name that can be recognised here. It passes
            // no Facebook profile, so it signs in with email.
            using (var other = new OtherRun(4242, null))
            {
                other.Play("asha@example.com", "asha1234");
                // The other run seeing the seat-2 bot means it is seated with the bots before the
                // local player sits down.
                other.WaitFor(Table + "/Seat2/playerNameText", "Arjun");
                Sit();
                // Four users are the other run, its two bots and the local player.
                RunUntil(() => GameManage.Instance.AllUsers.Count == 4);
                Assert.Equal("Player 4242", Seat(2).playerName);
                // The local player joined mid-round, so they are not yet counted as in the game.
                Assert.False(Seat(0).isInGame);
            }
            // Disposing the other run quits it; its seat 2 empties and hides, and the remaining
            // three keep their order.
            RunUntil(() => GameManage.Instance.AllUsers.Count == 3);
            Assert.False(GameManage.Instance.seats[2].activeSelf);
            Assert.Equal(new[] { "Player " + userId, "Meera", "Arjun" }, GameManage.Instance.AllUsers.Select(s => s.GetComponent<PlayerDataList>().playerName));
        }

        [Fact]
        public void PrivateTableIsSharedJoinedByCodeLeftAndPlayed()
        {
            // Environment variables belong to the whole test process, so the Facebook profile is
            // cleared even when the steps fail, keeping it out of other tests' sign-ins.
            try { PrivateTable(); }
            finally { Environment.SetEnvironmentVariable("GAMES_FACEBOOK", null); }
        }

        void PrivateTable()
        {
            const string Private = Home + "/BetPanel/PrivateTable";
            // An eight-character random suffix gives the friend a different Facebook id on every
            // run.
            string friend = "fb" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var other = new OtherRun(0, "{\"id\":\"" + friend + "\",\"name\":\"Ravi\",\"email\":\"" + friend + "@example.com\",\"friends\":[]}"))
            {
                other.Do("call TeenPatti FacebookScript.FacebookLogin");
                other.WaitFor(Home + "/userNameTxt", "Ravi");
                other.Do("call " + Home + " HomeScreenManager.OnGameSelect 0");
                // The local session starts only after the other run has signed in and opened the
                // first variant's boot list.
                session = Start("teenpatti");
                string online = "";
                // The handler is registered before the first Run so no active-users update is
                // missed; online keeps the latest comma-separated id list.
                TestSocketIO.Instance.socket.On("SetActiveUsers", e => online = e.data.str);
                Run(0.1f);
                // Asha signs in with Facebook (her account by its email), which lists her friend Ravi.
                Environment.SetEnvironmentVariable("GAMES_FACEBOOK",
                    "{\"id\":\"fb-asha\",\"name\":\"Asha\",\"email\":\"asha@example.com\",\"friends\":[{\"id\":\"" + friend + "\",\"name\":\"Ravi\"}]}");
                Do("call TeenPatti FacebookScript.FacebookLogin");
                RunUntil(() => At(Home) != null);
                // Ravi shows online once his sign-in has reached the server; Asha opens her friends list then.
                RunUntil(() => online.Split(',').Contains(friend));
                Do("call TeenPatti FacebookScript.GetFriendsPlayingThisGame");
                Do("call " + Home + " HomeScreenManager.OnGameSelect 0");
                Do("click " + Private + "/Create");
                RunUntil(() => At(Private + "/Create_Room_win") != null);
                // The room code must be exactly six digits, and there is no play button while the
                // room holds only its creator.
                string code = TextAt(Private + "/Create_Room_win/roomCode_txt");
                Assert.Matches("^[0-9]{6}$", code);
                Assert.Null(At(Private + "/Create_Room_win/playbtn"));
                // Share prints the room code to the console, which Console captures.
                Assert.Contains("Room Code= " + code, Console(() => Do("click " + Private + "/Create_Room_win/sharenow")));

                Transform ravi = At(Home + "/Friends/ListContainer").transform.GetChild(0);
                // An opaque green status dot marks a friend who is online; the Facebook test
                // checks that an offline friend's dot is grey.
                Assert.Equal(new Color(0, 1, 0, 1), ravi.Find("OnlineStatus/Green").GetComponent<Image>().color);
                ravi.Find("Invite").GetComponent<Button>().OnPointerClick(new PointerEventData());
                // The invite reaches the other run as an error-box message that names the stake of
                // 10 and the room code.
                other.WaitFor(Private + "/ErrorMsgBox/errorTxt", "Asha invites you to a private table of 10: room code " + code);

                other.Do("click " + Private + "/ErrorMsgBox/Close");
                other.Do("click " + Private + "/Enter");
                other.Do("type " + Private + "/Enter_room_win/roomCode_Input " + code);
                other.Do("click " + Private + "/Enter_room_win/Join");
                // Ravi appears in slot Player1 of the creator's room once the join has reached the
                // server.
                RunUntil(() => TextAt(Private + "/Create_Room_win/Player1/Name") == "Ravi");
                other.Do("click " + Private + "/Create_Room_win/Leave");
                // An empty text matches any line the other run prints for the path, so this waits
                // until that path answers at all.
                other.WaitFor(Private, "");
                // After Ravi leaves, the creator's Player1 slot empties its name and image.
                RunUntil(() => TextAt(Private + "/Create_Room_win/Player1/Name") == "");
                Assert.Null(At(Private + "/Create_Room_win/Player1").GetComponent<Image>().sprite);
                // Playing alone is refused with an error box asking for a friend.
                Do("click " + Private + "/Create_Room_win/playbtn");
                RunUntil(() => At(Private + "/ErrorMsgBox") != null);
                Assert.Equal("Invite a friend to play", TextAt(Private + "/ErrorMsgBox/errorTxt"));
                Do("click " + Private + "/ErrorMsgBox/Close");

                other.Do("click " + Private + "/Enter");
                other.Do("click " + Private + "/Enter_room_win/Join");
                // In the friend's own room view Ravi fills slot Player0.
                other.WaitFor(Private + "/Create_Room_win/Player0/Name", "Ravi");
                Do("click " + Private + "/Create_Room_win/playbtn");
                RunUntil(() => At(Table) != null);
                Assert.Equal(new[] { "Asha", "Ravi" }, GameManage.Instance.AllUsers.Select(s => s.GetComponent<PlayerDataList>().playerName));
                RunUntil(() => Seat(1).seeblindtxt.text == "BLIND");
                // The pot of 20 is a boot of 10 from each of the two players at the private table.
                Assert.Equal("20", Pot());
                // Each run seats its local player at seat 0, so the other run shows the local
                // player at seat 4.
                other.WaitFor(Table + "/Seat4/playerNameText", "Asha");
            }
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter while the steps run and restores it in finally, so
        /// a failing step does not leave the console redirected.
        /// </summary>
        static string Console(Action steps)
        {
            TextWriter original = System.Console.Out;
            var captured = new StringWriter();
            System.Console.SetOut(captured);
            try { steps(); }
            finally { System.Console.SetOut(original); }
            return captured.ToString();
        }

        /// <summary>Another player: a second host run of the teenpatti scene (its own data folder, a hub player
        /// with 5000 points and the given user id), driven through its standard input while this one runs.</summary>
        sealed class OtherRun : IDisposable
        {
            /// <summary>
            /// The child host process; its standard input takes commands and its standard output is
            /// collected into lines.
            /// </summary>
            readonly Process process;
            /// <summary>
            /// Filled from the output-reading thread and read by WaitFor, so every access locks the
            /// list.
            /// </summary>
            readonly List<string> lines = new List<string>();

            public OtherRun(int userId, string facebook)
            {
                // The second host needs the same server, so it is made sure to be running before
                // the child starts.
                GamesHost.ServerStandIn.EnsureRunning();
                // A fresh temporary data folder keeps the child's player preferences apart from
                // this run's.
                string data = Path.Combine(Path.GetTempPath(), "games-other-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(data);
                // The preferences file seeds the user id, ten enabled settings and a 5000-point
                // wallet before the child starts.
                File.WriteAllText(Path.Combine(data, "playerprefs.json"), JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    ["UserId"] = userId,
                    ["Settings"] = "{\"settings\":[true,true,true,true,true,true,true,true,true,true]}",
                    ["PersonalDetails"] = "{\"userName\":\"Ravi\",\"gamePoints\":[\"5000\"],\"mainWallet\":\"5000\",\"clubid\":\"1\"}",
                }));
                // Runs host.dll from the test's output folder through dotnet on the teenpatti
                // scene.
                var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\" teenpatti")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                };
                start.Environment["GAMES_DATA_DIR"] = data;
                // ProcessStartInfo.Environment starts as a copy of this process's environment, so
                // a Facebook profile set here is removed unless one is passed in.
                start.Environment.Remove("GAMES_FACEBOOK");
                if (facebook != null) start.Environment["GAMES_FACEBOOK"] = facebook;
                process = Process.Start(start);
                // A null Data marks the end of the stream and is skipped; every other line is
                // appended under the lock.
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
                process.BeginOutputReadLine();
            }

            /// <summary>
            /// Each command goes to the child as one line of input.
            /// </summary>
            public void Do(string command) { process.StandardInput.WriteLine(command); }

            /// <summary>Signs in and takes the first boot of Teen Patti.</summary>
            public void Play(string email, string password)
            {
                Do("type TeenPatti/login_win/login_activity/email_login_txt " + email);
                Do("type TeenPatti/login_win/login_activity/password_login_txt " + password);
                Do("call TeenPatti Login_Screen_Management.signIn_Btn_Click");
                // The other run shares the local account, so its home screen is expected to show
                // that account's name.
                WaitFor(Home + "/userNameTxt", "Asha");
                Do("call " + Home + " HomeScreenManager.OnGameSelect 0");
                // The first row's boot of 1 showing means the boot list has loaded and its play
                // button can be clicked.
                WaitFor(Home + "/BetPanel/Context/Header_bet(Clone)/Boot_v", "1");
                Do("click " + Home + "/BetPanel/Context/Header_bet(Clone)/play_now_btn");
            }

            /// <summary>Runs this engine until the other run's `show path` prints a line that holds the text.</summary>
            public void WaitFor(string path, string text)
            {
                // Clearing old lines keeps output from earlier commands from satisfying this wait.
                lock (lines) lines.Clear();
                var watch = Stopwatch.StartNew();
                double next = 0;
                // RunUntil keeps this engine stepping while the child runs on its own, so both
                // sides move forward during the wait.
                RunUntil(() =>
                {
                    // A show command is re-sent at most every 0.3 seconds of wall-clock time
                    // instead of on every poll.
                    if (watch.Elapsed.TotalSeconds >= next)
                    {
                        Do("show " + path);
                        next = watch.Elapsed.TotalSeconds + 0.3;
                    }
                    // A line matches when it starts with the path and contains the text.
                    lock (lines) return lines.Any(l => l.StartsWith(path) && l.Contains(text));
                });
            }

            public void Dispose()
            {
                Do("quit");
                // The child gets five seconds to quit; after that it is killed together with its
                // process tree.
                if (!process.WaitForExit(5000)) process.Kill(true);
            }
        }
    }
}
