/*
 * Date helpers that read the local clock. They pack dates as yyyymmdd integers, format a month
 * name for a culture, and check whether now falls inside a parsed period.
 */
using System;
using System.Globalization;

public class DateUtil
{
    public static int GetFirstDayOfWeekAsInt()
    {
        var today = DateTime.Now;
        // DayOfWeek counts Sunday as 0, so this steps back to the most recent Sunday, or stays on
        // today if it is Sunday. AddDays handles crossing into the previous month or year.
        var firstDayOfWeek = today.AddDays(-(int)today.DayOfWeek);

        // Packs the date as yyyymmdd: month 3 and day 7 add 307 to year × 10000.
        return firstDayOfWeek.Year * 10000 + firstDayOfWeek.Month * 100 + firstDayOfWeek.Day;
    }

    public static int GetFirstDayOfMonthAsInt()
    {
        var today = DateTime.Now;
        var firstDayOfMonth = new DateTime(today.Year, today.Month, 1);

        return firstDayOfMonth.Year * 10000 + firstDayOfMonth.Month * 100 + firstDayOfMonth.Day;
    }


    /// <summary>
    /// 今月の表現を取得  Language はEnglish,Japanese
    /// </summary>
    public static string GetNameThisMonth(Res.Language lang)
    {
        var today = DateTime.Now;

        var cultureInfo = new CultureInfo(@"en-US");
        // Any language other than Japanese gets the en-US form.
        if (lang == Res.Language.Japanese)
        {
            cultureInfo = new CultureInfo(@"ja-JP");
        }

        return today.ToString("Y", cultureInfo);
    }

    /// <summary>
    /// 現在日が期間中か
    /// </summary>
    public static bool IsTodayValidInPeriod(string _from, string _to)
    {
        var today = DateTime.Now;

        var from = new DateTime();
        if (!DateTime.TryParse(_from, out from))
        {
            Debug.LogError(@"Parse Failed _from:" + _from);
            return false;
        }
        var to = new DateTime();
        if (!DateTime.TryParse(_to, out to))
        {
            Debug.LogError(@"Parse Failed _to:" + _to);
            return false;
        }
        // from is inclusive and to is exclusive. If either string fails to parse, an error is
        // logged and the result is false.
        return from <= today && today < to;
    }
}
