/// <summary>
/// Shop section config
/// </summary>
public class ShopSectionConfig
{
    public int ID;
    public string SectionName;
    public string SectionDescription;
    public string SectionID;
    public string SectionPrefabName;
    public string ItemPrefabName;
    public float ForceSize;
    public float SpaceBelow;
    public bool ShowInPage;
    public bool ShowInPopup;
    public System.Collections.Generic.List<ProductData> Purchases;
    private ConfigurationABTestValue ShopRevampAbTest;
    private bool ShopRevampAbTestDefaultValue;

    /// <summary>
    /// Call this before ShouldExist, which dereferences ShopRevampAbTest and throws
    /// NullReferenceException while it is null.
    /// </summary>
    public void SetupAbTest(ConfigurationABTestValue value, bool defaultValue)
    {
        this.ShopRevampAbTest = value;
        this.ShopRevampAbTestDefaultValue = defaultValue;
    }

    /// <summary>
    /// Whether or not this Section should exist
    /// </summary>
    /// <returns></returns>
    public bool ShouldExist()
    {
        // Gets the player's group for shop_deal_revamp and asks the stored AB-test value for that
        // group's flag, passing the stored default along.
        string group = GolfABTests.Instance.GetGroupForAbTest(GolfABTests.AbTests.shop_deal_revamp);
        return this.ShopRevampAbTest.GetGroupValue(group, ShopRevampAbTestDefaultValue);
    }
}
