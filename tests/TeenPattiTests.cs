/*
 * Signs in, registers, verifies an OTP and signs in with Facebook on the Teen Patti scene, then
 * checks the boot lists, the server-down paths, payments, history, profile, settings and the hop
 * from the hub and back, all through host session commands. Open starts a scene and runs a tenth
 * of a second; LogIn and Register fill the forms and wait for the home screen; Console captures
 * the standard-output lines that native calls log. Tests that change process-wide state (the
 * Facebook environment variable, TestSocketIO.myIp, the log callback, network reachability) put it
 * back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using tp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class TeenPattiTests : Engine
    {
        const string Login = "TeenPatti/login_win/login_activity/";
        const string SignUp = "TeenPatti/login_win/signup_activity/";
        const string Home = "TeenPatti/home_screen_win";
        GamesHost.Session session;

        /// <summary>
        /// Fails the test at a command the host cannot run, naming the command.
        /// </summary>
        void Do(string command) { Assert.True(session.Execute(command), command); }
        static GameObject At(string path) { return GameObject.Find(path); }
        /// <summary>
        /// Throws when the path is not showing, because GameObject.Find then returns null.
        /// </summary>
        static string TextAt(string path) { return At(path).GetComponent<Text>().text; }
        static bool HomeShown() { return At(Home) != null; }

        /// <summary>
        /// Running a tenth of a second lets the scene's start-up finish before the first command.
        /// </summary>
        GamesHost.Session Open(string scene = "teenpatti")
        {
            session = Start(scene);
            Run(0.1f);
            return session;
        }

        void LogIn(string email, string password)
        {
            Do("type " + Login + "email_login_txt " + email);
            Do("type " + Login + "password_login_txt " + password);
            Do("call TeenPatti Login_Screen_Management.signIn_Btn_Click");
            RunUntil(HomeShown);
        }

        string Register(string name)
        {
            // The lowercased name plus eight random hex characters makes a different email on
            // every run, so registration does not collide with earlier accounts.
            string email = name.ToLowerInvariant() + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            Do("call TeenPatti Login_Screen_Management.signUp_Link");
            Do("type " + SignUp + "name_txt " + name);
            Do("type " + SignUp + "email_txt " + email);
            // A ten-digit mobile number passes the sign-up form's length check.
            Do("type " + SignUp + "mobile_txt 9123456780");
            Do("type " + SignUp + "password_txt secret12");
            Do("type " + SignUp + "confirm_txt secret12");
            Do("call TeenPatti Login_Screen_Management.signUpButton_Click");
            RunUntil(HomeShown);
            return email;
        }

        /// <summary>Runs the steps with the console's lines (native calls' log lines) captured.</summary>
        static string Console(Action steps)
        {
            TextWriter original = System.Console.Out;
            var captured = new StringWriter();
            System.Console.SetOut(captured);
            try { steps(); }
            finally { System.Console.SetOut(original); }
            return captured.ToString();
        }

        [Fact]
        public void EmailLogInChecksTheFormThenOpensTheHome()
        {
            Open();
            Do("type " + Login + "email_login_txt asha@");
            Do("call TeenPatti Login_Screen_Management.signIn_Btn_Click");
            // Leading newlines are trimmed, and one line is expected for each failing field: the
            // malformed email and the empty password.
            Assert.Equal("Invalid email\nPassword isn't empty", TextAt("TeenPatti/Error_Win/ErrorMsg").TrimStart('\n'));
            Do("call TeenPatti Login_Screen_Management.ErrorMsgClose");

            LogInFails("asha@example.com", "wrongpass");
            Assert.Equal("Invalid credentials", TextAt("TeenPatti/Error_Win/ErrorMsg"));
            Do("call TeenPatti Login_Screen_Management.ErrorMsgClose");

            LogIn("asha@example.com", "asha1234");
            Assert.Null(At("TeenPatti/login_win"));
            Assert.Equal("Asha", TextAt(Home + "/userNameTxt"));
            // The balance is shown with two decimals.
            Assert.Equal("2500.00", TextAt(Home + "/amountTxt"));
            Assert.Equal(1, PlayerPrefs.GetInt("isLogin"));
        }

        void LogInFails(string email, string password)
        {
            Do("type " + Login + "email_login_txt " + email);
            Do("type " + Login + "password_login_txt " + password);
            Do("call TeenPatti Login_Screen_Management.signIn_Btn_Click");
            RunUntil(() => At("TeenPatti/Error_Win") != null);
        }

        [Fact]
        public void SignUpChecksTheFormThenRegistersAndSignsIn()
        {
            Open();
            Do("call TeenPatti Login_Screen_Management.signUp_Link");
            Do("type " + SignUp + "mobile_txt 912345");
            Do("type " + SignUp + "password_txt secret12");
            Do("type " + SignUp + "confirm_txt secret13");
            Do("call TeenPatti Login_Screen_Management.signUpButton_Click");
            // The form reports every failing field at once, one per line, in field order: empty
            // name, empty email, a six-digit mobile and a mismatched confirmation.
            Assert.Equal("Name isn't empty\nEmail isn't empty\nMobile must be 10 character\nPassword and Confirm password don't match",
                TextAt("TeenPatti/Error_Win/ErrorMsg"));
            Do("call TeenPatti Login_Screen_Management.ErrorMsgClose");

            Register("Nila");
            Assert.Equal("Nila", TextAt(Home + "/userNameTxt"));
            Assert.Equal("Nila", DataManager.Instance.userName);
            Assert.NotEqual("", DataManager.Instance.token);
        }

        [Fact]
        public void OtpSentToTheMobileIsVerified()
        {
            Open();
            Do("call TeenPatti Login_Screen_Management.signUp_Link");
            Do("type " + SignUp + "mobile_txt 9123456780");
            string sms = Console(() => Do("click " + SignUp + "verify_btn"));
            // The OTP is the four characters after the logged SMS prefix for this mobile number.
            string code = sms.Split("sendTextMessage(9123456780, null, Your Teen Patti OTP is ")[1].Substring(0, 4);

            const string otp = "TeenPatti/login_win/otp_activity";
            // The wrong code is chosen so it always differs from the real one, using "1111" when
            // the real code is "0000".
            Do("type " + otp + "/txtVerOTP " + (code == "0000" ? "1111" : "0000"));
            Assert.Contains("wrong", Console(() => Do("call " + otp + " OTPSend.Verify")));
            Do("type " + otp + "/txtVerOTP " + code);
            Assert.Contains("Yes", Console(() => Do("call " + otp + " OTPSend.Verify")));
        }

        [Fact]
        public void FacebookSignInMakesTheAccountAndListsFriends()
        {
            Open();
            Environment.SetEnvironmentVariable("GAMES_FACEBOOK", null);
            Do("call TeenPatti FacebookScript.FacebookLogin");
            // Without a Facebook profile in the environment, the sign-in shows an error and does
            // not reach the home screen.
            Assert.NotNull(At("TeenPatti/Error_Win"));
            Assert.False(HomeShown());
            Do("call TeenPatti Login_Screen_Management.ErrorMsgClose");

            string id = "fb" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Environment.SetEnvironmentVariable("GAMES_FACEBOOK",
                "{\"id\":\"" + id + "\",\"name\":\"Ravi\",\"email\":\"" + id + "@example.com\",\"friends\":[{\"id\":\"fb-meena\",\"name\":\"Meena\"}]}");
            try
            {
                Do("call TeenPatti FacebookScript.FacebookLogin");
                RunUntil(HomeShown);
                Assert.Equal("Ravi", TextAt(Home + "/userNameTxt"));
                Assert.Equal(1, PlayerPrefs.GetInt("isFblogin"));

                Do("call TeenPatti FacebookScript.GetFriendsPlayingThisGame");
                Transform friend = At(Home + "/Friends/ListContainer").transform.GetChild(0);
                Assert.Equal("Meena", friend.Find("ProfileName").GetComponent<Text>().text);
                Assert.Equal("fb-meena", friend.Find("Invite/Id").GetComponent<Text>().text);
                // Meena has no running session, so her status dot is grey rather than the green
                // used for online friends.
                Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), friend.Find("OnlineStatus/Green").GetComponent<Image>().color);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAMES_FACEBOOK", null);
            }
        }

        [Fact]
        public void SavedSessionIsFetchedAgainWithItsTokenAtStart()
        {
            Open();
            LogIn("asha@example.com", "asha1234");
            // Quitting and resetting the loop starts a fresh scene, which must restore the saved
            // login on its own.
            session.Quit();
            EngineLoop.Reset();

            Open();
            // At start-up the saved token fetches the account again, bringing back its name and
            // contact number.
            RunUntil(() => DataManager.Instance.registerData.success);
            Assert.Equal("Asha", DataManager.Instance.registerData.data.name);
            Assert.Equal("9876543210", DataManager.Instance.contact);
        }

        [Fact]
        public void BootListOfEachVariantGatesOnTheBalanceAndOffersAddMoney()
        {
            Open();
            PlayerPersonalDetails player = GlobalGameManager.instance.GetPlayerPersonalDetails();
            // The wallet is set to 200 before sign-in so the boot rows can be compared against
            // that balance.
            player.gamePoints[0] = player.mainWallet = "200";
            player.clubid = "1";
            LogIn("asha@example.com", "asha1234");

            // The entries follow the Teenpatti_Games order, because index i is also cast to the
            // game type.
            var variants = new[] { ("Teenpatti", "1 5 10 50 100"), ("AK47 Teenpatti", "5 10 50"), ("Muflis Teenpatti", "10 50"), ("Joker Teenpatti", "1 10 100") };
            Transform[] rows = null;
            for (int i = 0; i < variants.Length; i++)
            {
                Do("call " + Home + " HomeScreenManager.OnGameSelect " + i);
                Assert.Equal((Teenpatti_Games)i, GlobalGameManager.instance.Teenpatti_GameType);
                Assert.Equal(variants[i].Item1, TextAt(Home + "/BetPanel/Header_txt"));
                // Each variant replaces the rows asynchronously, so the list is re-read until its
                // boot values match; rows keeps the last variant's rows for the checks after the
                // loop.
                RunUntil(() =>
                {
                    rows = At(Home + "/BetPanel/Context").transform.Cast<Transform>().Where(r => r.name == "Header_bet(Clone)").ToArray();
                    return string.Join(" ", rows.Select(r => r.Find("Boot_v").GetComponent<Text>().text)) == variants[i].Item2;
                });
            }
            // Joker: entries 10, 100 and 1000 against a balance of 200.
            Assert.Equal(new[] { "10", "100", "1000" }, rows.Select(r => r.Find("MIn_entry_v").GetComponent<Text>().text));
            // Only the row whose entry of 1000 is above the 200 balance offers Add Money.
            Assert.Equal(new[] { "", "", "Add Money" }, rows.Select(r => r.Find("play_now_btn/Text").GetComponent<Text>().text));
            // That row's button opens the payment layer instead of a table.
            rows[2].Find("play_now_btn").GetComponent<Button>().OnPointerClick(new PointerEventData());
            Run(0.1f);
            Assert.NotNull(At("MainMenu(Clone)/Layer1/PAYMENT"));
        }

        [Fact]
        public void ServerThatDoesNotAnswerIsReportedAtSignInAndLeavesTheBootList()
        {
            Open();
            // The real server address is saved so finally can always put it back.
            string myIp = TestSocketIO.myIp;
            var exceptions = new System.Collections.Generic.List<string>();
            bool bootsReplied = false;
            // Flags when the boot-list response is logged and collects every logged exception.
            Application.LogCallback log = (text, stack, type) =>
            {
                bootsReplied |= text.StartsWith("responce boot list");
                if (type == LogType.Exception) exceptions.Add(text);
            };
            Application.logMessageReceived += log;
            Environment.SetEnvironmentVariable("GAMES_FACEBOOK", "{\"id\":\"fb-down\",\"name\":\"Ravi\",\"email\":\"fb-down@example.com\",\"friends\":[]}");
            try
            {
                // Port 1 on loopback refuses connections, so email sign-in fails with a connection
                // error.
                TestSocketIO.myIp = "http://127.0.0.1:1";
                LogInFails("asha@example.com", "asha1234");
                Assert.Equal("Cannot connect to destination host", TextAt("TeenPatti/Error_Win/ErrorMsg"));
                Do("call TeenPatti Login_Screen_Management.ErrorMsgClose");
                Do("call TeenPatti FacebookScript.FacebookLogin");
                RunUntil(() => At("TeenPatti/Error_Win") != null);
                Assert.Equal("Cannot connect to destination host", TextAt("TeenPatti/Error_Win/ErrorMsg"));
                Do("call TeenPatti Login_Screen_Management.ErrorMsgClose");

                TestSocketIO.myIp = myIp;
                LogIn("asha@example.com", "asha1234");
                // Breaking the address only after sign-in makes the boot-list request the one that
                // fails; the test then needs a logged response and no exceptions.
                TestSocketIO.myIp = "http://127.0.0.1:1";
                Do("call " + Home + " HomeScreenManager.OnGameSelect 0");
                RunUntil(() => bootsReplied);
                Assert.Empty(exceptions);
            }
            finally
            {
                TestSocketIO.myIp = myIp;
                Application.logMessageReceived -= log;
                Environment.SetEnvironmentVariable("GAMES_FACEBOOK", null);
            }
        }

        [Fact]
        public void CheckRandomNumberFindsTheNumberAnywhereInTheArray()
        {
            // A fresh GameObject is enough here, because checkRandomNumber is called directly and
            // the scene is never started.
            GameManager game = new GameObject("Screen").AddComponent<GameManager>();
            Assert.True(game.checkRandomNumber(new[] { 4, 9, 12 }, 12));
            Assert.False(game.checkRandomNumber(new[] { 4, 9, 12 }, 7));
            // An empty array holds no number, so the check is false.
            Assert.False(game.checkRandomNumber(new int[0], 7));
        }

        [Fact]
        public void BuyingCoinsOpensThePaymentPageAndTheDepositStaysPending()
        {
            Open();
            Register("Kiran");
            Do("click " + Home + "/BuyCoins_btn");
            string page = Console(() =>
            {
                Do("type " + Home + "/BuyCoins/coins_toDep 500");
                Do("call " + Home + "/BuyCoins BuyCoins.signUpButton_Click");
                RunUntil(() => At(Home + "/BuyCoins/linkPanel") != null);
            });
            // Submitting 500 opens the payment page for that amount and the signed-in user's id.
            Assert.Contains("InAppBrowser.OpenURL http://cardgame.example:5000/api/payment?amount=500&id=" + DataManager.Instance.userId, page);

            Do("click " + Home + "/Profile_btn");
            Do("call " + Home + "/Profile ProfileUpdate.HistorybtnClick 1");
            RunUntil(() => At(Home + "/Profile/HistoryPanel/paneldeposite/depositeContent/depositePrefab(Clone)") != null);
            Text status = At(Home + "/Profile/HistoryPanel/paneldeposite/depositeContent/depositePrefab(Clone)/Col7").GetComponent<Text>();
            Assert.Equal("500", TextAt(Home + "/Profile/HistoryPanel/paneldeposite/depositeContent/depositePrefab(Clone)/Col5"));
            // The new deposit is listed with its amount of 500 and a red pending status.
            Assert.Equal(("pending", Color.red), (status.text, status.color));
            // A pending deposit adds nothing to the balance of the new account.
            Assert.Equal(0f, DataManager.Instance.amount);
        }

        [Fact]
        public void HistoryListsDepositsAndWithdrawalsWithTheirStatus()
        {
            Open();
            LogIn("asha@example.com", "asha1234");
            Do("click " + Home + "/Profile_btn");
            Do("call " + Home + "/Profile ProfileUpdate.HistorybtnClick 1");
            const string history = Home + "/Profile/HistoryPanel";
            RunUntil(() => At(history + "/paneldeposite/depositeContent/depositePrefab(Clone)") != null);
            // session.Lines yields one "label: value" line per field, and Split(": ")[1] keeps the
            // value. The deposit row is date, order, amount and status in that order.
            Assert.Equal(new[] { "Date", "2024-05-01", "Order", "order_1001", "Amount", "500", "Status", "success" },
                session.Lines(history + "/paneldeposite/depositeContent").Select(l => l.Split(": ")[1]));

            Do("call " + history + " HistoryManager.PanelButtonClick 2");
            RunUntil(() => At(history + "/panelwithdraw/withdrawcontent").transform.childCount == 2);
            Text[] status = At(history + "/panelwithdraw/withdrawcontent").GetComponentsInChildren<Text>().Where(t => t.name == "Col7").ToArray();
            // Withdrawals colour their status by value: yellow for pending and red for cancel.
            Assert.Equal(new[] { ("pending", Color.yellow), ("cancel", Color.red) }, status.Select(t => (t.text, t.color)));

            // Opening the withdrawal panel twice more and waiting two seconds still leaves exactly
            // two rows, so reloading does not duplicate them.
            Do("call " + history + " HistoryManager.PanelButtonClick 2");
            Do("call " + history + " HistoryManager.PanelButtonClick 2");
            EngineLoop.Run(2f);
            Assert.Equal(2, At(history + "/panelwithdraw/withdrawcontent").transform.childCount);
        }

        [Fact]
        public void ProfileShowsTheAccountAndChangesAvatarAndPassword()
        {
            Open();
            Register("Tara");
            Do("click " + Home + "/Profile_btn");
            Assert.Equal("Tara", TextAt(Home + "/Profile/username"));
            // A new account starts at 0.00 with avatar "1".
            Assert.Equal("0.00", TextAt(Home + "/Profile/totalAmount"));
            Assert.Equal("1", At(Home + "/Profile/profileImg").GetComponent<Image>().sprite.name);

            Do("call " + Home + "/Profile ProfileUpdate.ChnageAvtarButtons 3");
            // The home image changes at once, while the account data takes the new avatar only
            // after the update comes back.
            Assert.Equal("3", At(Home + "/profileImg").GetComponent<Image>().sprite.name);
            RunUntil(() => DataManager.Instance.registerData.data.avtarId == 3);

            Do("call " + Home + "/Profile ProfileUpdate.EditPanelChange 1");
            Do("type " + Home + "/Profile/oldpass_txt secret12");
            Do("type " + Home + "/Profile/newpass_txt secret34");
            Do("type " + Home + "/Profile/confirm_txt secret35");
            Do("call " + Home + "/Profile ProfileUpdate.UpdateData");
            // The confirmation is checked locally, before the old password is sent.
            Assert.Equal("Password and Confirm password must be same", TextAt(Home + "/Profile/errorMsg"));
            Do("call " + Home + "/Profile ProfileUpdate.closeErrorPanel");
            Do("type " + Home + "/Profile/oldpass_txt secret99");
            Do("type " + Home + "/Profile/confirm_txt secret34");
            Do("call " + Home + "/Profile ProfileUpdate.UpdateData");
            // A wrong old password is rejected by the server, and its status line is shown as the
            // message.
            RunUntil(() => TextAt(Home + "/Profile/errorMsg") == "HTTP/1.1 401 Unauthorized");
            Do("call " + Home + "/Profile ProfileUpdate.closeErrorPanel");
            Do("type " + Home + "/Profile/oldpass_txt secret12");
            Do("call " + Home + "/Profile ProfileUpdate.UpdateData");
            // With the right old password and a matching confirmation, the edit panel closes.
            RunUntil(() => At(Home + "/Profile/EditPanel") == null);
        }

        [Fact]
        public void SoundAndMusicSettingsStayOffAndTheOfflineBannerFollowsTheNetwork()
        {
            Open();
            Do("call DataManager MusicManager.set_IsSound 0");
            Do("call DataManager MusicManager.set_IsMusic 0");
            session.Quit();
            EngineLoop.Reset();
            Open();
            // Sound and music stay off across the restart, while vibration keeps its value of 1.
            Assert.Equal((0, 0, 1), (MusicManager.Instance.IsSound, MusicManager.Instance.IsMusic, MusicManager.Instance.IsVibration));

            try
            {
                // Losing the network shows the offline window within a tenth of a second;
                // reachability is restored in finally so later tests are not left offline.
                Application.internetReachability = NetworkReachability.NotReachable;
                Run(0.1f);
                Assert.NotNull(At("TeenPatti/CheckInternetwin"));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            Run(0.1f);
            Assert.Null(At("TeenPatti/CheckInternetwin"));
        }

        [Fact]
        public void TeenPattiOpensFromTheHubAndGoesBack()
        {
            Open("hub");
            GlobalGameManager hub = GlobalGameManager.instance;
            Do("call GlobalGameManager GlobalGameManager.LoadTeenpatti");
            Run(0.1f);
            Assert.Equal("teenpatti", SceneManager.GetActiveScene().name);
            // The hub's GlobalGameManager survives loading the Teen Patti scene as the same
            // instance, and the hub's main menu is gone.
            Assert.Same(hub, GlobalGameManager.instance);
            Assert.Null(At("MainMenu(Clone)"));
            LogIn("asha@example.com", "asha1234");

            Do("call " + Home + " HomeScreenManager.ExitGame");
            Run(0.1f);
            Assert.Equal("hub", SceneManager.GetActiveScene().name);
            // Back in the hub there is still exactly one GlobalGameManager, the test socket object
            // has been removed, and the main menu is shown again.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GlobalGameManager>());
            Assert.Null(At("TestSocketIO"));
            Assert.NotNull(At("MainMenu(Clone)/Layer1/MAIN_MENU"));
        }
    }
}
