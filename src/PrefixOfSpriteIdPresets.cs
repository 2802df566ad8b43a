/// <summary>
/// String prefixes for big and small rank sprite identifiers.
/// </summary>
public sealed class PrefixOfSpriteIdPresets
{
    public const string RankBig = "rank_big_";
    public const string RankSmall = "rank_small_";
}
