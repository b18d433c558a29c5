/// <summary>
/// Five screen layers, LAYER_1 through LAYER_5, valued 0 to 4.
/// </summary>
public enum UIScreenLayers
{
    LAYER_1,
    LAYER_2,
    LAYER_3,
    LAYER_4,
    LAYER_5
}
