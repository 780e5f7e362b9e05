/*
 * Replaces UnityEngine.Debug with a global static class of the same name that forwards logging,
 * line drawing and the editor pause to Unity only when the debug flag is set. With the flag off,
 * each call does nothing.
 */
using UnityEngine;

/// <summary>
/// Because this class sits in the global namespace, an unqualified Debug in files that import
/// UnityEngine binds to it rather than to Unity's class.
/// </summary>
public static class Debug
{
    /// <summary>
    /// Read once when the class is first used; being public and static, any code can later switch
    /// all forwarding on or off.
    /// </summary>
    public static bool isDebugBuild = UnityEngine.Debug.isDebugBuild;

    public static void Log(object message)
    {
        if (isDebugBuild)
        {
            // The full name is required here, since a bare Debug would resolve to this class and
            // call itself.
            UnityEngine.Debug.Log(message);
        }
    }

    public static void Log(object message, Object context)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.Log(message, context);
        }
    }

    public static void LogError(object message)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogError(message);
        }
    }

    public static void LogError(object message, Object context)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }

    public static void LogWarning(object message)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }

    public static void LogWarning(object message, Object context)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.DrawLine(start, end, color);
        }
    }

    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.DrawRay(start, dir, color);
        }
    }

    public static void Break()
    {
        if (isDebugBuild)
        {
            UnityEngine.Debug.Break();
        }
    }
}
