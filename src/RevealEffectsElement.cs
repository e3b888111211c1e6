using UnityEngine;

/// <summary>
/// The effects a card plays before it is revealed, one child object per RevealEffectsTypes value
/// (named after it), each with its particles, shake dispatcher and card-back overlay.
/// </summary>
public class RevealEffectsElement : MonoBehaviour
{
    [SerializeField]
    private string backOverName = "BackOver";

    private Transform GetEffect(RevealEffectsTypes type)
    {
        return transform.Find(type.ToString());
    }

    public void SetActiveEffectByType(RevealEffectsTypes type, bool active)
    {
        Transform effect = GetEffect(type);
        if (effect != null)
        {
            effect.gameObject.SetActive(active);
        }
    }

    public ParticleSystem[] GetParticleSystems(RevealEffectsTypes type)
    {
        Transform effect = GetEffect(type);
        return effect != null ? effect.GetComponentsInChildren<ParticleSystem>(true) : null;
    }

    public void SetShakeDispatcherEnable(RevealEffectsTypes type, bool shakeEnable)
    {
        Transform effect = GetEffect(type);
        if (effect == null)
        {
            return;
        }
        foreach (ShakeDispatcher dispatcher in effect.GetComponentsInChildren<ShakeDispatcher>(true))
        {
            dispatcher.isEnabled = shakeEnable;
        }
    }

    public void SetBackOverEnable(RevealEffectsTypes type, bool isActive)
    {
        Transform effect = GetEffect(type);
        Transform backOver = effect != null ? effect.Find(backOverName) : null;
        if (backOver != null)
        {
            backOver.gameObject.SetActive(isActive);
        }
    }
}
