using UnityEngine;
using System.Collections.Generic;

// Game time stops (Time.timeScale 0) while any owner holds a pause; the scaled sibling of TimeManagerUnscaled.
public static class TimeManager
{
    static readonly HashSet<object> owners = new HashSet<object>();

    public static void Pause(object owner)
    {
        owners.Add(owner);
        Time.timeScale = 0f;
    }

    // A destroyed owner (a popup of an unloaded scene) holds time no longer.
    public static void Resume(object owner)
    {
        owners.Remove(owner);
        owners.RemoveWhere(o => o is Object && !(Object)o);
        if (owners.Count == 0)
        {
            Time.timeScale = 1f;
        }
    }
}
