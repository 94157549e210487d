using UnityEngine;

namespace NightTools.Core
{
    /// <summary>
    /// A behaviour that registers itself as the one instance of T when it wakes.
    /// </summary>
    public abstract class NSSingletonBehaviour<T> : MonoBehaviour where T : NSSingletonBehaviour<T>
    {
        public static T instance { get; private set; }

        public static bool Exists
        {
            get { return instance != null; }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }
}
