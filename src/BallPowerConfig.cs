/// <summary>
/// Power up configurations
/// </summary>
public class BallPowerConfig
{
    public int ID;
    public int Quantity;
    public string DisplayName;

    /// <summary>
    /// Parameterless constructor leaves ID and Quantity at zero and DisplayName null.
    /// </summary>
    public BallPowerConfig()
    {

    }
    public BallPowerConfig(int _id,int _quantity, string _displayName)
    {
        this.ID = _id;
        this.Quantity = _quantity;
        this.DisplayName = _displayName;
    }
}
