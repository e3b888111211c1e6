/*
 * A MonoBehaviour component with no members of its own, declared as implementing the device
 * identifier interface.
 */
using UnityEngine;

namespace Automation
{
	public class DeviceUniqueIdentifierJavaImplementation : MonoBehaviour, DeviceUniqueIdentifierImplementationInterface
	{
	}
}
