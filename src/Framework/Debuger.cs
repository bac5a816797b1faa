/*
 * Writes to the Unity log only while EnableLog is true.
 */
using UnityEngine;

public static class Debuger
{
    public static bool EnableLog = true;

    public static void Log(string message)
    {
        if (EnableLog)
        {
            Debug.Log(message);
        }
    }
}
