/// <summary>
/// Returns itself to the VFXSandImpact pool once no longer alive, deactivating and stopping it.
/// </summary>
public class VFXSandImpact : VFX
{
	// Update Callback
	private void Update()
	{
		if (!IsAlive)
			Pool<VFXSandImpact>.RecycleInstance(this, x =>
			{
				x.gameObject.SetActive(false);
				Stop();
			});
	}
}
