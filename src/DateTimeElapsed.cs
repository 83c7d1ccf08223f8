/*
 * Parses and formats "yyyy-MM-dd HH:mm:ss" date strings to measure how long ago a UTC timestamp
 * was, and renders spans as short text such as "2d 3h". As a component, it also runs a real-time
 * ticker: mDeltaTime starts at -1 (idle), TimerStart zeroes it to arm it, Update accumulates time
 * since startup, and about once a second the accumulated interval goes to mOnUpdateDelta as hours,
 * minutes and seconds.
 */
using UnityEngine;
using System;

public class DateTimeElapsed : MonoBehaviour {

    private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

    public Action<float, float, float> mOnUpdateDelta;

    public float TimerStart(string prevDateUtcStr)
    {
        // ParseExact throws FormatException unless the string matches DATE_FORMAT exactly.
        DateTime prevDate = DateTime.ParseExact(prevDateUtcStr, DATE_FORMAT, null);
        TimeSpan deltaSpan = DateTime.UtcNow.Subtract(prevDate);
        mDeltaTime = 0f;

        return (float)deltaSpan.TotalSeconds;
    }

    public void TimerStart(string prevDateUtcStr, out float hour, out float min, out float sec)
    {
        float deltaSec = TimerStart(prevDateUtcStr);
        TimeEval(deltaSec, out hour, out min, out sec);
    }

    public static TimeSpan DateElapsedTimeSpan(string dateUtc)
    {
        DateTime prevDate = DateTime.ParseExact(dateUtc, DATE_FORMAT, null);
        return DateTime.UtcNow.Subtract(prevDate);
    }

    public static double DateElapsedHours(string dateUtc)
    {
        TimeSpan deltaSpan = DateElapsedTimeSpan(dateUtc);
        return deltaSpan.TotalHours;
    }

    public static string DateElapsed(string dateUtc)
    {
        TimeSpan ts = DateElapsedTimeSpan(dateUtc);
        string str = TimeSpanFormat(ts) + " ago";
        return str;
    }

    public static string TimeSpanFormat(TimeSpan span)
    {
        // Adding the span to year 1, January 1 lets calendar months and years be counted: 400 days
        // lands in February of year 2, so year is 1 and the result is "1yr". The span must not be
        // negative.
        DateTime _t = DateTime.MinValue + span;
        string str;
        int month = _t.Month - 1;
        int year = _t.Year - 1;
        if (year > 0)
            str = year == 1 ? year + "yr" : year + "yrs";
        else if (month > 0)
            str = month == 1 ? month + "mth" : month + "mths";
        else if (span.Days > 0)
            str = span.Days + "d " + span.Hours + "h";
        else if (span.Hours > 0)
            str = span.Hours + "h " + span.Minutes + "m";
        else if (span.Minutes > 0)
            str = span.Minutes + "m " + span.Seconds + "s";
        else
            str = span.Seconds + "s";

        return str;
    }

    public static string TimeFormat(int seconds)
    {
        // Seconds beyond 59 roll over into larger units, so 3725 becomes 1h 2m 5s and formats as
        // "1h 2m".
        TimeSpan span = new TimeSpan(0, 0, seconds);

        return TimeSpanFormat(span);
    }

    public static string DateAddHour(string dateStr, double hours)
    {
        DateTime dateTime = DateTime.ParseExact(dateStr, DATE_FORMAT, null);
        dateTime = dateTime.AddHours(hours);

        return dateTime.ToString(DATE_FORMAT);
    }



    public void TimeReset()
    {
        mDeltaTime = 0f;
        if (mOnUpdateDelta != null)
            mOnUpdateDelta(0f, 0f, 0f);
    }

    public static string DateUtcNowGet()
    {
        return DateTime.UtcNow.ToString(DATE_FORMAT);
    }

    public static string DateUtcConvert(string localTime)
    {
        DateTime dateTime = DateTime.ParseExact(localTime, DATE_FORMAT, null);
        // The parsed value has an unspecified kind, so ToUniversalTime treats it as local time.
        dateTime = dateTime.ToUniversalTime();

        return dateTime.ToString(DATE_FORMAT);
    }

    #region Func
    void Start()
    {
        mPrevTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // -1 marks the ticker as not yet started.
        if (mDeltaTime == -1f)
            return;

        // This check runs before the current frame's delta is added, so the callback gets the
        // total just past one second.
        if (mDeltaTime >= 1f)
        {
            DeltaTimeSet(mDeltaTime);
            mDeltaTime = 0f;
        }

        float delta = Time.realtimeSinceStartup - mPrevTime;
        mPrevTime = Time.realtimeSinceStartup;
        mDeltaTime += delta;
    }
    #endregion //..Func

    #region Private Methods
    private void DeltaTimeSet(float deltaTimeSec)
    {
        float hour, min, sec;
        TimeEval(deltaTimeSec, out hour, out min, out sec);

        if(mOnUpdateDelta != null)
            mOnUpdateDelta(hour, min, sec);
    }

    /// <summary>
    /// Hour is not floored and stays fractional, while min and sec wrap at 60. For example, 3725
    /// seconds gives hour ≈1.035, min ≈2.08 and sec 5.
    /// </summary>
    private void TimeEval(float curTimeSec, out float hour, out float min, out float sec)
    {
        hour = curTimeSec / 3600;
        min = Mathf.Repeat(curTimeSec / 60, 60);
        sec = Mathf.Repeat(curTimeSec, 60);
    }
    #endregion //..Private Methods

    float mPrevTime;
    float mDeltaTime = -1f;
}
