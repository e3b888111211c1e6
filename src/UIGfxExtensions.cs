/*
 * Holds an inspector-assigned array of GameObjects and a private flag that reports false.
 */
using UnityEngine;

public class UIGfxExtensions : MonoBehaviour
{
	// Settings
	// -----------------------------------
	[SerializeField]
	private GameObject[] gfxExtensions;

	private bool IsIPhoneX
	{
		get{
			return false;
		}
	}
}
