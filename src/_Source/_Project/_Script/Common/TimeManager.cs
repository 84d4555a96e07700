/*
 * Supplies the wall-clock timestamps that GameGlobal stores when the app pauses and resumes.
 */
using System;

public static class TimeManager
{
    // 유닉스 시간(초, UTC)
    public static long GetCurrntUTCTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
