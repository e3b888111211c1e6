namespace DALTETEC.Math
{
    /// <summary>
    /// Easing equations. Each takes t: the elapsed time, b: the start value, c: the change of the value
    /// and d: the duration, and gives the value at time t (b at t = 0, b + c at t = d).
    /// </summary>
    public static class DALTETECEasing
    {
        public static float EaseInQuad(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t + b;
        }

        public static float EaseOutQuad(float t, float b, float c, float d)
        {
            t /= d;
            return -c * t * (t - 2f) + b;
        }

        public static float EaseInOutQuad(float t, float b, float c, float d)
        {
            t /= d * 0.5f;
            if (t < 1f)
            {
                return c * 0.5f * t * t + b;
            }
            t -= 1f;
            return -c * 0.5f * (t * (t - 2f) - 1f) + b;
        }

        public static float EaseInCubic(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * t + b;
        }

        public static float EaseOutCubic(float t, float b, float c, float d)
        {
            t = t / d - 1f;
            return c * (t * t * t + 1f) + b;
        }
    }
}
