/*
 * A component whose Start and Update callbacks are empty, so attaching it has no effect.
 */
using UnityEngine;

public class BrokerProtocolIOSImplementation : UnityEngine.MonoBehaviour 
{
	void Start()
	{
	}
	
	void Update()
	{
	}
}
