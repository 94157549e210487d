// Stand-in for the game backend (PlayFab): a player with a recharging ticket balance and items, kept in a file in the persistent data folder; not the real service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        static string SavePath { get { return Path.Combine(Application.persistentDataPath, "backend.txt"); } }
        // A cleared host is a new start of the program: logged out, the player read back from its file.
        static PlayFabBackend() { Host.Cleared += Load; Load(); }

        public static bool IsLoggedIn { get { return player != null; } }
        public static void Reset() { if (File.Exists(SavePath)) File.Delete(SavePath); Load(); }
        static void Load()
        {
            player = null; balance = StartingTickets; mark = Now(); items.Clear();
            if (!File.Exists(SavePath)) return;
            var lines = File.ReadAllLines(SavePath);
            balance = int.Parse(lines[0]);
            mark = new DateTime(long.Parse(lines[1]), DateTimeKind.Utc);
            items.UnionWith(lines.Skip(2));
        }
        static void Save() { File.WriteAllLines(SavePath, new[] { balance.ToString(), mark.Ticks.ToString() }.Concat(items)); }
        public static void Login(string playerId, Action<bool> onDone) { player = playerId; onDone?.Invoke(true); }

        // Adds tickets recharged since the last recharge point; returns seconds to the next.
        static double Recharge()
        {
            var now = Now();
            if (balance >= TicketCap) { mark = now; return 0; }
            int n = (int)((now - mark).TotalSeconds / RechargeSeconds);
            if (n > 0) { balance = Math.Min(TicketCap, balance + n); mark = mark.AddSeconds(n * (double)RechargeSeconds); Save(); }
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
            Save();
            onDone?.Invoke(ok);
        }
        public static void AddTickets(int amount, Action<int> onDone)
        {
            Recharge();
            balance += amount;
            Save();
            onDone?.Invoke(balance);
        }
        public static void GrantItem(string itemId) { items.Add(itemId); Save(); }
        public static bool HasItem(string itemId) { return items.Contains(itemId); }
    }
}
