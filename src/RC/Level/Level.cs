namespace RC.Level
{
    /// <summary>
    /// Level names and kinds. A LevelName value is the level id: the level scene is "Lvl_" + id,
    /// and the id also names the planet sprites and the server planet boards.
    /// </summary>
    public class Level
    {
        public enum LevelName
        {
            // Planets in menu order; Lvl_1 is the first one.
            Earth = 1,
            Mars = 2,
            PSO318 = 3,
            Charon = 4,
            Cyber931 = 5,
            Mercury = 6,
            Pandora = 7,
            Venus = 8,
            Moon = 9,
            Uranus = 10,
            Neptune = 11,
            Polaris = 12,
            Steamcraft = 13,
            Enceladus = 14,
            Comet = 15,
            // The first race of a new player (Loader.getFirstScene).
            Tutorial = 19,
            // Mission id of the daily tournament (TournamentsLauncherMenu).
            Tournament = 8000
        }

        public enum LevelType
        {
            Simple,
            Tournament,
            Moons
        }
    }
}
