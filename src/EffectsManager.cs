using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the game's particle effects (Resources/Effects/name) in the world and clears them when a
/// match ends.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public static EffectsManager Instance { get; private set; }

    [SerializeField]
    private float defaultDuration = 2f;

    private List<GameObject> effects = new List<GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public GameObject AddEffect(string effectName, Vector3 position, float scale)
    {
        return AddEffect(effectName, position, scale, defaultDuration, false);
    }

    public GameObject AddEffect(string effectName, Vector3 position, float scale, float duration, bool keep)
    {
        GameObject effect = Instantiate(Resources.Load<GameObject>("Effects/" + effectName), position, Quaternion.identity, transform);
        effect.name = effectName;
        effect.transform.localScale *= scale;
        effect.SetActive(true);
        ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
        effects.RemoveAll(e => e == null);
        effects.Add(effect);
        if (!keep)
        {
            Destroy(effect, duration);
        }
        return effect;
    }

    public void ClearEffects()
    {
        for (int i = 0; i < effects.Count; i++)
        {
            if (effects[i] != null)
            {
                Destroy(effects[i]);
            }
        }
        effects.Clear();
    }
}
