// The card game's menu screens (ScreenType prefabs of MainMenuController) and the scripts on them.
namespace GamesHost
{
    public static partial class Scenes
    {
        static void MenuScreens(MainMenuController controller)
        {
        }
    }
}
