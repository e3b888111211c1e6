/// <summary>
/// A component whose Start and Update callbacks are empty, so attaching it has no per-frame effect.
/// </summary>
public class BrokerProtocolEditorImplementation : UnityEngine.MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
