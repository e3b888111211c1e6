/*
 * An asset that holds the press resize factor and the press and release animations.
 */
using UnityEngine;

[System.Serializable]
public class UIEnhancedButtonConfig : ScriptableObject {

	// PUBLIC

	public float ResizeRate;
	public AnimationData AnimationDataOnPress;
	public AnimationData AnimationDataOnRelease;
}
