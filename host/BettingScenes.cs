// The betting games' scenes: `sevenupdown` (build index 4, which game7updown.open7updown loads), `andarbahar`
// and `dragontiger`, and the hub's 7 Up Down entry. A scene: its socket controller, its table manager with six
// opponent seats, the bet areas (buttons placing a bet, the chip landing spots their children), the chip
// buttons, Exit, the message panel's Close, a SoundManager, and an InGameUiManager for the reconnect messages.
// Started directly rather than from the hub, it also gets the GlobalGameManager the hub would have kept (with
// blank screens).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        static void DefineBettingScenes()
        {
            // Only the 7 Up Down scene is registered with a build index (4) as well as a name; the
            // other two scenes are registered by name alone.
            EngineLoop.DefineScene(4, "sevenupdown", SevenUpDown);
            EngineLoop.DefineScene("andarbahar", AndarBahar);
            EngineLoop.DefineScene("dragontiger", DragonTiger);
        }

        /// <summary>The main menu's 7 Up Down entry: game7updown, whose open7updown the editor wires to its button.</summary>
        static void SevenUpDownEntry(GameObject mainMenu)
        {
            // Only an Image and the game7updown script go on the entry object; no Button or
            // listener is added to it here.
            SceneBuilder.Child(mainMenu, "SevenUpDown", typeof(Image), typeof(game7updown));
        }

        static void AndarBahar()
        {
            // Each betting scene is built on the shared scaffolding from BettingScene, given the
            // socket controller type that belongs to its game.
            SceneBuilder scene = BettingScene(typeof(Socket_Controller_andar_bahar));
            // There are two bet areas: Andar is bet type 1 and Bahar is bet type 2. Each area has
            // 20 chip landing spots.
            GameObject table = BettingTable(scene, "AndarBahar", typeof(gamemanager_andebhr), new[] { "Andar", "Bahar" }, 20);
            var manager = table.GetComponent<gamemanager_andebhr>();
            // Sprites Cards/1 to Cards/52 fill indices 0 to 51, so card n is at Cards[n - 1].
            manager.Cards = Enumerable.Range(1, 52).Select(i => Resources.Load<Sprite>("Cards/" + i)).ToArray();
            manager.Card_prefab = SceneBuilder.Prefab("Card", typeof(Image));
            manager.history_prefav = SceneBuilder.Prefab("History", typeof(Image));
            // The ten Text children LastTrumps/1 to LastTrumps/10 land at indices 0 to 9 of the
            // array.
            manager.Last_trumps_texts = Enumerable.Range(1, 10).Select(i => SceneBuilder.Child(table, "LastTrumps/" + i, typeof(Text)).GetComponent<Text>()).ToArray();
            scene.Finish();
        }

        static void DragonTiger()
        {
            SceneBuilder scene = BettingScene(typeof(Dragon_socket_controller));
            // There are three areas, Dragon, Tiger and Tie, which become bet types 1, 2 and 3.
            // Each has 43 landing spots.
            GameObject table = BettingTable(scene, "DragonTiger", typeof(Dragon_gamemanager), new[] { "Dragon", "Tiger", "Tie" }, 43);
            var manager = table.GetComponent<Dragon_gamemanager>();
            manager.Cards = Enumerable.Range(1, 52).Select(i => Resources.Load<Sprite>("Cards/" + i)).ToArray();
            manager.Card_prefab = SceneBuilder.Prefab("Card", typeof(Image));
            manager.dragon_history_prefav = SceneBuilder.Prefab("DragonHistory", typeof(Image));
            manager.Tiger_history_prefav = SceneBuilder.Prefab("TigerHistory", typeof(Image));
            // Only the tiger history prefab gets a Text child; the dragon history prefab stays a
            // bare Image.
            SceneBuilder.Child(manager.Tiger_history_prefav, "Text", typeof(Text));
            scene.Finish();
        }

        static void SevenUpDown()
        {
            SceneBuilder scene = BettingScene(typeof(socket_controller_7updown));
            // Down, Seven and Up become bet types 1, 2 and 3, in the order of this array.
            GameObject table = BettingTable(scene, "SevenUpDown", typeof(gamemanager_7updown), new[] { "Down", "Seven", "Up" }, 43);
            var manager = table.GetComponent<gamemanager_7updown>();
            manager.history_prefav = SceneBuilder.Prefab("History", typeof(Image));
            // Each die gets its own set of six faces under Dices_prnt, with the die's name as the
            // folder.
            manager.Dice_0 = Dice(table, "Dice_0");
            manager.Dice_1 = Dice(table, "Dice_1");
            scene.Finish();
        }

        /// <summary>A die's six faces, hidden until a result shows one.</summary>
        static GameObject[] Dice(GameObject table, string name)
        {
            // Faces are named 1 to 6 and stored at indices 0 to 5, so the face for value v is at
            // index v - 1. Each face is switched off as soon as it is created.
            return Enumerable.Range(1, 6).Select(i =>
            {
                GameObject face = SceneBuilder.Child(table, "Dices_prnt/" + name + "/" + i, typeof(Image));
                face.SetActive(false);
                return face;
            }).ToArray();
        }

        static SceneBuilder BettingScene(Type controller)
        {
            var scene = new SceneBuilder();
            Camera(scene);
            // The global manager is created only when GlobalGameManager.instance is unset. When
            // one is already alive, this step is skipped and that manager's scene prefabs are left
            // alone. A new manager gets MainMenu at index 0 and InGame at index 1.
            if (!GlobalGameManager.instance)
            {
                scene.Root("GlobalGameManager", typeof(GlobalGameManager), typeof(WebServices)).GetComponent<GlobalGameManager>().gameScensPrefabs =
                    new[] { SceneBuilder.Prefab("MainMenu"), SceneBuilder.Prefab("InGame") };
            }
            scene.Root("SoundManager", typeof(SoundManager));
            var ui = scene.Root("InGameUiManager", typeof(InGameUiManager)).GetComponent<InGameUiManager>();
            // Five layer children, Layer1 to Layer5, fill screenLayers at indices 0 to 4.
            ui.screenLayers = Enumerable.Range(1, 5).Select(i => SceneBuilder.Child(ui.gameObject, "Layer" + i).transform).ToArray();
            // There is one prefab per InGameScreens name, in the enum's declaration order. The
            // next two statements find a screen by casting its InGameScreens value to an index
            // into this array.
            ui.screens = Enum.GetNames(typeof(InGameScreens)).Select(n => SceneBuilder.Prefab(n)).ToArray();
            SceneBuilder.Child(ui.screens[(int)InGameScreens.SocketMessage], "Text", typeof(Text));
            ui.screens[(int)InGameScreens.MessageScreen].AddComponent<MessageScript>();
            foreach (GameObject screen in ui.screens) SceneBuilder.Fill(screen, 0);
            // The game's socket controller goes on its own root object, created after the sound
            // and UI managers.
            scene.Root("SocketController", controller);
            return scene;
        }

        /// <summary>The parts the three table managers share (same field and method names in each).</summary>
        static GameObject BettingTable(SceneBuilder scene, string name, Type managerType, string[] areas, int spots)
        {
            // The table root carries the given manager script together with an AudioSource.
            GameObject table = scene.Root(name, managerType, typeof(AudioSource));
            // The three manager types share field and method names but no common type, so the
            // manager is dynamic. Every assignment and call below binds by name at run time. A
            // name the manager lacks throws a RuntimeBinderException at that point, not a compile
            // error.
            dynamic manager = table.GetComponent(managerType);
            // Seat1 to Seat6 fill the opponent list at positions 0 to 5, each with an
            // opponenet_player_scripts component.
            manager.players_opppent_profile = Enumerable.Range(1, 6)
                .Select(i => SceneBuilder.Child(table, "Seats/Seat" + i, typeof(opponenet_player_scripts)).GetComponent<opponenet_player_scripts>()).ToList();
            // users[0] is the player's own seat and users[1] is the shared spot for everyone else.
            manager.users = new[] { SceneBuilder.Child(table, "MySeat").transform, SceneBuilder.Child(table, "Others").transform };
            manager.type_bets_transform = areas.Select((area, i) =>
            {
                // The index i from Select is the area's position, so the first area places bet
                // type 1. With Down, Seven, Up, a click on Seven calls click_place_bet(2).
                GameObject spot = Clickable(table, area, () => manager.click_place_bet(i + 1));
                // Landing spots are empty children named 0 up to spots - 1, so 43 spots give
                // children 0 to 42.
                for (int s = 0; s < spots; s++) SceneBuilder.Child(spot, "" + s);
                return spot.transform;
            }).ToArray();
            int[] chips = { 10, 50, 100, 1000, 5000 };
            // betsimages follows the order of the chips array, so betsimages[3] is the sprite of
            // the 1000 chip.
            manager.betsimages = chips.Select(c => Resources.Load<Sprite>("Chips/" + c)).ToArray();
            // Each chip button passes its face value, not its index, to select_bet_amount. A
            // foreach variable is a new copy on each pass, so every listener keeps its own chip.
            foreach (int chip in chips) Clickable(table, "Chips/" + chip, () => manager.select_bet_amount(chip));
            manager.Coin_prefab = SceneBuilder.Prefab("Coin", typeof(Image));
            foreach (string banner in new[] { "startbetting", "stopbetting" })
            {
                // Both banners carry an AnimatableObject and start inactive.
                GameObject panel = SceneBuilder.Child(table, banner, typeof(AnimatableObject));
                panel.SetActive(false);
            }
            GameObject message = SceneBuilder.Child(table, "message_pnl");
            manager.message_txt = SceneBuilder.Child(message, "message_txt", typeof(Text)).GetComponent<Text>();
            // Close only hides the panel. The panel is then hidden straight away, so the table
            // opens without it.
            Clickable(message, "Close", () => message.SetActive(false));
            message.SetActive(false);
            Clickable(table, "Exit", () => manager.exit());
            return table;
        }

        static GameObject Clickable(GameObject parent, string path, UnityAction onClick)
        {
            // Every clickable gets an Image beside its Button, and the given action is added to
            // the button's onClick.
            GameObject go = SceneBuilder.Child(parent, path, typeof(Image), typeof(Button));
            go.GetComponent<Button>().onClick.AddListener(onClick);
            return go;
        }
    }
}
