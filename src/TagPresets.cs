/// <summary>
/// These must match the tags defined in the project, because objects are found and compared by
/// these names.
/// </summary>
public static class TagPresets
{
    /// <summary>Pieces of a broken rover left on the level.</summary>
    public const string BrokenObject = "BrokenObject";
    public const string Cabin = "Cabin";
    /// <summary>An effect audio source that is playing.</summary>
    public const string SoundActive = "SoundActive";
    /// <summary>An effect audio source free for reuse.</summary>
    public const string SoundFree = "SoundFree";
}
