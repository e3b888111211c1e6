// Stand-in for the Unity engine: time that passes while the application is paused (no frames run,
// the clock goes on), and the end of a run (every object destroyed before the next launch in the same process).
using System.Linq;

namespace UnityEngine
{
    public static partial class Time
    {
        /// <summary>Host: the application was in the background for this long.</summary>
        public static void PassPaused(float seconds)
        {
            Advance(seconds);
        }
    }

    public static partial class Resources
    {
        internal static readonly System.Collections.Generic.HashSet<GameObject> Prefabs = new System.Collections.Generic.HashSet<GameObject>();
    }

    public static partial class PlayerLoop
    {
        /// <summary>Host: the run ends; every object is destroyed (OnDisable, OnDestroy) and its timers dropped.</summary>
        public static void DestroyAll()
        {
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !Resources.Prefabs.Contains(g)).ToArray()) go.DestroyNow();
            behaviours.RemoveAll(b => b.destroyed);
            invokes.Clear();
            scheduled.Clear();
        }
    }
}
