/// <summary>
/// A VFX subclass with an empty constructor and no behaviour of its own.
/// </summary>
public class VFXSandTrail : VFX
{
    public VFXSandTrail()
    {

    }
}
