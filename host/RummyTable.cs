// The card game's table: the InGame screen prefab that GlobalGameManager.LoadScene(GameScenes.InGame) shows.
using UnityEngine;

namespace GamesHost
{
    public static partial class Scenes
    {
        static GameObject InGamePrefab()
        {
            return SceneBuilder.Prefab("InGame");
        }
    }
}
