/*
 * Wraps logging behind conditional compilation, so call sites disappear from builds that define
 * none of the listed symbols. Each method carries its own set of symbols, and a call is kept if
 * any one of them is defined. Of the logging methods, only the one-argument LogError passes its
 * message on to Unity's Debug.LogError. AssertionFailedException is a Unity exception type that
 * carries a message.
 */
using UnityEngine;

public class AssertionFailedException : UnityException
{
    public AssertionFailedException(string message) : base(message){}
}

public class AVDebug
{
    /// <summary>
    /// Conditional attributes combine with OR. With none of these symbols defined, the compiler
    /// drops the whole call, including the evaluation of its arguments, so string building at call
    /// sites costs nothing.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("LOG_ALL")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Log(object msg)
    {
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("LOG_ALL")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Log(object msg, Object context)
    {
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("LOG_ALL")]
    [System.Diagnostics.Conditional("LOG_WARN_ERROR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void LogWarning(object msg)
    {
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("LOG_ALL")]
    [System.Diagnostics.Conditional("LOG_WARN_ERROR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void LogWarning(object msg, Object context)
    {
    }

    /// <summary>
    /// LogError is also kept under LOG_ERROR_ONLY, so builds that define only that symbol keep
    /// error calls while Log and LogWarning calls are stripped.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("LOG_WARN_ERROR")]
    [System.Diagnostics.Conditional("LOG_ALL")]
    [System.Diagnostics.Conditional("LOG_ERROR_ONLY")]
    public static void LogError(object msg)
    {
        Debug.LogError(msg);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("LOG_ALL")]
    [System.Diagnostics.Conditional("LOG_WARN_ERROR")]
    [System.Diagnostics.Conditional("LOG_ERROR_ONLY")]
    [System.Diagnostics.Conditional("DEBUG")]
    public static void LogError(object msg, Object context)
    {
    }

    /// <summary>
    /// Only DEBUG keeps Assert calls; in other builds the condition expression at the call site is
    /// not evaluated at all.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
        }
    }
    
}
