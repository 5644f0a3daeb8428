/*
 * Converts between local DateTime values and Unix timestamps in seconds; both directions shift the
 * epoch to local time, and ToUnixTimestamp drops fractional seconds.
 */
using System;

namespace Common.Utils
{
    public static class DateTimeExtensions
    {
        public static long ToUnixTimestamp(this DateTime value)
        {
            TimeSpan diff = value - (new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
            return (long)diff.TotalSeconds;
        }

        public static DateTime FromUnixTimestamp(long value)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return epoch.AddSeconds(value).ToLocalTime();
        }
    }
}
