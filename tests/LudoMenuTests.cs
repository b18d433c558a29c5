/*
 * Drives the Ludo menu screens end to end inside the engine harness. Each fact signs a player in
 * through the login and OTP screens, then taps buttons, types into fields and checks three things:
 * on-screen text, the global game manager's data and the server's own records. The helpers build
 * on each other: Do sends one command to the session and fails on refusal, Press and Back wait out
 * the button lock first, and Ok and NoNetwork check and dismiss the message popup. Post, Api and
 * Account call the server directly over HTTP. Server output lines are queued so SmsAfter can read
 * the OTP and password texts, and console output is captured so Logged can confirm native calls.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>Ludo's menu jobs (LA10-LA26), played through the ludo scene after signing in; seeded players are 9000000001-3.</summary>
    public class LudoMenuTests : Engine
    {
        /// <summary>
        /// Scene-hierarchy paths for GameObject.Find: screens are instantiated as clones under
        /// Layer1 of the main menu and message popups under Layer3, so every path spells out the
        /// "(Clone)" suffix; Home is the nested MainMenu clone inside Layer1, not the root.
        /// </summary>
        const string Menu = "MainMenu(Clone)", L1 = Menu + "/Layer1/", Home = L1 + "MainMenu(Clone)", Popup = Menu + "/Layer3/Message(Clone)";
        const string Login = L1 + "Registration(Clone)/Login(Clone)", Otp = L1 + "Registration(Clone)/OTP_Verification(Clone)";
        /// <summary>
        /// Mobile numbers of the first and third seeded players; their fixed balances, history and
        /// passwords are asserted literally, so facts that spend from a seeded wallet read the
        /// starting amount from the server first and assert only the change.
        /// </summary>
        const string Asha = "9000000001", Meera = "9000000003";
        /// <summary>
        /// One HttpClient shared by every direct server call; callers block on .Result, so each
        /// call finishes before the next step runs.
        /// </summary>
        static readonly HttpClient http = new HttpClient();
        /// <summary>
        /// Qualified as System.Random because UnityEngine also defines Random; it only supplies
        /// digits for fresh mobile numbers.
        /// </summary>
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// A concurrent queue because server output is pushed from the event handler, which need
        /// not run on the test's thread.
        /// </summary>
        readonly ConcurrentQueue<string> serverLog = new ConcurrentQueue<string>();
        /// <summary>
        /// Captures everything written to the console during one fact; Logged searches the whole
        /// text, so a line logged at any earlier step still counts.
        /// </summary>
        readonly StringWriter engineLog = new StringWriter();
        /// <summary>
        /// The console writer in place before the constructor redirects it, kept so Dispose can put
        /// it back.
        /// </summary>
        readonly TextWriter console = Console.Out;
        /// <summary>
        /// Set by SignIn through Start; Do and every helper built on it need SignIn to have run
        /// first.
        /// </summary>
        GamesHost.Session session;

        /// <summary>
        /// xUnit builds a new instance for each fact, so each fact gets its own server queue and
        /// console buffer.
        /// </summary>
        public LudoMenuTests()
        {
            // The server is made to run before any fact touches it, and each of its output lines
            // is pushed into serverLog for SmsAfter to search.
            GamesHost.ServerStandIn.EnsureRunning();
            GamesHost.ServerStandIn.OutputLine += serverLog.Enqueue;
            // Console.SetOut is process-wide, so the writer is synchronized to accept lines from
            // several threads into the one buffer.
            Console.SetOut(TextWriter.Synchronized(engineLog));
        }

        /// <summary>
        /// Undoes the constructor in reverse: it unsubscribes so a finished fact's queue stops
        /// filling, then restores the console before the base cleanup runs.
        /// </summary>
        public override void Dispose()
        {
            GamesHost.ServerStandIn.OutputLine -= serverLog.Enqueue;
            Console.SetOut(console);
            base.Dispose();
        }

        /// <summary>
        /// GameObject.Find only returns active objects, so Shown is false for a hidden screen; the
        /// facts use transform.Find when an object may be inactive.
        /// </summary>
        static bool Shown(string path) { return GameObject.Find(path) != null; }
        static GameObject At(string path) { return GameObject.Find(path); }
        /// <summary>
        /// Throws when the path is missing or carries no Text component, which fails the fact at
        /// that step.
        /// </summary>
        static string TextAt(string path) { return At(path).GetComponent<Text>().text; }
        /// <summary>
        /// Reads the named child's Text under each direct child of the container, in sibling order,
        /// so the array follows the displayed row order; the child name may be a nested path such
        /// as "matces/status".
        /// </summary>
        static string[] Texts(string container, string child) { return At(container).transform.Cast<Transform>().Select(row => row.Find(child).GetComponent<Text>().text).ToArray(); }
        /// <summary>
        /// Balances in these details are strings such as coins "50", so facts compare them with
        /// string-built expected values.
        /// </summary>
        static PlayerPersonalDetails Details() { return GlobalGameManager.instance.GetPlayerPersonalDetails(); }
        /// <summary>
        /// A plain substring test over the whole captured log, used to confirm native calls such as
        /// toasts, quitting or vibration.
        /// </summary>
        bool Logged(string line) { return engineLog.ToString().Contains(line); }

        /// <summary>
        /// The command itself is the assertion message, so a refused command names itself in the
        /// failure.
        /// </summary>
        void Do(string command) { Assert.True(session.Execute(command), command); }
        /// <summary>A tap once the half-second button lock of the last tap or screen change is over.</summary>
        void Press(string path, string call) { Run(0.6f); Do("call " + path + " " + call); }
        /// <summary>The device's back key, once the button lock is over.</summary>
        void Back() { Run(0.6f); Input.PressKey(KeyCode.Escape); }
        /// <summary>
        /// Typing is not a tap, so it does not wait for the button lock.
        /// </summary>
        void Type(string path, string text) { Do("type " + path + " " + text); }
        /// <summary>
        /// Waits for the popup's ok button, demands the exact message, waits past the lock and taps
        /// ok. Every message popup is expected at the one Layer3 Message(Clone) path.
        /// </summary>
        void Ok(string message)
        {
            RunUntil(() => Shown(Popup + "/okButton"));
            Assert.Equal(message, TextAt(Popup + "/messageText"));
            Run(0.6f);
            Do("click " + Popup + "/okButton");
        }
        /// <summary>A main-menu button (MenuHandller's event) and the screen it opens.</summary>
        void Open(string eventName, string screen)
        {
            Press(Home, "MenuHandller.OnClickOnButton " + eventName);
            RunUntil(() => Shown(L1 + screen + "(Clone)"));
            Run(0.1f);
        }

        /// <summary>The action with the server of GAME_URLS[index] out of reach (the request fails as with no network).</summary>
        static void Unreachable(int index, Action action)
        {
            string url = Ludo.GameConstant.GAME_URLS[index];
            Ludo.GameConstant.GAME_URLS[index] = "http://127.0.0.1:1/";
            try { action(); }
            finally { Ludo.GameConstant.GAME_URLS[index] = url; }
        }
        /// <summary>
        /// Like Ok, but only the start of the message is checked, since the popup text continues
        /// past that prefix.
        /// </summary>
        void NoNetwork()
        {
            RunUntil(() => Shown(Popup + "/okButton"));
            Assert.StartsWith("Internet connection not available", TextAt(Popup + "/messageText"));
            Run(0.6f);
            Do("click " + Popup + "/okButton");
        }

        /// <summary>
        /// Serializes the anonymous object to JSON, sends it to the URL as mapped by
        /// HostMap.Rewrite, blocks for the reply and parses it as a JSON object, so a non-JSON
        /// reply throws.
        /// </summary>
        static JObject Post(string url, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return JObject.Parse(http.PostAsync(HostMap.Rewrite(url), content).Result.Content.ReadAsStringAsync().Result);
        }
        static JObject Api(string path, object body) { return Post("https://node.cardgameserver.example/" + path, body); }
        /// <summary>
        /// Logs in with the mobile number in the email field and LoginType "phone", returning the
        /// "result" object; facts read server-side fields from it such as mainWallet, winWallet,
        /// name, referalCode and userId, and each call is a fresh login.
        /// </summary>
        static JToken Account(string mobile, string password) { return Api("login", new { email = mobile, password, LoginType = "phone", deviceId = SystemInfo.deviceUniqueIdentifier })["result"]; }

        /// <summary>
        /// Clears the queue before running the action so an older SMS to the same number cannot
        /// match. It then runs until a line starting with "SMS to &lt;mobile&gt;: " arrives and
        /// returns that whole line; the predicate stores the line as a side effect.
        /// </summary>
        string SmsAfter(string mobile, Action action)
        {
            serverLog.Clear();
            action();
            string line = null;
            RunUntil(() => (line = serverLog.FirstOrDefault(l => l.StartsWith("SMS to " + mobile + ": "))) != null);
            return line;
        }

        /// <summary>A player made and verified on another phone; the password.</summary>
        string NewPlayer(string name, out string mobile)
        {
            // "8" plus a number from Next(100000000, 999999999), whose upper bound is exclusive,
            // gives a ten-digit number from 8100000000 to 8999999998; for example, 123456789
            // yields "8123456789". The leading 8 keeps it apart from the seeded 9-prefixed
            // numbers.
            string number = mobile = "8" + random.Next(100000000, 999999999);
            // Signing up makes the server send one SMS that carries both the OTP and the password.
            string sms = SmsAfter(number, () => Api("signUp", new { name, mobile = number }));
            // Verifies the account with the OTP from that SMS; if the pattern were absent,
            // Groups[1].Value would be an empty string.
            Api("OtpVerify", new { mobile = number, otp = Regex.Match(sms, @"OTP is (\d+)").Groups[1].Value });
            return Regex.Match(sms, @"password is (\d+)").Groups[1].Value;
        }

        /// <summary>Starts Ludo and signs in on the Login screen with the OTP of the SMS; the main menu is up.</summary>
        void SignIn(string mobile, string password)
        {
            // A fresh start shows the authorization-failed popup, and it has to be dismissed
            // before the login fields are filled.
            session = Start("ludo");
            Ok("Authorization failed Data not found please login again to continue.");
            Type(Login + "/Bg/Mobile", mobile);
            Type(Login + "/Bg/Password", password);
            // The submit tap runs inside SmsAfter, so the queue is cleared before the tap that
            // triggers the OTP message.
            string sms = SmsAfter(mobile, () => { Run(0.6f); Do("click " + Login + "/Submit"); });
            RunUntil(() => Shown(Otp));
            Run(0.1f);
            // Each OTP digit becomes one keypad tap; an OTP of 4821 clicks Keypad/4, Keypad/8,
            // Keypad/2 and Keypad/1 in that order.
            foreach (char digit in Regex.Match(sms, @"OTP is (\d+)").Groups[1].Value) Do("click " + Otp + "/Keypad/" + digit);
            Run(0.6f);
            Do("click " + Otp + "/Submit");
            // Waits until registration is gone, the header shows a user name and the fetching
            // overlay has closed, so the facts read loaded data rather than blanks.
            RunUntil(() => Shown(Home) && !Shown(L1 + "Registration(Clone)") && TextAt(Home + "/userNameText") != "" && !Shown(Menu + "/Layer2/FetchingData(Clone)"));
        }

        /// <summary>The profile menu: through the profile screen's back button.</summary>
        void OpenProfileMenu()
        {
            // The profile menu has no main-menu button here; it is reached through the back button
            // of the profile screen.
            Open("profile", "Profile");
            Press(L1 + "Profile(Clone)", "ProfileManager.OnClickOnButton back");
            RunUntil(() => Shown(L1 + "PlayerProfileMenu(Clone)"));
        }

        [Fact]
        public void LA10_HeaderGameModesSideMenuBackKeyAndTheVerificationGate()
        {
            SignIn(Meera, "secret3");
            Assert.Equal(("Meera", "50", "meera@mail.example"), (TextAt(Home + "/userNameText"), TextAt(Home + "/currentBalanceText"), TextAt(Home + "/EmailText")));
            Assert.Equal("user", At(Home + "/userImage").GetComponent<Image>().sprite.name);
            // transform.Find is used because the dice object is checked again after it turns
            // inactive, when GameObject.Find would no longer see it.
            GameObject dice = At(Home).transform.Find("Animations/Dice").gameObject;
            Assert.True(dice.activeSelf);
            // Polls up to 90 times at 0.05 s, about 4.5 s in all, and passes once the dice
            // animation object has turned inactive at least once.
            Assert.Contains(Enumerable.Range(0, 90), _ => { Run(0.05f); return !dice.activeSelf; });

            // The first tap opens the side menu; after 0.4 s its backdrop image is enabled and the
            // sliding panel rests at x = 0.
            Press(Home, "MenuHandller.OnClickOnButton SideMenu");
            Run(0.4f);
            Assert.True(At(Home + "/SideMenuTransform").GetComponent<Image>().enabled);
            Assert.Equal(0f, At(Home + "/LocalSlideMenu").transform.localPosition.x);
            // The reference is kept because the menu goes inactive on close, and Find would then
            // return null.
            GameObject sideMenu = At(Home + "/SideMenuTransform");
            Press(Home, "MenuHandller.OnClickOnButton SideMenu");
            Run(0.1f);
            // Closing animates: the menu is still active 0.1 s after the tap and inactive by 0.4
            // s.
            Assert.True(sideMenu.activeSelf);
            Run(0.3f);
            Assert.False(sideMenu.activeSelf);

            Open("quick_play", "ColorSelection");
            // Quick play sets an online match in quick mode before the colour screen is left with
            // the back key.
            Assert.Equal((GameMode.ONLINE, true), (GlobalGameManager.instance.GetMatchDetails().gameMode, GlobalGameManager.instance.GetMatchDetails().isQuickMode));
            RunUntil(() => !Shown(Menu + "/Layer4/LoadingScreen(Clone)"));
            Back();
            RunUntil(() => Shown(Home));
            Open("offline", "OfflineColorSelection");
            Assert.Equal(GameMode.OFFLINE, GlobalGameManager.instance.GetMatchDetails().gameMode);
            Back();
            RunUntil(() => Shown(Home));
            // The back key on the home screen asks for exit confirmation; "yes" is checked through
            // the logged Application.Quit, and the scene keeps running for the rest of the fact.
            Back();
            RunUntil(() => Shown(Popup + "/yesButton"));
            Assert.Equal("Are you sure you want to exit?", TextAt(Popup + "/messageText"));
            Run(0.6f);
            Do("click " + Popup + "/yesButton");
            Assert.True(Logged("[native] Application.Quit"));

            // After logout the header reads "Guest", and both the online button and the Request
            // button send a guest to the login screen.
            OpenProfileMenu();
            Press(L1 + "PlayerProfileMenu(Clone)", "PlayerProfileMenuHandller.OnClickOnButton logout");
            RunUntil(() => Shown(Popup + "/yesButton"));
            Run(0.6f);
            Do("click " + Popup + "/yesButton");
            RunUntil(() => Shown(Home) && TextAt(Home + "/userNameText") == "Guest");
            Press(Home, "MenuHandller.OnClickOnButton online");
            RunUntil(() => Shown(Login));
            // Calls ShowScreen directly to return from the login screen to the main menu.
            Do("call " + Menu + " MainMenuController.ShowScreen MainMenu");
            RunUntil(() => Shown(Home));
            Press(Home, "MenuHandller.OnClickOnButton Request");
            RunUntil(() => Shown(Login));
            Run(0.6f);
            // Checks that the Request tap did not leave the MainMenu scene and that
            // Request_show_window stayed false.
            Assert.Equal((GameScenes.MainMenu, false), (GlobalGameManager.instance.GetSceneName(), GlobalGameManager.instance.Request_show_window));
        }

        [Fact]
        public void LA11_ProfileSummaryAndEditWithItsChecks()
        {
            // A fresh player, so editing the name, email and avatar leaves the seeded accounts
            // untouched; a new player's balance reads "0Rs".
            string password = NewPlayer("Kavya", out string mobile);
            SignIn(mobile, password);
            Open("profile", "Profile");
            string profile = L1 + "Profile(Clone)", edit = profile + "/Edit";
            Assert.Equal(("Kavya", mobile, "0Rs"), (TextAt(profile + "/Username"), TextAt(profile + "/mobile_no"), TextAt(profile + "/balance")));
            // The stat labels carry trailing spaces exactly as rendered.
            Assert.Equal(new[] { "Total Games ", "Total Wins ", "Total Lose " }, Texts(profile + "/container", "ID"));
            Assert.Equal("Kavya", At(edit + "/userNameFiled").GetComponent<InputField>().text);

            // The chosen avatar and the new name are only saved by the later updateProfile tap.
            Press(edit, "PlayerProfilleManager.OnClickOnButton changePhoto");
            Do("call " + edit + " PlayerProfilleManager.OnClickOnAvatar " + edit + "/avatarsPopUP/avatar2");
            Type(edit + "/userNameFiled", "Kavya Rao");
            Type(edit + "/emailidField", "kavya.mail");
            // An email without "@" is rejected with a toast and no success popup; the valid
            // address then goes through.
            Press(edit, "PlayerProfilleManager.OnClickOnButton updateProfile");
            Assert.True(Logged("[native] showToastMessage: Please enter valid emailId"));
            Type(edit + "/emailidField", "kavya@mail.example");
            Press(edit, "PlayerProfilleManager.OnClickOnButton updateProfile");
            Ok("Profile updated successfully");
            // Logs in afresh to confirm the server stored the new name and email.
            Assert.Equal(("Kavya Rao", "kavya@mail.example"), ((string)Account(mobile, password)["name"], (string)Account(mobile, password)["emailId"]));
            // Locally, the user name, the progress data's picture and the global profile sprite
            // all switch to avatar2.
            Assert.Equal(("Kavya Rao", "avatar2", "avatar2"), (Details().userName, GlobalGameManager.instance.GetPlayerProgressData().profilePicture, GlobalGameManager.userProfileSprite.name));
            // The progress record is polled until the server's playerProgress JSON string holds
            // the new picture.
            RunUntil(() => ((string)Api("getplayerProgress", new { userId = GlobalGameManager.USER_ID })["result"]["playerProgress"]).Contains("\"profilePicture\":\"avatar2\""));
        }

        [Fact]
        public void LA12_ProfileMenuChangesThePassword()
        {
            string password = NewPlayer("Rohan", out string mobile);
            SignIn(mobile, password);
            OpenProfileMenu();
            string menu = L1 + "PlayerProfileMenu(Clone)";
            Press(menu, "PlayerProfileMenuHandller.OnClickOnButton changePassword");
            Assert.True(Shown(menu + "/changePasswordPopUp"));
            // The steps run in order: confirm differing from new gives a toast; a matching confirm
            // with a wrong old password gets the server's refusal; the real old password succeeds.
            Type(menu + "/oldPassowordField", "000000");
            Type(menu + "/newPassordField", "ludo1234");
            Type(menu + "/confirmPasswordField", "ludo12345");
            Press(menu, "PlayerProfileMenuHandller.OnClickOnButton submitChangePassword");
            Assert.True(Logged("[native] showToastMessage: Old and new password does not matched."));
            Type(menu + "/confirmPasswordField", "ludo1234");
            Press(menu, "PlayerProfileMenuHandller.OnClickOnButton submitChangePassword");
            Ok("Old password is incorrect");
            Type(menu + "/oldPassowordField", password);
            Press(menu, "PlayerProfileMenuHandller.OnClickOnButton submitChangePassword");
            Ok("Password changed successfully");
            Assert.False(Shown(menu + "/changePasswordPopUp"));
            // After success, the popup closes, the local details hold the new password and the
            // server accepts it at login.
            Assert.Equal("ludo1234", Details().password);
            Assert.Equal(mobile, (string)Account(mobile, "ludo1234")["mobile"]);
        }

        [Fact]
        public void LA13_WalletAddsMoneyThroughThePaymentPageAndWithdrawsWinnings()
        {
            SignIn(Asha, "secret1");
            // Starting wallet amounts come from the server so the later checks are relative to
            // them.
            int main = (int)Account(Asha, "secret1")["mainWallet"], win = (int)Account(Asha, "secret1")["winWallet"];
            Open("wallet", "PayoutManagement");
            string wallet = L1 + "PayoutManagement(Clone)/walletScreen";
            Press(L1 + "PayoutManagement(Clone)", "PayoutManagementScript.ShowWallet true");
            RunUntil(() => !Shown(Menu + "/Layer4/LoadingScreen(Clone)"));
            // The deposit minimum is 30, so 20 only raises a toast, while 50 opens the payment
            // page in a web view carrying the amount.
            Assert.Equal(("Minimum amount to deposit is 30", "" + main), (TextAt(wallet + "/AddMoney/Desc"), TextAt(wallet + "/mainWallet")));
            Type(wallet + "/AddMoney/Amount", "20");
            Press(wallet, "WalletManager.OnClickOnButton submitAddMoney");
            Assert.True(Logged("[native] showToastMessage: Minimum amount to deposit is 30"));
            Type(wallet + "/AddMoney/Amount", "50");
            Press(wallet, "WalletManager.OnClickOnButton submitAddMoney");
            Assert.Matches(@"\[native\] OpenWebView: https://payment\.example/Register/pay/A\d+/501/50/false", engineLog.ToString());
            // Backing out closes the web view and hides the wallet screen; the coins then settle
            // to main plus winnings, so main 100 and win 200 give "300".
            Press(wallet, "WalletManager.OnClickOnButton back");
            Assert.True(Logged("[native] CloseWebView"));
            Assert.False(At(L1 + "PayoutManagement(Clone)").transform.Find("walletScreen").gameObject.activeSelf);
            RunUntil(() => Details().coins == "" + (main + win));

            Press(L1 + "PayoutManagement(Clone)", "PayoutManagementScript.ShowWallet true");
            Press(wallet, "WalletManager.OnClickOnButton withdrawMoney");
            // Only the win wallet can be withdrawn; a withdrawal of 100 lowers it by 100 both on
            // the server and in the local details.
            Assert.Equal("Withdrawable Amount : " + win, TextAt(wallet + "/WithdrawMoney/CurrentBalance"));
            Type(wallet + "/WithdrawMoney/Amount", "100");
            Press(wallet, "WalletManager.OnClickOnButton submitWithdrawMoney");
            Ok("Withdraw request is sent, amount will be credited to your account within 2 or 3 working days");
            Assert.Equal(win - 100, (int)Account(Asha, "secret1")["winWallet"]);
            RunUntil(() => Details().winWallet == "" + (win - 100));
        }

        [Fact]
        public void LA14_ACouponCreditsTheMainWalletOnceAndWithdrawingWaitsForKyc()
        {
            // A fresh player is needed because a coupon credits an account once; a new player
            // starts with an empty wallet.
            string password = NewPlayer("Isha", out string mobile);
            SignIn(mobile, password);
            Open("wallet", "PayoutManagement");
            string payout = L1 + "PayoutManagement(Clone)", wallet = payout + "/walletScreen";
            Press(payout, "PayoutManagementScript.ShowWallet true");
            Type(wallet + "/AddMoney/Coupon", "NOPE");
            Press(wallet, "WalletManager.checkCoupan " + wallet + "/AddMoney/Coupon");
            // An unknown code and a second use of a redeemed code get the same rejection; the
            // first valid use sets the main wallet and the coins to "50".
            Ok("Plz Enter Valid Coupon Code");
            Type(wallet + "/AddMoney/Coupon", "ludo50");
            Press(wallet, "WalletManager.checkCoupan " + wallet + "/AddMoney/Coupon");
            Ok("You got 50 rupees coupon. Check your main wallet.");
            RunUntil(() => Details().mainWallet == "50" && Details().coins == "50");
            Press(wallet, "WalletManager.checkCoupan " + wallet + "/AddMoney/Coupon");
            Ok("Plz Enter Valid Coupon Code");

            // Without approved KYC, withdrawing asks to fill the KYC details; "yes" opens the KYC
            // screen and the back key returns to payout.
            Press(wallet, "WalletManager.OnClickOnButton withdrawMoney");
            RunUntil(() => Shown(Popup + "/yesButton"));
            Assert.Equal("Your KYC is not approved yet, please make sure your KYC details are filled", TextAt(Popup + "/messageText"));
            Run(0.6f);
            Do("click " + Popup + "/yesButton");
            RunUntil(() => Shown(L1 + "KYC(Clone)"));
            Back();
            RunUntil(() => Shown(payout));
            Press(payout, "RedeemManager.OnClickOnButton back");
            // Leaving payout returns home, where the header balance shows the 50 credited by the
            // coupon.
            RunUntil(() => Shown(Home) && TextAt(Home + "/currentBalanceText") == "50");
        }

        [Fact]
        public void LA15_RedeemToTheBankWithTheStoredKycDetailsThenToPaytm()
        {
            SignIn(Asha, "secret1");
            int win = (int)Account(Asha, "secret1")["winWallet"];
            string payout = L1 + "PayoutManagement(Clone)", bank = payout + "/BanktransferScreen";
            // With that server entry replaced, opening payout still shows the screen plus the
            // no-network popup, and its back button still leads home.
            Unreachable(8, () => { Open("payout", "PayoutManagement"); NoNetwork(); });
            Press(payout, "RedeemManager.OnClickOnButton back");
            RunUntil(() => Shown(Home));
            Open("payout", "PayoutManagement");
            RunUntil(() => !Shown(Menu + "/Layer4/LoadingScreen(Clone)"));
            // On a normal open, the withdrawal screen's balance matches the local coins.
            Assert.Equal(Details().coins, TextAt(payout + "/WithdrawalScreen/Balance"));
            Press(payout, "RedeemManager.OnClickOnButton bankTransfer");
            string[] fields = { "HolderName", "AccountNumber", "BankName", "Ifsc" };
            // The bank form arrives filled from the player's stored KYC data.
            Assert.Equal(new[] { "Asha Rao", "123456789012", "State Bank", "SBIN0001234" }, fields.Select(f => At(bank + "/" + f).GetComponent<InputField>().text));
            Type(bank + "/Amount", "50");
            Press(payout, "RedeemManager.OnClickOnButton BankWithdraw");
            // Bank withdrawals must lie between 100 and the current coins, so 50 is refused with
            // the live coins in the message.
            Ok("Withdraw amount should be in between 100 to " + Details().coins);
            Type(bank + "/Amount", "100");
            Press(payout, "RedeemManager.OnClickOnButton BankWithdraw");
            Ok("Amount withdrawal successfuly.");
            // A bank withdrawal of 100 returns home once the win wallet is 100 lower.
            RunUntil(() => Shown(Home) && Details().winWallet == "" + (win - 100));

            Open("payout", "PayoutManagement");
            Press(payout, "RedeemManager.OnClickOnButton Paytm");
            Type(payout + "/PaytmScreen/Amount", "60");
            // A five-digit mobile is refused; with the player's own number, the 60 goes through,
            // leaving the win wallet 160 below its start.
            Type(payout + "/PaytmScreen/Mobile", "98765");
            Press(payout, "RedeemManager.OnClickOnButton PaytmWithdraw");
            Ok("Please enter valid mobile number which is linked with Paytm.");
            Type(payout + "/PaytmScreen/Mobile", Asha);
            Press(payout, "RedeemManager.OnClickOnButton PaytmWithdraw");
            Ok("Amount withdrawal successfuly.");
            RunUntil(() => Shown(Home) && Details().winWallet == "" + (win - 160));
        }

        [Fact]
        public void LA16_TransactionHistoryListsGamesCreditsAndPaymentsNewestFirst()
        {
            SignIn(Asha, "secret1");
            OpenProfileMenu();
            Press(L1 + "PlayerProfileMenu(Clone)", "PlayerProfileMenuHandller.OnClickOnButton transactions");
            string screen = L1 + "TransactionHistory(Clone)", rows = screen + "/historyScreen/historyContainer";
            // Waits for rows because the list fills after a server reply.
            RunUntil(() => Shown(rows) && At(rows).transform.childCount > 0);
            Assert.DoesNotContain("", Texts(rows, "Amount"));
            // Every one of the seven transaction kinds appears among the row headers; no row has
            // an empty amount.
            Assert.Subset(Texts(rows, "Header_small").ToHashSet(), new[] { "Game Win", "Game Lost", "Spin Wheel", "Welcome bonus", "Refer and earn", "Added by online payment", "Game Withdrawal" }.ToHashSet());
            int row = Array.IndexOf(Texts(rows, "Amount"), "+80");
            Assert.Equal(("Game Win", "Today"), (Texts(rows, "Header_small")[row], Texts(rows, "Date")[row]));
            // Rows are tapped through onClick.Invoke, so no button-lock wait applies.
            At(rows).transform.GetChild(row).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(("+80", "Game Win", "Asha"), (TextAt(screen + "/viewTransactionScreen/RechargeHistoryElement/Image/Amount"),
                TextAt(screen + "/viewTransactionScreen/RechargeHistoryElement/Header_small"), TextAt(screen + "/viewTransactionScreen/RechargeHistoryElement_profile/Header_")));
            // The same Image component is reused by every detail view; a debit row sets the red
            // sprite, and reopening the credit row must restore the first sprite.
            Image background = At(screen + "/viewTransactionScreen/RechargeHistoryElement/Image").GetComponent<Image>();
            Sprite credit = background.sprite;
            Press(screen, "TransactionRecord.OnClickOnButton closeView");
            At(rows).transform.GetChild(Array.FindIndex(Texts(rows, "Amount"), amount => amount.StartsWith("-"))).GetComponent<Button>().onClick.Invoke();
            Assert.Same(At(screen).GetComponent<Ludo.TransactionRecord>().view_red_sprite, background.sprite);
            Press(screen, "TransactionRecord.OnClickOnButton closeView");
            At(rows).transform.GetChild(row).GetComponent<Button>().onClick.Invoke();
            Assert.Same(credit, background.sprite);
        }

        [Fact]
        public void LA16_ANewPlayersEmptyHistorySaysSoAndLeavesNoOverlay()
        {
            string password = NewPlayer("Tara", out string mobile);
            SignIn(mobile, password);
            OpenProfileMenu();
            Press(L1 + "PlayerProfileMenu(Clone)", "PlayerProfileMenuHandller.OnClickOnButton transactions");
            // An empty history shows "No record found" and ends on the payout screen with no
            // fetching overlay left behind.
            Ok("No record found");
            RunUntil(() => Shown(L1 + "PayoutManagement(Clone)"));
            Assert.False(Shown(Menu + "/Layer2/FetchingData(Clone)"));
        }

        [Fact]
        public void LA17_ReferralEarnings()
        {
            SignIn(Asha, "secret1");
            OpenProfileMenu();
            Press(L1 + "PlayerProfileMenu(Clone)", "PlayerProfileMenuHandller.OnClickOnButton referRecord");
            string rows = L1 + "RefferRecord(Clone)/refferRecordScreen/historyContainer";
            // Exactly five rows: the player's own signup bonus, then a Register and a Playgame row
            // for each of two referred players.
            RunUntil(() => Shown(rows) && At(rows).transform.childCount == 5);
            Assert.Equal(new[] { "My SignUp Bonus", "Register", "Playgame", "Register", "Playgame" }, Texts(rows, "matces/status"));
            Assert.Equal(new[] { "Asha", "Ravi", "Ravi", "Meera", "Meera" }, Texts(rows, "player"));
            Assert.Equal(new[] { "+25", "+50", "+10", "+50", "+10" }, Texts(rows, "Amount"));
            // Row 2's match count reads "2" and row 4 is numbered "5".
            Assert.Equal(("2", "5"), (Texts(rows, "matces")[2], Texts(rows, "no")[4]));
            Press(L1 + "RefferRecord(Clone)", "ReferRecord.OnClickOnButton close");
            RunUntil(() => Shown(L1 + "PlayerProfileMenu(Clone)"));
        }

        [Fact]
        public void LA17_ReferralsThatHaveNotPlayedYetAreListed()
        {
            string password = NewPlayer("Leela", out string mobile);
            string code = (string)Account(mobile, password)["referalCode"];
            // Two players sign up with the code through the API but are never verified or played
            // with.
            foreach (string name in new[] { "Kiran", "Nisha" }) Api("signUp", new { name, mobile = "8" + random.Next(100000000, 999999999), referalCode = code });
            SignIn(mobile, password);
            OpenProfileMenu();
            Press(L1 + "PlayerProfileMenu(Clone)", "PlayerProfileMenuHandller.OnClickOnButton referRecord");
            string rows = L1 + "RefferRecord(Clone)/refferRecordScreen/historyContainer";
            // Both referrals are listed anyway, in signup order and numbered 1 and 2.
            RunUntil(() => Shown(rows) && At(rows).transform.childCount == 2);
            Assert.Equal(new[] { "Kiran", "Nisha" }, Texts(rows, "player"));
            Assert.Equal(new[] { "1", "2" }, Texts(rows, "no"));
        }

        [Fact]
        public void LA18_LeaderboardByDayWeekAndMonth()
        {
            SignIn(Meera, "secret3");
            Open("leaderboard", "LeaderBoard");
            string board = L1 + "LeaderBoard(Clone)", rows = board + "/leadreBoardContainer";
            // Keeps only the three seeded names from the board, in the board's order, so other
            // players cannot change the comparison.
            string[] Seeded() { return Texts(rows, "Header_").Where(name => name == "Asha" || name == "Ravi" || name == "Meera").ToArray(); }
            // The day board ranks two seeded players; the week board reverses them, highlights its
            // tab with y_btn and shows 240 for the week's leader.
            RunUntil(() => Shown(rows) && Seeded().SequenceEqual(new[] { "Asha", "Ravi" }));
            Do("call " + board + " LeaderBoard.week_button_click");
            RunUntil(() => Seeded().SequenceEqual(new[] { "Ravi", "Asha" }));
            Assert.Equal(("240", "y_btn"), (Texts(rows, "Amount")[Array.IndexOf(Texts(rows, "Header_"), "Ravi")], At(board + "/week_btn").GetComponent<Image>().sprite.name));
            // Rank numbers run 1 to n with no gaps, whatever the number of rows.
            Assert.Equal(Enumerable.Range(1, At(rows).transform.childCount).Select(n => "" + n), Texts(rows, "no"));
            Do("call " + board + " LeaderBoard.month_button_click");
            RunUntil(() => Seeded().SequenceEqual(new[] { "Meera", "Ravi", "Asha" }));
            Assert.Equal(Enumerable.Range(1, At(rows).transform.childCount).Select(n => "" + n), Texts(rows, "no"));
            // With that server entry replaced, the day tab shows "Server response not found." and
            // the app returns home without the fetching overlay.
            Unreachable(20, () => { Do("call " + board + " LeaderBoard.day_button_click"); Ok("Server response not found."); });
            RunUntil(() => Shown(Home));
            Assert.False(Shown(Menu + "/Layer2/FetchingData(Clone)"));
        }

        [Fact]
        public void LA19_GameHistory()
        {
            SignIn(Asha, "secret1");
            Open("history", "History");
            string rows = L1 + "History(Clone)/historyScreen/historyContainer";
            // Exactly three games, in the server's order; the losing middle row's amount is
            // coloured red.
            RunUntil(() => Shown(rows) && At(rows).transform.childCount == 3);
            Assert.Equal(new[] { "+80", "-50", "+150" }, Texts(rows, "Amount"));
            Assert.Equal(new[] { "Classic", "Quick", "Classic" }, Texts(rows, "gameType"));
            Assert.Equal(new[] { "7001", "7002", "7003" }, Texts(rows, "tableId"));
            Assert.Equal(Color.red, At(rows).transform.GetChild(1).Find("Amount").GetComponent<Text>().color);
        }

        [Fact]
        public void LA20_SupportFeedback()
        {
            SignIn(Meera, "secret3");
            OpenProfileMenu();
            Press(L1 + "PlayerProfileMenu(Clone)", "PlayerProfileMenuHandller.OnClickOnButton support");
            string support = L1 + "Support(Clone)";
            RunUntil(() => Shown(support));
            Type(support + "/inputField", "Hi");
            Press(support, "SupportUiManager.OnClickOnButton submit");
            // "Hi" is under ten characters, so only a toast appears; the longer text is sent and
            // thanked.
            Assert.True(Logged("[native] showToastMessage: written text should be at lease 10 characters long"));
            Type(support + "/inputField", "The dice feels slow on my phone");
            Press(support, "SupportUiManager.OnClickOnButton submit");
            Ok("Thank you, we will get back to you soon");
        }

        [Fact]
        public void LA21_SoundBoardThemeAndTokenStyleAreKept()
        {
            SignIn(Meera, "secret3");
            Open("settings", "Settings");
            string settings = L1 + "Settings(Clone)";
            Assert.Equal("onSprite", At(settings + "/musicImage").GetComponent<Image>().sprite.name);
            // Turning music and sound effects off updates the icon and the settings data, and
            // stops the background music.
            Press(settings, "SettingsManager.OnClickOnButton music");
            Press(settings, "SettingsManager.OnClickOnButton sfx");
            Assert.Equal(("offSprite", false, false), (At(settings + "/musicImage").GetComponent<Image>().sprite.name,
                GlobalGameManager.instance.GetSettingsData().isMusicOn, GlobalGameManager.instance.GetSettingsData().isSfxOn));
            Assert.False(Ludo.SoundManager.instance.bgMusic.isPlaying);
            // Board 1, token 2 and theme 1 are picked; the picked theme's button is hidden.
            Do("call " + settings + " SettingsManager.OnSelectedBoard 1");
            Do("call " + settings + " SettingsManager.OnSelectedToken 2");
            Press(settings, "SettingsManager.OnClickOnButton themeSelect");
            Do("call " + settings + " SettingsManager.OnSelectTheme 1");
            Assert.False(At(settings + "/themeScreen").transform.Find("Theme1/Button").gameObject.activeSelf);
            // The first back leaves the theme screen for the settings screen; the second goes
            // home.
            Press(settings, "SettingsManager.OnClickOnButton back");
            Assert.True(Shown(settings + "/settingScreen"));
            Press(settings, "SettingsManager.OnClickOnButton back");
            RunUntil(() => Shown(Home));

            Open("settings", "Settings");
            // After reopening, PlayerPrefs hold the picks, the picked board and token buttons are
            // not interactable, and the sfx icon still shows off.
            Assert.Equal((1, 2), (PlayerPrefs.GetInt("themeNumber"), PlayerPrefs.GetInt("tokennumber")));
            Assert.False(At(settings + "/settingScreen/Board1").GetComponent<Button>().interactable);
            Assert.False(At(settings + "/settingScreen/Token2").GetComponent<Button>().interactable);
            Assert.Equal("offSprite", At(settings + "/sfxImage").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void LA22_GamePreferenceToggles()
        {
            SignIn(Meera, "secret3");
            Open("notification", "Notifications");
            string screen = L1 + "Notifications(Clone)";
            // Notification is tapped once (off); vibration twice, which turns it off and back on;
            // chat, online status and buddy requests once each (off); friends notifications are
            // left untouched and stay on.
            foreach (string button in new[] { "notificationButton", "vibrationButton", "vibrationButton", "gameChatButton", "OnlineStatus", "BuddyRequest" }) Do("click " + screen + "/" + button);
            // The saved PlayerPrefs JSON is read back to confirm each toggle was written.
            var settings = JsonUtility.FromJson<SettingsData>(PlayerPrefs.GetString("Settings"));
            Assert.Equal((false, true, false, false, false, true), (settings.notification, settings.vibration, settings.gameChat, settings.OnlineStatus, settings.BuddyRequest, settings.FriendsNotification));
            Assert.Equal(("offSprite", "onSprite"), (At(screen + "/notification").GetComponent<Image>().sprite.name, At(screen + "/vibration").GetComponent<Image>().sprite.name));
            // Turning vibration back on triggers a device vibrate.
            Assert.True(Logged("[native] Handheld.Vibrate"));
            Assert.False(At(screen).transform.Find("statusTick").gameObject.activeSelf);
            // The back button leads to LudoMenu(Clone), not Home, and the screen is reopened from
            // there.
            Do("click " + screen + "/BackButton");
            RunUntil(() => Shown(L1 + "LudoMenu(Clone)"));
            Press(L1 + "LudoMenu(Clone)", "MenuHandller.OnClickOnButton notification");
            RunUntil(() => Shown(screen));
            Run(0.1f);
            // ?. allows for an Image with no sprite, so the fact fails on the comparison rather
            // than with a null reference.
            Assert.Equal(("onSprite", "offSprite"), (At(screen + "/vibration").GetComponent<Image>().sprite?.name, At(screen + "/gameChat").GetComponent<Image>().sprite?.name));
        }

        [Fact]
        public void LA23_TheStoreTabsAndTheBuddyList()
        {
            SignIn(Meera, "secret3");
            Open("store", "AssetStore");
            string store = L1 + "AssetStore(Clone)";
            // Header and item labels are joined into one string so the whole gold tab is checked
            // at once.
            Assert.Equal("GOLD STORE: 1000 Gold, 5000 Gold, 20000 Gold", TextAt(store + "/Header") + ": " + string.Join(", ", Texts(store + "/Container", "Text")));
            Do("click " + store + "/GemSToreButton");
            Run(0.1f);
            // The gem tab swaps the header and the items and shows its button as tab_on.
            Assert.Equal("GEM STORE: 10 Gems, 50 Gems", TextAt(store + "/Header") + ": " + string.Join(", ", Texts(store + "/Container", "Text")));
            Assert.Equal("tab_on", At(store + "/GemSToreButton").GetComponent<Image>().sprite.name);
            Press(store, "VirtualStore.OnClickBackButton");
            // Leaving the store returns to LudoMenu(Clone), where the buddy button opens the buddy
            // list.
            RunUntil(() => Shown(L1 + "LudoMenu(Clone)"));
            Press(L1 + "LudoMenu(Clone)", "MenuHandller.OnClickOnButton buddy");
            RunUntil(() => Shown(L1 + "BuddyScreen(Clone)"));
            Run(0.1f);
            Assert.Equal(new[] { "Kabir", "Zara", "Ishaan" }, Texts(L1 + "BuddyScreen(Clone)/Container", "Text"));
            Assert.Equal("tab_on", At(L1 + "BuddyScreen(Clone)/BuddyButton").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void LA24_TheDailySpinPaysItsPrizeThenWaitsForItsCooldown()
        {
            string password = NewPlayer("Nikhil", out string mobile);
            SignIn(mobile, password);
            Open("spin", "SpinWheel");
            string wheel = L1 + "SpinWheel(Clone)";
            // Spinning waits until the prize list has been logged as received.
            RunUntil(() => Logged("GetSpinPrices response = "));
            Assert.Equal("Spin is available", TextAt(wheel + "/timerText"));
            // Seeding Unity's random generator makes the spin land on the same slot every run.
            UnityEngine.Random.InitState(2);
            Do("call " + wheel + " FortuneWheelScript.OnClickOnButton spin");
            // 7.5 s lets the wheel come to rest before its angle is read.
            Run(7.5f);
            Ludo.FortuneWheelScript spin = Ludo.FortuneWheelScript.instance;
            // Turns the wheel's resting angle into a slot index. With 8 slots (45° each), z = 90
            // gives (360 - 90) % 360 / 45 = 6, and z = 1 gives 359 / 45 ≈ 7.98, which rounds to 8
            // and wraps to slot 0 through the final % slots.
            int slots = spin.allPrize.Count, stoppedAt = (int)Math.Round((360 - spin.wheel.eulerAngles.z) % 360 / (360f / slots)) % slots;
            // The slot the wheel stopped on must be the slot the script picked, and that slot's
            // label must be the prize amount.
            Assert.Equal((spin.columnIndex, spin.allPrize[stoppedAt].text), (stoppedAt, "" + spin.amountWin));
            int prize = Ludo.FortuneWheelScript.instance.amountWin;
            // A zero prize has its own message.
            Assert.Equal(prize == 0 ? "Better Luck Next Time!" : "YOU WON " + prize + " Coins!", TextAt(wheel + "/message/popup/Text"));
            // Right after a spin, the cooldown counts down from just under 24 hours.
            Assert.StartsWith("Next spin in 23:59:5", TextAt(wheel + "/timerText"));
            // With the network marked unreachable, ok only shows a connection error and leaves the
            // prize popup open; reachability is restored in finally even if an assertion fails.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                Do("call " + wheel + " FortuneWheelScript.OnClickOnButton ok");
                Ok("Cannot connect to destination host");
                Assert.True(Shown(wheel + "/message/popup"));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
            // A second ok with the network back credits the prize to the main wallet, both locally
            // and on the server.
            Press(wheel, "FortuneWheelScript.OnClickOnButton ok");
            RunUntil(() => Shown(Home) && Details().mainWallet == "" + prize);
            Assert.Equal(prize, (int)Account(mobile, password)["mainWallet"]);

            Open("spin", "SpinWheel");
            // Reopening shows the cooldown, and a spin tap then brings no prize message.
            RunUntil(() => TextAt(wheel + "/timerText").StartsWith("Next spin in 23:59"));
            Do("call " + wheel + " FortuneWheelScript.OnClickOnButton spin");
            Run(7f);
            Assert.False(At(wheel).transform.Find("message").gameObject.activeSelf);
        }

        [Fact]
        public void LA25_TournamentsRegisterWithTheBalanceCheckShowWinnersAndPlay()
        {
            string password = NewPlayer("Arjun", out string mobile);
            string userId = Account(mobile, password)["userId"].ToString();
            // Redeems the coupon through the API so the player holds 50 before signing in.
            Api("getCoupons", new { userId, couponCode = "LUDO50" });
            const string tournamentUrl = "http://203.0.113.10:3003/";
            // Two tournaments are created: one with an entry fee of 500 that the player cannot
            // afford, and one with a fee of 10 that starts in an hour.
            Post(tournamentUrl + "admin/tournament", new { tournamentTitle = "Grand Cup", entryFee = 500, startsIn = 7200 });
            string cup = (string)Post(tournamentUrl + "admin/tournament", new { tournamentTitle = "Arjun Cup", entryFee = 10, startsIn = 3600 })["result"]["tournamentId"];
            SignIn(mobile, password);
            Open("tournament", "Tournament");
            string screen = L1 + "Tournament(Clone)", details = screen + "/tournamentDetailsPanel", list = screen + "/tournamentListPanel/container";
            // Waits for the named row, taps it and waits until the details panel shows that title
            // with no loading screen.
            void Choose(string title)
            {
                RunUntil(() => Shown(list) && Texts(list, "Name").Contains(title));
                int row = Array.IndexOf(Texts(list, "Name"), title);
                At(list).transform.GetChild(row).GetComponent<Button>().onClick.Invoke();
                RunUntil(() => Shown(details) && TextAt(details + "/Heading/Title") == title && !Shown(Menu + "/Layer4/LoadingScreen(Clone)"));
                Run(0.2f);
            }
            void Refresh()
            {
                // Counts the server-time replies already logged, then waits for one more, so the
                // refresh is known to have finished.
                int times = Regex.Matches(engineLog.ToString(), "GetServerTime response").Count;
                Do("call " + screen + " TournamentManager.refreshDetails");
                RunUntil(() => Regex.Matches(engineLog.ToString(), "GetServerTime response").Count > times && !Shown(Menu + "/Layer4/LoadingScreen(Clone)"));
                Run(0.3f);
            }
            // Waits for the button's label before tapping, because the label changes only after
            // the details reload.
            void Button(string label, string message)
            {
                RunUntil(() => TextAt(details + "/tournamentButton/Text") == label);
                Do("call " + screen + " TournamentManager.OnClickOnTournamentButton");
                Ok(message);
            }
            Choose("Grand Cup");
            // The 500 fee exceeds the 50 balance, so registering is refused.
            Button("Register", "You don't have sufficient balance to Register");
            Do("call " + screen + " TournamentManager.OnClickOnBackButton");
            Choose("Arjun Cup");
            Assert.Equal(("Entry Amount : 10.00", "Status : Registration"), (TextAt(details + "/Other/EntryAmt"), TextAt(details + "/tournamentStatusText")));
            Assert.StartsWith("Remaining Time : 00:59:5", TextAt(details + "/tournamentRemainingTimeText"));
            // Registering takes the 10 fee (coins 50 to 40) and unregistering returns it (back to
            // 50); the button label flips after each refresh.
            Button("Register", "Registration Success");
            Assert.Equal("40", Details().coins);
            Refresh();
            Button("UnRegister", "Successfully Unregistered");
            Assert.Equal("50", Details().coins);
            Refresh();
            Button("Register", "Registration Success");

            Do("call " + screen + " TournamentManager.OnClickOnBackButton");
            // A finished seeded tournament opens its winners popup in place of registration; next
            // shows the round 1 winners.
            Choose("Weekend Championship");
            Do("call " + screen + " TournamentManager.OnClickOnTournamentButton");
            string winners = screen + "/tournamentWinnerPopUp";
            RunUntil(() => Shown(winners));
            Run(0.1f);
            Assert.Equal(("Asha won this tournament", "Participants"), (TextAt(winners + "/TournamentWinner/Text"), TextAt(winners + "/Round/Text")));
            Assert.Equal(new[] { "Asha", "Ravi", "Meera", "Dev" }, Texts(winners + "/winnersListContainer", "Text"));
            Press(screen, "TournamentManager.OnClickOnButton next");
            Run(0.1f);
            Assert.Equal("Round 1 Winners: Asha, Ravi", TextAt(winners + "/Round/Text") + ": " + string.Join(", ", Texts(winners + "/winnersListContainer", "Text")));
            Do("call " + screen + " TournamentManager.OnClickOnBackButton");
            Choose("Arjun Cup");
            // Moving the start into the past turns the button to PLAY, which loads the InGame
            // scene.
            Post(tournamentUrl + "admin/tournament", new { tournamentId = cup, startsIn = -5 });
            Do("call " + screen + " TournamentManager.refreshDetails");
            RunUntil(() => TextAt(details + "/tournamentButton/Text") == "PLAY");
            Do("call " + screen + " TournamentManager.OnClickOnTournamentButton");
            RunUntil(() => GlobalGameManager.instance.GetSceneName() == GameScenes.InGame);
            Ludo.MatchDetails match = GlobalGameManager.instance.GetMatchDetails();
            // The match carries the tournament id as room id, four players, the entry and winning
            // amounts as strings, round 1 and blue.
            Assert.Equal((cup, 4, "10", "36", 1, Ludo.BoardColors.BLUE), (match.roomId, match.numberOfPlayers, match.entryAmount, match.winnigAmount, match.currentTournamentRound, match.userChoosenColor));
            Assert.InRange(float.Parse(match.remainingTime), 110f, 125f);
        }

        [Fact]
        public void LA25_ADecimalBalanceReadsTheSameWhereCommaIsTheDecimalSeparator()
        {
            string password = NewPlayer("Anu", out string mobile);
            string userId = Account(mobile, password)["userId"].ToString();
            Api("getCoupons", new { userId, couponCode = "LUDO50" });
            const string tournamentUrl = "http://203.0.113.10:3003/";
            // A fee of 10.5 is registered straight through the API, leaving 50 - 10.5 = 39.5.
            string cup = (string)Post(tournamentUrl + "admin/tournament", new { tournamentTitle = "Anu Cup", entryFee = 10.5, startsIn = 3600 })["result"]["tournamentId"];
            Post(tournamentUrl + "tournamentRegistration", new { userId, tournamentId = cup });
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the decimal separator is a comma, yet the balance must read "39.5" both
            // in the details and on screen; the culture is restored in finally.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                SignIn(mobile, password);
                Assert.Equal(("39.5", "39.5"), (Details().coins, TextAt(Home + "/currentBalanceText")));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LA26_HowToPlayShareTheReferralCodeAndLeaveForTheHub()
        {
            SignIn(Meera, "secret3");
            Open("howtoplay", "HowToPlay");
            string help = L1 + "HowToPlay(Clone)";
            // Next, Next and then Pre leave the guide on its second page, with the scrollbar at
            // 0.125.
            foreach (string page in new[] { "Next", "Next", "Pre" }) Press(help, "HotToPlayScript.OnClickOnButton " + page);
            Assert.Equal(0.125f, At(help + "/screenBar").GetComponent<Scrollbar>().value);
            Press(help, "HotToPlayScript.OnClickOnButton back");
            RunUntil(() => Shown(Home));
            // Sharing logs the player's referral code through the native share call.
            Press(Home, "MenuHandller.OnClickOnButton share");
            Assert.True(Logged("[native] ShareReferalCode: LUDO503"));
            // Leaving for the hub ends once a global-namespace MainMenuController exists and the
            // Ludo one is gone.
            Do("call " + Home + " MenuHandller.leave_to_rummy");
            RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuController>() != null);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Ludo.MainMenuController>());
        }
    }
}
