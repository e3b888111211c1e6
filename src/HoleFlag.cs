/*
 * Places a flag's graphic a set distance below the flag and shows or hides it.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class HoleFlag : MonoBehaviour
{
	[FormerlySerializedAs("gfxTransform")]
	public Transform GfxTransform;

	public void SetupGfx(bool enabled, float holeOffset)
	{
		GfxTransform.gameObject.SetActive(enabled);
		// Offsets straight down in world space from the flag's own position.
		GfxTransform.position = transform.position + Vector3.down * holeOffset;
	}
}
