// The Teen Patti scene (build index 2): src/tp's login and home screens (boot list, profile, history, coins,
// friends), the objects it keeps across scenes (DataManager with MusicManager, TestSocketIO with its socket
// component) and the table that a joined player is seated at.
using System.Linq;
using SocketIO_tp;
using tp;
using UnityEngine;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        static T Put<T>(GameObject parent, string path) where T : Component
        {
            // The child at the path is given a component of type T, and that component is
            // returned.
            return SceneBuilder.Child(parent, path, typeof(T)).GetComponent<T>();
        }

        static void Hide(GameObject parent, params string[] paths)
        {
            // Every object hidden is first built by the code calling this, so hiding comes at the
            // end of each block.
            foreach (string path in paths) SceneBuilder.Child(parent, path).SetActive(false);
        }

        /// <summary>A row prefab whose odd children are the texts the code fills, each after its label.</summary>
        static GameObject Row(string name, params string[] labels)
        {
            GameObject row = SceneBuilder.Prefab(name);
            // Two columns per label, Col0 up: four labels make Col0 to Col7, with the labels in
            // Col0, Col2, Col4 and Col6 and the odd columns left empty for the code to fill.
            for (int i = 0; i < labels.Length * 2; i++)
            {
                Text text = Put<Text>(row, "Col" + i);
                if (i % 2 == 0) text.text = labels[i / 2];
            }
            return row;
        }

        static void TeenPatti()
        {
            var scene = new SceneBuilder();
            Camera(scene);
            // Started on its own rather than from the hub, the scene gets the hub's GlobalGameManager.
            if (GlobalGameManager.instance == null)
            {
                // Built with the same two prefabs, in the same order, as the hub's manager.
                scene.Root("GlobalGameManager", typeof(GlobalGameManager), typeof(WebServices)).GetComponent<GlobalGameManager>()
                    .gameScensPrefabs = new[] { MainMenuPrefab(), InGamePrefab() };
            }
            scene.Root("DataManager", typeof(DataManager), typeof(MusicManager));
            scene.Root("TestSocketIO", typeof(SocketIOComponent), typeof(TestSocketIO));
            // Eight avatar sprites, Avatars/1 to Avatars/8, shared by the home screen and the
            // profile.
            Sprite[] avatars = Enumerable.Range(1, 8).Select(i => Resources.Load<Sprite>("Avatars/" + i)).ToArray();

            GameObject ui = scene.Root("TeenPatti", typeof(Login_Screen_Management), typeof(FacebookScript), typeof(CheckInternet));
            var login = ui.GetComponent<Login_Screen_Management>();
            login.login_activity = SceneBuilder.Child(ui, "login_win/login_activity");
            login.email_login_txt = Put<InputField>(ui, "login_win/login_activity/email_login_txt");
            login.password_login_txt = Put<InputField>(ui, "login_win/login_activity/password_login_txt");
            login.signup_activity = SceneBuilder.Child(ui, "login_win/signup_activity");
            foreach (string field in new[] { "name_txt", "email_txt", "mobile_txt", "password_txt", "confirm_txt" })
                typeof(Login_Screen_Management).GetField(field).SetValue(login, Put<InputField>(login.signup_activity, field));
            login.otp_activity = SceneBuilder.Child(ui, "login_win/otp_activity", typeof(OTPSend));
            login.otp_txt = Put<InputField>(login.otp_activity, "otp_txt");
            // The sign-up form's button that opens the OTP check, as wired in the editor.
            Put<Button>(login.signup_activity, "verify_btn").onClick.AddListener(() => login.otp_activity.SetActive(true));
            login.ErrorMsg = Put<Text>(ui, "Error_Win/ErrorMsg");
            // Only the login form stays visible when the scene starts.
            Hide(ui, "login_win/signup_activity", "login_win/otp_activity", "Error_Win", "LoadingPanel", "CheckInternetwin");

            GameObject home = SceneBuilder.Child(ui, "home_screen_win", typeof(HomeScreenManager));
            // The home screen starts hidden, with its own loading, error and finding panels hidden
            // as well.
            home.SetActive(false);
            var homeScreen = home.GetComponent<HomeScreenManager>();
            homeScreen.avtarSprite = avatars;
            Hide(home, "findingTable", "loadingpanel", "error_win");

            GameObject boots = SceneBuilder.Child(home, "BetPanel", typeof(BetCoin));
            homeScreen.betPanel = boots;
            var betCoin = boots.GetComponent<BetCoin>();
            betCoin.Header_obj = SceneBuilder.Prefab("Header_obj");
            betCoin.Header_bet = SceneBuilder.Prefab("Header_bet", typeof(Image));
            // The boot value, the minimum entry and the play button's label.
            foreach (string text in new[] { "Boot_v", "MIn_entry_v", "play_now_btn/Text" }) Put<Text>(betCoin.Header_bet, text);
            SceneBuilder.Child(betCoin.Header_bet, "play_now_btn", typeof(Image), typeof(Button));
            Hide(boots, "loading");
            PrivateTable(boots);

            GameObject profile = SceneBuilder.Child(home, "Profile", typeof(ProfileUpdate));
            profile.GetComponent<ProfileUpdate>().profileSprites = avatars;
            GameObject history = SceneBuilder.Child(profile, "HistoryPanel", typeof(HistoryManager));
            var historyManager = history.GetComponent<HistoryManager>();
            historyManager.btnDeposite = SceneBuilder.Child(history, "btnDeposite", typeof(Image));
            historyManager.btnWithdraw = SceneBuilder.Child(history, "btnWithdraw", typeof(Image));
            historyManager.depositeContent = SceneBuilder.Child(history, "paneldeposite/depositeContent").transform;
            historyManager.withdrawcontent = SceneBuilder.Child(history, "panelwithdraw/withdrawcontent").transform;
            historyManager.depositePrefab = Row("depositePrefab", "Date", "Order", "Amount", "Status");
            // The withdraw row has an empty second label, so Col2 stays blank.
            historyManager.withdrawPrefab = Row("withdrawPrefab", "Date", "", "Amount", "Status");
            historyManager.Nodatadepositetxt = SceneBuilder.Child(history, "paneldeposite/Nodatadepositetxt");
            historyManager.Nodatawithtxt = SceneBuilder.Child(history, "panelwithdraw/Nodatawithtxt");
            Hide(history, "LoadingPanel", "paneldeposite/Nodatadepositetxt", "panelwithdraw/Nodatawithtxt");
            Hide(profile, "HistoryPanel", "ErrorMsg", "EditPanel");

            GameObject coins = SceneBuilder.Child(home, "BuyCoins", typeof(BuyCoins));
            Hide(coins, "linkPanel");
            // The three home panels are hidden after their contents are built.
            Hide(home, "BetPanel", "Profile", "BuyCoins");
            // The home screen's buttons that open the profile and the coin shop, as wired in the editor.
            foreach (GameObject panel in new[] { profile, coins })
                Put<Button>(home, panel.name + "_btn").onClick.AddListener(() => panel.SetActive(true));

            var facebook = ui.GetComponent<FacebookScript>();
            // The friend list and the row prefab it is filled from: a green online mark, a name,
            // and an invite button carrying the id.
            facebook.ListContainer = SceneBuilder.Child(home, "Friends/ListContainer");
            facebook.Friend = SceneBuilder.Prefab("Friend");
            Put<Image>(facebook.Friend, "OnlineStatus/Green");
            Put<Text>(facebook.Friend, "ProfileName");
            Put<Button>(facebook.Friend, "Invite");
            Put<Text>(facebook.Friend, "Invite/Id");

            // The table is built in this same scene, under its own root, and its screen starts
            // hidden.
            Table(scene);
            scene.Finish();
        }
    }
}
