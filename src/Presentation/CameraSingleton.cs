using NightTools.Core;
using UnityEngine;

/// <summary>
/// A camera object that registers itself as the one instance of T when it wakes.
/// </summary>
[RequireComponent(typeof(Camera))]
public abstract class CameraSingleton<T> : NSSingletonBehaviour<T> where T : CameraSingleton<T>
{
    public static T Instance
    {
        get { return instance; }
    }

    public bool IsCameraEnabled
    {
        get { return GetComponent<Camera>().enabled; }
        set { GetComponent<Camera>().enabled = value; }
    }
}
