/*
 * Holds reload callbacks; HardReload fires the hard-reload callbacks, then the game-manager ones,
 * and skips either when it is unset.
 */
using System;
using NightTools.Core;

namespace Ralrania
{
    public static class RalraniaGameReloader
    {
        public static Action OnSoftReload;
        public static Action OnHardReload;
        public static Action OnReloadGameManager;

        public static void HardReload()
        {
            ActionHelper.FireAction(OnHardReload);
            ActionHelper.FireAction(OnReloadGameManager);
        }
    }
}
