// Stand-in for the app store's billing: purchases answer unpaid unless a test called PayNextPurchase; not a real store.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppStore
{
    public static class AppStoreStandIn
    {
        static List<string> products = new List<string>();
        static bool pay;
        static AppStoreStandIn() { Host.Cleared += () => pay = false; }

        public static void Initialize(IEnumerable<string> productIds)
        {
            foreach (var id in productIds) if (!products.Contains(id)) products.Add(id);
        }
        public static void Purchase(string productId, Action<bool> onDone)
        {
            bool ok = pay && products.Contains(productId);
            pay = false;
            onDone?.Invoke(ok);
        }
        public static void PayNextPurchase() { pay = true; }
    }
}
