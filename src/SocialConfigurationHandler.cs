/// <summary>
/// Configuration handler ConfigurationManager creates for the social settings; no caller reads it
/// </summary>
public class SocialConfigurationHandler : ConfigHandler
{
}
