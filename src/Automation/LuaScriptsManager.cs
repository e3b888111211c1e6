/*
 * A MonoBehaviour component for the Automation namespace with no fields or methods of its own.
 */
using UnityEngine;

namespace Automation
{
    public class LuaScriptsManager : UnityEngine.MonoBehaviour
    {
    }
}
