/*
 * Stands in for UnityEngine.Debug under the same short name. Code that resolves Debug to this
 * global type gets methods whose calls the compiler removes unless _UNUSE_DEBUG_LOG is defined,
 * and whose bodies are empty even when it is. Separately, a startup hook switches off Unity's
 * shared logger, which also silences fully qualified UnityEngine.Debug calls. No method here holds
 * state or depends on another.
 */
using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// UnityEngine.Debug の置き換え。<br />
/// 起動時にログ出力を無効化し、各メソッドは何も行わない
/// </summary>
public static class Debug{

    /// <summary>
    /// The attribute makes Unity call this static method once when the runtime starts, with no
    /// scene object needed; it is the only member of the class that has a body.
    /// </summary>
    [RuntimeInitializeOnLoadMethodAttribute]
    private static void OnRuntimeMethodLoad()
    {
        // Disabling the shared logger is what stops output that bypasses this class; setting
        // logEnabled back to true elsewhere restores that output, while calls through this class
        // stay silent either way.
        UnityEngine.Debug.unityLogger.logEnabled = false;
    }

    /// <summary>
    /// Conditional drops each call site when the caller's build lacks _UNUSE_DEBUG_LOG, so argument
    /// expressions are not evaluated either: Assert(Check()) never runs Check. Every method below
    /// carries the same attribute.
    /// </summary>
    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void Assert(bool condition)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void Assert(bool condition, string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void AssertFormat(bool condition, string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void AssertFormat(bool condition, UnityEngine.Object context, string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void Break()
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawLine(Vector3 start, Vector3 end)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
    {
    }

    /// <summary>
    /// Defining the symbol brings the call back, but the body is still empty, so the message object
    /// is evaluated and discarded rather than written.
    /// </summary>
    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void Log(object message)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void Log(object message, UnityEngine.Object context)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogAssertion(object message)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogAssertion(object message, UnityEngine.Object context)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogAssertionFormat(string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogAssertionFormat(UnityEngine.Object context, string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogError(object message)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogError(object message, UnityEngine.Object context)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogErrorFormat(string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
    {
    }

    /// <summary>
    /// An exception handed here is neither shown nor rethrown; it is simply dropped.
    /// </summary>
    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogException(Exception exception)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogException(Exception exception, UnityEngine.Object context)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogFormat(string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogWarning(object message)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogWarning(object message, UnityEngine.Object context)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogWarningFormat(string format, params object[] args)
    {
    }

    [Conditional("_UNUSE_DEBUG_LOG")]
    public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
    {
    }
}
