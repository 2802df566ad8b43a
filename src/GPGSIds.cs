/// <summary>
/// Holds named string constants for fifteen leaderboards and five achievements. Being const, each
/// value is copied into any calling code when it compiles, so a changed value reaches other
/// assemblies only once they are rebuilt. The two kinds are mixed together rather than grouped, so
/// find an entry by its leaderboard_ or achievement_ prefix, not by its position.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_tutorial = "LEADERBOARD_TUTORIAL_ID";
    public const string leaderboard_mars = "LEADERBOARD_MARS_ID";
    public const string leaderboard_steamcraft = "LEADERBOARD_STEAMCRAFT_ID";
    public const string leaderboard_earth = "LEADERBOARD_EARTH_ID";
    public const string achievement_view_from_above = "ACHIEVEMENT_VIEW_FROM_ABOVE_ID";
    public const string achievement_short_month = "ACHIEVEMENT_SHORT_MONTH_ID";
    public const string achievement_visit_to_neighbors = "ACHIEVEMENT_VISIT_TO_NEIGHBORS_ID";
    public const string leaderboard_venus = "LEADERBOARD_VENUS_ID";
    public const string leaderboard_polaris = "LEADERBOARD_POLARIS_ID";
    public const string leaderboard_comet = "LEADERBOARD_COMET_ID";
    public const string leaderboard_pandora = "LEADERBOARD_PANDORA_ID";
    public const string leaderboard_cyber931 = "LEADERBOARD_CYBER931_ID";
    public const string leaderboard_neptune = "LEADERBOARD_NEPTUNE_ID";
    public const string leaderboard_uranus = "LEADERBOARD_URANUS_ID";
    public const string achievement_coin_rain = "ACHIEVEMENT_COIN_RAIN_ID";
    public const string leaderboard_enceladus = "LEADERBOARD_ENCELADUS_ID";
    public const string leaderboard_mercury = "LEADERBOARD_MERCURY_ID";
    public const string leaderboard_pso318 = "LEADERBOARD_PSO318_ID";
    public const string achievement_hercules = "ACHIEVEMENT_HERCULES_ID";
    public const string leaderboard_charon = "LEADERBOARD_CHARON_ID";
}
