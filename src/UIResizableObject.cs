/*
 * Scales its RectTransform between the scale captured in Awake and that scale times resizeRate, as
 * callers drive the blend.
 */
using UnityEngine;

public class UIResizableObject : MonoBehaviour
{
	private RectTransform	contentRT;
	private Vector3			originalScale;

	void Awake()
	{
		contentRT			= GetComponent<RectTransform>();
	    originalScale		= contentRT.localScale;
	}

	/// <summary>
	/// Linear blend: evaluation 0 gives the original scale and 1 gives original * resizeRate. With
	/// rate 0.8 and evaluation 0.5, the scale is 0.9 of the original.
	/// </summary>
	public void Animate(float evaluation, float resizeRate)
	{
		Vector3 mini = originalScale * resizeRate;
		Vector3 maxi = originalScale;
		contentRT.localScale = maxi + (mini - maxi) * evaluation;
	}
	
	public void ResetToOriginalScale()
	{
	    contentRT.localScale = originalScale;
	}
}
