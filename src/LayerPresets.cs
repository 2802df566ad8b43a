/// <summary>
/// Named Unity layer numbers, each inside Unity's 0–31 layer range.
/// </summary>
public class LayerPresets
{
    public const int PARTS = 11;
    public const int BROKEN_PARTS = 13;
    public const int BODY = 9;
    public const int WHEEL = 10;
    public const int WheelElement = 19;
    public const int ITEM = 12;
}
