/*
 * Seconds to recharge, taken from the backend's ticket query.
 */
namespace Ralrania.Purchasing
{
    public class TicketRechargeInfo
    {
        public int SecondsToRecharge;
    }
}
