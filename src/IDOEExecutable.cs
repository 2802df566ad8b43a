/// <summary>
/// An animation that reports its start and stop to the manager set as its Source.
/// </summary>
public interface IDOEExecutable
{
    DOEAbstractManager Source { get; set; }
}
