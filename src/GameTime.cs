using System;

/// <summary>
/// The server's clock: its offset from this one and its time zone, both set by
/// SetCurrentServerTime. Before that, this clock and this machine's zone.
/// </summary>
public class GameTime
{
    static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    static double offset = 0;
    static double? serverZone = null;

    static double LocalSecondsSinceEpoch()
    {
        return (DateTime.UtcNow - epoch).TotalSeconds;
    }

    // Hours east of UTC.
    static double Zone()
    {
        return serverZone ?? TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours;
    }

    public static void SetCurrentServerTime(int secondsSinceEpoch, int uSeconds, int timezone)
    {
        offset = secondsSinceEpoch + uSeconds / 1000000.0 - LocalSecondsSinceEpoch();
        serverZone = timezone;
    }

    public static double CurrentSecondsSinceEpoch()
    {
        return LocalSecondsSinceEpoch() + offset;
    }

    public static double CurrentLocalSeconds()
    {
        return CurrentSecondsSinceEpoch() + Zone() * 3600;
    }

    public static double CurrentDaySeconds()
    {
        return CurrentLocalSeconds() % 86400;
    }

    public static string GetCurrentTime(int seconds)
    {
        return epoch.AddSeconds(seconds + Zone() * 3600).ToString("yyyy-MM-dd HH:mm:ss FFFFFFF");
    }
}
