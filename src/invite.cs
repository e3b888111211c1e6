/// <summary>
/// Achievement handler that adds nothing beyond the base AchievementFunction behavior.
/// </summary>
public class invite : AchievementFunction
{
	public invite()
	{
	}
	
}
