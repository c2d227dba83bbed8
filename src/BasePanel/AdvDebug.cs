/*
 * Gates Unity console logging behind three static switches, one per severity. Each method drops
 * its message while its switch is off, and otherwise forwards it to Debug, passing the context
 * object only when one is given.
 */
using UnityEngine;
using System;

public static class AdvDebug
{
    /// <summary>
    /// These static bool properties default to false, so nothing is logged until a caller sets a
    /// switch.
    /// </summary>
    public static bool satt_isDebugToConsole_normal { get; set; }
    public static bool satt_isDebugToConsole_warning { get; set; }
    public static bool satt_isDebugToConsole_error { get; set; }

    public static void Log(object msg, UnityEngine.Object ctx = null)
    {
        if (!satt_isDebugToConsole_normal)
            return;

        if (ctx != null)
            Debug.Log(msg, ctx);
        else
            Debug.Log(msg);
    }

    public static void LogWarning(object msg, UnityEngine.Object ctx = null)
    {
        if (!satt_isDebugToConsole_warning)
            return;

        if (ctx != null)
            Debug.LogWarning(msg, ctx);
        else
            Debug.LogWarning(msg);
    }

    public static void LogError(object msg, UnityEngine.Object ctx = null)
    {
        if (!satt_isDebugToConsole_error)
            return;

        if (ctx != null)
            Debug.LogError(msg, ctx);
        else
            Debug.LogError(msg);
    }
}
