/*
 * A component whose Start and Update callbacks are empty, so attaching it has no effect.
 */
using UnityEngine;

public class InputNativeIOSImplementation : UnityEngine.MonoBehaviour 
{
	void Start()
	{
	}
	
	void Update()
	{
	}
}
