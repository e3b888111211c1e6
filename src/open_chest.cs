/// <summary>
/// Achievement handler that keeps the inherited update behavior with no changes.
/// </summary>
public class open_chest : AchievementFunction
{
	public open_chest()
	{
	}
	
}
