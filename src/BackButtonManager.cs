using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device back key runs the newest action whose owner still exists; actions stay until cleared.
/// </summary>
public class BackButtonManager : MonoBehaviour
{
    static BackButtonManager _instance;
    readonly List<KeyValuePair<object, Action>> _actions = new List<KeyValuePair<object, Action>>();

    public static BackButtonManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = new GameObject("BackButtonManager").AddComponent<BackButtonManager>();
            }
            return _instance;
        }
    }

    public void PushAction(object owner, Action action)
    {
        _actions.Add(new KeyValuePair<object, Action>(owner, action));
    }

    public void ClearAllActions()
    {
        _actions.Clear();
    }

    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        for (int i = _actions.Count - 1; i >= 0; i--)
        {
            var owner = _actions[i].Key;
            // A destroyed owner (a menu set up again) is false.
            if (owner is UnityEngine.Object && !(UnityEngine.Object)owner)
            {
                continue;
            }
            _actions[i].Value();
            return;
        }
    }
}
