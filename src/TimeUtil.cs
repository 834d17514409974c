/*
 * Converts between epoch-second timestamps, DateTime values and YYYYMMDD day numbers, with
 * variants shifted nine hours ahead of UTC.
 */
using System;
using UnityEngine;

public class TimeUtil
{

    /// <summary>
    /// Timestamp   
    /// </summary>
    /// <returns>
    /// </returns>
    public static int getTimeStamp()
    {
        // Both ends are in local time, so the difference approximates seconds since the 1970 epoch
        // in UTC; the int cast drops fractions.
        DateTime dt = DateTime.Now.ToLocalTime();
        DateTime dt1 = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        TimeSpan ts = dt - dt1;
        int t = (int)ts.TotalSeconds;



        return t;
    }

    /// <summary>
    ///  2019/8/13 11:23:223 -> 20190813
    /// </summary>
    /// <returns></returns>
    public static int getYearMonthDay(int timestamp)
    {
        DateTime dt = getDateTime(timestamp);

        // Year×10000 + month×100 + day, so month 3 and day 5 add 305.
        int ymd = dt.Year * 10000 + dt.Month * 100 + dt.Day;

        return ymd;
    }

    public static DateTime getDateTime(int timestamp)
    {
        DateTime dt0 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        DateTime dt = dt0.AddSeconds(timestamp);
        return dt;
    }

    public static int getYearMonthDayKorea(int timestamp)
    {
        // Adding 32400 seconds (9 × 3600) before splitting the date gives the UTC+9 calendar day.
        DateTime dt = getDateTime(timestamp + 9 * 3600);

        int ymd = dt.Year * 10000 + dt.Month * 100 + dt.Day;

        return ymd;
    }

    public static DateTime getDateTimeKorea(int timestamp)
    {
        DateTime dt0 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        DateTime dt = dt0.AddSeconds(timestamp + 9 * 3600);
        return dt;
    }

}
