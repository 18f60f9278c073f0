using System;

public static class TimeUtils
{
    /// <summary>
    /// Time from now to the given date, as "2d 5h" or, under a day, "5h 30m"; "0h 0m" once passed.
    /// </summary>
    public static string GetTimeLeft(DateTime date)
    {
        TimeSpan left = date - DateTime.Now;
        if (left < TimeSpan.Zero)
            left = TimeSpan.Zero;
        if (left.Days > 0)
            return left.Days + "d " + left.Hours + "h";
        return left.Hours + "h " + left.Minutes + "m";
    }
}
