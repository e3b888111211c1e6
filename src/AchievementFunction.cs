/*
 * Routes achievement updates: Invoke calls OnAchievementUpdate through a delegate, which ignores
 * null data and otherwise has ComputeStep pass the data to the achievement's Compute. Subclasses
 * may override either step.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementFunction 
{
	public delegate void GenericAchiFunction(Achievement pAchi,Dictionary<string,object> data);

	private GenericAchiFunction m_pFunction;
	
	public AchievementFunction()
	{
		// A virtual method bound here resolves to the most-derived override, so a subclass's
		// OnAchievementUpdate is what Invoke runs.
		m_pFunction = OnAchievementUpdate;
	}
	
	public void Invoke(Achievement pAchi,Dictionary<string,object> data)
	{
		if(m_pFunction!=null)
		{
			m_pFunction(pAchi,data);
		}
	}
	
	public virtual void OnAchievementUpdate(Achievement pAchi,Dictionary<string,object> data)
	{
		if(data!=null)
		{
			ComputeStep(pAchi, data);
		}
	}
	
	
	
	protected virtual void ComputeStep(Achievement pAchi, Dictionary<string,object> data)
	{
		pAchi.Compute(data);
	}

	
	
	public virtual bool ThrowEventsForBackwardCompatibility()
	{
		return true;
	}
	
	protected void UpdateAchievement(Achievement pAchi,int iLocalAmount)
	{

		AchievementsManager.Instance.AchievementUpdate(pAchi.ID, iLocalAmount);
	    
	}
	
}
