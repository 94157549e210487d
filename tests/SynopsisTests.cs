/*
 * Checks the chapter synopsis overlay that opens when a chapter number is tapped on the main menu:
 * its text, locked and unlocked states, ticket spending, starting and ending a chapter, and the
 * replay warning. A chapter starts from the header button; the first play costs one ticket, which
 * unlocks the chapter and is written to save.json, while unlocked or passed chapters cost none.
 * Ticket balances are read from PlayFabBackend and the save is seeded through MainMenuTests.Boot.
 */
using System.IO;
using NightTools.Progression;
using PlayFab;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SynopsisTests
{
    static int Tickets()
    {
        // Stays -1 unless GetTickets calls back before returning, so the tests rely on a
        // synchronous answer.
        int count = -1;
        PlayFabBackend.GetTickets((balance, seconds) => count = balance);
        return count;
    }

    [Fact]
    public void TapChapterThenPlaySpendsATicketAndStartsIt()
    {
        var controller = Scene.Boot();
        Scene.Tap("1");
        Assert.Contains("The Tomb\nEpisode 1, Chapter 1\nPlaceholder synopsis of the first chapter.\n", Host.Screen());
        Assert.Contains("Open the tomb\nSay nothing\n", Host.Screen());
        Assert.Contains("chapter_clicked", controller.appEventLogger.logged);
        var menu = Object.FindObjectOfType<RalraniaMainMenu>();
        Scene.Tap("HeaderButton");
        // Boot gives three tickets, and the first play of chapter one spends one of them.
        Assert.Equal(2, Tickets());
        Assert.Equal("Tickets: 2", menu.TicketCounter.CountText.text);
        Assert.Contains("e1c1", controller.UnlockedChapters.ids);
        Assert.Contains("\"unlockedChapters\":[\"e1c1\"]", File.ReadAllText(Application.persistentDataPath + "/save.json"));
        Assert.Contains("use_ticket", controller.appEventLogger.logged);
        // The chapter instance appears only between 1.3 and 1.6 seconds after the tap.
        Scene.Run(1.3f);
        Assert.Null(controller.mainRalraniaInstance);
        Scene.Run(0.3f);
        Assert.NotNull(controller.mainRalraniaInstance);
        // chapterInProgress holds 0 while chapter one runs and -1 once it ends.
        Assert.Equal(0, controller.saveData.chapterInProgress);
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(SceneManager.GetSceneByName("e1c1").isLoaded);
    }

    [Fact]
    public void LockedChapterCannotStartAndScrimCloses()
    {
        var controller = Scene.Boot();
        Scene.Tap("2");
        var synopsis = Object.FindObjectOfType<UISynopsisOverlay>();
        Assert.Equal("Header e1c2", synopsis.HeaderImage.sprite.name);
        Assert.False(synopsis.DefaultImage.gameObject.activeSelf);
        Assert.True(synopsis.TicketImage.gameObject.activeSelf);
        // Host.Tap returns false because the header of a locked chapter does not accept the tap,
        // so nothing is spent or started.
        Assert.False(Host.Tap("HeaderButton"));
        Scene.Run(2f);
        Assert.Equal(3, Tickets());
        Assert.Null(controller.mainRalraniaInstance);
        Scene.Tap("ScrimButton");
        Scene.Run(0.3f);
        // Unity objects compare as false once destroyed, so this checks the scrim closed the
        // overlay.
        Assert.False(synopsis);
    }

    [Fact]
    public void UnlockedChapterPlaysFreeAndItsEndAdvancesTheProgression()
    {
        var controller = MainMenuTests.Boot("{\"unlockedChapters\":[\"e1c1\"],\"achievements\":[\"e1c1_a2\"]}");
        Scene.Tap("1");
        // The seeded achievement e1c1_a2 marks the second choice as unlocked.
        Assert.Contains("Say nothing (unlocked)", Host.Screen());
        Assert.False(Object.FindObjectOfType<UISynopsisOverlay>().TicketImage.gameObject.activeSelf);
        Scene.Tap("HeaderButton");
        Scene.Run(0.3f);
        Assert.Null(controller.mainRalraniaInstance);
        // An unlocked chapter starts sooner, between 0.3 and 0.5 seconds, and the balance stays at
        // three.
        Scene.Run(0.2f);
        Assert.NotNull(controller.mainRalraniaInstance);
        Assert.Equal(3, Tickets());
        // Reaching the exit point ends the chapter: the next one is announced, its scene unloads
        // and it is saved as passed.
        Object.FindObjectOfType<ProgressBehaviour>().TriggerExitPoint("exit");
        Assert.True(Scene.Until(() => Host.Screen().Contains("Next: The Curse")));
        Assert.Contains("\nThe Curse\n", Host.Screen());
        Assert.Equal(-1, controller.saveData.chapterInProgress);
        Assert.False(SceneManager.GetSceneByName("e1c1").isLoaded);
        Assert.Contains("\"passedChapters\":[\"e1c1\"]", File.ReadAllText(Application.persistentDataPath + "/save.json"));
    }

    [Fact]
    public void ShortOfTicketsGivesInputBackAndOpensTheStore()
    {
        var controller = Scene.Boot();
        // Subtracting three from the starting three leaves none, so playing opens the store
        // instead.
        PlayFabBackend.SubtractTickets(3, null);
        Scene.Tap("1");
        Scene.Tap("HeaderButton");
        Assert.NotNull(Object.FindObjectOfType<UIStoreOverlay>());
        // The header button is made interactable again so the player can retry after buying.
        Assert.True(Object.FindObjectOfType<UISynopsisOverlay>().HeaderButton.interactable);
        Assert.Empty(controller.UnlockedChapters.ids);
        Scene.Run(2f);
        Assert.Null(controller.mainRalraniaInstance);
    }

    [Fact]
    public void ReplayWarnsFirstAndCancelBringsTheCounterBack()
    {
        var controller = MainMenuTests.Boot("{\"passedChapters\":[\"e1c1\"]}");
        var counter = Object.FindObjectOfType<RalraniaMainMenu>().TicketCounter.gameObject;
        Scene.Tap("1");
        Scene.Tap("HeaderButton");
        Scene.Run(0.5f);
        // The replay warning hides the ticket counter until it is cancelled.
        Assert.False(counter.activeSelf);
        Scene.Tap("CancelButton");
        Assert.True(counter.activeSelf);
        Assert.Null(controller.mainRalraniaInstance);
        Scene.Tap("HeaderButton");
        Scene.Run(0.5f);
        Scene.Tap("PlayButton");
        Assert.NotNull(controller.mainRalraniaInstance);
        // The save lists the chapter only as passed, yet replaying it spends no ticket.
        Assert.Equal(3, Tickets());
    }
}
