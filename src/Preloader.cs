using System.Collections;
using UnityEngine;

// Boot-scene object: waits until the configuration (with the translations) is read and parsed,
// then lets the login and the main menu go on.
public class Preloader : MonoBehaviour
{
    public static bool PreloadEndOperation;

    public static bool showLuckyShotAtStartup;

    private IEnumerator Start()
    {
        PreloadEndOperation = false;

        while (ConfigurationManager.Instance == null || !ConfigurationManager.Instance.DataReady)
        {
            yield return null;
        }

        Debug.Log("Preloader: configuration version " + ConfigurationManager.Instance.GetUsedConfigurationVersion() + " ready");
        PreloadEndOperation = true;
    }
}
