using System;
using System.Collections.Concurrent;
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
    /// <summary>Ludo's board jobs (LG1-LG15) from the ludo scene; the other seats of an online table are played by a socket of the test's own.</summary>
    public class LudoGameTests : Engine
    {
        const string Menu = "MainMenu(Clone)", Home = Menu + "/Layer1/MainMenu(Clone)", Auth = Menu + "/Layer1/Registration(Clone)";
        const string Login = Auth + "/Login(Clone)", Otp = Auth + "/OTP_Verification(Clone)", Popup = Menu + "/Layer3/Message(Clone)";
        const string Game = "InGame(Clone)", Screens = Game + "/Canvas/Layer1/", Message = Game + "/Canvas/Layer3/Message(Clone)";
        static readonly HttpClient http = new HttpClient();
        static readonly System.Random random = new System.Random();
        readonly ConcurrentQueue<string> serverLog = new ConcurrentQueue<string>();
        GamesHost.Session session;
        string userId;

        public LudoGameTests()
        {
            GamesHost.ServerStandIn.EnsureRunning();
            GamesHost.ServerStandIn.OutputLine += serverLog.Enqueue;
        }

        public override void Dispose()
        {
            GamesHost.ServerStandIn.OutputLine -= serverLog.Enqueue;
            base.Dispose();
        }

        static bool Shown(string path) { return GameObject.Find(path) != null; }
        static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
        static T At<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }
        static Ludo.MatchDetails Match() { return GlobalGameManager.instance.GetMatchDetails(); }
        void Do(string command) { Assert.True(session.Execute(command), command); }
        void Tap(string path) { Run(0.6f); Do("click " + path); }

        static JObject Post(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return JObject.Parse(http.PostAsync(HostMap.Rewrite("https://node.cardgameserver.example/" + path), content).Result.Content.ReadAsStringAsync().Result);
        }

        string SmsTo(string mobile, Action action)
        {
            serverLog.Clear();
            action();
            string line = null;
            RunUntil(() => (line = serverLog.FirstOrDefault(l => l.StartsWith("SMS to " + mobile + ": "))) != null);
            return Regex.Match(line, @"OTP is (\d+)").Groups[1].Value;
        }

        /// <summary>A verified account with coins on the server, signed in on the Ludo menu.</summary>
        void SignIn(string name, int coins = 500)
        {
            string mobile = "9" + random.Next(100000000, 999999999), password = null;
            JObject reply = null;
            serverLog.Clear();
            reply = Post("signUp", new { name, mobile, referalCode = "", deviceId = "" });
            RunUntil(() => (password = serverLog.Select(l => Regex.Match(l, "^SMS to " + mobile + @": .*OTP is (\d+)\. Your password is (\d+)")).FirstOrDefault(m => m.Success)?.Value) != null);
            Match sms = Regex.Match(password, @"OTP is (\d+)\. Your password is (\d+)");
            Post("OtpVerify", new { mobile, otp = sms.Groups[1].Value });
            userId = (string)reply["result"]["userId"];
            Post("transferamount", new { userId, amount = coins });
            session = Start("ludo");
            RunUntil(() => Shown(Login) && Shown(Popup));
            Tap(Popup + "/okButton");
            Do("type " + Login + "/Bg/Mobile " + mobile);
            Do("type " + Login + "/Bg/Password " + sms.Groups[2].Value);
            string otp = SmsTo(mobile, () => Tap(Login + "/Submit"));
            RunUntil(() => Shown(Otp));
            Run(0.1f);
            foreach (char digit in otp) Do("click " + Otp + "/Keypad/" + digit);
            Tap(Otp + "/Submit");
            RunUntil(() => Shown(Home) && !Shown(Auth) && At<Ludo.MenuHandller>(Home).currentBalanceText.text != "");
        }

        /// <summary>From the home screen through a selection screen: players, colour, then play.</summary>
        string Choose(string button, string screen, int players = 2)
        {
            Run(0.6f);
            Do("call " + Home + " MenuHandller.OnClickOnButton " + button);
            string select = Menu + "/Layer1/" + screen + "(Clone)";
            RunUntil(() => Shown(select) && !Shown(Menu + "/Layer4/LoadingScreen(Clone)"));
            Run(0.6f);
            Do("call " + select + " PlayerSelectionScript.OnSelectPlayer " + (players - 2));
            return select;
        }

        static string Seat(int seat) { return Game + "/Players/Player" + seat; }
        static string Dice(int seat) { return Game + "/Canvas/Player" + seat + "/dice"; }
        static Ludo.TokenScript Token(int seat, int token) { return At<Ludo.TokenScript>(Seat(seat) + "/" + token); }

        /// <summary>Plays the given seats by hand (dice, then the first token that may move) until the winner screen opens.</summary>
        void PlayToTheEnd(params int[] seats)
        {
            for (int i = 0; i < 40000 && !Shown(Screens + "WinnerScreen(Clone)"); i++)
            {
                Run(0.2f);
                foreach (int seat in seats)
                {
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
            Run(0.5f);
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
            int column = result == "You win" ? 0 : 2;
            Assert.Equal(1, GlobalGameManager.instance.GetPlayerProgressData().ludoWinMatches[(int)GameMode.COMPUTER, column]);

            Run(0.6f);
            Do("call " + Screens + "WinnerScreen(Clone) WinningScreenManager.OnClickOnButton back");
            RunUntil(() => Shown(Menu + "/Layer1/LudoMenu(Clone)"));
            JArray weights = (JArray)JObject.Parse(PlayerPrefs.GetString("AI_Data"))["actions"];
            Assert.True((int)weights[(int)Ludo.ActionStates.Move * 2 + 1] > 10);
        }
    }
}
