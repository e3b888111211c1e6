/// <summary>
/// A component whose Start and Update callbacks are empty, so attaching it has no per-frame effect.
/// </summary>
public class DeviceUniqueIdentifierEditorImplementation : UnityEngine.MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
