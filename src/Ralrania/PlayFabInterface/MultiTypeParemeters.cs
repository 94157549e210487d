using PlayFab;
using IronSource;
using Ralrania.PlayFabInterface;
using Ralrania.IronSourceInterface;
using Ralrania.Purchasing;
/// <summary>
/// LoginType and Seasons is used for a dropdown menu that references
///      different playfab title ids
/// PlacementName is used for a dropdown menu for different ironsource placements
/// Ticket Currency Amount is used for a dropdown menu for different cash
///     amounts needed to redeem specific items
/// </summary>
namespace Ralrania.PlayFabInterface
{
    /// <summary>
    /// Unknown is last, not zero, so an unset LoginType reads as Android.
    /// </summary>
    public enum LoginType { Android, Custom, Email, Facebook, GameCenter, Google, iOS, Kongregate, PlayFab,     Steam, Twitch, WindowsHello, Unknown }
    public enum Seasons { SeasonOne }
}


namespace Ralrania.IronSourceInterface
{
    public enum PlacementName { DefaultRewardedVideo, OpenAppVideo, StoreVideo}
}

namespace Ralrania.Purchasing
{
    /// <summary>
    /// Each tickets value equals its ticket count, so casting gives the amount; seasonOnePass casts
    /// to 111111.
    /// </summary>
    public enum TicketCurrencyAmount { tickets1 = 1, tickets2 = 2, tickets3 = 3, tickets5 = 5, tickets10 = 10, seasonOnePass = 111111 }
}
