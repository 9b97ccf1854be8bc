/// <summary>
/// Plain data holder with a single name field.
/// </summary>
public class LifeGivenData
{
    public string name;
}
