namespace Automation
{
    public interface DeviceUniqueIdentifierImplementationInterface
    {
    }
}
