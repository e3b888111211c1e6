/// <summary>
/// Achievement handler that uses only the base class's update and compute steps.
/// </summary>
public class shot : AchievementFunction
{
	public shot()
	{
	}

}
