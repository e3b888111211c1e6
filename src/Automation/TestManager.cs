/*
 * A MonoBehaviour component in the Automation namespace with no fields or methods of its own.
 */
using UnityEngine;

namespace Automation
{
    public class TestManager : MonoBehaviour
    {
    }
}
