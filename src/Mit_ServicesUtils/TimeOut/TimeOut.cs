using System.Collections;
using UnityEngine;

namespace Mit_ServicesUtils.TimeOut
{
    /// <summary>
    /// A named time-out: once started it tells its listener OnTimeOut(id), once, after its seconds
    /// have passed, unless it is stopped first. Starting it again restarts the count. The wait runs
    /// as a coroutine of the component given by SetComponent.
    /// </summary>
    public class TimeOut
    {
        private readonly string id;
        private MonoBehaviour component;
        private TimeOutListener listener;
        private float seconds;
        private Coroutine running;

        public TimeOut(string id)
        {
            this.id = id;
        }

        public void SetComponent(MonoBehaviour component)
        {
            StopTimeOut();
            this.component = component;
        }

        public void SetTimeOutListener(TimeOutListener listener)
        {
            this.listener = listener;
        }

        public void SetTimeOutSeconds(float seconds)
        {
            this.seconds = seconds;
        }

        public void StartTimeOut()
        {
            StopTimeOut();
            if (component == null)
            {
                Debug.LogError("TimeOut " + id + " has no component to run on");
                return;
            }
            running = component.StartCoroutine(WaitAndNotify());
        }

        public void StopTimeOut()
        {
            if (running != null)
            {
                if (component != null)
                {
                    component.StopCoroutine(running);
                }
                running = null;
            }
        }

        private IEnumerator WaitAndNotify()
        {
            yield return new WaitForSeconds(seconds);
            running = null;
            if (listener != null)
            {
                listener.OnTimeOut(id);
            }
        }
    }
}
