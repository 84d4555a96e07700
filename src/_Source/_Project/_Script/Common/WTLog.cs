/*
 * Thin wrappers that forward messages to Unity's Debug log and error log.
 */
using UnityEngine;

public static class WTLog
{
    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
