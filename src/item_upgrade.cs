/// <summary>
/// Achievement handler that keeps the base class's update and compute steps.
/// </summary>
public class item_upgrade : AchievementFunction
{
	public item_upgrade()
	{
	}
	
}
