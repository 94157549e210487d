/*
 * Builds the product list from TicketCurrencyAmount and sends purchases through the app store.
 * Once a purchase is paid, it credits tickets or the season pass on the backend. Balances and
 * recharge times come from the backend's ticket query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppStore;
using PlayFab;
using VelveZo.InAppPurchases;

namespace Ralrania.Purchasing
{
    /// <summary>
    /// Tickets and the season pass: bought through the app store, granted and spent on the backend.
    /// </summary>
    public class PurchasingManager
    {
        public IEnumerable<ProductInfo> GetAllProductInfo(bool includeUnavailable)
        {
            var products = new List<ProductInfo>();
            // Each enum value is a product: its name is the product ID and its number the ticket
            // count, so a value of 5 is titled "5 Tickets" and 1 is "1 Ticket".
            foreach (TicketCurrencyAmount amount in Enum.GetValues(typeof(TicketCurrencyAmount)))
            {
                int count = (int)amount;
                products.Add(new ProductInfo
                {
                    productID = amount.ToString(),
                    title = amount == TicketCurrencyAmount.seasonOnePass ? "Season One Pass" : count + (count == 1 ? " Ticket" : " Tickets"),
                });
            }
            // The store is initialized with these IDs on every call.
            AppStoreStandIn.Initialize(products.Select(p => p.productID));
            return products;
        }

        public void BuyTickets(TicketCurrencyAmount amount, Action<bool> callback)
        {
            AppStoreStandIn.Purchase(amount.ToString(), paid =>
            {
                // Only a paid purchase credits anything: the pass as an item, anything else as
                // tickets equal to the enum's number.
                if (paid && amount == TicketCurrencyAmount.seasonOnePass)
                {
                    PlayFabBackend.GrantItem("seasonOnePass");
                }
                else if (paid)
                {
                    PlayFabBackend.AddTickets((int)amount, balance => { });
                }
                // The callback gets only whether the payment went through; the balance the backend
                // reports is ignored.
                callback(paid);
            });
        }

        public void GetTicketCurrencyCount(Action<int> callback)
        {
            PlayFabBackend.GetTickets((balance, seconds) => callback(balance));
        }

        // null when the balance is at the cap and nothing recharges.
        public void GetTicketRechargeInfo(Action<TicketRechargeInfo> callback)
        {
            // seconds 0 gives null; 90 gives SecondsToRecharge 90.
            PlayFabBackend.GetTickets((balance, seconds) => callback(seconds == 0 ? null : new TicketRechargeInfo { SecondsToRecharge = seconds }));
        }

        public void ConsumeTickets(uint count, Action<bool> callback)
        {
            PlayFabBackend.SubtractTickets((int)count, callback);
        }
    }
}
