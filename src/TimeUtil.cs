/*
 * Converts between DateTime and Unix seconds or milliseconds, checks whether two times fall on the
 * same day in local time, and splits second counts into clock parts.
 */
using System;
using UnityEngine;

public class TimeUtil
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private const int DayHour = 24;

    public const int HourSecond = 3600;
    public const int DaySecond = HourSecond * DayHour;

    /// <summary>
    /// UnixTime(ミリ秒)
    /// </summary>
    public static long UnixTimeMs { get { return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds; } }
    /// <summary>
    /// UnixTime(秒)
    /// </summary>
    public static long UnixTime { get { return UtcDtToUt(DateTime.UtcNow); } }

    /// <summary>
    /// UTCTime -> UnixTime
    /// </summary>
    public static long UtcDtToUt(DateTime utc)
    {
        // DateTime subtraction ignores Kind, so the argument must already be UTC; DtToUt handles
        // local times.
        return (long)(utc - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// UnixTime -> UTCTime
    /// </summary>
    public static DateTime UtToUtcDt(long unixTime)
    {
        return UnixEpoch.AddSeconds(unixTime);
    }

    /// <summary>
    /// ローカルタイムからUnixへ
    /// </summary>
    public static long DtToUt(DateTime localTime)
    {
        // ToUniversalTime treats an Unspecified Kind as local time and leaves a Utc value
        // unchanged.
        return (long)(localTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    /// <summary>
    /// UnixtimeからローカルTimeへ
    /// </summary>
    public static DateTime UtToDt(long unixTime)
    {
        return UtToUtcDt(unixTime).ToLocalTime();
    }

    /// <summary>
    /// 同日かを判定
    /// </summary>
    public static bool IsSameDay(DateTime dt1, DateTime dt2)
    {
        return dt1.Year == dt2.Year && dt1.Month == dt2.Month && dt1.Day == dt2.Day;
    }
    /// <summary>
    /// 同日かを判定(Unixtimeから)
    /// </summary>
    public static bool IsSameDay(long ut1, long ut2)
    {
        // Both times are converted to the local time zone before comparing, so the result depends
        // on the machine's time zone.
        return IsSameDay(UtToDt(ut1), UtToDt(ut2));
    }

    public static int MinToSec(int min)
    {
        return min * 60;
    }

    public static int DayToSec(int day)
    {
        return day * DayHour * HourSecond;
    }

    /// <summary>
    /// 時間を分けて、時、分、秒の値としてを返却する。
    /// </summary>
    public static int[] SeparateSecond(long time)
    {
        // Hours are not capped at 24. For 3725: 1 hour, (3725 - 3600) / 60 = 2 minutes, and 3725 %
        // 60 = 5 seconds.
        var hour = time / HourSecond;
        var min = (time - hour * HourSecond) / 60;
        var second = time % 60;
        return new int[] { (int)hour, (int)min, (int)second };
    }

    /// <summary>
    /// 時間を分けて、分、秒、ミリ秒の値としてを返却する。
    /// </summary>
    public static int[] SeparateMilliSec(double timeMs)
    {
        // The input is handled as seconds with a fractional part: 125.5 gives 2 minutes, 5 seconds
        // and 500 milliseconds.
        var time = (long)timeMs;
        var min = time / 60;
        var second = time % 60;
        var ms = (int)((timeMs - time) * 1000);
        return new int[] { (int)min, (int)second, ms };
    }
}
