// Stand-in for the Unity engine: time that passes while the application is paused (no frames run,
// the clock goes on).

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
}
