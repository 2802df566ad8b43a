/*
 * Static color presets and helpers that turn 0–255 channel values into Unity Colors in the 0–1
 * range; both helpers use the three-argument Color constructor, so their results are opaque with
 * alpha 1.
 */
using UnityEngine;

public static class ColorPresets
{
    /// <summary>
    /// Each channel is divided by 255 with no clamping, so an input above 255 gives a component
    /// above 1.
    /// </summary>
    public static Color NormalizeColor(float r, float g, float b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    /// <summary>
    /// Unpacks a 0xRRGGBB integer by shifting each byte down and masking it; bits above the low 24
    /// are dropped, e.g. 0xFF8000 gives (1, 128/255 ≈ 0.502, 0).
    /// </summary>
    public static Color HexColor(int hex)
    {
        int red = (hex >> 16) & 0xff;
        int green = (hex >> 8) & 0xff;
        int blue = (hex >> 0) & 0xff;

        return new Color(red/ 255f, green/ 255f, blue/ 255f);
    }

    public static readonly Color NORMAL = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// White with only alpha varied, so used as a tint these change opacity but not hue.
    /// </summary>
    public static readonly Color TRANSPARENT = new Color(1f, 1f, 1f, 0f);
    public static readonly Color TRANSPARENT_0_5 = new Color(1f, 1f, 1f, 0.5f);
    public static readonly Color TRANSPARENT_0_7 = new Color(1f, 1f, 1f, 0.7f);
    public static readonly Color TRANSPARENT_0_35 = new Color(1f, 1f, 1f, 0.35f);

    public static readonly Color MAGENTA = new Color(1f, 0.1764706f, 0.33333334f, 1f);
    public static readonly Color MAGENTA_TRANSPARENT = new Color(1f, 0.1764706f, 0.33333334f, 0);

    public const string NORMAL_TEXT = "^CFFFFFFFF";

    public static readonly Color LIGHT_GREEN = new Color(0.2f, 1f, 0f, 1f);
    public static readonly Color LIGHT_GREEN_NAME = new Color(98f / 255f, 201f / 255f, 0f, 1f);
    /// <summary>
    /// Each _TEXT string writes its Color's RGBA in hex after ^C; here 33FF00FF matches
    /// LIGHT_GREEN, since 0x33 = 51 and 51/255 = 0.2.
    /// </summary>
    public const string LIGHT_GREEN_TEXT = "^C33FF00FF";

    public static readonly Color DARK_BLUE = new Color(0f, 125f / 255f, 190f / 255f, 1f);
    public static readonly Color LIGHT_BLUE = new Color(13f / 255f, 155f / 255f, 221f / 255f, 1f);

    public const string GOLD_TEXT = "^CFFE702FF";
    public static readonly Color GOLD = new Color(1, 231f / 255f, 2f / 255f, 1f);

    public static readonly Color SCHEDULE_CELL_FONT_COLOR = new Color(44f / 255f, 147f / 255f, 208f / 255f, 1);

    public static readonly Color TEXT_SHADOW_COLOR = new Color(0, 0, 0, 76f / 255f);

    public static readonly Color TINTED_COLOR = new Color(100f / 255f, 100f / 255f, 100f / 255f, 200f / 255f);

    public static readonly Color RED_MULTIPLIER = new Color(242f / 255f, 105f / 255f, 27f / 255f, 1);
}
