using System.Collections;
using UnityEngine;

/// <summary>
/// Unloads unused assets once per frame at most, however many requests came in.
/// </summary>
public class ResourcesUnloaderManager : Manager<ResourcesUnloaderManager>
{
    private bool requested;

    public void RequestUnloadUnusedAssets()
    {
        if (!requested)
        {
            requested = true;
            StartCoroutine(Unload());
        }
    }

    IEnumerator Unload()
    {
        yield return new WaitForEndOfFrame();
        requested = false;
        Resources.UnloadUnusedAssets();
    }
}
