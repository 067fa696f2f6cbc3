using System;
using System.Globalization;

public class DateTimeUtil
{
    /// <summary>
    /// Turns a time stored as "yyyy-MM-dd HH:mm:ss" (GameManager's "offline") back into the local time.
    /// </summary>
    public static DateTime GetTime(string time)
    {
        return DateTime.Parse(time, CultureInfo.InvariantCulture);
    }
}
