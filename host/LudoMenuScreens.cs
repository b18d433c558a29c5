// Ludo's menu screens (MainMenuScreens prefabs of Ludo.MainMenuController) with the scripts on them, the
// children their code looks up and the lists the editor gave them (store items, buddies).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Ludo;

namespace GamesHost
{
    public static partial class Scenes
    {
        static void LudoMenuScreens(Ludo.MainMenuController controller)
        {
            // Creates the child at path with component T and returns that component.
            T Ui<T>(GameObject parent, string path) where T : Component
            {
                return SceneBuilder.Child(parent, path, typeof(T)).GetComponent<T>();
            }
            GameObject Row(string name, params string[] texts)
            {
                // A list row prefab is a clickable Image with a Button, with one Text child per
                // name passed in.
                GameObject row = SceneBuilder.Prefab(name, typeof(Image), typeof(Button));
                foreach (string text in texts) Ui<Text>(row, text);
                return row;
            }
            GameObject Hidden(GameObject parent, string path)
            {
                GameObject go = SceneBuilder.Child(parent, path);
                go.SetActive(false);
                return go;
            }
            // controller.screens is indexed by the MainMenuScreens value cast to int.
            GameObject Screen(MainMenuScreens screen) { return controller.screens[(int)screen]; }
            Sprite Art(string name) { return Resources.Load<Sprite>(name); }

            GameObject main = Screen(MainMenuScreens.MainMenu);
            MenuHandller menu = main.GetComponent<MenuHandller>();
            // The side menu starts hidden and gets an Image.
            Hidden(main, "SideMenuTransform").AddComponent<Image>();
            // The field is non-public, so it is set through reflection with two positions: x =
            // -600 and the origin. If no field has that name, GetField returns null and the
            // SetValue call throws.
            typeof(MenuHandller).GetField("SdieMenuXPoses", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, new[] { new Vector3(-600, 0, 0), Vector3.zero });
            // The two animation objects start hidden.
            main.AddComponent<MainMenuAnimationManager>().animations = new[] { Hidden(main, "Animations/Dice"), Hidden(main, "Animations/Crown") };
            // LudoMenu gets its own MenuHandller and MenuOptions, separate from the main menu's
            // handler.
            Screen(MainMenuScreens.LudoMenu).AddComponent<MenuHandller>();
            Screen(MainMenuScreens.LudoMenu).AddComponent<MenuOptions>();
            Screen(MainMenuScreens.Privacy).AddComponent<Ludo.Settings>();
            Screen(MainMenuScreens.Notifications).AddComponent<KhiladiSettings>();
            Screen(MainMenuScreens.Support).AddComponent<SupportUiManager>();
            Screen(MainMenuScreens.HowToPlay).AddComponent<HotToPlayScript>();

            GameObject profile = Screen(MainMenuScreens.Profile);
            ProfileManager summary = profile.AddComponent<ProfileManager>();
            // Profile rows carry an ID text and a value text.
            summary.elementPrefab = Row("ProfileRow", "ID", "value");
            summary.avatarsPopUP = Hidden(profile, "avatarsPopUP");
            GameObject edit = SceneBuilder.Child(profile, "Edit");
            edit.AddComponent<PlayerProfilleManager>().avatarsPopUP = Hidden(edit, "avatarsPopUP");
            // Both avatar pop-ups, the summary's and the edit view's, get avatar1 to avatar3 with
            // the matching user_icon sprites.
            foreach (GameObject avatars in new[] { summary.avatarsPopUP, edit.GetComponent<PlayerProfilleManager>().avatarsPopUP })
                for (int i = 1; i <= 3; i++) Ui<Image>(avatars, "avatar" + i).sprite = Art("user_icon/avatar" + i);
            Hidden(Screen(MainMenuScreens.PlayerProfileMenu), "changePasswordPopUp");
            Screen(MainMenuScreens.PlayerProfileMenu).AddComponent<PlayerProfileMenuHandller>();

            GameObject payout = Screen(MainMenuScreens.PayoutManagement);
            GameObject walletScreen = SceneBuilder.Child(payout, "walletScreen");
            payout.AddComponent<PayoutManagementScript>().walletScreen = walletScreen;
            WalletManager wallet = walletScreen.AddComponent<WalletManager>();
            // There is one wallet sub-screen per WalletScreens name, in enum order, which is how
            // AddMoney and WithdrawMoney are found just after.
            wallet.screens = Array.ConvertAll(Enum.GetNames(typeof(WalletScreens)), name => SceneBuilder.Child(walletScreen, name));
            GameObject addMoney = wallet.screens[(int)WalletScreens.AddMoney], withdrawMoney = wallet.screens[(int)WalletScreens.WithdrawMoney];
            Ui<Text>(addMoney, "Desc");
            wallet.addMoneyInputField = Ui<InputField>(addMoney, "Amount");
            // The coupon field displays its text through the Coupon/code child.
            Ui<InputField>(addMoney, "Coupon").textComponent = Ui<Text>(addMoney, "Coupon/code");
            Ui<Text>(withdrawMoney, "CurrentBalance");
            Ui<Text>(withdrawMoney, "Desc");
            wallet.withdrawMoneyInputField = Ui<InputField>(withdrawMoney, "Amount");
            wallet.mobilenumberInputField = Ui<InputField>(withdrawMoney, "Mobile");
            wallet.banktoggle = Ui<Toggle>(withdrawMoney, "Bank");
            // Bank starts selected. SetIsOnWithoutNotify keeps onValueChanged listeners from
            // firing while the screen is built.
            wallet.banktoggle.SetIsOnWithoutNotify(true);
            wallet.paytmtoggle = Ui<Toggle>(withdrawMoney, "Paytm");
            RedeemManager redeem = payout.AddComponent<RedeemManager>();
            // The redeem screens are children of the payout screen itself, not of the wallet
            // screen.
            redeem.screens = Array.ConvertAll(Enum.GetNames(typeof(RedeemScreens)), name => SceneBuilder.Child(payout, name));
            GameObject bank = redeem.screens[(int)RedeemScreens.BanktransferScreen], paytm = redeem.screens[(int)RedeemScreens.PaytmScreen];
            redeem.Balance = Ui<Text>(redeem.screens[(int)RedeemScreens.WithdrawalScreen], "Balance");
            redeem.withdrawAmountField = Ui<InputField>(bank, "Amount");
            redeem.accoundHolderName = Ui<InputField>(bank, "HolderName");
            redeem.accountNumber = Ui<InputField>(bank, "AccountNumber");
            redeem.bankName = Ui<InputField>(bank, "BankName");
            redeem.IfscCode = Ui<InputField>(bank, "Ifsc");
            redeem.withdrawPaytmField = Ui<InputField>(paytm, "Amount");
            redeem.panMobileNumber = Ui<InputField>(paytm, "Mobile");
            SceneBuilder.Fill(payout, 0);
            // The payout screen is filled first; then the wallet screen is hidden.
            walletScreen.SetActive(false);

            GameObject transactions = Screen(MainMenuScreens.TransactionHistory);
            TransactionRecord record = transactions.AddComponent<TransactionRecord>();
            record.historyElementPrefabs = Row("TransactionRow", "Amount", "Header_", "Header_small", "Date");
            Ui<Image>(record.historyElementPrefabs, "status");
            // historyScreen and t_historyScreen refer to the same object.
            record.historyScreen = record.t_historyScreen = SceneBuilder.Child(transactions, "historyScreen");
            record.historyContainer = SceneBuilder.Child(record.historyScreen, "historyContainer").transform;
            GameObject view = record.viewTransactionScreen = SceneBuilder.Child(transactions, "viewTransactionScreen");
            foreach (string text in new[] { "RechargeHistoryElement/Date", "RechargeHistoryElement/Image/Amount", "RechargeHistoryElement/Header_",
                "RechargeHistoryElement/Header_small", "RechargeHistoryElement_profile/Header_small", "RechargeHistoryElement_profile/Header_" }) Ui<Text>(view, text);
            foreach (string image in new[] { "RechargeHistoryElement/Image", "RechargeHistoryElement/status", "RechargeHistoryElement_profile/status/profile" }) Ui<Image>(view, image);

            GameObject history = Screen(MainMenuScreens.History);
            GameHistory games = history.AddComponent<GameHistory>();
            games.historyElementPrefabs = Row("GameRow", "Date", "Amount", "gameType", "betValue", "tableId");
            games.historyScreen = games.t_historyScreen = SceneBuilder.Child(history, "historyScreen");
            // History rows are meant for historyContainer, an empty child of the history screen.
            games.historyContainer = SceneBuilder.Child(games.historyScreen, "historyContainer").transform;

            GameObject refer = Screen(MainMenuScreens.RefferRecord);
            ReferRecord referRecord = refer.AddComponent<ReferRecord>();
            // "matces/status" nests under the "matces" text created just before it in the same
            // row.
            referRecord.historyElementPrefabs = Row("ReferRow", "Amount", "matces", "player", "matces/status", "no");
            referRecord.historyContainer = SceneBuilder.Child(refer, "refferRecordScreen/historyContainer").transform;

            LeaderBoard leaderBoard = Screen(MainMenuScreens.LeaderBoard).AddComponent<LeaderBoard>();
            // Leader rows carry amount, rank and header texts.
            leaderBoard.playerPrefab = Row("LeaderRow", "Amount", "no", "Header_");

            GameObject settingsScreen = Screen(MainMenuScreens.Settings);
            SettingsManager settings = settingsScreen.AddComponent<SettingsManager>();
            // The two board buttons are Board0 and Board1, and the four token buttons are Token0
            // to Token3.
            settings.boardObject = new[] { Ui<Button>(settingsScreen, "settingScreen/Board0"), Ui<Button>(settingsScreen, "settingScreen/Board1") };
            settings.selectedToken = new Button[4];
            for (int i = 0; i < settings.selectedToken.Length; i++) settings.selectedToken[i] = Ui<Button>(settingsScreen, "settingScreen/Token" + i);
            settings.themeScreen = Hidden(settingsScreen, "themeScreen");
            settings.themeObjectes = new GameObject[2];
            // Each theme entry is the Theme{i} object, reached as the parent of its Button child,
            // which is created on the way.
            for (int i = 0; i < settings.themeObjectes.Length; i++) settings.themeObjectes[i] = SceneBuilder.Child(settings.themeScreen, "Theme" + i + "/Button").transform.parent.gameObject;

            GameObject store = Screen(MainMenuScreens.AssetStore);
            VirtualStore virtualStore = store.AddComponent<VirtualStore>();
            virtualStore.StorePrefab = Row("StoreRow");
            // The store row's Image and Button children both carry Images.
            foreach (string child in new[] { "Image", "Button" }) Ui<Image>(virtualStore.StorePrefab, child);
            Ui<Text>(virtualStore.StorePrefab, "Text");
            virtualStore.GoldStoreButton = Ui<Button>(store, "GoldStoreButton");
            virtualStore.GemSToreButton = Ui<Button>(store, "GemSToreButton");
            virtualStore._buttonManager.HeaderText = Ui<Text>(store, "Header");
            // Tab sprites are off at index 0 and on at index 1, matched to the gold and gem tab
            // images.
            virtualStore._buttonManager.ButtonBg = new[] { Art("tab_off"), Art("tab_on") };
            virtualStore._buttonManager.ButtonImages = new[] { Ui<Image>(store, "GoldStoreButton"), Ui<Image>(store, "GemSToreButton") };
            virtualStore.GoldStoreData = new System.Collections.Generic.List<StoreData>();
            virtualStore.GemeStoreData = new System.Collections.Generic.List<StoreData>();
            // There are three gold packs and two gem packs, each labelled with value and unit,
            // e.g. "5000 Gold".
            foreach (string gold in new[] { "1000", "5000", "20000" }) virtualStore.GoldStoreData.Add(new StoreData { amount = gold + " Gold", Asset = Art("store/gold"), ButtonAsset = Art("store/buy") });
            foreach (string gems in new[] { "10", "50" }) virtualStore.GemeStoreData.Add(new StoreData { amount = gems + " Gems", Asset = Art("store/gem"), ButtonAsset = Art("store/buy") });

            GameObject buddies = Screen(MainMenuScreens.BuddyScreen);
            BuddyManager buddyManager = buddies.AddComponent<BuddyManager>();
            // The buddy screen reuses the store row prefab and the same tab sprite array as the
            // store.
            buddyManager.BuddyPrefab = virtualStore.StorePrefab;
            buddyManager._buttonManager.ButtonBg = virtualStore._buttonManager.ButtonBg;
            buddyManager._buttonManager.ButtonImages = new[] { Ui<Image>(buddies, "FbButton"), Ui<Image>(buddies, "BuddyButton") };
            buddyManager.BuddyList = new System.Collections.Generic.List<BuddyData>();
            // The three sample buddies share one profile sprite and one add-button sprite.
            foreach (string name in new[] { "Kabir", "Zara", "Ishaan" }) buddyManager.BuddyList.Add(new BuddyData { name = name, profile = Art("user_icon/user"), AddButton = Art("buddy/add") });

            GameObject wheelScreen = Screen(MainMenuScreens.SpinWheel);
            Ludo.FortuneWheelScript wheel = wheelScreen.AddComponent<Ludo.FortuneWheelScript>();
            wheelScreen.AddComponent<SetTimerForSpinWheel>();
            wheel.wheel = SceneBuilder.Child(wheelScreen, "spinWheel/wheel").transform;
            // Slot0 to Slot11 add their texts to allPrize in slot order.
            for (int i = 0; i < 12; i++) wheel.allPrize.Add(Ui<Text>(wheel.wheel.gameObject, "Slot" + i + "/Text"));
            // The message pop-up starts hidden, with its coin text and main text.
            wheel.message = Hidden(wheelScreen, "message");
            Ui<Text>(wheel.message, "popup/pnl/coin/Text");
            Ui<Text>(wheel.message, "popup/Text");

            GameObject tournamentScreen = Screen(MainMenuScreens.Tournament);
            TournamentManager tournaments = tournamentScreen.AddComponent<TournamentManager>();
            // Tournament rows carry five texts: name, entry, players, prize and start time.
            tournaments.tournamentPrefab = Row("TournamentRow", "Name", "Entry/Text", "Players/Text", "Prize/Text", "StartTime/Text");
            tournaments.container = SceneBuilder.Child(tournamentScreen, "tournamentListPanel/container").transform;
            GameObject details = tournaments.tournamentDetailsPanel = Hidden(tournamentScreen, "tournamentDetailsPanel");
            foreach (string text in new[] { "Heading/Title", "Heading/Desc", "Other/EntryAmt", "Other/WinningAmt", "Other/StartTime", "Status/RegisteredUsers" }) Ui<Text>(details, text);
            tournaments.tournamentStatusText = Ui<Text>(details, "tournamentStatusText");
            tournaments.tournamentRemainingTimeText = Ui<Text>(details, "tournamentRemainingTimeText");
            tournaments.tournamentStatusDescText = Ui<Text>(details, "tournamentStatusDescText");
            // tournamentButton and refreshButton are stored as GameObjects carrying a Button.
            tournaments.tournamentButton = SceneBuilder.Child(details, "tournamentButton", typeof(Button));
            tournaments.tournamentButtonText = Ui<Text>(tournaments.tournamentButton, "Text");
            tournaments.refreshButton = SceneBuilder.Child(details, "refreshButton", typeof(Button));
            // The winner pop-up starts hidden, with its own container; rows come from the
            // WinnerRow prefab.
            GameObject winners = tournaments.tournamentWinnerPopUp = Hidden(tournamentScreen, "tournamentWinnerPopUp");
            Ui<Text>(winners, "TournamentWinner/Text");
            Ui<Text>(winners, "Round/Text");
            tournaments.winnersListContainer = SceneBuilder.Child(winners, "winnersListContainer").transform;
            tournaments.tournamentWinnerPrefab = Row("WinnerRow", "Text", "round");
        }
    }
}
