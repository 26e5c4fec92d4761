/// <summary>
/// An empty class holding only a parameterless constructor.
/// </summary>
public class FWEvent
{
    public FWEvent()
    {
    }
}
