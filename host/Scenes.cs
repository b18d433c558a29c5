// The scene table: each scene's root objects, built in code (the engine's scene files are not here).
// The same table answers SceneManager.LoadScene by build index or name.
using System;
using UnityEngine;

namespace GamesHost
{
    public static class Scenes
    {
        public static readonly string[] Names = { "hub", "teenpatti", "sevenupdown", "ludo", "andarbahar", "dragontiger" };

        public static void Define()
        {
            EngineLoop.DefineScene(0, "hub", Hub);
        }

        static void Camera(SceneBuilder scene)
        {
            GameObject camera = scene.Root("Main Camera", typeof(UnityEngine.Camera));
            camera.tag = "MainCamera";
        }

        static void Hub()
        {
            var scene = new SceneBuilder();
            Camera(scene);
            scene.Finish();
        }
    }
}
