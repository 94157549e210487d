/*
 * Logs in to the backend and queues IsInitialized callbacks until a login succeeds.
 */
using System;
using NightTools.Core;
using PlayFab;

namespace Ralrania.PlayFabInterface
{
    public class PlayFabManager
    {
        private Action _onLogin;

        public PlayFabEconomy economy = new PlayFabEconomy();

        public void Login(Action onComplete)
        {
            PlayFabBackend.Login("local-player", success =>
            {
                if (success)
                {
                    // Taken and cleared before firing so each waiter runs once; after a failed
                    // login they stay queued for the next one.
                    var waiting = this._onLogin;
                    this._onLogin = null;
                    ActionHelper.FireAction(waiting);
                }
                // onComplete runs whether or not the login succeeded and is not told which.
                ActionHelper.FireAction(onComplete);
            });
        }

        // Calls back at once when logged in, otherwise once the login has finished.
        public void IsInitialized(Action onInitialized)
        {
            if (PlayFabBackend.IsLoggedIn)
            {
                onInitialized();
            }
            else
            {
                this._onLogin += onInitialized;
            }
        }
    }
}
