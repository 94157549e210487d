/*
 * Answers the season-pass question from whether the backend holds the seasonOnePass item.
 */
using System;
using PlayFab;

namespace Ralrania.PlayFabInterface
{
    public class PlayFabEconomy
    {
        public void HasSeasonPass(Seasons season, Action<bool> callback)
        {
            callback(PlayFabBackend.HasItem("seasonOnePass"));
        }
    }
}
