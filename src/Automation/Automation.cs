/*
 * Declares empty automation types: AutomationLog, AutomationPropertyManager, AutomationProvider
 * and BrokerManager are MonoBehaviour components, and AutomationProperty is a plain class.
 */
using UnityEngine;

namespace Automation
{

    public class AutomationLog : MonoBehaviour
    {

    }

    public class AutomationProperty
    {

    }

    public class AutomationPropertyManager : MonoBehaviour, IAutomationPropertyManager
    {

    }
    public class AutomationProvider : MonoBehaviour, IAutomationProvider
    {
    }

    public class BrokerManager : MonoBehaviour
    {
    }
}
