// Ludo's board: the InGame prefab (InGameManager, InGameUiManager, the computer player and the socket) with
// the way points, seats, tokens, dice and player panels their code looks up by name, and one screen prefab an
// InGameScreens value; on the menu prefab, the selection screens that lead to it and the previous-match check.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        // The track as runs of squares on a 15 x 15 board (column, row, step, count), from seat 0's start square.
        static readonly int[,] LudoTrack =
        {
            { 1, 6, 1, 0, 5 }, { 6, 5, 0, -1, 6 }, { 7, 0, 1, 0, 2 }, { 8, 1, 0, 1, 5 }, { 9, 6, 1, 0, 6 }, { 14, 7, 0, 1, 2 },
            { 13, 8, -1, 0, 5 }, { 8, 9, 0, 1, 6 }, { 7, 14, -1, 0, 2 }, { 6, 13, 0, -1, 5 }, { 5, 8, -1, 0, 6 }, { 0, 7, 0, -1, 2 },
        };

        /// <summary>Ludo's scene prefabs in GameScenes order: the menu, given its selection screens, and the board.</summary>
        static GameObject[] LudoScenePrefabs(GameObject menu)
        {
            // The selection screens are filled in on the menu prefab before it is returned. The
            // menu therefore comes back complete, ahead of the board prefab.
            LudoSelectionScreens(menu);
            return new[] { menu, LudoBoardPrefab() };
        }

        static T[] Row<T>(GameObject parent, string path, int count) where T : Component
        {
            var row = new T[count];
            // Children are named path/0 to path/(count - 1), and element i of the result is the
            // component found at path/i.
            for (int i = 0; i < count; i++) row[i] = Put<T>(parent, path + "/" + i);
            return row;
        }

        static Sprite[] LudoSprites(string folder, params string[] names)
        {
            // Sprites come back in the order the names were given, so index k holds
            // folder/names[k].
            return Array.ConvertAll(names, name => Resources.Load<Sprite>(folder + "/" + name));
        }

        static Sprite[] ColorSprites(string folder)
        {
            // There is one sprite per BoardColors name, in the enum's declaration order, loaded
            // from the given folder.
            return LudoSprites(folder, Enum.GetNames(typeof(Ludo.BoardColors)));
        }

        /// <summary>A square of the board in world units, turned a quarter for each seat after the first.</summary>
        static Vector3 Square(int column, int row, int seat)
        {
            // Each pass maps (column, row) to (14 - row, column), a quarter turn about the centre
            // square (7, 7). For seat 1, one pass takes (1, 6) to (8, 1).
            for (int i = 0; i < seat; i++) (column, row) = (14 - row, column);
            // The centre square (7, 7) lands at the origin, each square spans 0.5 units, and y
            // rises as the row number falls. So (8, 1) becomes (0.5, 3, 0) and (0, 0) becomes
            // (-3.5, 3.5, 0).
            return new Vector3((column - 7) * 0.5f, (7 - row) * 0.5f, 0);
        }

        /// <summary>A way point: its name is the sorting layer of a token standing there.</summary>
        static void WayPoint(Transform parent, Vector3 position)
        {
            // Names count on from the parent's current children, so the first point under a parent
            // is "10" and the sixth is "15".
            var point = new GameObject((10 + parent.childCount).ToString());
            point.transform.SetParent(parent, false);
            // The point is parented first and then given a world position, so it stands at that
            // spot whatever the parent's own transform is.
            point.transform.position = position;
        }

        static void LudoSelectionScreens(GameObject menu)
        {
            var controller = menu.GetComponent<Ludo.MainMenuController>();
            // The online and offline color screens get the same children, rows and logo sprites.
            foreach (Ludo.MainMenuScreens name in new[] { Ludo.MainMenuScreens.ColorSelection, Ludo.MainMenuScreens.OfflineColorSelection })
            {
                GameObject screen = controller.screens[(int)name];
                var selection = screen.GetComponent<Ludo.PlayerSelectionScript>() ?? screen.AddComponent<Ludo.PlayerSelectionScript>();
                foreach (string child in new[] { "Play", "CreateRoom", "JoinRoom", "ColorSelection", "PlayerSelection", "roomSelectionParent/Play" })
                    SceneBuilder.Child(screen, child);
                // Each row lives under a parent named for it: three player-count options, four
                // colors and two modes, with children numbered from 0.
                selection.playerCheckMark = Row<Button>(screen, "Players", 3);
                selection.PlayerTicks = Row<Image>(screen, "PlayerTicks", 3);
                selection.colorCheckMark = Row<Image>(screen, "Colors", 4);
                selection.ColorCheck = Row<Text>(screen, "ColorNames", 4);
                selection.ModeCheckMark = Row<Button>(screen, "Modes", 2);
                selection.ModeSelectTicks = Row<Image>(screen, "ModeTicks", 2);
                // The logos for 2, 3 and 4 players sit at indices 0, 1 and 2.
                selection.LogoAsPerPlayerNo = LudoSprites("Logo", "2", "3", "4");
                SceneBuilder.Fill(screen, 0);
            }

            GameObject local = controller.screens[(int)Ludo.MainMenuScreens.LocalPlayerSelection];
            var players = local.GetComponent<Ludo.LocalPlayerSelectionScript>() ?? local.AddComponent<Ludo.LocalPlayerSelectionScript>();
            // The three player options are stored as GameObjects, taken from the Transform of each
            // Players/i child.
            players.playerCheckMark = Array.ConvertAll(Row<Transform>(local, "Players", 3), t => t.gameObject);
            // Each of the two color blocks gets a tick, its own Image and two name input fields.
            foreach (string color in new[] { "FirstColor", "SecondColor" })
            {
                Put<Image>(local, "TwoPlayerObject/" + color + "/tick");
                Put<Image>(local, "TwoPlayerObject/" + color);
                Put<InputField>(local, "TwoPlayerObject/" + color + "/Player1");
                Put<InputField>(local, "TwoPlayerObject/" + color + "/Player2");
            }
            SceneBuilder.Fill(local, 0);

            // The previous-match check is a separate prefab carrying CheckPreviousGameStatus; it
            // is built here and handed to the menu controller.
            controller.previousGameCheckObject = SceneBuilder.Prefab("CheckPreviousGameStatus", typeof(Ludo.CheckPreviousGameStatus));
        }

        static GameObject LudoBoardPrefab()
        {
            // One prefab carries the game manager, the UI manager, the computer player script and
            // the click detector together, plus a child for the socket controller.
            GameObject game = SceneBuilder.Prefab("InGame", typeof(Ludo.InGameManager), typeof(Ludo.InGameUiManager), typeof(Ludo.AIManager), typeof(Ludo.ClickDetector));
            SceneBuilder.Child(game, "SocketController", typeof(Ludo.SocketController));
            var manager = game.GetComponent<Ludo.InGameManager>();
            var ui = game.GetComponent<Ludo.InGameUiManager>();

            Put<SpriteRenderer>(game, "Board/background").sprite = Resources.Load<Sprite>("Board/background");
            // The background renderer is created with its sprite, then looked up again by path to
            // hand it to the manager.
            manager.background = game.transform.Find("Board/background").GetComponent<SpriteRenderer>();
            // The manager gets the board renderer; its sprite comes from the sets below, each in
            // BoardColors order.
            manager.board = Put<SpriteRenderer>(game, "Board/board");
            manager.defaultboardSprites = ColorSprites("Board");
            manager.neonboardSprites = ColorSprites("NeonBoard");
            manager.tokenSprites = ColorSprites("Tokens");
            manager.leftPlayerSprites = ColorSprites("Left");
            manager.playerProfileSprites = ColorSprites("ProfileBg");
            // The two user name sprites are "default" at index 0 and "neon" at index 1.
            manager.userNameSprites = LudoSprites("UserName", "default", "neon");

            Transform main = SceneBuilder.Child(game, "WayPoints/Main").transform;
            // Each run of LudoTrack starts at (column, row) and steps by (column step, row step)
            // for its count of squares, laid out for seat 0. The counts 5, 6, 2 repeat four times,
            // giving 52 main way points named "10" to "61". Run 0 steps right from (1, 6) to (5,
            // 6); run 1 climbs from (6, 5) to (6, 0).
            for (int run = 0; run < LudoTrack.GetLength(0); run++)
                for (int i = 0; i < LudoTrack[run, 4]; i++)
                    WayPoint(main, Square(LudoTrack[run, 0] + i * LudoTrack[run, 2], LudoTrack[run, 1] + i * LudoTrack[run, 3], 0));
            manager.mainWayPoints = main;
            // The per-seat arrays have four entries each and are filled in seat order by the loop
            // below.
            manager.childWayPoint = new Transform[4];
            manager.playersScript = new Ludo.PlayerScript[4];
            manager.playerBoardUI = new Transform[4];
            manager.UiPosRef = SceneBuilder.Child(game, "UiPosRef").transform;
            for (int seat = 0; seat < 4; seat++)
            {
                manager.childWayPoint[seat] = SceneBuilder.Child(game, "WayPoints/Home" + seat).transform;
                // The home lane covers columns 1 to 6 on the middle row 7, turned for the seat,
                // and its points are named "10" to "15". For seat 0 it runs from (1, 7) toward the
                // centre square (7, 7).
                for (int i = 1; i <= 6; i++) WayPoint(manager.childWayPoint[seat], Square(i, 7, seat));
                // Each seat's panel anchor is board corner (0, 0) turned for the seat and scaled
                // by 1.2. Seat 0 gives (-3.5, 3.5) × 1.2 = (-4.2, 4.2); seat 1 turns to (14, 0)
                // and gives (4.2, 4.2).
                SceneBuilder.Child(manager.UiPosRef.gameObject, seat.ToString()).transform.position = Square(0, 0, seat) * 1.2f;
                manager.playersScript[seat] = LudoSeat(game, seat);
                manager.playerBoardUI[seat] = LudoPlayerPanel(game, seat).transform;
            }
            // The horizontal and vertical stacks differ only in the axis the tokens spread along.
            manager.tokensHorizontalPosPrefab = LudoStack("TokensHorizontal", Vector3.right);
            manager.tokensVerticalPosPrefab = LudoStack("TokensVertical", Vector3.up);

            ui.canvas = Put<Canvas>(game, "Canvas");
            ui.screenLayers = new Transform[4];
            // Layer1 to Layer4 fill screenLayers at indices 0 to 3.
            for (int i = 0; i < 4; i++) ui.screenLayers[i] = SceneBuilder.Child(game, "Canvas/Layer" + (i + 1)).transform;
            ui.gameHidePanel = SceneBuilder.Child(game, "Canvas/gameHidePanel");
            ui.gameHidePanel.SetActive(false);
            ui.Balance = Put<Text>(game, "Canvas/Balance");
            ui.leaveRoomButton = Put<Button>(game, "Canvas/leaveRoomButton").gameObject;
            // Each pop-up gets a Text child and is switched off before it is stored on the UI
            // manager just below.
            foreach (string popup in new[] { "trophyPopUp", "infoPopup" })
            {
                Put<Text>(game, "Canvas/" + popup + "/Text");
                SceneBuilder.Child(game, "Canvas/" + popup).SetActive(false);
            }
            ui.trophyPopUp = SceneBuilder.Child(game, "Canvas/trophyPopUp");
            ui.infoPopup = SceneBuilder.Child(game, "Canvas/infoPopup");
            ui.giftObject = SceneBuilder.Prefab("GiftIcon", typeof(Image));
            ui.screens = LudoBoardScreens();
            SceneBuilder.Fill(game, 0);
            return game;
        }

        /// <summary>A seat: four tokens in the yard (tapped through their collider, tag "Tokens") and the seat's effects.</summary>
        static Ludo.PlayerScript LudoSeat(GameObject game, int seat)
        {
            // The seat's PlayerScript sits on Players/Player{seat}, and its tokens are children
            // named 0 to 3.
            GameObject player = SceneBuilder.Child(game, "Players/Player" + seat, typeof(Ludo.PlayerScript));
            for (int i = 0; i < 4; i++)
            {
                GameObject token = SceneBuilder.Child(player, i.ToString(), typeof(Ludo.TokenScript), typeof(BoxCollider2D));
                // At 0.45 units the collider is narrower than a 0.5-unit square, so neighbouring
                // yard tokens keep a 0.05 gap between their colliders.
                token.GetComponent<BoxCollider2D>().size = Vector2.one * 0.45f;
                token.tag = "Tokens";
                // The four tokens form a 2 by 2 block. i = 0 to 3 gives squares (2, 2), (3, 2),
                // (2, 3) and (3, 3), turned for the seat; seat 0's first token stands at (-2.5,
                // 2.5).
                token.transform.position = Square(2 + i % 2, 2 + i / 2, seat);
                // The visible token is a child with a SpriteRenderer and an Animator; under it,
                // the active-token effect holds a ring sprite.
                SceneBuilder.Child(token, "Token", typeof(SpriteRenderer), typeof(Animator));
                SceneBuilder.Child(token, "Token/ActiveTokenEffect/Ring", typeof(SpriteRenderer));
                Put<SpriteRenderer>(token, "Token/ActiveTokenEffect");
            }
            foreach (string effect in new[] { "TurnGlowEffect", "Left_Image", "Gate", "WinEffect" })
                SceneBuilder.Child(player, effect, typeof(SpriteRenderer)).SetActive(false);
            return player.GetComponent<Ludo.PlayerScript>();
        }

        /// <summary>A player's panel: name, photo, turn timer, lives, chat bubble, the dice and the chat and gift buttons.</summary>
        static GameObject LudoPlayerPanel(GameObject game, int seat)
        {
            // Each seat's panel sits under Canvas, named Player{seat}.
            GameObject panel = SceneBuilder.Child(game, "Canvas/Player" + seat);
            foreach (string path in new[] { "Bg", "Bg/Image", "PhotoBG/Photo", "Timer/Bar" }) Put<Image>(panel, path);
            Put<Text>(panel, "UserName");
            SceneBuilder.Child(panel, "dice", typeof(Image), typeof(Button), typeof(Ludo.DiceScript));
            Put<Text>(panel, "Message/Text");
            // The chat bubble is created with its text and then hidden.
            SceneBuilder.Child(panel, "Message").SetActive(false);
            SceneBuilder.Child(panel, "Boosters");
            // The three life images are Life_Container/0 to Life_Container/2.
            Row<Image>(panel, "Life_Container", 3);
            Put<Button>(panel, "Chat");
            Put<Button>(panel, "Gift");
            return panel;
        }

        /// <summary>Where one to four tokens on one square stand: child n-1 holds n places along the lane.</summary>
        static GameObject LudoStack(string name, Vector3 along)
        {
            GameObject stack = SceneBuilder.Prefab(name);
            for (int n = 1; n <= 4; n++)
                for (int i = 0; i < n; i++)
                {
                    // Child (n - 1)/i is place i when n tokens share a square, so n = 1 to 4
                    // yields ten places in all.
                    GameObject place = SceneBuilder.Child(stack, (n - 1) + "/" + i, typeof(SpriteRenderer));
                    // Places are centred on the square, offset by 0.2i - 0.1(n - 1). Three tokens
                    // sit at -0.2, 0 and 0.2 along the axis; two sit at -0.1 and 0.1.
                    place.transform.localPosition = along * (0.2f * i - 0.1f * (n - 1));
                    // A lone token keeps full size; tokens that share a square shrink to 0.7.
                    place.transform.localScale = Vector3.one * (n == 1 ? 1f : 0.7f);
                    // sortingOrder equals i, so a later place draws over the ones before it.
                    place.GetComponent<SpriteRenderer>().sortingOrder = i;
                }
            return stack;
        }

        /// <summary>The match screens in InGameScreens order, with what each one's script looks up.</summary>
        static GameObject[] LudoBoardScreens()
        {
            string[] names = Enum.GetNames(typeof(Ludo.InGameScreens));
            var screens = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                screens[i] = SceneBuilder.Prefab(names[i], typeof(Ludo.ScreenScript));
                // screenType is the prefab's position in InGameScreens name order, the same order
                // the screens array keeps.
                screens[i].GetComponent<Ludo.ScreenScript>().screenType = i;
            }

            GameObject searching = screens[(int)Ludo.InGameScreens.SearchingScreen];
            var search = searching.AddComponent<Ludo.SearchingScreenManager>();
            search.searchingPlayerTransform = new Transform[3];
            // Player counts 2 to 4 map to searchingPlayerTransform[0] to [2]. Players3, for
            // example, is stored at index 1 and holds slots 0 to 2.
            for (int count = 2; count <= 4; count++)
            {
                GameObject players = SceneBuilder.Child(searching, "Players" + count);
                Put<Text>(players, "header/Heading");
                for (int i = 0; i < count; i++)
                {
                    Put<Text>(players, i + "/Name");
                    SceneBuilder.Child(players, i + "/Loading");
                    Put<Image>(players, i + "/Mask/Photo");
                }
                search.searchingPlayerTransform[count - 2] = players.transform;
            }

            GameObject winner = screens[(int)Ludo.InGameScreens.WinnerScreen];
            // The four Players children each get a Name text and become playersRecord in order 0
            // to 3.
            winner.AddComponent<Ludo.WinningScreenManager>().playersRecord = Array.ConvertAll(Row<Transform>(winner, "Players", 4), t =>
            {
                Put<Text>(t.gameObject, "Name");
                return t;
            });
            foreach (string path in new[] { "onlineModeScreen/Profile/Coins", "onlineModeScreen/Profile/Name", "onlineModeScreen/Wins/Text", "onlineModeScreen/Lose/Text",
                "tournamentModeScreen/Message", "tournamentModeScreen/Wins/Text", "tournamentModeScreen/Lose/Text" })
                Put<Text>(winner, path);
            SceneBuilder.Child(winner, "onlineModeScreen/Profile/Crwon", typeof(Image));
            Put<Image>(winner, "onlineModeScreen/Profile/Mask/Photo");

            Put<Text>(screens[(int)Ludo.InGameScreens.Toast], "Text");

            GameObject gift = screens[(int)Ludo.InGameScreens.Gift];
            gift.AddComponent<Ludo.GiftManager>();
            foreach (string name in new[] { "rose", "kiss", "cake", "beer" })
                SceneBuilder.Child(gift, "Icons/" + name, typeof(Image), typeof(Button)).GetComponent<Image>().sprite = Resources.Load<Sprite>("Gift/" + name);

            GameObject chat = screens[(int)Ludo.InGameScreens.Chat];
            chat.AddComponent<Ludo.ChatManager>();
            string[] templates = { "Well played!", "Hurry up!", "Good luck!" };
            // The template texts Templates/0 to Templates/2 are preset with the strings in this
            // order.
            for (int i = 0; i < templates.Length; i++) Put<Text>(chat, "Templates/" + i).text = templates[i];

            GameObject friends = screens[(int)Ludo.InGameScreens.PlayWithFriends];
            var friendsManager = friends.AddComponent<Ludo.PlayWithFriendsModeManager>();
            // There is one child per PlayWithFriendsScreens name, in enum order. Every one is
            // hidden once its fields are built.
            friendsManager.screens = Array.ConvertAll(Enum.GetNames(typeof(Ludo.PlayWithFriendsScreens)), name => SceneBuilder.Child(friends, name));
            foreach (string path in new[] { "RoomCode/RoomCode/Text", "RoomCode/Entry/Text", "RoomDetails/Coin/Text", "RoomDetails/Winning/Text", "RoomDetails/Entry/Text" })
                Put<Text>(friends, path);
            Put<InputField>(friends, "JoinRoom/RoomCode");
            foreach (GameObject panel in friendsManager.screens) panel.SetActive(false);

            screens[(int)Ludo.InGameScreens.Settings].AddComponent<Ludo.SetingsInGame>();

            GameObject pending = screens[(int)Ludo.InGameScreens.pending];
            var list = pending.AddComponent<Ludo.pendingprivatematchplayer>();
            list.playerPrefab = SceneBuilder.Prefab("PendingTable");
            // Each pending-match row has four texts and a Button labelled Play.
            foreach (string path in new[] { "no", "bootamt", "winamt", "players" }) Put<Text>(list.playerPrefab, path);
            Put<Button>(list.playerPrefab, "Button");
            Put<Text>(list.playerPrefab, "Button/Text").text = "Play";
            // The message box starts hidden.
            SceneBuilder.Child(pending, "Message_box").SetActive(false);

            screens[(int)Ludo.InGameScreens.JoinRequest_msg].AddComponent<Ludo.Join_request_msg>();
            screens[(int)Ludo.InGameScreens.Message].AddComponent<MessageScript>();
            foreach (GameObject screen in screens) SceneBuilder.Fill(screen, 0);
            return screens;
        }
    }
}
