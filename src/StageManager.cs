/*
 * Loads an environment scene plus one additive scene per hole, shows download and load progress on
 * the loading screen, then tracks the queue of hole ids for the match. Each Load overload resolves
 * an environment scene name, clears earlier state, queues the ids and starts the LoadDelayed
 * coroutine. LoadDelayed downloads bundles when needed, loads the scenes and raises
 * CurrentHoleAssigned and AllHolesLoaded with true. RegisterPrefab fills an id-to-Hole dictionary
 * that CurrentHole and SetupHolesGfx read. LoadNextHole pops the queue behind a fade, while Unload
 * and the stop methods cancel work, raise pending events with false and restore the lighting saved
 * before loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Responsible to Load and Uload Env Scenes and Holes Prefabs. 
/// Also provide tools to apply Environment's Lighting Settings
/// </summary>
public class StageManager : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one returned.
    /// </summary>
    public static StageManager Instance;
    public static string MAIN_SCENE_NAME = "main";
    public static float TUTORIAL_WEIGHT = 0f;

    public event Action<bool> CurrentHoleAssigned;
    public Action OnFadeForLoadingNextHole;
    public event Action<bool> AllHolesLoaded;
    /// <summary>
    /// Each counter records loads whose event has not been raised yet: it is incremented when a
    /// load starts, decremented after the event is raised with true, and zeroed after it is raised
    /// with false on cancellation.
    /// </summary>
    private int currentHoleAssignedCounter = 0;
    private int allHolesLoadedCounter = 0;

	public string currentEnv {get; private set;}

    /// <summary>
    /// Queue of hole ids still to play; First is the current hole, and LoadNextHole removes it.
    /// </summary>
    private LinkedList<int> currentHolesIds = new LinkedList<int>();

    private Dictionary<int, Hole> holeInstancesById = new Dictionary<int, Hole>();

    public LayerMask BotAILayerMask; 
    public LayerMask BotAILayerMaskHole;
    public GameObject FlagPrefab;
    List<int> holesList = new List<int>();
    public bool HoleLoaded = false;
    private void Awake()
    {
        Instance = this;
    }

    Coroutine loadDelayedCoroutine = null;
    Coroutine loadNextHoleRoutine = null;
    LightingSettings MenuLightingSettings;

    public int CurrentHolesCount
    {
        get
        {
			// Counts all ids given to the last Load, including holes already played.
			return currentHolesIdsList.Count;
        }
    }
    public Hole CurrentHole
    {
        get
        {
            // Null when no hole is queued or when the first queued id has no registered Hole yet.
            if (currentHolesIds.First != null && holeInstancesById.ContainsKey(currentHolesIds.First.Value))
            {
                return holeInstancesById[currentHolesIds.First.Value];
            }
            return null;
        }
    }

		/// <summary>
		/// Treats id as a position in the loaded list: with holes 7 and 9 queued, id 1 returns the
		/// Hole registered for 9. An out-of-range position or an unregistered hole is caught and
		/// gives null.
		/// </summary>
		public Hole CurrentHoleById(int id)
		{
			Hole holeToReturn = null;

			try{
				holeToReturn = holeInstancesById[currentHolesIdsList[id]];
				return holeToReturn;
			}
			catch(Exception){
				
			}
			
			return null;
		}

		/// <summary>
		/// Keeps every id from the last Load in order and is not shortened by LoadNextHole, so it
		/// is indexed by position rather than by hole id.
		/// </summary>
		List<int> currentHolesIdsList = new List<int>();

		public int CurrentHoleId
    {
        get
        {
            // Throws when the queue is empty, since First is then null.
            return currentHolesIds.First.Value;
        }
    }
    public HoleConfig GetHoleConfig(int holeID)
    {
        return ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeID);
    }
    public EnvironmentConfig GetEnvConfig(int envid)
    {
        return ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envid);
    }

    public void UnloadHolesRef()
    {
        // Destroyed entries compare equal to null in Unity and are skipped. The dictionary is
        // emptied afterwards, so CurrentHole returns null.
        foreach (Hole CurHole in holeInstancesById.Values)
        {
            if (CurHole == null)
            {
                continue;
            }
            CurHole.transform.DestroyChildrenRecursive(true);
            Destroy(CurHole.gameObject);
        }
        holeInstancesById.Clear();
    }

    public void Load(params int[] holes)
    {
        // Reads holes[0] to pick the environment, so at least one id is required. A first hole
        // without a config falls back to the scene named forest.
        if (ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holes[0]) != null)
        {
            HoleConfig hlc = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holes[0]);
            if (hlc != null)
            {
                int envid = hlc.EnvironemntId;
                this.Load(envid, holes);
            }
            else
            {
            this.Load("forest", holes);
            }
        }
        else
        {
        this.Load("forest", holes);
    }
    }

    public void Load(int envId, params int[] holes)
    {
        // Unknown environment ids fall back to the scene named forest.
        if (ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId) != null)
        {
            string envSceneName = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId).SceneName;
            Load(envSceneName, holes);
        }
        else
        {
        this.Load("forest", holes);
    }
    }

    public void Load(string envSceneName, params int[] holes)
    {
        // Clearing first drops ids and registered holes from any earlier load before the new ids
        // are queued.
        ClearHoles();

        for (int i = 0; i < holes.Length; ++i)
        {
            currentHolesIds.AddLast(holes[i]);
			currentHolesIdsList.Add(holes[i]);
        }

        // Only one LoadDelayed runs at a time: the previous one is stopped and its pending events
        // are raised with false.
        if (loadDelayedCoroutine != null)
        {
            KillLoadingCoroutine();
        }

	    loadDelayedCoroutine = StartCoroutine(LoadDelayed(envSceneName, holes));
    }

    public void OnSessionStateReceived()
    {
        Unload();
    }

    public void OnClientDisconnected()
    {
        // OnFadeForLoadingNextHole is a plain delegate field, so assigning null removes every
        // subscriber.
        OnFadeForLoadingNextHole = null;
        StopLoadingNextHole();
        Unload();
    }

    private void KillLoadingCoroutine()
    {
        if (loadDelayedCoroutine != null)
        {
            // Pending events are raised with false before the coroutine is stopped, so listeners
            // still receive an outcome for the abandoned load.
            if (currentHoleAssignedCounter > 0)
            {
                if (CurrentHoleAssigned != null)
                {
                    CurrentHoleAssigned.Invoke(false);
                }
                currentHoleAssignedCounter = 0;
            }
            if (allHolesLoadedCounter > 0)
            {
                if (AllHolesLoaded != null)
                {
                    AllHolesLoaded.Invoke(false);
                }
                allHolesLoadedCounter = 0;
            }
            StopCoroutine(loadDelayedCoroutine);
        }
        loadDelayedCoroutine = null;
    }

private IEnumerator LoadDelayed(string env, params int[] holes)
{
	// Waits a single frame if the cache is not ready, not until it becomes ready.
	if (!Caching.ready) {
		yield return new WaitForEndOfFrame ();
	}

	// Clamps a negative counter so this load's increment leaves it at 1 or more.
	if (allHolesLoadedCounter < 0)
	{
		allHolesLoadedCounter = 0;
	}

	currentHoleAssignedCounter++;
	allHolesLoadedCounter++;

	holesList.Clear();
	holesList.AddRange(holes);

	UILoadingScreen loadingScreen = UIManager.Instance.Get<UILoadingScreen>();
	// Captures the lighting that is active before the environment scene replaces it, so Unload and
	// SetDefaultLightingSettings can restore it.
	MenuLightingSettings = GetLightingSettings ();

	EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig (env);
	float bundleProgressWeight = 0.0f;
    bool hasExternalScene = envConfig != null && EnvAndHolesDownloadsManager.Get().HasBundles(envConfig.ID, holesList);
    bool hasExternalMonkey = envConfig != null && MonkeyDatabasesDownloadManager.Get().HasBundles(envConfig.ID, holesList);

    if (hasExternalScene || hasExternalMonkey)
    {
        bundleProgressWeight = 0.8f;
    }

    // When bundles exist, downloads fill the first 80 percent of the bar and the scene load fills
    // the rest. With loadBase 0 and loadWeight 1, half-downloaded bundles show 0.4, and a scene at
    // progress 0.5 shows 0.5 * 0.2 + 0.8 = 0.9. Without bundles the weight is 0, and scene
    // progress maps straight to the bar.
    float loadBase = TUTORIAL_WEIGHT;
    float loadWeight = 1.0f - loadBase;
    bool isExternal = false;

	if (envConfig != null)
	{
		// Monkey database downloads start for any known environment. Environment and hole bundles
		// are downloaded only when the config's rule is not Local.
		MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(envConfig.ID, holesList);

		isExternal = envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local;

		if(isExternal)
        {
			EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(envConfig.ID, holesList);

			// Shows the loading screen only if downloads are still outstanding and the screen is
			// not already visible.
			if (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(envConfig.ID, holesList, true) && !loadingScreen.gameObject.activeSelf)
			{
				loadingScreen = UIManager.Instance.Show<UILoadingScreen>();
			}

			while (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(envConfig.ID, holesList, true))
			{
                if (!hasExternalMonkey)
                {
				    loadingScreen.LoadingUpdate(EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgress(envConfig.ID, holesList) * bundleProgressWeight * loadWeight + loadBase);
                }
                else
                {
				    loadingScreen.LoadingUpdate(EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgressWithMonkeys(envConfig.ID, holesList) * bundleProgressWeight * loadWeight + loadBase);
                }

				yield return new WaitForEndOfFrame();
			}
			// Shared bundles for the environment are loaded after the per-hole bundles finish
			// downloading and before the scene loads.
			yield return EnvAndHolesDownloadsManager.Get().LoadSharedAssetBundlesSequentially(envConfig.ID);
		}

        if (hasExternalMonkey)
        {
            // Waits until the monkey database bundles are loaded, reporting combined progress in
            // the same 80 percent band.
            while (!MonkeyDatabasesDownloadManager.Get().AreAssetBundlesLoaded(envConfig.ID, holesList))
            {
                loadingScreen.LoadingUpdate(EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgressWithMonkeys(envConfig.ID, holesList) * bundleProgressWeight * loadWeight + loadBase);

                yield return new WaitForEndOfFrame();
            }
        }
	}

	// Set before the scene load, so Unload can find this scene even if loading is cancelled
	// midway.
	currentEnv = env;

	{
		// A single-mode load replaces every open scene with the environment.
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync (env);

		while (!asyncLoad.isDone)
		{
			yield return new WaitForEndOfFrame();
			loadingScreen.LoadingUpdate((asyncLoad.progress * (1.0f - bundleProgressWeight) + bundleProgressWeight) * loadWeight + loadBase);
		}
	}

	loadingScreen.LoadingEnd ();

	UIManager.Instance.Hide<UILoadingScreen> ();

	yield return new WaitForEndOfFrame ();

	// Each hole's scene is loaded additively on top of the environment. Ids without a config are
	// skipped, and a scene that is already loaded is not loaded again.
	for (int i = 0; i < holes.Length; ++i)
	{
		int holeId = holes[i];
		HoleConfig config = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeId);
		if (config == null)
		{
			continue;
		}

		{
			Scene s = SceneManager.GetSceneByName (config.HolePrefabName);
			if (!s.isLoaded) {
				AsyncOperation asyncLoad = SceneManager.LoadSceneAsync (config.HolePrefabName, LoadSceneMode.Additive);
				while (!asyncLoad.isDone)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}

	// If the queue holds fewer ids than were requested, the coroutine ends here without raising
	// either event or setting HoleLoaded.
	while (currentHolesIds.Count < holes.Length)
	{
		yield break ;
	}

	if (CurrentHole != null) 
	{
		// Pre-renders from 200 units above the player's spawn point in the current hole, or from
		// above the origin when no spawn point is found.
		Vector3 targetPos = new Vector3 (0, 200, 0);

		SpawnPoint target0 = CurrentHole.GetSpawnPoint( GameManager.Instance.ThePlayer.StartPositionID);
		if(target0 != null)
			targetPos = targetPos + target0.transform.position;

		Manager<CameraManager>.Instance.PreRenderScene(targetPos);
	}

	// Waits two frames after the pre-render before announcing the load.
	yield return null;
	yield return null;

	// Each event is raised once per load and its counter is decremented, so a later cancellation
	// does not raise it again with false.
	if (currentHoleAssignedCounter > 0)
	{
		if (CurrentHoleAssigned != null)
		{
			CurrentHoleAssigned.Invoke (true);
		}
		currentHoleAssignedCounter--;
	}
	if (allHolesLoadedCounter > 0)
	{
		if (AllHolesLoaded != null)
		{
			AllHolesLoaded.Invoke (true);
		}
		allHolesLoadedCounter--;
	}

	HoleLoaded = true;

	// Fades the music over 0.8 seconds and waits slightly longer before resetting the download
	// error criteria.
	GameAudioManager.Instance.FadeOutMusic (0.8f);
	yield return new WaitForSeconds (0.85f);

	EnvAndHolesDownloadsManager.Get().SetCustomErrorPointsCriteriaDefault();
}

    public void StopLoadingNextHole()
    {
        if (loadNextHoleRoutine != null)
        {
            if (currentHoleAssignedCounter > 0)
            {
                if (CurrentHoleAssigned != null)
                {
                    CurrentHoleAssigned.Invoke(false);
                }
                currentHoleAssignedCounter = 0;
            }
            StopCoroutine(loadNextHoleRoutine);
            // StopAllCoroutines also halts LoadDelayed and every other coroutine started by this
            // component.
            StopAllCoroutines();
            loadNextHoleRoutine = null;
        }
    }

    public void LoadNextHole()
    {
        // Starts the transition after a one-second delay.
        loadNextHoleRoutine = StartCoroutine(LoadNextHoleCoroutine(1f));
    }

    IEnumerator LoadNextHoleCoroutine(float delay = 0f)
    {
        currentHoleAssignedCounter++;

        yield return new WaitForSeconds(delay);

        // Fades to black over 0.2 seconds and waits for the fade before swapping holes, then fades
        // back once the swap is done.
        UIManager.Instance.Fader.FadeIn(0.2f, Color.black);
        yield return new WaitForSeconds(0.2f);

        GameManager.Instance.ThePlayer.ResetLastHoleCompleted();
        List<GolfPlayer> players = GameManager.Instance.GetPlayers();
        for(int i = 0; i < players.Count; i++)
        {
            if(players[i] != null)
            {
                players[i].ResetLastHoleCompleted();
            }
        }

        if (OnFadeForLoadingNextHole != null)
        {
            OnFadeForLoadingNextHole.Invoke();
        }

        // LinkedList.RemoveFirst throws InvalidOperationException if no hole is queued.
        // CurrentHoleAssigned fires only if the next hole is already registered; otherwise the
        // counter stays pending.
        currentHolesIds.RemoveFirst();
        if (CurrentHole != null && currentHoleAssignedCounter > 0)
        {
			if (CurrentHoleAssigned != null)
            {
                CurrentHoleAssigned.Invoke(true);
            }
            currentHoleAssignedCounter--;
        }

        UIManager.Instance.Fader.FadeOut(0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    public void Unload()
    {
        ClearHoles();

        KillLoadingCoroutine();
        // Shared bundles are released only for environments whose rule is not Local, the same case
        // in which LoadDelayed loaded them.
        if(!string.IsNullOrEmpty(currentEnv))
        {
            EnvironmentConfig envConfig =  ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(currentEnv);
            if (envConfig != null && envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
            {
                EnvAndHolesDownloadsManager.Get().UnloadSharedBundles(envConfig.ID);
            }
        }

        // The environment scene stays loaded but is emptied by destroying its root objects. Every
        // other scene, including the hole scenes, is unloaded asynchronously.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene s = SceneManager.GetSceneAt(i);
            if (s.name == currentEnv)
            {
                for (int j = 0; j < s.GetRootGameObjects().Length; j++)
                {
                    Destroy(s.GetRootGameObjects()[j]);
                }
            }
            else
            {
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i));
            }
        }
        // Restores the lighting captured at the start of the last load, if one was captured.
        if (MenuLightingSettings != null) ApplyLightingSettings(MenuLightingSettings);
    }

    private void ClearHoles()
    {
        HoleLoaded = false;
        this.currentHolesIdsList.Clear();
        holeInstancesById.Clear();
        currentHolesIds.Clear();
    }

    public void RegisterPrefab(GameObject HoleGo)
    {
        Hole hl = HoleGo.GetComponent<Hole>();
        // The config is looked up by the GameObject's lowercased name. Only the first Hole
        // registered for an id is kept; later duplicates are initialized but not stored.
        HoleConfig hlc = ConfigurationManager.Instance.HolesConfigs.GetConfigForPrefabRegistering(HoleGo.name.ToLower());
        hl.Initialize(hlc);

        if (!holeInstancesById.ContainsKey(hlc.ID))
        {
            holeInstancesById.Add(hlc.ID, hl);
        }
    }

    public void SetDefaultLightingSettings()
    {
        if (MenuLightingSettings != null) ApplyLightingSettings(MenuLightingSettings);
    }

    public LightingSettings GetLightingSettings()
    {
        LightingSettings ls = new LightingSettings();

        // AMB
        ls.AmbMode = RenderSettings.ambientMode;
        // Skybox ambient mode is stored as Custom, so a restore uses the saved probe and colors.
        if (ls.AmbMode == UnityEngine.Rendering.AmbientMode.Skybox)
        {
            ls.AmbMode = UnityEngine.Rendering.AmbientMode.Custom;
        }
        ls.AmbIntencity = RenderSettings.ambientIntensity;
        ls.AmbProbe = RenderSettings.ambientProbe;
        
        // The color slots are ground, equator, sky and flat ambient, in the order
        // ApplyLightingSettings reads them back.
        ls.AmbColors[0] = RenderSettings.ambientGroundColor;
        ls.AmbColors[1] = RenderSettings.ambientEquatorColor;
        ls.AmbColors[2] = RenderSettings.ambientSkyColor;
        ls.AmbColors[3] = RenderSettings.ambientLight;

        // REF
        ls.RefMode = RenderSettings.defaultReflectionMode;
        ls.CustomRef = RenderSettings.customReflection;
        ls.ReflectIntencity = RenderSettings.reflectionIntensity;

        // SKYBOX
        ls.SkyBoxMat = RenderSettings.skybox;

        // FOG
        ls.Fog = RenderSettings.fog;

        return ls;
    }

    public void ApplyLightingSettings(LightingSettings ls)
    {
        // AMB
        RenderSettings.ambientMode = ls.AmbMode;
        RenderSettings.ambientIntensity = ls.AmbIntencity;
        RenderSettings.ambientProbe = ls.AmbProbe;

        RenderSettings.ambientGroundColor = ls.AmbColors[0];
        RenderSettings.ambientEquatorColor = ls.AmbColors[1];
        RenderSettings.ambientSkyColor = ls.AmbColors[2];
        RenderSettings.ambientLight = ls.AmbColors[3];

        // REF
        RenderSettings.defaultReflectionMode = ls.RefMode;
        RenderSettings.customReflection = ls.CustomRef;
        RenderSettings.reflectionIntensity = ls.ReflectIntencity;

        // SKYBOX
        RenderSettings.skybox = ls.SkyBoxMat;

        // FOG
        RenderSettings.fog = ls.Fog;
    }

    internal void SetupHolesGfx(int myHoleId)
    {
        // Turns graphics on for the hole matching myHoleId and off for every other registered
        // hole. Entries with a destroyed Hole or no HoleGfx are skipped.
        foreach (KeyValuePair<int, Hole> hl in holeInstancesById)
        {
            int hlid = hl.Key;
            Hole hlv = hl.Value;

            if (hlid == myHoleId)
            {
                if (hlv != null && hlv.HoleGfx != null)
                {
                    hlv.SetupGfx(true);
                }
            }
            else
            {
                if (hlv != null && hlv.HoleGfx != null)
                {
                    hlv.SetupGfx(false);
                }
            }
        }
    }
}
