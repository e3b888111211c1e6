/// <summary>
/// Achievement handler with no overrides, so it uses the base update behavior.
/// </summary>
public class match_end : AchievementFunction
{
	public match_end()
	{
	}
	
}
