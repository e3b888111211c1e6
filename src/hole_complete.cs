/// <summary>
/// Achievement handler relying entirely on inherited update and compute behavior.
/// </summary>
public class hole_complete : AchievementFunction
{
	public hole_complete()
	{
	}

}
