using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NightTools.Core
{
    /// <summary>
    /// Moves a value from one number to another over scaled time, one step a frame.
    /// </summary>
    public static class Fader
    {
        private static readonly Dictionary<object, object> latest = new Dictionary<object, object>();

        // A newer fade of the same owner and channel ends this one; so does destroying the owner.
        public static IEnumerator Run(UnityEngine.Object owner, string channel, float from, float to, float time, Action<float> set)
        {
            object key = Tuple.Create(owner, channel);
            object me = new object();
            latest[key] = me;
            float t = 0f;
            while (t < 1f)
            {
                yield return null;
                if (!owner || latest[key] != me)
                {
                    yield break;
                }
                t = time > 0f ? t + Time.deltaTime / time : 1f;
                set(Mathf.Lerp(from, to, t));
            }
            latest.Remove(key);
        }
    }
}
