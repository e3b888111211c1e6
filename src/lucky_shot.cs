/// <summary>
/// Achievement handler relying entirely on the base AchievementFunction update logic.
/// </summary>
public class lucky_shot : AchievementFunction
{
	public lucky_shot()
	{
	}
	
}
