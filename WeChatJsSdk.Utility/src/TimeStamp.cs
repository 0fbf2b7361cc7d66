using System;

namespace WeChatJsSdk.Utility
{
    public class TimeStamp
    {
        public static long Now()
        {
            // Counts whole seconds since 1970-01-01 UTC; the cast drops fractions.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static DateTime ToDateTime(long timestamp)
        {
            // The result is UTC clock time with Kind Unspecified; 86400 gives 1970-01-02 00:00:00.
            return new DateTime(1970, 1, 1).AddSeconds(timestamp);
        }

        public static string ToDateTimeString(long timestamp)
        {
            var dateTime = new DateTime(1970, 1, 1);
            dateTime=dateTime.AddSeconds(timestamp);
            // Uses the current culture's default pattern, so output varies by machine.
            return dateTime.ToString();
        }

        public static string ToDateTimeString(long timestamp,string format)
        {
            var dateTime = new DateTime(1970, 1, 1);
            dateTime = dateTime.AddSeconds(timestamp);
            // Takes a standard or custom DateTime format, such as "yyyy-MM-dd".
            return dateTime.ToString(format);
        }

    }
}
