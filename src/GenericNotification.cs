/// <summary>
/// What a listener receives: the posted type and the data posted with it (null when none).
/// </summary>
public class GenericNotification<TType>
{
    public TType type;
    public object data;
}
