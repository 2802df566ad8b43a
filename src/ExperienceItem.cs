/// <summary>
/// An amount of player experience, as granted for a race, a purchase or a trophy.
/// </summary>
public class ExperienceItem
{
    private readonly int value;

    public ExperienceItem(int xp)
    {
        value = xp;
    }

    public int Value
    {
        get { return value; }
    }
}
