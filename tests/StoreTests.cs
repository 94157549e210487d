/*
 * Drives the ticket store overlay through the booted scene and checks what it does: opening from
 * the ticket counter, failed and paid purchases, the season pass, the title and free-ticket
 * countdown, login and connectivity gating. Each test boots a fresh scene, taps elements by the
 * ids printed on the text screen, and advances scene time with Scene.Run. The tests start from a
 * balance of three tickets. Paid purchases must be armed with PayNextPurchase before the tap they
 * apply to.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using PlayFab;
using UnityEngine;
using Xunit;

public class StoreTests
{
    // Taps the button listed right after a line of the screen.
    static void TapAfter(string line)
    {
        // Screen text lists each tappable element as its label followed on the next line by its id
        // in brackets, so the capture holds the id to tap; the label is a regex, which lets
        // callers match "Tickets: \d+" whatever the balance.
        Scene.Tap(Regex.Match(Host.Screen(), line + "\n\\[(\\d+)\\]").Groups[1].Value);
        // Half a second lets the tap's opening or closing animation finish before the caller reads
        // the screen.
        Scene.Run(0.5f);
    }

    static UIStoreOverlay Store()
    {
        return UnityEngine.Object.FindObjectOfType<UIStoreOverlay>();
    }

    [Fact]
    public void CounterOpensStoreWhereUnpaidPurchaseFails()
    {
        Scene.Boot();
        TapAfter("Tickets: \\d+");
        var screen = Host.Screen();
        // A scale of one means the window has finished opening; the login test shows zero while it
        // waits.
        Assert.Equal(Vector3.one, Store().Window.localScale);
        Assert.Contains("GET MORE TICKETS", screen);
        Assert.Matches("1 Ticket\n.*\n2 Tickets\n.*\n3 Tickets\n.*\n5 Tickets\n.*\n10 Tickets\n.*\nSeason One Pass\n", screen);
        TapAfter("10 Tickets");
        // No PayNextPurchase was armed, so this purchase is expected to fail.
        Assert.Contains("Purchase failed", Host.Screen());
        Scene.Tap("CloseButton");
        Scene.Run(1);
        Assert.DoesNotContain("Purchase", Host.Screen());
        // The failed purchase granted nothing, so the starting balance of three remains.
        Assert.Contains("Tickets: 3", Host.Screen());
    }

    [Fact]
    public void PaidPurchaseGrantsTicketsRefusesSecondTapAndCloses()
    {
        Scene.Boot();
        TapAfter("Tickets: \\d+");
        // Arming applies to the next purchase only, so it is repeated before the second tap.
        AppStore.AppStoreStandIn.PayNextPurchase();
        TapAfter("1 Ticket");
        Assert.Contains("Purchase complete: 1 ticket\n", Host.Screen());
        AppStore.AppStoreStandIn.PayNextPurchase();
        TapAfter("5 Tickets");
        // The second tap comes while the first purchase overlay is still up, and no second overlay
        // appears.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UIPurchaseOverlay>());
        Scene.Run(2);
        Assert.Null(Store());
        // Three plus the one paid ticket; the refused five-ticket tap added none.
        Assert.Contains("Tickets: 4", Host.Screen());
    }

    [Fact]
    public void SeasonPassPurchaseShowsOwnedPassContents()
    {
        Scene.Boot();
        TapAfter("Tickets: \\d+");
        AppStore.AppStoreStandIn.PayNextPurchase();
        TapAfter("Season One Pass");
        Assert.Contains("Purchase complete: Season One Pass", Host.Screen());
        Scene.Run(2);
        // The pass is recorded on the backend as the "seasonOnePass" item, and reopening the store
        // swaps the ticket list for the owned-pass contents.
        Assert.True(PlayFabBackend.HasItem("seasonOnePass"));
        TapAfter("Tickets: \\d+");
        Assert.True(Store().SeasonPassOwnedContents.gameObject.activeSelf);
        Assert.False(Store().StandardWindowContents.gameObject.activeSelf);
        Assert.DoesNotContain("1 Ticket", Host.Screen());
    }

    [Fact]
    public void TitleAndCountdownFollowTicketCount()
    {
        var t = DateTime.UtcNow;
        // The closure reads the local t, so later assignments to t move the backend's clock; the
        // finally block restores the real clock for the other tests.
        PlayFabBackend.Now = () => t;
        try
        {
            Scene.Boot();
            // Three minus one leaves two tickets: the store still offers more and shows no
            // countdown.
            PlayFabBackend.SubtractTickets(1, null);
            TapAfter("Tickets: \\d+");
            Assert.Contains("GET MORE TICKETS", Host.Screen());
            Assert.DoesNotContain("Next free", Host.Screen());
            Scene.Tap("CloseButton");
            Scene.Run(1);
            // The balance reaches zero, which switches the title to out of tickets and brings in
            // the countdown.
            PlayFabBackend.SubtractTickets(2, null);
            t = t.AddSeconds(1799);
            TapAfter("Tickets: \\d+");
            Assert.Contains("OUT OF TICKETS", Host.Screen());
            Assert.Contains("Next free ticket in", Host.Screen());
            // the estimate runs out: a new one is asked for
            t = t.AddSeconds(61);
            // Real time is slept because the frozen clock is moved only by hand; the two frames
            // then let the new estimate be requested and drawn.
            Thread.Sleep(1100);
            Host.Step(Scene.Frame);
            Host.Step(Scene.Frame);
            Assert.Contains("Next free ticket in about 29 minutes", Host.Screen());
            Scene.Run(10);
            Assert.DoesNotContain("Next free", Host.Screen());
        }
        finally
        {
            PlayFabBackend.Now = () => DateTime.UtcNow;
        }
    }

    [Fact]
    public void ReadableStringWordsSpansByLength()
    {
        Func<int, int, int, string> read = (h, m, s) => UIStoreOverlay.ToReadableString(new TimeSpan(h, m, s));
        // Examples of the wording: above a couple of hours only rounded hours are shown, one exact
        // hour becomes about 60 minutes, 12:40 rounds up to 13 minutes, singular units drop the s,
        // and every form that shows seconds ends with a space.
        Assert.Equal("about 7 hours", read(7, 20, 0));
        Assert.Equal("2 hours, 5 minutes", read(2, 5, 0));
        Assert.Equal("1 hour, 1 minute", read(1, 1, 0));
        Assert.Equal("about 60 minutes", read(1, 0, 0));
        Assert.Equal("about 13 minutes", read(0, 12, 40));
        Assert.Equal("3 minutes, 1 second ", read(0, 3, 1));
        Assert.Equal("1 minute, 2 seconds ", read(0, 1, 2));
        Assert.Equal("45 seconds ", read(0, 0, 45));
        Assert.Equal("1 second ", read(0, 0, 1));
    }

    [Fact]
    public void WindowWaitsForLogin()
    {
        var controller = Scene.Boot();
        // After Reset no one is logged in, so the window stays at zero scale until Login succeeds.
        PlayFabBackend.Reset();
        TapAfter("Tickets: \\d+");
        Assert.Equal(Vector3.zero, Store().Window.localScale);
        controller.playFabManager.Login(null);
        Scene.Run(0.5f);
        Assert.Equal(Vector3.one, Store().Window.localScale);
    }

    [Fact]
    public void OfflineShowsConnectionErrorAndRemovesStore()
    {
        Scene.Boot();
        // Offline, tapping the counter shows the connection error and no store is left behind.
        Application.internetReachability = NetworkReachability.NotReachable;
        TapAfter("Tickets: \\d+");
        Assert.Null(Store());
        Assert.Contains("Connection error", Host.Screen());
        Scene.Tap("OkButton");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        TapAfter("Tickets: \\d+");
        Assert.NotNull(Store());
        Application.internetReachability = NetworkReachability.NotReachable;
        // Dropping the connection while the store is open removes it within a single frame.
        Host.Step(Scene.Frame);
        Assert.Null(Store());
        Assert.Contains("Connection error", Host.Screen());
    }
}
