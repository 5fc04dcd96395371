/// <summary>
/// A monkey the vehicle can pick up.
/// </summary>
public class CollectableMonkey : InteractiveElement
{
    public void SetAsDriver()
    {
        throw new System.NotImplementedException();
    }

    public void Kill(bool i_Crashed)
    {
        throw new System.NotImplementedException();
    }
}
