namespace Ludo
{
    /// <summary>The layers a screen is shown in: the value is the index in screenLayers.</summary>
    public enum ScreenLayers
    {
        Layer1,
        Layer2,
        Layer3,
        Layer4
    }
}
