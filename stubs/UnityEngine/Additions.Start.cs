// Stand-in for the Unity engine: UnityException, and time that passes while the application is
// paused (no frames run, the clock goes on).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public static partial class Time
    {
        /// <summary>Host: the application was in the background for this long.</summary>
        public static void PassPaused(float seconds)
        {
            Advance(seconds);
        }
    }
}
