/*
 * Invokes a callback only when it is not null, so callers can pass null, as RalraniaGameController
 * does with Save(null).
 */
using System;

namespace NightTools.Core
{
    public static class ActionHelper
    {
        public static void FireAction(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void FireAction<T>(Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }
    }
}
