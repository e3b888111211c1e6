/*
 * A component that, on Awake, publishes itself through the static Instance and offers a read-only
 * getter for its private object reference.
 */
using UnityEngine;


namespace Automation
{
    public class QAAutomation : MonoBehaviour
    {
        public GameObject automationPrefab;

        private GameObject automationReference = null;

        public static QAAutomation Instance = null;

        void Awake()
        {
            Instance = this;
        }

        public GameObject GetAutomationReference() { return automationReference; }
    }
}
