// The Teen Patti table (root "Table", its screen shown once the player is seated) and the private table on
// the boot list. Five seats stand on a circle round the pot, the local player's at the bottom; a dealt card
// (a body with a collider) flies from the dealer to a seat's card target (a collider), a coin from a seat to
// the pot (a trigger), and the winner's coin from the pot to the winner's seat.
using System;
using System.Linq;
using tp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Ranks from low to high; GameManager's card sprites take their rank from this list with n
        /// % 13.
        /// </summary>
        static readonly string[] Ranks = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

        static Sprite[] Sprites(string folder, int count)
        {
            // Loads folder/0 to folder/count-1.
            return Enumerable.Range(0, count).Select(i => Resources.Load<Sprite>(folder + "/" + i)).ToArray();
        }

        /// <summary>A button at the path wired, as in the editor, to the action.</summary>
        static GameObject Wire(GameObject parent, string path, UnityAction action)
        {
            Button button = Put<Button>(parent, path);
            button.onClick.AddListener(action);
            return button.gameObject;
        }

        /// <summary>A prefab that flies: an image with a body and a collider of the given size.</summary>
        static GameObject Flying(string name, string tag, float size, params Type[] more)
        {
            // Every flying prefab has an image, a box collider and a body, plus any extra
            // components; the collider is square.
            GameObject go = SceneBuilder.Prefab(name, new[] { typeof(Image), typeof(BoxCollider2D), typeof(Rigidbody2D) }.Concat(more).ToArray());
            go.tag = tag;
            go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        static void Table(SceneBuilder scene)
        {
            GameObject table = scene.Root("Table", typeof(GameManage));
            var manage = table.GetComponent<GameManage>();
            GameObject screen = SceneBuilder.Child(table, "Screen", typeof(TableScreenManager), typeof(GameManager), typeof(CardShuffel),
                typeof(CoinChalGenrator), typeof(DealerChange), typeof(SendGift), typeof(VariationManager));
            // The table screen starts hidden and is handed to GameManage.
            screen.SetActive(false);
            manage.tableScreen = screen;
            manage.cardBack = Resources.Load<Sprite>("Cards/back");
            manage.winCoin = Flying("wincoin", "win", 0.5f, typeof(SelfDestroy));
            manage.resultTxt = Put<Text>(screen, "resultTxt");
            manage.totalAmount_Txt = Put<Text>(screen, "Pot/totalAmount_Txt");
            manage.totalAmount_Txt.text = "0";
            GameObject pot = SceneBuilder.Child(screen, "Pot", typeof(BoxCollider2D), typeof(CoinColliderChecker));
            // The pot is a trigger, so a coin collider passes into it.
            pot.GetComponent<BoxCollider2D>().isTrigger = true;

            var gift = screen.GetComponent<SendGift>();
            gift.gift = Resources.Load<Sprite>("gift");
            gift.emoji = Sprites("Emojis", 6);
            gift.btn = new Button[5];
            manage.seats = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject seat = SceneBuilder.Child(screen, "Seat" + i, typeof(PlayerDataList));
                // Seats step 72 degrees from straight down on a radius of 4: seat 0 at (0, -4),
                // seat 1 at -18 degrees, about (3.80, -1.24), seat 2 at 54 degrees, about (2.35,
                // 3.24).
                double angle = (-90 + 72 * i) * Math.PI / 180;
                seat.transform.position = new Vector3(4 * (float)Math.Cos(angle), 4 * (float)Math.Sin(angle), 0);
                var player = seat.GetComponent<PlayerDataList>();
                player.seeblindtxt = Put<Text>(seat, "Status/seeblindtxt");
                // Three card images per seat, hidden until cards are dealt.
                player.myCards = Enumerable.Range(0, 3).Select(c => Put<Image>(seat, "Cards/Card" + c).gameObject).ToArray();
                foreach (GameObject card in player.myCards) card.SetActive(false);
                player.toTarget = SceneBuilder.Child(seat, "toTarget", typeof(BoxCollider2D), typeof(CardShuffelTrigger), typeof(CardDestroyAfterGone));
                // The seat's card target knows the seat's three card images.
                player.toTarget.GetComponent<CardShuffelTrigger>().card = player.myCards;
                // A copy is needed because a for variable is shared by all iterations; capturing i
                // would pass 5 for every seat, while k passes 1 to 5 for seats 0 to 4.
                int k = i + 1;
                gift.btn[i] = Wire(seat, "Gift", () => gift.All_Button(k)).GetComponent<Button>();
                player.Giftimg = SceneBuilder.Child(seat, "Gift", typeof(Image), typeof(GiftSelfDestroy)).GetComponent<Image>();
                player.Giftimg.sprite = gift.gift;
                var back = player.Giftimg.GetComponent<GiftSelfDestroy>();
                back.giftBtn = player.Giftimg.gameObject;
                back.giftimg = gift.gift;
                player.chat_txt = Put<Text>(seat, "chat_/chat_txt");
                Hide(seat, "pack", "frame", "chat_");
                manage.seats[i] = seat;
            }
            GameObject giftWin = SceneBuilder.Child(screen, "GiftWin");
            for (int e = 0; e < gift.emoji.Length; e++)
            {
                // Copied for the same reason as k above, so each emoji button passes its own
                // index.
                int n = e;
                Wire(giftWin, "Emoji" + e, () => gift.EmojiButtons(n));
            }
            // The close button passes 6, one past the five seat codes.
            Wire(giftWin, "Close", () => gift.All_Button(6));
            gift.GiftWin = giftWin;

            var game = screen.GetComponent<GameManager>();
            // Suits follow "SHDC" in blocks of 13: n = 0 loads Cards/2S, n = 12 Cards/AS, n = 13
            // Cards/2H, n = 51 Cards/AC.
            game.player_cards = Enumerable.Range(0, 52).Select(n => Resources.Load<Sprite>("Cards/" + Ranks[n % 13] + "SHDC"[n / 13])).ToArray();
            game.Tables = Sprites("Tables", 5);
            game.Background = Sprites("Backgrounds", 5);
            game.ScreenShots = Sprites("ScreenShots", 5);
            game.SeeBtn = Wire(screen, "SeeBtn", game.SeeCardButton);
            game.TableImage = Put<Image>(screen, "TableImage").gameObject;
            game.BGImg = Put<Image>(screen, "BGImg").gameObject;
            GameObject themes = SceneBuilder.Child(screen, "ChangeTableWin", typeof(ToggleGroup));
            // Five table toggles in one group, the first one on.
            game.toggles = Enumerable.Range(0, 5).Select(t => Put<Toggle>(themes, "Table" + t)).ToArray();
            foreach (Toggle t in game.toggles) t.group = themes.GetComponent<ToggleGroup>();
            game.toggles[0].isOn = true;
            game.ChangeTableWin = themes;
            game.ScreenShotImg = Put<Image>(themes, "ScreenShotImg").gameObject;
            Wire(themes, "Buy", game.ChangeTableButton);
            // Close passes 0 and the screen's button passes 1.
            Wire(themes, "Close", () => game.changeTable(0));
            Wire(screen, "ChangeTable_btn", () => game.changeTable(1));

            GameObject action = SceneBuilder.Child(screen, "ActionPanel", typeof(ChalAmountPanel));
            manage.ActionPanel = action;
            var panel = action.GetComponent<ChalAmountPanel>();
            var coins = screen.GetComponent<CoinChalGenrator>();
            coins.coin = Flying("coin", "BetCoin", 0.5f);
            Put<Text>(coins.coin, "Text");
            coins.ToTarget = pot;
            // Coins fly from seat 0's card target, the bottom seat, to the pot.
            coins.FromTarget = manage.seats[0].GetComponent<PlayerDataList>().toTarget;
            // The stake that the panel shows and raises is the one that chaal, pack, show and side show send.
            panel.bet_amount_txt = coins.chalAmu_txt = Put<Text>(action, "bet_amount_txt");
            game.challText = Put<Text>(action, "Chaal/challText");
            Wire(action, "Chaal", coins.ChaalButton);
            Wire(action, "Pack", coins.PackButton);
            panel.ShowBtn = Wire(action, "ShowBtn", coins.ShowButton);
            panel.SideShowBtn = Wire(action, "SideShowBtn", panel.SideShow);
            panel.plus_btn = Put<Button>(action, "plus_btn");
            panel.plus_btn.onClick.AddListener(panel.Increase_BetAmount_BTN);
            panel.minus_btn = Put<Button>(action, "minus_btn");
            panel.minus_btn.onClick.AddListener(panel.Decrease_BetAmount_BTN);
            GameObject error = SceneBuilder.Child(screen, "ErrorMsgPanel");
            Wire(error, "Close", () => error.SetActive(false));
            manage.ErrorMsgPanel = error;

            manage.sideShowPanel = SceneBuilder.Child(screen, "sideShowPanel");
            manage.sideShowTxt = Put<Text>(manage.sideShowPanel, "sideShowTxt");
            Wire(manage.sideShowPanel, "Accept", () => manage.SideShowAnswer(true));
            Wire(manage.sideShowPanel, "Deny", () => manage.SideShowAnswer(false));

            var cards = screen.GetComponent<CardShuffel>();
            cards.img = Flying("cardshuffel", "cardshuffel", 0.5f);
            // Cards fly from the dealer at (0, 1.5, 0); the five card target slots are left empty
            // here.
            cards.fromTaget = SceneBuilder.Child(screen, "Dealer");
            cards.fromTaget.transform.position = new Vector3(0, 1.5f, 0);
            cards.toTarget = new GameObject[5];

            var dealer = screen.GetComponent<DealerChange>();
            // One dealer sprite per entry of girlnames, in the same order.
            dealer.dealerGirls = dealer.girlnames.Select(n => Resources.Load<Sprite>("Dealers/" + n)).ToArray();
            GameObject shop = SceneBuilder.Child(screen, "GirlShop");
            screen.GetComponent<TableScreenManager>().girlShopCanvas = shop;
            dealer.mainpanel = SceneBuilder.Child(shop, "mainpanel");
            for (int g = 0; g < dealer.dealerGirls.Length; g++)
            {
                // Copied per iteration so each button passes its own dealer index.
                int n = g;
                Wire(dealer.mainpanel, "Girl" + g, () => dealer.ChangeDealerOnClick(n));
            }
            dealer.setgirlPanel = SceneBuilder.Child(shop, "setgirlPanel");
            dealer.setWinGirl = Put<Image>(dealer.setgirlPanel, "setWinGirl");
            Wire(dealer.setgirlPanel, "Buy", () => dealer.SetGirlButton(2));
            Wire(dealer.setgirlPanel, "Cancel", () => dealer.SetGirlButton(1));
            // Opens the shop with its main panel; the image is added to the button's own object.
            dealer.buttonImage = Wire(screen, "Dealer_btn", () => { shop.SetActive(true); dealer.mainpanel.SetActive(true); }).AddComponent<Image>();
            // One error panel serves both the game and the dealer shop.
            game.errorPanel = dealer.errorPanel = SceneBuilder.Child(screen, "errorPanel");
            Wire(game.errorPanel, "Close", () => game.errorPanel.SetActive(false));

            GameObject info = SceneBuilder.Child(screen, "InfoWindow", typeof(InformationWindow));
            Wire(info, "Close", () => info.SetActive(false));
            Wire(screen, "Info_btn", () => info.SetActive(true));

            screen.GetComponent<VariationManager>().VariationCanvas = SceneBuilder.Child(screen, "VariationCanvas", typeof(SecondManage));
            // Hidden last, after every panel exists; setgirlPanel is hidden too, so opening the
            // shop shows only its main panel.
            Hide(screen, "GiftWin", "ChangeTableWin", "ActionPanel", "ErrorMsgPanel", "sideShowPanel", "GirlShop", "GirlShop/setgirlPanel",
                "errorPanel", "InfoWindow", "VariationCanvas", "SeeBtn");
        }

        /// <summary>The private table on the boot list: create a room, enter one by its code, and the room window.</summary>
        static void PrivateTable(GameObject boots)
        {
            GameObject root = SceneBuilder.Child(boots, "PrivateTable", typeof(PrivateTabel));
            var table = root.GetComponent<PrivateTabel>();
            table.roompricetxt = Put<Text>(root, "roompricetxt");
            // The room price starts at 10.
            table.roompricetxt.text = "10";
            table.Create_Room_win = SceneBuilder.Child(root, "Create_Room_win");
            table.roomCode_txt = Put<Text>(table.Create_Room_win, "roomCode_txt");
            // Five player slots in the room window, each an image with a Name text below it.
            table.playerSprites = Enumerable.Range(0, 5).Select(i => Put<Image>(table.Create_Room_win, "Player" + i).gameObject).ToArray();
            table.playerName = Enumerable.Range(0, 5).Select(i => Put<Text>(table.Create_Room_win, "Player" + i + "/Name")).ToArray();
            // Each button passes its own code, from 1 to 7, to PrivateRoom_Buttons.
            table.sharenow = Wire(table.Create_Room_win, "sharenow", () => table.PrivateRoom_Buttons(6));
            table.playbtn = Wire(table.Create_Room_win, "playbtn", () => table.PrivateRoom_Buttons(5));
            Wire(table.Create_Room_win, "Leave", () => table.PrivateRoom_Buttons(2));
            table.Enter_room_win = SceneBuilder.Child(root, "Enter_room_win");
            table.roomCode_Input = Put<InputField>(table.Enter_room_win, "roomCode_Input");
            Wire(table.Enter_room_win, "Join", () => table.PrivateRoom_Buttons(7));
            Wire(table.Enter_room_win, "Close", () => table.PrivateRoom_Buttons(4));
            Wire(root, "Create", () => table.PrivateRoom_Buttons(1));
            Wire(root, "Enter", () => table.PrivateRoom_Buttons(3));
            table.ErrorMsgBox = SceneBuilder.Child(root, "ErrorMsgBox");
            table.errorTxt = Put<Text>(table.ErrorMsgBox, "errorTxt");
            Wire(table.ErrorMsgBox, "Close", () => table.ErrorMsgBox.SetActive(false));
            // Only the Create and Enter buttons show until a window is opened.
            Hide(root, "Create_Room_win", "Enter_room_win", "ErrorMsgBox");
        }
    }
}
