/// <summary>
/// PlayerPrefs keys shared by several classes.
/// </summary>
public static class PrefsPresets
{
    /// <summary>
    /// Set once the experience of a player from before the experience system has been computed
    /// from their content; holds the experience granted.
    /// </summary>
    public const string ExperienceCalculated = "ExperienceCalculated";
}
