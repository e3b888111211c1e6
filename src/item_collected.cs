/// <summary>
/// Achievement handler using the inherited update path without any overrides.
/// </summary>
public class item_collected : AchievementFunction
{
	public item_collected()
	{
	}
	
}
