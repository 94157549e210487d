// Stand-in for the game backend (PlayFab): an in-memory player with a recharging ticket balance and items; not the real service.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabBackend
    {
        public static int TicketCap = 3, RechargeSeconds = 1800, StartingTickets = 3;
        public static Func<DateTime> Now = () => DateTime.UtcNow;
        static string player;
        static int balance;
        static DateTime mark;
        static HashSet<string> items = new HashSet<string>();
        static PlayFabBackend() { Host.Cleared += Reset; Reset(); }

        public static bool IsLoggedIn { get { return player != null; } }
        public static void Reset() { player = null; balance = StartingTickets; mark = Now(); items.Clear(); }
        public static void Login(string playerId, Action<bool> onDone) { player = playerId; onDone?.Invoke(true); }

        // Adds tickets recharged since the last recharge point; returns seconds to the next.
        static double Recharge()
        {
            var now = Now();
            if (balance >= TicketCap) { mark = now; return 0; }
            int n = (int)((now - mark).TotalSeconds / RechargeSeconds);
            if (n > 0) { balance = Math.Min(TicketCap, balance + n); mark = mark.AddSeconds(n * (double)RechargeSeconds); }
            if (balance >= TicketCap) { mark = now; return 0; }
            return RechargeSeconds - (now - mark).TotalSeconds;
        }
        public static void GetTickets(Action<int, int> onDone)
        {
            int s = (int)Math.Ceiling(Recharge());
            onDone?.Invoke(balance, s);
        }
        public static void SubtractTickets(int amount, Action<bool> onDone)
        {
            Recharge();
            bool ok = balance >= amount;
            if (ok) balance -= amount;
            onDone?.Invoke(ok);
        }
        public static void AddTickets(int amount, Action<int> onDone)
        {
            Recharge();
            balance += amount;
            onDone?.Invoke(balance);
        }
        public static void GrantItem(string itemId) { items.Add(itemId); }
        public static bool HasItem(string itemId) { return items.Contains(itemId); }
    }
}
