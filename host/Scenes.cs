// The scene table: each scene's root objects, built in code (the engine's scene files are not here).
// The same table answers SceneManager.LoadScene by build index or name.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        public static readonly string[] Names = { "hub", "teenpatti", "sevenupdown", "ludo", "andarbahar", "dragontiger" };

        public static void Define()
        {
            EngineLoop.DefineScene(0, "hub", Hub);
            EngineLoop.DefineScene(2, "teenpatti", TeenPatti);
            EngineLoop.DefineScene(3, "ludo", LudoScene);
            DefineBettingScenes();
        }

        static void Camera(SceneBuilder scene)
        {
            GameObject camera = scene.Root("Main Camera", typeof(UnityEngine.Camera));
            camera.tag = "MainCamera";
        }

        /// <summary>The hub: GlobalGameManager with the card game's screen prefabs, in GameScenes order.</summary>
        static void Hub()
        {
            var scene = new SceneBuilder();
            Camera(scene);
            GameObject manager = scene.Root("GlobalGameManager", typeof(GlobalGameManager), typeof(WebServices));
            manager.GetComponent<GlobalGameManager>().gameScensPrefabs = new[] { MainMenuPrefab(), InGamePrefab() };
            scene.Finish();
        }

        /// <summary>The card game's main menu: MainMenuController with one prefab a ScreenType and four layers.</summary>
        static GameObject MainMenuPrefab()
        {
            GameObject menu = SceneBuilder.Prefab("MainMenu", typeof(MainMenuController));
            var controller = menu.GetComponent<MainMenuController>();
            controller.screenLayers = new Transform[4];
            for (int i = 0; i < controller.screenLayers.Length; i++)
            {
                controller.screenLayers[i] = SceneBuilder.Child(menu, "Layer" + (i + 1)).transform;
            }
            string[] names = Enum.GetNames(typeof(ScreenType));
            controller.screens = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                controller.screens[i] = SceneBuilder.Prefab(names[i]);
            }
            GameObject main = controller.screens[(int)ScreenType.MAIN_MENU];
            GameObject banner = SceneBuilder.Child(main, "Banner", typeof(autoscroll_banner_ad), typeof(AnimatableObject));
            SceneBuilder.Fill(banner, 0);
            SevenUpDownEntry(main);
            controller.screens[(int)ScreenType.MESSAGE].AddComponent<MessageScript>();
            GameObject registration = controller.screens[(int)ScreenType.REGISTRATION];
            registration.AddComponent<RegistationController>().windows = new[]
            {
                SceneBuilder.Child(registration, "SignIn"),
                SceneBuilder.Child(registration, "UpdatePassword"),
            };
            MenuScreens(controller);
            foreach (GameObject screen in controller.screens) SceneBuilder.Fill(screen, 0);
            SceneBuilder.Fill(menu, 0);
            return menu;
        }
    }
}
