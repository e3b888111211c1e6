using System;
using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Core
{
    /// <summary>
    /// A signal carrying one value of the type given to Create; invoking it sends that value,
    /// by SendMessage, to the named method of each target GameObject.
    /// </summary>
    [Serializable]
    public class Signal
    {
        [Serializable]
        private class Target
        {
            public GameObject gameObject;
            public string method;
        }

        [SerializeField]
        private List<Target> targets = new List<Target>();

        private Type parameterType;

        public static Signal Create<T>()
        {
            Signal signal = new Signal();
            signal.parameterType = typeof(T);
            return signal;
        }

        public void AddTarget(GameObject target, string method)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].gameObject == target && targets[i].method == method)
                {
                    return;
                }
            }
            targets.Add(new Target { gameObject = target, method = method });
        }

        public void Invoke(object value)
        {
            if (parameterType != null && value != null && !parameterType.IsInstanceOfType(value))
            {
                throw new ArgumentException("Signal of " + parameterType.Name + " invoked with " + value.GetType().Name);
            }

            Target[] current = targets.ToArray();
            for (int i = 0; i < current.Length; i++)
            {
                if (current[i].gameObject != null && !string.IsNullOrEmpty(current[i].method))
                {
                    current[i].gameObject.SendMessage(current[i].method, value);
                }
            }
        }
    }
}
