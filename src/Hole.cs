/*
 * Builds a hole's runtime pieces when it wakes: it places the flag prefab under FlagPlaceholder,
 * collects the child spawn points, the HoleTrigger and the AIGraph, and registers with
 * StageManager. It then answers position and spawn queries for the rest of the game. Id and Par
 * come from a HoleConfig that is either set through Initialize or looked up by the GameObject's
 * name and cached. Awake must run before the position getters, because holeTrigger and holeFlag
 * are only assigned there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hole : MonoBehaviour {
    public Transform HoleGfx;
    public Transform HoleParticleFx;
    [Header("HOLE")]
    public Transform FlagPlaceholder;
    public Light DirLight;
    public AIGraph graph;
    public float YHoleOffset = 0f;
    [Header("MONKEYS")]
    public bool RepeatLastShotForMonkeys = false;
    public bool StartsFromSand = false;
    public bool StartsFromIce = false;
    public bool HasSandForMonkeys = false;
    public bool HasIceForMonkeys = false;

    public bool ConsiderDistanceError = true;

    HoleConfig cachedHoleConfig = null;
    /// <summary>
    /// The lookup runs lazily on first read, using the ConfigurationManager singleton if it exists,
    /// else parsing the JSON statically into a fresh HoleConfigHandler; a null result is not
    /// cached, so the lookup repeats on the next read.
    /// </summary>
    HoleConfig holeConfig {
        get {
            if (cachedHoleConfig != null) return cachedHoleConfig;
            if (ConfigurationManager.Instance) {
                cachedHoleConfig = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigBySceneName(name);
            } else {
                ConfigurationManager.ParseJSONStatic();
                var holesConfig = new HoleConfigHandler();
                cachedHoleConfig = holesConfig.GetHoleConfigBySceneName(name);
            }
            return cachedHoleConfig;
        }
    }

	/// <summary>
	/// A non-zero world y wins; only an exact 0 falls back to YHoleOffset, e.g. y 2.5 gives 2.5,
	/// while y 0 with YHoleOffset 1 gives 1.
	/// </summary>
	public float CurrentLevelOffset{get{ return transform.position.y != 0.0f ? transform.position.y : YHoleOffset;}}

    public int Id { get { return holeConfig.ID; } }
    public int Par { get { return holeConfig.Par; } }
    public int MaxShotsCount { get { return holeConfig.Par; } }

	HoleTrigger holeTrigger = null;

	HoleFlag holeFlag = null;

    public void Awake() {
        if (StageManager.Instance) {
            if (FlagPlaceholder != null) {
                // The flag only exists when both StageManager and FlagPlaceholder are present;
                // otherwise holeFlag stays null and the flag getters and SetupGfx skip or fail
                // accordingly.
                var mGo = Instantiate(StageManager.Instance.FlagPrefab);
                holeFlag = mGo.GetComponentInChildren<HoleFlag>(true);
                // Parenting without keeping world position and then resetting the local transform
                // makes the flag sit exactly on the placeholder, whatever the prefab's own
                // transform was.
                mGo.transform.SetParent(FlagPlaceholder, false);
                mGo.transform.localScale = Vector3.one;
                mGo.transform.localPosition = Vector3.zero;
                mGo.transform.localRotation = Quaternion.identity;
            }
            if (HoleParticleFx == null) {
                // Transform.Find with a plain name only searches direct children.
                HoleParticleFx = transform.Find("Fx");
            }        
        }

        spawnPoints.Clear();
        spawnPoints.AddRange(GetComponentsInChildren<SpawnPoint>());
        // Sorting by name gives GetSpawnPoint stable indexes; string comparison is not numeric, so
        // "SP10" sorts before "SP2".
        spawnPoints.Sort((SpawnPoint x1, SpawnPoint x2) => x1.name.CompareTo(x2.name));
        holeTrigger = transform.GetComponentInChildren<HoleTrigger>();

        if (StageManager.Instance) {
            StageManager.Instance.RegisterPrefab(gameObject);
        }

        graph = GetComponentInChildren<AIGraph>();
    }

    private int holeId = -1;

    List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

    public Vector3 GetHolePos() {
        return holeTrigger.transform.position;
    }

    public Transform GetHoleTrans() {
		return holeTrigger.transform;
	}

    public Transform GetHoleGfxTrans() {
		return holeFlag.GfxTransform;
	}

    public Vector3 GetHoleGfxPosition()
    {
        return holeFlag.GfxTransform.position;
    }

    /// <summary>
    /// A null config leaves any cached config in place; a non-null one replaces the name lookup.
    /// </summary>
    public void Initialize(HoleConfig config)
    {
        if (config == null)
        {
            return;
        }

        cachedHoleConfig = config;
    }

    public SpawnPoint GetRandomSpawnPoint() {
        return GameUtils.Random(spawnPoints);
    }

    /// <summary>
    /// The id is clamped into range, so with four points -3 gives index 0 and 99 gives index 3;
    /// with no points the index access throws and the catch returns null.
    /// </summary>
    public SpawnPoint GetSpawnPoint(int id) {
        try {
            return spawnPoints[Mathf.Clamp(id, 0, spawnPoints.Count - 1)];
        } catch (Exception) {
            return null;
        }
    }

    /// <summary>
    /// The flag receives CurrentLevelOffset along with the enabled state, so it can adjust to the
    /// hole's height.
    /// </summary>
    internal void SetupGfx(bool enabled)
    {
        if (HoleGfx != null) {
            HoleGfx.gameObject.SetActive(enabled);
        }
        if (HoleParticleFx) {
            HoleParticleFx.gameObject.SetActive(enabled);
        }

        if (holeFlag != null) {
            holeFlag.SetupGfx(enabled, CurrentLevelOffset);
        }
    }
}
