namespace Automation
{
    public interface InputNativeImplementationInterface
    {
    }
}
