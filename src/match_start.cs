/*
 * Achievement handler class that inherits all update behavior from AchievementFunction unchanged.
 */
using UnityEngine;


public class match_start : AchievementFunction
{
	public match_start()
	{
	}

}
