/// <summary>
/// An abstract base for data passed to PhysicsStateBase.Enter. It converts to bool as a non-null
/// test.
/// </summary>
public abstract class PhysicsStateParams
{
    protected PhysicsStateParams() { }

    public static implicit operator bool(PhysicsStateParams InParams)
    {
        return InParams != null;
    }
}
