/*
 * Holds the achievement table for the running client and routes game actions, server replies and
 * UI refreshes to it. Initialize finds every AchievementFunction type by reflection and keeps one
 * handler per type name. It filters the configured achievements by client version and indexes them
 * by ID, by level ID and by action-type name. AchievementEvent<T> then runs the handler named
 * after T over every achievement in that group. Level-up and reward-collect requests raise local
 * events and then go out through OnAchievements, and the replies come back by level ID to the
 * owning achievement. A short queue of recent achievements is saved per player in PlayerPrefs as a
 * comma-separated ID list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Reflection;
using System.Linq;

public class AchievementsManager : MonoBehaviour
{
	
	/// <summary>
	/// The request events fire before the server message is sent; the LeveledUp and RewardCollected
	/// events fire only through the Notify methods at the end of the class.
	/// </summary>
	public event EventHandler<AchievementEventArgs> OnAchievementLevelUpRequest;
	public event EventHandler<AchievementEventArgs> OnAchievementLeveledUp;
	public event EventHandler<AchievementEventArgs> OnAchievementRewardCollectRequest;
	public event EventHandler<AchievementEventArgs> OnAchievementRewardCollected;
	
	public class AchievementEventArgs : EventArgs
	{
		public Achievement achievement;

		public AchievementEventArgs(Achievement achievement)
		{
			this.achievement = achievement;
		}
	}

	/// <summary>
	/// Keyed by achievement ID; when configuration repeats an ID, the first accepted entry is kept.
	/// </summary>
	[SerializeField]
	private Dictionary<int, Achievement> m_kAchievements = new Dictionary<int, Achievement>();

	[SerializeField]
	private Dictionary<string, List<Achievement>> m_kAchievementsInGroups = new Dictionary<string, List<Achievement>>();
	
	/// <summary>
	/// Maps every level ID listed in an achievement's LevelIds to that achievement, so server
	/// replies that carry only a level ID can be routed.
	/// </summary>
	[SerializeField]
	private Dictionary<int, Achievement> m_kAchievementLevelToAchievements = new Dictionary<int, Achievement>();

    [SerializeField]
	private Queue<Achievement> m_kLatestAchievements = new Queue<Achievement>();
	
	public const int LATEST_ACHI_AMOUNT = 4;
	/// <summary>
	/// Level IDs applied by AchiServerSynchReq; whenever this is non-null, achiLevelsToCollect must
	/// also be non-null, because each entry is looked up in it.
	/// </summary>
	public static List<int> completedAchiesLevels = null;
	
	public static List<int> achiLevelsToCollect = null;
	public static AchievementsManager Instance = null;
	
	/// <summary>
	/// One shared handler instance per AchievementFunction type, keyed by the type's simple name.
	/// </summary>
	private Dictionary<string, AchievementFunction> m_kActionTypeHandlers;
	/// <summary>
	/// Holds the pending delayed UI refresh so a newer collect reply can restart the delay.
	/// </summary>
	private Coroutine updateInterfaceCoroutine;
	int clientVersion = 0;
	bool initialized = false;
	
	
	public void Initialize()
	{
		clientVersion = ConfigurationManager.Instance.GetClientVersionId( GolfNetworkManager.CLIENT_VERSION );
		if(m_kActionTypeHandlers == null)
		{
			m_kActionTypeHandlers = new Dictionary<string, AchievementFunction>();
			
			// Scans every type in every loaded assembly and keeps the ones assignable to
			// AchievementFunction.
			var types2 = AppDomain.CurrentDomain.GetAssemblies().SelectMany(domainAssembly => domainAssembly.GetTypes(), (domainAssembly, assemblyType) => new { domainAssembly, assemblyType });
			types2 = types2.Where(a => typeof(AchievementFunction).IsAssignableFrom(a.assemblyType));
			var selectedTypes = types2.Select(a => a.assemblyType);
			Type[] typeArray = selectedTypes.ToArray();
			
			foreach(Type t in typeArray)		
			{
				string s = t.Name;
				// The key matches what AchievementEvent<T> reads from typeof(T).Name;
				// Dictionary.Add throws if two handler types share a simple name.
				m_kActionTypeHandlers.Add(s, (AchievementFunction)(Assembly.GetExecutingAssembly().CreateInstance(s)));
			}
		}
		List<Achievement> allAchievements = ConfigurationManager.Instance.AchievementsConfigs.GetAchievementsList();
		m_kAchievements.Clear();
		m_kAchievementsInGroups.Clear();
		for(int i = 0; i < allAchievements.Count; i++)
		{
			Achievement achievement = allAchievements[i];
			
			// A bound of zero means no limit on that side: with min 5 and max 0, client 4 is
			// skipped and client 7 is kept. A null ActionType is dropped because grouping needs
			// its name.
			if(achievement.minClientVersion>0 && clientVersion<achievement.minClientVersion ||
                   achievement.maxClientVersion > 0 && clientVersion>achievement.maxClientVersion ||
			   achievement.ActionType==null)
			{
				continue;
			}
			
			if(!m_kAchievements.ContainsKey(achievement.ID))
			{
				m_kAchievements.Add(achievement.ID,achievement);
			}
			if(achievement.LevelIds!=null)
			{
				for(int c=0;c<achievement.LevelIds.Length;c++)
				{
					// The indexer overwrites, so a later achievement that claims the same level ID
					// takes over its routing.
					m_kAchievementLevelToAchievements[achievement.LevelIds[c]] = achievement;
				}
			}
			List<Achievement> listInGroup = null;
			m_kAchievementsInGroups.TryGetValue(achievement.ActionType.Name,out listInGroup);
			if(listInGroup==null)
			{
				listInGroup = new List<Achievement>();
				m_kAchievementsInGroups.Add(achievement.ActionType.Name,listInGroup);
			}
			// Stops a repeated configuration entry from being handled twice per event.
			if(!listInGroup.Contains(achievement))
			{
				listInGroup.Add(achievement);
			}
			
		}
		// Must follow indexing, because the server sync and the saved recent IDs are both resolved
		// through the maps built above.
		AchiServerSynchReq();
		initialized = true;
		LoadLatestAchievements();
		
		foreach(KeyValuePair<int,Achievement> pair in m_kAchievements)
		{
			if(pair.Value!=null)
			{
				pair.Value.SynchGooglePlayAchi();
			}
		}
	}
	
	IEnumerator UpdateInterfaceCoroutine()
	{
		yield return new WaitForSeconds(0.85f);
		UIManager.Instance.BroadcastMessage("UpdateInterface",SendMessageOptions.DontRequireReceiver);
		updateInterfaceCoroutine = null;
	}
	
	public void AchiServerSynchReq()
	{
		if(completedAchiesLevels!=null)
		{
			for(int i=0;i<completedAchiesLevels.Count;i++)
			{
				if(m_kAchievementLevelToAchievements.ContainsKey(completedAchiesLevels[i]))
				{
					// Passes the level ID and whether that level still waits for its reward to be
					// collected.
					m_kAchievementLevelToAchievements[completedAchiesLevels[i]].SynchCompletionState(completedAchiesLevels[i],achiLevelsToCollect.Contains(completedAchiesLevels[i]));
				}
			}
		}
	}
	
	void Start()
	{
		// Instance stays null until Start runs, so callers reaching it earlier get null.
		Instance = this;
		if(!initialized)
		{
			StartCoroutine(WaitToPlayerData());
		}
	}
	
	IEnumerator WaitToPlayerData()
	{
		// Polls once per frame until configuration data is ready.
		while(!ConfigurationManager.Instance.DataReady)
		{
			yield return new WaitForEndOfFrame();
		}
		// Checked again because Initialize may have been called directly during the wait.
		if(!initialized)
			Initialize();
	}
	
    public void EnqueueLastestAchievement(Achievement pAchi)
    {
		// Hidden achievements never enter the recent list.
		if(pAchi.hidden)
			return;
        // Keeps at most four: with four queued, the oldest is dropped before the new one is added.
        if (m_kLatestAchievements.Count >= LATEST_ACHI_AMOUNT)
        {
            m_kLatestAchievements.Dequeue();
        }
        m_kLatestAchievements.Enqueue(pAchi);
        SaveLatestAchievements();
    }

    private void SaveLatestAchievements()
    {
        string strLatestAchies = System.String.Empty;
        foreach (Achievement achiLatest in m_kLatestAchievements)
        {
            strLatestAchies += achiLatest.ID + ",";
        }
        // Strips the trailing comma: IDs 3 and 7 build "3,7," and are stored as "3,7". The only
        // caller enqueues first, so the string is never empty here.
        strLatestAchies = strLatestAchies.Remove(strLatestAchies.Length - 1, 1);
        // The key is prefixed with the player ID so each player keeps a separate list.
        PlayerPrefs.SetString(PlayerData.Instance.Id + "LatestAchievements", strLatestAchies);
        PlayerPrefs.Save();
    }

    public void LoadFromServerLatestAchievements(string strLatestAchies)
    {
		// A null or empty server string leaves the current queue unchanged.
		if(string.IsNullOrEmpty(strLatestAchies))
			return;
        LoadLatestAchievementsInternal(strLatestAchies);
    }

    private void LoadLatestAchievements()
    {
        // The "none" default marks that nothing has been saved for this player.
        LoadLatestAchievementsInternal(PlayerPrefs.GetString(PlayerData.Instance.Id + "LatestAchievements", "none"));
    }


    private void LoadLatestAchievementsInternal(string strLatestAchies)
    {
        // The queue is replaced first, so a "none" value leaves it empty. Each segment must parse
        // as an integer, and IDs missing from m_kAchievements, such as version-filtered ones, are
        // skipped.
        m_kLatestAchievements = new Queue<Achievement>();
        if (strLatestAchies.Contains("none"))
        {
            return;
        }
        string[] strAchiesSplit = strLatestAchies.Split(',');
        for (int iAchiSplit = 0; iAchiSplit < strAchiesSplit.Length; iAchiSplit++)
        {
            int iAchiSplitParsed = int.Parse(strAchiesSplit[iAchiSplit]);
            if (!m_kAchievements.ContainsKey(iAchiSplitParsed))
            {
                continue;
            }
            Achievement achiLatest = m_kAchievements[iAchiSplitParsed];
            m_kLatestAchievements.Enqueue(achiLatest);
        }
    }

    /// <summary>
    /// Parses like LoadLatestAchievementsInternal but returns the achievements without touching the
    /// stored queue.
    /// </summary>
    public List<Achievement> GetLatestAchievementsFromString(string strLatestAchies)
    {
        List<Achievement> listAchievements = new List<Achievement>();
		if(string.IsNullOrEmpty(strLatestAchies))
			return listAchievements;
        if (strLatestAchies.Contains("none"))
        {
            return listAchievements;
        }
        string[] strAchiesSplit = strLatestAchies.Split(',');
        for (int iAchiSplit = 0; iAchiSplit < strAchiesSplit.Length; iAchiSplit++)
        {
            int iAchiSplitParsed = int.Parse(strAchiesSplit[iAchiSplit]);
            if (!m_kAchievements.ContainsKey(iAchiSplitParsed))
            {
                continue;
            }
            Achievement achiLatest = m_kAchievements[iAchiSplitParsed];
            listAchievements.Add(achiLatest);
        }
        return listAchievements;
    }


    /// <summary>
    /// Returns a new list in queue order, oldest first.
    /// </summary>
    public List<Achievement> GetLatestAchievements()
    {
        List<Achievement> listAchievements = new List<Achievement>();
        foreach (Achievement achiLatest in m_kLatestAchievements)
        {
            listAchievements.Add(achiLatest);
        }
        return listAchievements;
    }

	public void ResetAllAchievements()
    {
        Initialize();
    }

    /// <summary>
    /// Counts levels, not achievements: two visible achievements with max levels 3 and 2 give 5.
    /// </summary>
    public int GetTotalAchievementsCount(bool includeHidden = false)
    {
        int iTotalCount = 0;
        foreach (KeyValuePair<int, Achievement> achi in m_kAchievements)
        {
            if(includeHidden || !achi.Value.hidden)
				iTotalCount += achi.Value.GetMaxLevel();
        }
        return iTotalCount;
    }

    public int GetCompletedAchievementsCount(bool otherUser = false, bool includeHidden = false)
    {
        int iTotalCount = 0;

        if (!otherUser)
        {
            foreach (KeyValuePair<int, Achievement> achi in m_kAchievements)
            {
                if (includeHidden || !achi.Value.hidden)
                {
					// Adds the collected index plus one, so collected 2 counts 3 levels and -1,
					// the value SetUpAchievementsForOtherUser resets to, counts none.
					iTotalCount += achi.Value.LocalCollected + 1;
				}	
            }
        }
        else
        {
            foreach (KeyValuePair<int, Achievement> achi in m_kAchievements)
            {
                if (includeHidden || !achi.Value.hidden)
                {
					iTotalCount += achi.Value.OtherUserCollected + 1;
				}
            }
        }
        return iTotalCount;
    }

    /// <summary>
    /// Counts achievements with something to collect, not levels.
    /// </summary>
    public int GetCollectableAchievementsCount(bool otherUser = false)
    {
        int iTotalCount = 0;
        foreach (KeyValuePair<int, Achievement> achi in m_kAchievements)
        {
            if (achi.Value.GetIsCollectable(otherUser))
            {
                iTotalCount++;
            }
        }
        return iTotalCount;
    }


    /// <summary>
    /// Returns the stored group list itself, so changing it changes the group; an unknown type gets
    /// a fresh empty list.
    /// </summary>
    public List<Achievement> GetAchievementsGroup(Type eActionType)
    {
        List<Achievement> achiList = null;
        m_kAchievementsInGroups.TryGetValue(eActionType.Name,out achiList);
        if (achiList == null)
        {
            return new List<Achievement>();
        }
        return achiList;
    }
	
	/// <summary>
	/// T selects the group and the handler by simple type name, and data is passed unchanged to the
	/// handler once per achievement. Calls made before Initialize finishes are dropped.
	/// </summary>
	public void AchievementEvent<T>(Dictionary<string, object> data)
	{
		if(!initialized)
		{
			return;
		}
		List<Achievement> achiListInGroup = null;
		Type eActionType = typeof(T);
		if(eActionType==null)
		{
			return;
		}
		string achiType = eActionType.Name;
		
		if (string.IsNullOrEmpty(achiType) || !m_kAchievementsInGroups.TryGetValue(achiType, out achiListInGroup) || achiListInGroup == null)
		{
			return;
		}
		
		AchievementFunction achiFunc = null;
		m_kActionTypeHandlers.TryGetValue(achiType, out achiFunc);
		if (achiFunc == null)
		{
			return;
		}
		for (int iAchi = 0; iAchi < achiListInGroup.Count; iAchi++)
		{
			Achievement achiPlot = achiListInGroup[iAchi];
			achiFunc.Invoke(achiPlot,data);
		}
	}

    /// <summary>
    /// An unknown ID is ignored.
    /// </summary>
    public void AchievementUpdate(int ID, int iLocalAmount)
    {
        if (m_kAchievements.ContainsKey(ID))
        {
            Achievement achiLocal = m_kAchievements[ID];
            achiLocal.Update(iLocalAmount);
        }
    }
	
	/// <summary>
	/// Clears the other user's state to -1 on every achievement, then marks each listed level as
	/// completed for that user.
	/// </summary>
	public void SetUpAchievementsForOtherUser(List<int> aList)
	{
		foreach (KeyValuePair<int, Achievement> achi in m_kAchievements)
        {
			if(achi.Value!=null)
			{
				achi.Value.OtherUserCompleted = -1;
				achi.Value.OtherUserCollected = -1;
			}
		}
		for(int i=0;i<aList.Count;i++)
		{	
			
			if(m_kAchievementLevelToAchievements.ContainsKey(aList[i]))
			{
				m_kAchievementLevelToAchievements[aList[i]].SynchCompletionState(aList[i],false,true);
			}
		}
	}
	
	/// <summary>
	/// Builds a new list of the same Achievement objects, sorted by UISortingOrder.
	/// </summary>
	public List<Achievement> GetAchievementsListCopy(bool includeHidden = false)
	{
		List<Achievement> listToReturn = new List<Achievement>();
		foreach (KeyValuePair<int, Achievement> achi in m_kAchievements)
        {
			if(includeHidden || !achi.Value.hidden)
            	listToReturn.Add(achi.Value);
        }
		SortAchiList(ref listToReturn);
		return listToReturn;
	}
	
	void SortAchiList(ref List<Achievement> aList)
	{
		// List.Sort is not stable, so achievements with equal sorting order may come out in any
		// order.
		aList.Sort(delegate(Achievement x1, Achievement x2)
		{
			return (x1.UISortingOrder.CompareTo(x2.UISortingOrder));
		});
	}

	public void SendAchievementLevelUpRequest(Achievement achievement, int achiLevelId)
    {
        if (OnAchievementLevelUpRequest != null)
        {
            OnAchievementLevelUpRequest (this, new AchievementEventArgs (achievement));
        }
        OnAchievements.SendAchievementLevelUpRequest (achiLevelId);
    }

    public void AchievementLevelUpResponse(int achiLevelId, bool success)
    {
        if(m_kAchievementLevelToAchievements.ContainsKey(achiLevelId))
            m_kAchievementLevelToAchievements[achiLevelId].LevelUpResponse(achiLevelId, success);
    }
	
	public void SendAchievementLevelRewardCollectRequest(Achievement achievement, int achiLevelId)
	{
        if (OnAchievementRewardCollectRequest != null)
        {
            OnAchievementRewardCollectRequest (this, new AchievementEventArgs (achievement));
        }
        OnAchievements.SendAchievementLevelRewardCollectRequest (achiLevelId);
	}
	
	/// <summary>
	/// Each reply restarts the 0.85 second delay, so replies that arrive close together lead to a
	/// single interface refresh after the last one.
	/// </summary>
	public void AchievementLevelRewardCollect(int achiLevelId, bool success)
	{
        if (m_kAchievementLevelToAchievements.ContainsKey(achiLevelId))
            m_kAchievementLevelToAchievements[achiLevelId].RewardCollectedResponse(achiLevelId, success);
		if(updateInterfaceCoroutine!=null)
		{
			StopCoroutine(updateInterfaceCoroutine);
		}
		updateInterfaceCoroutine = StartCoroutine(UpdateInterfaceCoroutine());
	}

    /// <summary>
    /// The level argument is not passed on in the event args.
    /// </summary>
    public void NotifyAchievementLevelUnlocked(Achievement achievement, int level)
    {
        if (OnAchievementLeveledUp != null)
        {
            OnAchievementLeveledUp (this, new AchievementEventArgs (achievement));
        }
    }

    public void NotifyAchievementRewardCollected(Achievement achievement, int level)
    {
        if (OnAchievementRewardCollected != null)
        {
            OnAchievementRewardCollected (this, new AchievementEventArgs (achievement));
        }
    }
}
