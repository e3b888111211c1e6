using UnityEngine;

/// <summary>
/// VfxHandler holds all the prefabs for the VFXs and gets the instances from the pools directly.
/// </summary>

public class VFXHandler : MonoBehaviour 
{
    // Hidden pools
    [Header("Poolable")]
    [SerializeField]
    private VFXSandImpact vfxSandImpactPrefab;

    // Non-hidden-pool
    [Header("Non-Poolable")]
    [SerializeField]
    private VFXSandTrail vfxSandTrailPrefab;

    private static VFXHandler instance;

    /// <summary>
    /// Pool setup, using generic singleton.
    /// </summary>

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            Pool<VFXSandImpact>.Register(() =>  Instantiate(vfxSandImpactPrefab), 0);
            Pool<VFXSandTrail>.Register(() =>   Instantiate(vfxSandTrailPrefab), 0);
        }
    }

    void OnDestroy()
    {
        if (instance != this) return;
        Pool<VFXSandImpact>.DeRegister(x =>     Destroy(x.gameObject));
        Pool<VFXSandTrail>.DeRegister(x =>      Destroy(x.gameObject));
    }

    public static T Get<T>() where T : VFX
    {
        return Pool<T>.GetInstance(x =>
        {
            x.transform.SetParent(instance.transform);
            x.gameObject.SetActive(false);
        });
    }

    public static void Recycle<T>(T toRecycle) where T : VFX
    {
        Pool<T>.RecycleInstance(toRecycle, x =>
        {
            x.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Convenience method so we can use less code. Created a new scaleCoeff to be sure backwards compatibility is kept;
    /// </summary>
    public static void Play<T>(Vector3 position, float scaleCoeff = 1.0f) where T : VFX
    {
        T instance = Pool<T>.GetInstance(x =>
        {
            x.transform.SetParent(VFXHandler.instance.transform);
            x.gameObject.SetActive(true);
        });

        instance.transform.position = position;
        instance.SetScaleByCoeff(scaleCoeff);
        instance.Play();
    }

    private void Register<T>(T prefab) where T : Object 
    {
        Pool<T>.Register(() => Instantiate(prefab), 0);
    }

    private void DeRegister<T>() where T : Object 
    {
        Pool<T>.DeRegister(null);
    }

}
