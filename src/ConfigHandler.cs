/// <summary>
/// Base for config handlers; the constructor calls the virtual parse hook.
/// </summary>
public class ConfigHandler
{
    public ConfigHandler()
    {
        OnConfigFileProcessed();
    }

    public virtual void OnConfigFileProcessed()
    {
    }
}
