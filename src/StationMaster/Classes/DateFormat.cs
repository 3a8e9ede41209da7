/*
 * Turns a past timestamp into a rough "about N units ago" phrase, treating a year as 365 days and
 * a month as 30.
 */
using System;

namespace StationMaster.Classes
{
    internal class DateFormat
    {
        public static string TimeAgo(DateTime dateTime)
        {
            // The input is subtracted from UtcNow, so it is expected to be a UTC time.
            TimeSpan span = DateTime.UtcNow - dateTime;
            int years = span.Days / 365;
            int months = span.Days % 365 / 30;
            int days = span.Days - years * 365 - months * 30;
            int hours = span.Hours;
            int minutes = span.Minutes;

            // Only the largest non-zero unit is reported: 400 days gives years 1, months 35/30 = 1
            // and days 5, and returns "about 1 year ago".
            if (years > 0)
                return $"about {years} {(years == 1 ? "year" : "years")} ago";
            if (months > 0)
                return $"about {months} {(months == 1 ? "month" : "months")} ago";
            if (days > 0)
                return $"about {days} {(days == 1 ? "day" : "days")} ago";
            if (hours > 0)
                return $"about {hours} {(hours == 1 ? "hour" : "hours")} ago";
            // Spans shorter than one minute fall through to "about 0 minutes ago".
            return $"about {minutes} {(minutes == 1 ? "minute" : "minutes")} ago";
        }
    }
}
