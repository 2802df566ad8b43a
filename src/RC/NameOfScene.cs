namespace RC
{
    /// <summary>
    /// Scene names the code loads by name.
    /// </summary>
    public static class NameOfScene
    {
        /// <summary>Prefix of the daily challenge scenes Day_1..Day_N.</summary>
        public const string Day_ = "Day_";
        /// <summary>The first planet's level scene (the level scenes are "Lvl_" + level id).</summary>
        public const string Lvl_1 = "Lvl_1";
    }
}
