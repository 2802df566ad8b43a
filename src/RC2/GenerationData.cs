namespace RC2
{
    /// <summary>
    /// Base of the state a plane generator builds (see ScrollManager).
    /// </summary>
    public class GenerationData
    {
    }
}
