/*
 * Records each event name, in order, in logged and writes it to the Unity log with its parameters
 * as key=value pairs joined by commas.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppEventLogger
{
    public List<string> logged = new List<string>();

    public void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        logged.Add(eventName);
        Debug.Log("Event " + eventName + ": " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}
