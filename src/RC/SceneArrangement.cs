namespace RC
{
    /// <summary>
    /// Build indices of the scenes loaded by index.
    /// </summary>
    public enum SceneArrangement
    {
        /// <summary>The start-up scene that loads the game.</summary>
        Splash = 0
    }
}
