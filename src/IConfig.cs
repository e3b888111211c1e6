/// <summary>
/// Marks a configuration entry that can be listed in a configured section
/// </summary>
public interface IConfig
{
}
