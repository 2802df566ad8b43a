/// <summary>
/// Whether a ConfigParametr holds one value or several values under sub-keys.
/// </summary>
public enum ConfigParametrType
{
    Single,
    Composite
}
