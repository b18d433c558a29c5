/// <summary>
/// Game packages; RockRummy, numbered zero, is the only value.
/// </summary>
public enum GamePackage
{
    RockRummy
}
