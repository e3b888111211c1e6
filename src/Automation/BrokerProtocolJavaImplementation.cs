/*
 * A MonoBehaviour component with no members of its own, declared as implementing the broker
 * protocol interface.
 */
using UnityEngine;

namespace Automation
{
	public class BrokerProtocolJavaImplementation : MonoBehaviour, BrokerProtocolImplementationInterface
	{
	}
}
