/*
 * Drives Ludo's sign-up, login, OTP, password reset, social login, device takeover, start-up
 * restore and logout through the ludo scene by clicking and typing at GameObject paths with
 * session.Execute. The constructor subscribes to the server's printed output. SmsAfter clears that
 * queue, runs an action and waits for the first line addressed to a mobile, and OtpIn and
 * PasswordIn pull the digits out of it. Account and Post call the same server over HTTP to prepare
 * accounts or check results the app does not show. Dispose undoes the subscription, the console
 * redirect and the social-login variables before the engine reset.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>Ludo's account jobs (LA1-LA9), played through the ludo scene; the server's SMS are read from its log.</summary>
    public class LudoAccountTests : Engine
    {
        /// <summary>
        /// These are the GameObject paths of the menu root, the home screen, the auth container and
        /// its Login, Registration and OTP screens. Popup is the message box whose okButton,
        /// yesButton and messageText the tests use.
        /// </summary>
        const string Menu = "MainMenu(Clone)", Home = Menu + "/Layer1/MainMenu(Clone)", Auth = Menu + "/Layer1/Registration(Clone)";
        const string Login = Auth + "/Login(Clone)", Form = Auth + "/Registration(Clone)", Otp = Auth + "/OTP_Verification(Clone)";
        const string Popup = Menu + "/Layer3/Message(Clone)";
        /// <summary>
        /// One HttpClient and one Random are shared by every test in the class; NewMobile and Post
        /// use them.
        /// </summary>
        static readonly HttpClient http = new HttpClient();
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// Holds the lines the server prints, as appended by the OutputLine handler; SmsAfter
        /// searches them.
        /// </summary>
        readonly ConcurrentQueue<string> serverLog = new ConcurrentQueue<string>();
        /// <summary>
        /// Receives everything the engine writes to Console, such as the "[native] ..." lines
        /// asserted in LA8 and LA9. console keeps the original writer so that Dispose can put it
        /// back.
        /// </summary>
        readonly StringWriter engineLog = new StringWriter();
        readonly TextWriter console = Console.Out;
        GamesHost.Session session;

        public LudoAccountTests()
        {
            // The server must be running before the handler is attached. The subscription belongs
            // to this test instance and Dispose removes it, so a later test's queue only sees its
            // own lines.
            GamesHost.ServerStandIn.EnsureRunning();
            GamesHost.ServerStandIn.OutputLine += serverLog.Enqueue;
            // Synchronized locks each write, so output from several threads can share the one
            // StringWriter.
            Console.SetOut(TextWriter.Synchronized(engineLog));
        }

        public override void Dispose()
        {
            // Reverses the constructor: it stops queueing server lines, restores the console and
            // clears the social-login profiles that LA6 sets. Only then does the base class reset
            // the engine.
            GamesHost.ServerStandIn.OutputLine -= serverLog.Enqueue;
            Console.SetOut(console);
            Environment.SetEnvironmentVariable("GAMES_FACEBOOK", null);
            Environment.SetEnvironmentVariable("GAMES_GOOGLE", null);
            base.Dispose();
        }

        /// <summary>
        /// "9" plus a number in [100000000, 999999999) gives ten digits starting with 9; for
        /// example, 123456789 yields 9123456789. The random part makes reuse of an earlier run's
        /// account unlikely.
        /// </summary>
        static string NewMobile() { return "9" + random.Next(100000000, 999999999); }
        /// <summary>
        /// GameObject.Find returns null for missing or inactive objects, so Shown serves as the
        /// check that a screen is open or closed.
        /// </summary>
        static bool Shown(string path) { return GameObject.Find(path) != null; }
        static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
        /// <summary>The main menu is up, the auth screens gone, and a frame has passed for the menu's Start.</summary>
        static bool AtHome() { return Shown(Home) && !Shown(Auth) && GameObject.Find(Home).GetComponent<Ludo.MenuHandller>().userNameText.text != ""; }
        static PlayerPersonalDetails Details() { return GlobalGameManager.instance.GetPlayerPersonalDetails(); }
        /// <summary>
        /// Group 1 is empty when the pattern is absent. A missing code therefore shows up as an
        /// empty string that is typed or posted, not as an exception.
        /// </summary>
        static string OtpIn(string sms) { return Regex.Match(sms, @"OTP is (\d+)").Groups[1].Value; }
        static string PasswordIn(string sms) { return Regex.Match(sms, @"password is (\d+)").Groups[1].Value; }

        /// <summary>
        /// A false result from Execute fails the test, with the command text as the message.
        /// </summary>
        void Do(string command) { Assert.True(session.Execute(command), command); }
        /// <summary>A tap once the half-second button lock of the last tap or screen change is over.</summary>
        void Tap(string path) { Run(0.6f); Do("click " + path); }
        void Type(string path, string text) { Do("type " + path + " " + text); }

        /// <summary>Does the action and returns the SMS the server then sends to the mobile number.</summary>
        string SmsAfter(string mobile, Action action)
        {
            // Clearing first means that an SMS sent before the action, even to the same number,
            // cannot be taken as the action's reply.
            serverLog.Clear();
            action();
            string line = null;
            // The lambda stores the match in line as a side effect, so the found text outlives the
            // wait. RunUntil fails the test after its 30-second default.
            RunUntil(() => (line = serverLog.FirstOrDefault(l => l.StartsWith("SMS to " + mobile + ": "))) != null);
            return line;
        }

        static JObject Post(string path, object body)
        {
            // The body is sent as JSON and the reply is parsed as a JSON object. .Result blocks
            // the test thread, so the engine loop does not advance during the call.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            string url = HostMap.Rewrite("https://node.cardgameserver.example/" + path);
            return JObject.Parse(http.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>An account made and verified on another phone; its password and its referral code.</summary>
        (string password, string referalCode) Account(string name, string mobile, string deviceId = "", string referalCode = "")
        {
            // reply is filled inside the action so that SmsAfter can wait for the SMS that signUp
            // triggers.
            JObject reply = null;
            string sms = SmsAfter(mobile, () => reply = Post("signUp", new { name, mobile, referalCode, deviceId }));
            // Verifying the OTP through the server marks the account verified without involving
            // the app.
            Post("OtpVerify", new { mobile, otp = OtpIn(sms) });
            // The signUp SMS carries both the OTP and the password; the referral code comes from
            // the signUp reply.
            return (PasswordIn(sms), (string)reply["result"]["referalCode"]);
        }

        /// <summary>Ludo without a saved account: after the splash the auto-login fails and leaves the Login screen.</summary>
        void StartLudo()
        {
            // With a new data folder no account is saved. The auto-login after the splash
            // therefore ends on Login with a popup, which must be dismissed before any other tap.
            session = Start("ludo");
            RunUntil(() => Shown(Login) && Shown(Popup));
            Tap(Popup + "/okButton");
        }

        /// <summary>Fills the Login screen and submits it; the SMS with the OTP the login asks for.</summary>
        string LogIn(string mobile, string password)
        {
            Type(Login + "/Bg/Mobile", mobile);
            Type(Login + "/Bg/Password", password);
            // Submit goes through SmsAfter because a correct login answers with an OTP SMS rather
            // than with the home screen.
            return SmsAfter(mobile, () => Tap(Login + "/Submit"));
        }

        /// <summary>Fills the Registration form from the Login screen and submits it; the SMS with the OTP.</summary>
        string Register(string name, string mobile)
        {
            Tap(Login + "/Register");
            // Run(0.3f) lets the Registration form open before its fields are typed.
            Run(0.3f);
            Type(Form + "/Bg/Name", name);
            Type(Form + "/Bg/Mobile", mobile);
            string sms = SmsAfter(mobile, () => Tap(Form + "/Submit"));
            // The OTP screen appears after the SMS; Run(0.1f) gives its Start a frame before the
            // caller reads it or taps it.
            RunUntil(() => Shown(Otp));
            Run(0.1f);
            return sms;
        }

        /// <summary>Types the OTP on the keypad and submits it.</summary>
        void EnterOtp(string otp)
        {
            RunUntil(() => Shown(Otp));
            Run(0.1f);
            // Keypad digits are clicked directly, without Tap's half-second wait; only Submit
            // waits out the button lock.
            foreach (char digit in otp) Do("click " + Otp + "/Keypad/" + digit);
            Tap(Otp + "/Submit");
        }

        [Fact]
        public void LA1_RegisterChecksTheFormAndTheReferralCodeThenAsksForTheOtp()
        {
            StartLudo();
            string mobile = NewMobile();
            Tap(Login + "/Register");
            Run(0.3f);
            Type(Form + "/Bg/Name", "Asha");
            // A five-digit number fails the form's own check, so the popup is read straight after
            // the tap without waiting.
            Type(Form + "/Bg/Mobile", "98765");
            Tap(Form + "/Submit");
            Assert.Equal("Mobile no should be atleast of 10 numbers", TextAt(Popup + "/messageText"));
            Tap(Popup + "/okButton");
            Type(Form + "/Bg/Mobile", mobile);
            Type(Form + "/Bg/Refferal", "NOSUCHCODE");
            Tap(Form + "/Submit");
            // An unknown referral code is refused by the server, so this popup has to be waited
            // for.
            RunUntil(() => Shown(Popup));
            Assert.Equal("Invalid referral code", TextAt(Popup + "/messageText"));
            Tap(Popup + "/okButton");

            // Emptying the referral field lets the form submit without a code. The expected SMS
            // carries a four-digit OTP and a six-digit password.
            Type(Form + "/Bg/Refferal", "");
            Assert.Matches(@"^SMS to \d+: Your Ludo OTP is \d{4}\. Your password is \d{6}\.$", SmsAfter(mobile, () => Tap(Form + "/Submit")));
            RunUntil(() => Shown(Otp));
            Run(0.1f);
            Assert.EndsWith("to " + mobile, TextAt(Otp + "/Discription"));
            // The details are already in PlayerPrefs before verification, marked unverified, and
            // the server has assigned a positive USER_ID.
            var saved = JsonUtility.FromJson<PlayerPersonalDetails>(PlayerPrefs.GetString("PersonalDetails"));
            Assert.Equal(("Asha", mobile, false), (saved.userName, saved.mobileNo, saved.isMobileVerified));
            Assert.True(GlobalGameManager.USER_ID > 0);
        }

        [Fact]
        public void LA2_LogInWithMobileAndPasswordThenTheOtp()
        {
            string mobile = NewMobile();
            string password = Account("Ravi", mobile).password;
            StartLudo();
            Type(Login + "/Bg/Mobile", mobile);
            // The server answers a wrong password with an error popup, which is waited for below.
            Type(Login + "/Bg/Password", "000000");
            Tap(Login + "/Submit");
            RunUntil(() => Shown(Popup));
            Assert.Equal("Incorrect email or password", TextAt(Popup + "/messageText"));
            Tap(Popup + "/okButton");

            // The correct password only leads to an OTP. The home screen follows once it is
            // entered, and the saved details then hold the password.
            EnterOtp(OtpIn(LogIn(mobile, password)));
            RunUntil(AtHome);
            Assert.Equal("Ravi", TextAt(Home + "/userNameText"));
            Assert.Equal(password, Details().password);
        }

        [Fact]
        public void LA3_TheOtpIsTypedOnTheKeypadAndCanBeSentAgainAfterThirtySeconds()
        {
            StartLudo();
            string mobile = NewMobile();
            string first = OtpIn(Register("Meera", mobile));
            Do("click " + Otp + "/Keypad/7");
            Do("click " + Otp + "/Keypad/1");
            // Pressing 7, then 1, then Delete leaves "7" in the Otp field.
            Do("click " + Otp + "/Keypad/Delete");
            Assert.Equal("7", GameObject.Find(Otp + "/Otp").GetComponent<InputField>().text);
            // The resend click is refused inside the first 30 seconds.
            Assert.False(session.Execute("click " + Otp + "/Resend"));

            // 31 engine seconds pass the 30-second wait without any wall-clock delay.
            Run(31f);
            string second = OtpIn(SmsAfter(mobile, () => Tap(Otp + "/Resend")));
            RunUntil(() => Shown(Popup));
            Assert.Equal("OTP is sent on your mobile number, Please verify OTP", TextAt(Popup + "/messageText"));
            // One Delete empties the "7" left in the field before the new code is keyed in.
            Do("click " + Otp + "/Keypad/Delete");
            // The resent code differs from the first, and the resent one is the code that
            // verifies.
            Assert.NotEqual(first, second);
            EnterOtp(second);
            RunUntil(AtHome);
            Assert.True(Details().isMobileVerified);
        }

        [Fact]
        public void LA4_ChangeTheMobileNumberFromTheOtpScreen()
        {
            StartLudo();
            string mistyped = NewMobile(), mobile = NewMobile();
            Register("Kiran", mistyped);
            // The change-number link on the OTP screen opens ChangeMobile; its Submit sends a
            // fresh OTP to the corrected number.
            Tap(Otp + "/ChangeEmailId");
            Run(0.3f);
            Type(Auth + "/ChangeMobile(Clone)/Mobile", mobile);
            string sms = SmsAfter(mobile, () => Tap(Auth + "/ChangeMobile(Clone)/Submit"));
            EnterOtp(OtpIn(sms));
            RunUntil(AtHome);
            // The saved details end up holding the corrected number, not the mistyped one.
            Assert.Equal(mobile, Details().mobileNo);
        }

        [Fact]
        public void LA5_ForgotPasswordSendsANewOneThatLogsIn()
        {
            string mobile = NewMobile();
            // The account is made through the server API, and its original password is not needed
            // here.
            Account("Dev", mobile);
            StartLudo();
            Tap(Login + "/ForgotPassword");
            Run(0.3f);
            Type(Auth + "/ForgotPassword(Clone)/Emailid", mobile);
            // The reset SMS holds a new password, which PasswordIn extracts for the login below.
            string sms = SmsAfter(mobile, () => Tap(Auth + "/ForgotPassword(Clone)/Submit"));
            RunUntil(() => Shown(Login) && Shown(Popup));
            Assert.Equal("Password is sent on your mobile number.", TextAt(Popup + "/messageText"));
            Tap(Popup + "/okButton");
            EnterOtp(OtpIn(LogIn(mobile, PasswordIn(sms))));
            RunUntil(AtHome);
        }

        [Fact]
        public void LA6_FacebookSignsUpWithTheReferralCodeThenSignsInAndSoDoesGoogle()
        {
            string friend = NewMobile();
            (string password, string code) = Account("Ana", friend);
            // GAMES_FACEBOOK holds the profile the Facebook button signs in with, as a JSON object
            // with id, name and email. A random id makes the account new on each run.
            Environment.SetEnvironmentVariable("GAMES_FACEBOOK", "{\"id\":\"fb" + NewMobile() + "\",\"name\":\"Ravi Kumar\",\"email\":\"ravi@example.com\"}");
            StartLudo();
            // With no GAMES_GOOGLE profile set, this Google tap is only checked for switching the
            // saved login type.
            Tap(Login + "/Google");
            Assert.Equal(LoginType.google, Details().loginType);
            Tap(Login + "/Register");
            Run(0.3f);
            Type(Form + "/Bg/Refferal", code);
            // The first social tap registers the account with the typed referral code and asks for
            // a login. The second tap signs in and opens the home screen.
            Tap(Form + "/Facebook");
            RunUntil(() => Shown(Popup));
            Assert.Equal("Registration successful, login to continue", TextAt(Popup + "/messageText"));
            Tap(Popup + "/okButton");

            Tap(Form + "/Facebook");
            RunUntil(AtHome);
            Assert.Equal(("Ravi Kumar", "ravi@example.com", LoginType.facebook), (TextAt(Home + "/userNameText"), Details().emailId, Details().loginType));
            // The profile picture arrives after the home screen; its sprite is named "facebook".
            RunUntil(() => GlobalGameManager.userProfileSprite != null && GlobalGameManager.userProfileSprite.name == "facebook");
            JObject ana = Post("login", new { email = friend, password, LoginType = "phone", deviceId = "" });
            // The referring account's login reply shows a referred amount of 50 for the new
            // sign-up.
            Assert.Equal(50, (int)ana["result"]["referredAmt"]);

            Run(0.6f);
            // Logout is called on MenuHandller directly, after the same 0.6 s wait that Tap uses.
            Do("call " + Home + " MenuHandller.OnClickOnButton logout");
            RunUntil(() => Shown(Login));
            string google = "g" + NewMobile();
            // Google goes through the same register-then-login pair, with its own random id and an
            // email derived from that id.
            Environment.SetEnvironmentVariable("GAMES_GOOGLE", "{\"id\":\"" + google + "\",\"name\":\"Gita Rao\",\"email\":\"" + google + "@example.com\"}");
            Tap(Login + "/Google");
            RunUntil(() => Shown(Popup));
            Assert.Equal("Registration successful, login to continue", TextAt(Popup + "/messageText"));
            Tap(Popup + "/okButton");
            Tap(Login + "/Google");
            RunUntil(() => AtHome() && TextAt(Home + "/userNameText") == "Gita Rao");
            // The social id and email both come from the GAMES_GOOGLE profile.
            Assert.Equal((google, google + "@example.com"), (Details().socialId, Details().emailId));
        }

        [Fact]
        public void LA7_TakeOverTheSessionFromAnotherPhone()
        {
            string mobile = NewMobile();
            // The deviceId PHONE-2 makes this test's device a second device for the account.
            string password = Account("Zoya", mobile, deviceId: "PHONE-2").password;
            StartLudo();
            Type(Login + "/Bg/Mobile", mobile);
            Type(Login + "/Bg/Password", password);
            Tap(Login + "/Submit");
            // The popup with a yes button offers to move the session to this device. Answering yes
            // triggers an OTP SMS.
            RunUntil(() => Shown(Popup + "/yesButton"));
            Assert.StartsWith("This account is already used on another device", TextAt(Popup + "/messageText"));
            EnterOtp(OtpIn(SmsAfter(mobile, () => Tap(Popup + "/yesButton"))));
            RunUntil(AtHome);
            // Once the session is taken over, a login from PHONE-2 is refused with a device
            // mismatch.
            Assert.Equal("Device Id not matched", (string)Post("login", new { email = mobile, password, LoginType = "phone", deviceId = "PHONE-2" })["message"]);
        }

        [Fact]
        public void LA7_TakingOverAtAppStartWithoutNetworkSaysSo()
        {
            StartLudo();
            string mobile = NewMobile();
            EnterOtp(OtpIn(Register("Yash", mobile)));
            RunUntil(AtHome);
            // Quit and Reset keep the data folder, so the next Start finds the saved account.
            session.Quit();
            EngineLoop.Reset();
            // Moving the account to PHONE-2 on the server makes the saved session stale, so the
            // restarted app asks to take it over.
            Post("updateDevice", new { email = mobile, LoginType = "phone", deviceId = "PHONE-2" });
            session = Start("ludo");
            RunUntil(() => Shown(Popup + "/yesButton"));
            string url = Ludo.GameConstant.GAME_URLS[5];
            // Port 1 on the local address is not expected to answer, so the Yes request through
            // entry 5 fails like a lost connection. The finally block restores the URL because
            // GAME_URLS is static and outlives this test.
            Ludo.GameConstant.GAME_URLS[5] = "http://127.0.0.1:1/";
            try
            {
                Tap(Popup + "/yesButton");
                RunUntil(() => Shown(Popup + "/okButton"));
                Assert.StartsWith("Internet connection not available", TextAt(Popup + "/messageText"));
            }
            finally
            {
                Ludo.GameConstant.GAME_URLS[5] = url;
            }
        }

        [Fact]
        public void LA8_AppStartRestoresTheSessionCreditsTheReferralAndKeepsTheMaintenanceGate()
        {
            StartLudo();
            EnterOtp(OtpIn(Register("Nina", NewMobile())));
            RunUntil(AtHome);
            (int userId, string code) = (GlobalGameManager.USER_ID, Details().referralCode);
            // The user id and referral code are read before Quit. Quit and Reset keep the data
            // folder, so the next Start restores this session.
            session.Quit();
            EngineLoop.Reset();

            // A new account signs up with this account's code, which the balance check below
            // expects to credit 50.
            Account("Friend", NewMobile(), referalCode: code);
            // Progress is changed on the server only, so the restart must load it from there to
            // show avatar3.
            Post("updateplayerProgress", new { userId, playerProgress = "{\"winMatches\":[0,0,0],\"totalMatches\":[1,0,0],\"profilePicture\":\"avatar3\"}" });
            // Maintenance is switched on for every client of the shared server; the finally block
            // switches it off again for later tests.
            Post("admin/maintainance", new { maintainance = "Yes", maintainanceMsg = "Back at 6 pm" });
            try
            {
                session = Start("ludo");
                RunUntil(() => Shown(Menu + "/Layer1/Splash(Clone)"));
                // A balance text of 50 shows the referral credit, and the popup is the maintenance
                // message.
                RunUntil(() => AtHome() && TextAt(Home + "/currentBalanceText") == "50" && Shown(Popup));
                Assert.Equal("Nina", TextAt(Home + "/userNameText"));
                Assert.Equal("avatar3", GlobalGameManager.instance.GetPlayerProgressData().profilePicture);
                // TotalSeconds is expected to be 1440 × 60 = 86400 after the restore.
                Assert.Equal(1440 * 60, GlobalGameManager.instance.TotalSeconds);
                Assert.Equal("Back at 6 pm", TextAt(Popup + "/messageText"));
                Tap(Popup + "/okButton");
                // Dismissing the maintenance popup reaches Application.Quit, which the engine
                // reports on Console as a [native] line.
                Assert.Contains("[native] Application.Quit", engineLog.ToString());
            }
            finally
            {
                Post("admin/maintainance", new { maintainance = "No" });
            }
        }

        [Fact]
        public void LA9_LogOutThenTheAuthScreensLinksAndBackKey()
        {
            string mobile = NewMobile();
            string password = Account("Omar", mobile).password;
            StartLudo();
            EnterOtp(OtpIn(LogIn(mobile, password)));
            RunUntil(AtHome);
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton logout");
            RunUntil(() => Shown(Login));
            // Logout resets USER_ID to 0 and the details to the guest name.
            Assert.Equal((0, "Guest"), (GlobalGameManager.USER_ID, Details().userName));

            Tap(Login + "/ForgotPassword");
            Run(0.6f);
            // Escape on ForgotPassword goes back to Login and closes that screen.
            Input.PressKey(KeyCode.Escape);
            RunUntil(() => Shown(Login) && !Shown(Auth + "/ForgotPassword(Clone)"));
            Tap(Login + "/Register");
            Tap(Form + "/or/p");
            // The link button under the form reaches Application.OpenURL, which is logged as a
            // [native] line.
            Assert.Contains("[native] OpenURL google.com", engineLog.ToString());
            Tap(Form + "/or/Terms");
            Tap(Form + "/Submit");
            // After the Terms toggle is tapped, Submit is refused with the terms message, read
            // straight away without waiting for the server.
            Assert.Equal("Please accept Terms and Conditions", TextAt(Popup + "/messageText"));
        }
    }
}
