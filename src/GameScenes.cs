/// <summary>
/// Scenes passed to GlobalGameManager.LoadScene; InGameUiManager loads MainMenu on leaving.
/// </summary>
public enum GameScenes
{
    MainMenu,
    InGame
}
