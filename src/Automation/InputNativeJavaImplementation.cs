/*
 * A MonoBehaviour component with no members of its own, declared as implementing the native input
 * interface.
 */
using UnityEngine;

namespace Automation
{
	public class InputNativeJavaImplementation : MonoBehaviour, InputNativeImplementationInterface
	{
	}
}
