/*
 * Small static helpers: logging prefixed with a type name, cached vector constants, a frame
 * delta-time accessor and a downward raycast for ground height.
 */
using System;
using UnityEngine;

public static class EditorDebugError
{
    public static void AnyError(Type type, string message, bool isWarning)
    {
        Log(type.Name + ": " + message, isWarning);
    }

    public static void DublicateScript(Type type, GameObject first, GameObject second, bool isWarning)
    {
        Log(type.Name + " on " + second.name + " duplicates the one on " + first.name, isWarning);
    }

    /// <summary>
    /// Both public loggers end here, so isWarning alone picks Debug.LogWarning over Debug.LogError.
    /// </summary>
    private static void Log(string message, bool isWarning)
    {
        if (isWarning)
        {
            Debug.LogWarning(message);
        }
        else
        {
            Debug.LogError(message);
        }
    }
}

public static class TransEx
{
    public static readonly Vector3 V3Zero = Vector3.zero;
    public static readonly Vector3 V3Up = Vector3.up;
    public static readonly Vector3 V3Forward = Vector3.forward;
}

public static class TimeManager
{
    public static float TimeDeltaTime
    {
        get { return Time.deltaTime; }
    }
}

/// <summary>
/// Ground height by a ray straight down.
/// </summary>
public static class ControllerTerrain
{
    /// <summary>
    /// The height of the first collider under pos, or pos.y when nothing is there.
    /// </summary>
    public static float GetHeightByRaycast(ref Vector3 pos)
    {
        RaycastHit hit;
        // The ray has no length limit; with no hit, pos.y comes back, so a point above empty space
        // keeps its own height.
        return Physics.Raycast(pos, Vector3.down, out hit) ? hit.point.y : pos.y;
    }
}
