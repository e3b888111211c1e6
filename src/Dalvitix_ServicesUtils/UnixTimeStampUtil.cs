using System;

namespace Dalvitix_ServicesUtils
{
    public static class UnixTimeStampUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds elapsed from 1970-01-01 00:00 UTC to the given time (a local or UTC DateTime).
        /// </summary>
        public static double Convert(DateTime dateTime)
        {
            return (dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }
    }
}
