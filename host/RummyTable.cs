// The card game's table: the InGame screen prefab that GlobalGameManager.LoadScene(GameScenes.InGame) shows.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the table prefab. All in-game managers share one object, so they can reach each
        /// other with GetComponent, and the seat layouts, card prefabs, piles and screens are wired
        /// onto them.
        /// </summary>
        static GameObject InGamePrefab()
        {
            GameObject table = SceneBuilder.Prefab("InGame", typeof(InGameUiManager), typeof(InGameManager), typeof(SocketController),
                typeof(CardsManager), typeof(DragHandller), typeof(Timer), typeof(DiscardedCardHistoryManager), typeof(ChatManager));
            var game = table.GetComponent<InGameManager>();
            var ui = table.GetComponent<InGameUiManager>();

            // One seat layout a player count (2 to 6), seat 0 being this player's.
            game.UiTablePrefab = new GameObject[5];
            // Layout for count seats goes to index count - 2, so UiTablePrefab[0] has two seats
            // and [4] has six.
            for (int count = 2; count <= 6; count++)
            {
                GameObject layout = SceneBuilder.Prefab("Table" + count);
                for (int i = 0; i < count; i++)
                {
                    GameObject seat = SceneBuilder.Child(layout, "Seat" + i);
                    // Seat 0 sits at the bottom. The others spread along y = 3 at x = -6 +
                    // 12·i/count. For example, with 4 seats: seat 1 at x = -3, seat 2 at 0, seat 3
                    // at 3. With 2 seats: seat 1 at x = 0.
                    seat.transform.position = i == 0 ? new Vector3(0, -3.5f, 0) : new Vector3(-6f + 12f * i / count, 3f, 0);
                    foreach (string text in new[] { "Name", "Message", "Number" }) SceneBuilder.Child(seat, text, typeof(Text));
                    SceneBuilder.Child(seat, "Timer/Bar", typeof(Image));
                    SceneBuilder.Child(seat, "Emoji", typeof(Image));
                    SceneBuilder.Child(seat, "Dealer");
                    SceneBuilder.Child(seat, "CardAnimationTarget");
                }
                game.UiTablePrefab[count - 2] = layout;
            }

            game.playerPrefab = SceneBuilder.Prefab("Player", typeof(Player));
            game.cardsPrefab = SceneBuilder.Prefab("Card", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Card));
            // Card collider of 0.35 by 1.4.
            game.cardsPrefab.GetComponent<BoxCollider2D>().size = new Vector2(0.35f, 1.4f);
            game.tossCardPrefab = SceneBuilder.Prefab("TossCard", typeof(SpriteRenderer));
            SceneBuilder.Child(game.tossCardPrefab, "Glow", typeof(SpriteRenderer));
            game.emojiObject = SceneBuilder.Prefab("Emoji", typeof(Image));
            table.GetComponent<CardsManager>().cardStripPrefab = SceneBuilder.Prefab("CardStrip", typeof(CardStrip));
            // One logo per GamePackage name, loaded from Resources/Logos/<name>, in GetNames
            // order.
            game.rummyGameLogos = Array.ConvertAll(Enum.GetNames(typeof(GamePackage)), n => Resources.Load<Sprite>("Logos/" + n));

            // The piles: stack, discard pile, finish slot and the wild joker, in CardType order.
            game.tableCardsParent = SceneBuilder.Child(table, "tableCardsParent").transform;
            // Index i is placed at x = -3 + 2i, so the piles sit at -3, -1, 1 and 3 in this order.
            string[] piles = { "Stack", "DiscardedCard", "FinishCard", "WildJoker" };
            game.tableCards = new GameObject[piles.Length];
            for (int i = 0; i < piles.Length; i++)
            {
                // Child reuses tableCardsParent, made just above, and puts each pile under it.
                GameObject pile = SceneBuilder.Child(table, "tableCardsParent/" + piles[i], typeof(SpriteRenderer), typeof(BoxCollider2D));
                pile.transform.position = new Vector3(-3f + 2f * i, 0, 0);
                game.tableCards[i] = pile;
            }
            // Making Glow/Rays first also creates a bare Glow. The next call finds that Glow and
            // only adds its SpriteRenderer.
            SceneBuilder.Child(game.tableCards[0], "Glow/Rays", typeof(SpriteRenderer));
            SceneBuilder.Child(game.tableCards[0], "Glow", typeof(SpriteRenderer));
            SceneBuilder.Child(game.tableCards[1], "Glow/Rays", typeof(SpriteRenderer));
            SceneBuilder.Child(game.tableCards[1], "Glow", typeof(SpriteRenderer));
            // Only the discard pile and the finish slot get a HighLight child.
            SceneBuilder.Child(game.tableCards[1], "HighLight");
            SceneBuilder.Child(game.tableCards[2], "HighLight");

            // Screens in InGameScreens order, shown on five layers.
            ui.screenLayers = new Transform[Enum.GetNames(typeof(UIScreenLayers)).Length];
            // One layer, Layer1 to LayerN, for each UIScreenLayers name.
            for (int i = 0; i < ui.screenLayers.Length; i++) ui.screenLayers[i] = SceneBuilder.Child(table, "Layer" + (i + 1)).transform;
            string[] names = Enum.GetNames(typeof(InGameScreens));
            ui.screens = new GameObject[names.Length];
            // Screens start as bare prefabs named after InGameScreens. Only those wired below get
            // scripts or children before the fill.
            for (int i = 0; i < names.Length; i++) ui.screens[i] = SceneBuilder.Prefab(names[i]);
            SceneBuilder.Child(ui.screens[(int)InGameScreens.SocketMessage], "Text", typeof(Text));
            ui.screens[(int)InGameScreens.MessageScreen].AddComponent<MessageScript>();
            ui.screens[(int)InGameScreens.LeavePopUp].AddComponent<MessageScript>();
            ui.screens[(int)InGameScreens.SendCard].AddComponent<CardSubmissionManager>();
            ResultScreen(ui.screens[(int)InGameScreens.ResultScreen]);
            var history = ui.screens[(int)InGameScreens.OpenCardHistory].AddComponent<OpenCardHistoryUIManager>();
            history.playerHistoryPrefab = SceneBuilder.Prefab("PlayerHistory");
            SceneBuilder.Child(history.playerHistoryPrefab, "Name", typeof(Text));
            SceneBuilder.Child(history.playerHistoryPrefab, "Cards");
            history.cardPrefab = SceneBuilder.Prefab("HistoryCard", typeof(Image));
            GameObject settings = ui.screens[(int)InGameScreens.Settings];
            settings.AddComponent<SettingsScript>();
            // One toggle under Black_BG for each SettingsType name.
            foreach (string setting in Enum.GetNames(typeof(SettingsType)))
                SceneBuilder.Child(settings, "Black_BG/" + setting + "/ToggleButton", typeof(Image), typeof(Button));
            var chat = ui.screens[(int)InGameScreens.Chat].AddComponent<ChatUiManager>();
            chat.chatPrefab = SceneBuilder.Prefab("ChatMessage");
            foreach (string text in new[] { "Me/Text", "Me/Time", "Other/Text", "Other/Time" }) SceneBuilder.Child(chat.chatPrefab, text, typeof(Text));
            // The template shows only the "Me" half. The "Other" half starts hidden.
            SceneBuilder.Child(chat.chatPrefab, "Other").SetActive(false);
            ui.screens[(int)InGameScreens.Emoji].AddComponent<EmojiScript_teenpatti>();
            SceneBuilder.Child(ui.screens[(int)InGameScreens.Emoji], "emojiObj", typeof(Image), typeof(Button));
            SceneBuilder.Child(ui.screens[(int)InGameScreens.Emoji], "emojiObj/Emoji", typeof(Image));

            // These prefabs live outside the table, so filling the table does not reach them; each
            // is filled on its own here, then the screens, then the table.
            foreach (GameObject prefab in new[] { game.playerPrefab, game.cardsPrefab, game.tossCardPrefab, game.emojiObject,
                table.GetComponent<CardsManager>().cardStripPrefab }) SceneBuilder.Fill(prefab, 0);
            foreach (GameObject screen in ui.screens) SceneBuilder.Fill(screen, 0);
            SceneBuilder.Fill(table, 0);
            return table;
        }

        /// <summary>The result screen: the round's rows (ResultScreenManager) and the match's scoreboard (ScoreboardManager).</summary>
        static void ResultScreen(GameObject screen)
        {
            // Both managers sit on the same screen object.
            var result = screen.AddComponent<ResultScreenManager>();
            var scoreboard = screen.AddComponent<ScoreboardManager>();
            result.resultRowPrefab = SceneBuilder.Prefab("ResultRow");
            foreach (string text in new[] { "Name", "Result", "Points", "Total", "Amount" }) SceneBuilder.Child(result.resultRowPrefab, text, typeof(Text));
            SceneBuilder.Child(result.resultRowPrefab, "Cards");
            result.cardPrefab = SceneBuilder.Prefab("ResultCard", typeof(Image));
            scoreboard.scoreRowPrefab = SceneBuilder.Prefab("ScoreRow");
            foreach (string text in new[] { "Name", "Rounds", "Total" }) SceneBuilder.Child(scoreboard.scoreRowPrefab, text, typeof(Text));
        }
    }
}
