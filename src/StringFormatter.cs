using System;
public class StringFormatter
{
    public static string FormatCommas(int v)
    {
        return v.ToString("N0");
    }

    public static string FormatTime(int seconds)
    {
        // Under a minute shows as "45secs"; otherwise m:ss in total minutes, so 3725 seconds
        // shows 62:05.
        if (seconds < 60)
            return seconds + "secs";

        TimeSpan t = TimeSpan.FromSeconds(seconds);
        return (int)t.TotalMinutes + ":" + (t.Seconds < 10 ? "0" + t.Seconds : t.Seconds.ToString());
    }
}
