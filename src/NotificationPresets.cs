/// <summary>
/// Holds an ad video key and a duration of 2*60*60 = 7200.
/// </summary>
public static class NotificationPresets
{
    public static string adVideo = "adVideo";

    public static float adVideoTime = 2 * 60 * 60;
}
