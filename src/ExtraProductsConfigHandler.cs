/// <summary>
/// Configuration handler ConfigurationManager creates for the extra products; no caller reads it
/// </summary>
public class ExtraProductsConfigHandler : ConfigHandler
{
}
