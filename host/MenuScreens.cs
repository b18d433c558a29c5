// The card game's menu screens (ScreenType prefabs of MainMenuController) and the scripts on them.
using UnityEngine;
using UnityEngine.UI;

namespace GamesHost
{
    public static partial class Scenes
    {
        static void MenuScreens(MainMenuController controller)
        {
        }

        /// <summary>The card game's part of the menu: TABLE_SELECTION lists the rooms (one button a room, the
        /// server's list holding the rooms against the computer too), and the check for a table left running.</summary>
        static void TableSelectionScreen(MainMenuController controller)
        {
            var tables = controller.screens[(int)ScreenType.TABLE_SELECTION].AddComponent<TableSelectionScript>();
            tables.roomPrefab = SceneBuilder.Prefab("Room", typeof(Image), typeof(Button));
            SceneBuilder.Child(tables.roomPrefab, "Text", typeof(Text));
            SceneBuilder.Child(controller.gameObject, "CheckPreviousGameStatus", typeof(CheckPreviousGameStatus));
        }
    }
}
