using UnityEngine;

/// <summary>
/// A pooled visual effect made of particle systems; alive while any of them plays.
/// </summary>
public class VFX : MonoBehaviour
{
    private ParticleSystem[] particles;
    private Vector3 baseScale;

    protected virtual void Awake()
    {
        particles = GetComponentsInChildren<ParticleSystem>(true);
        baseScale = transform.localScale;
    }

    public bool IsAlive
    {
        get
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i].IsAlive(true))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public void Play()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
    }

    public void Stop()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
        }
    }

    public void SetScaleByCoeff(float coeff)
    {
        transform.localScale = baseScale * coeff;
    }
}
