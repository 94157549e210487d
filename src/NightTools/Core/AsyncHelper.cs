using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NightTools.Core
{
    /// <summary>
    /// Runs coroutines for code that is not a behaviour, on hidden host objects named by hostID.
    /// </summary>
    public static class AsyncHelper
    {
        private class CoroutineHost : MonoBehaviour
        {
        }

        private static readonly Dictionary<string, CoroutineHost> hosts = new Dictionary<string, CoroutineHost>();

        public static Coroutine StartCoroutine(IEnumerator routine, string hostID = null)
        {
            string id = hostID == null ? "AsyncHelper" : hostID;
            CoroutineHost host;
            // A host destroyed with its scene compares equal to null and is made again.
            if (!hosts.TryGetValue(id, out host) || host == null)
            {
                host = new GameObject(id).AddComponent<CoroutineHost>();
                hosts[id] = host;
            }
            return host.StartCoroutine(routine);
        }

        public static Coroutine StartCoroutine(IEnumerator routine, Action onComplete, string hostID = null)
        {
            return StartCoroutine(RunThen(routine, onComplete), hostID);
        }

        public static void StartWWW(WWW www, Action<bool> onDone)
        {
            StartCoroutine(WaitForWWW(www, onDone));
        }

        private static IEnumerator RunThen(IEnumerator routine, Action onComplete)
        {
            yield return routine;
            ActionHelper.FireAction(onComplete);
        }

        private static IEnumerator WaitForWWW(WWW www, Action<bool> onDone)
        {
            yield return www;
            ActionHelper.FireAction(onDone, string.IsNullOrEmpty(www.error));
        }
    }
}
