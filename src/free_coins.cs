/// <summary>
/// Achievement handler that keeps the base class's update behavior, with no overrides.
/// </summary>
public class free_coins : AchievementFunction
{
	public free_coins()
	{
	}
	
}
