/*
 * Checks the main menu that BootScene builds from the bundle server's episode list. It covers
 * which episodes and chapters show and which are locked, how saved progress picks unlocked
 * chapters and the resume or next banner, and the loading bar while the list is held back. It also
 * covers overlays that open once, the settings clear-save and exit prompts, and the view after a
 * failed download. Boot writes save.json before building, so each case starts from known progress.
 */
using System.IO;
using Ralrania;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartShowsEpisodesChaptersAndTheirLocks()
    {
        Scene.Boot();
        var screen = Host.Screen();
        Assert.Contains("Episode One", screen);
        // The trailing newline checks that The Tomb shows with no "(locked)" suffix.
        Assert.Contains("The Tomb\n", screen);
        Assert.Contains("The Curse (locked)", screen);
        Assert.Contains("Chapter 6 - Coming soon", screen);
        Assert.Contains("Chapter 8 - Coming soon", screen);
        Assert.DoesNotContain("Chapter 9", screen);
        Assert.Contains("Episode Three is on its way.", screen);
    }

    // Boots with the given save file in place.
    public static RalraniaGameController Boot(string save)
    {
        Scene.Clear();
        // The save is written before Build so the controller reads it on start.
        File.WriteAllText(Application.persistentDataPath + "/save.json", save);
        var controller = BootScene.Build(BundleServer.Url);
        // "Episode Two" appearing marks the episode list as loaded.
        Assert.True(Scene.Until(() => Host.Screen().Contains("Episode Two")));
        return controller;
    }

    [Fact]
    public void ProgressionUnlocksPassedAndActiveChapters()
    {
        // With e1c1 and e1c2 passed, The Curse and The Escape show unlocked, The Escape is the
        // next chapter, and The Return stays locked.
        Boot("{\"passedChapters\":[\"e1c1\",\"e1c2\"]}");
        var screen = Host.Screen();
        Assert.Contains("\nThe Curse\n", screen);
        Assert.Contains("\nThe Escape\n", screen);
        Assert.Contains("The Return (locked)", screen);
        Assert.Contains("Next: The Escape\n", screen);
        var menu = Object.FindObjectOfType<RalraniaMainMenu>();
        var chapters = MainEpisodeList.Latest.Episodes[0].Chapters;
        // IsChapterUnlocked is true for the passed Curse but false for The Escape, even though the
        // screen offers The Escape as next.
        Assert.True(menu.IsChapterUnlocked(chapters[1]));
        Assert.False(menu.IsChapterUnlocked(chapters[2]));
        // A fresh menu from the prefab, not the running one, reports even the first chapter as
        // locked.
        Assert.False(Object.Instantiate(RalraniaGameController.tempMain.MainMenuPrefab).IsChapterUnlocked(chapters[0]));
    }

    /// <summary>
    /// Cases: episode 1, chapter 0 resumes The Return. Indices 5 and 9 are past the list and clamp
    /// to the last chapter, The Sands. Chapter -1 means nothing is in progress, so the banner falls
    /// back to Next: The Tomb. With every listed chapter passed, Next also clamps to The Sands.
    /// </summary>
    [Theory]
    [InlineData("\"episodeInProgress\":1,\"chapterInProgress\":0", "Resume: The Return")]
    [InlineData("\"episodeInProgress\":5,\"chapterInProgress\":9", "Resume: The Sands")]
    [InlineData("\"episodeInProgress\":1,\"chapterInProgress\":-1", "Next: The Tomb")]
    [InlineData("\"passedChapters\":[\"e1c1\",\"e1c2\",\"e1c3\",\"e2c1\",\"e2c2\"]", "Next: The Sands")]
    public void BannerOffersResumeElseNextClampedToTheLast(string save, string banner)
    {
        Boot("{" + save + "}");
        Assert.Contains(banner + "\n", Host.Screen());
    }

    [Fact]
    public void BarSweepsAloneUntilTheListArrives()
    {
        Scene.Clear();
        var release = new System.Threading.ManualResetEventSlim();
        // The slow server holds the episodelist request until release is set, so the menu stays in
        // its loading state.
        BootScene.Build(BundleServer.StartSlow(release));
        // At 0.6 s the bar runs right to left, and by 1.0 s it has turned back to left to right,
        // both times near the middle, so it sweeps while it waits.
        Scene.Run(0.6f);
        var bar = Object.FindObjectOfType<RalraniaMainMenu>().EpisodeListProgress;
        Assert.Equal(Slider.Direction.RightToLeft, bar.direction);
        Assert.InRange(bar.value, 0.3f, 0.7f);
        Scene.Run(0.4f);
        Assert.Equal(Slider.Direction.LeftToRight, bar.direction);
        Assert.InRange(bar.value, 0.3f, 0.7f);
        Assert.DoesNotContain("Button", Host.Screen());
        Assert.DoesNotContain("Tickets", Host.Screen());
        // Once released, the list arrives; the bar ends full, facing left to right, and hidden.
        release.Set();
        Assert.True(Scene.Until(() => Host.Screen().Contains("Next: The Tomb")));
        Assert.Equal(1f, bar.value);
        Assert.Equal(Slider.Direction.LeftToRight, bar.direction);
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void StoreAndTextOverlayOpenOnlyOnce()
    {
        var controller = Scene.Boot();
        var menu = Object.FindObjectOfType<RalraniaMainMenu>();
        // Asking twice returns the same store overlay and logs open_store only once.
        Assert.Same(menu.ShowStoreOverlay(), menu.ShowStoreOverlay());
        Assert.Single(controller.appEventLogger.logged, "open_store");
        var text = menu.ShowTextOverlay();
        Assert.Same(text, menu.ShowTextOverlay());
        text.Init("Title\nLine one\nLine two");
        Scene.Run(0.3f);
        Assert.Equal("Title", text.TitleText.text);
        Assert.Equal("Line one\nLine two", text.MessageText.text);
        Scene.Tap("CloseButton");
        Scene.Run(0.3f);
        // Closing destroys the overlay, so the Unity object compares false and the next request
        // builds a new one.
        Assert.False(text);
        Assert.NotSame(text, menu.ShowTextOverlay());
    }

    [Fact]
    public void SettingsClearSaveRestartsAndBackOffersExit()
    {
        var controller = Boot("{\"passedChapters\":[\"e1c1\"]}");
        int reloads = 0;
        System.Action reload = () => reloads++;
        // Counts hard reloads. The handler is removed right after the tap so later tests do not
        // add to this count.
        RalraniaGameReloader.OnHardReload += reload;
        Scene.Tap("SettingsButton");
        Assert.DoesNotContain("Tickets:", Host.Screen());
        Scene.Tap("CloseButton");
        Assert.Contains("Tickets: 3", Host.Screen());
        Scene.Tap("SettingsButton");
        Scene.Tap("ClearSaveButton");
        RalraniaGameReloader.OnHardReload -= reload;
        // Clearing the save causes exactly one hard reload, deletes save.json and brings the menu
        // back to a fresh start.
        Assert.True(Scene.Until(() => Host.Screen().Contains("Next: The Tomb")));
        Assert.Equal(1, reloads);
        Assert.False(File.Exists(Application.persistentDataPath + "/save.json"));
        Assert.Contains("The Curse (locked)", Host.Screen());
        // Back opens an EXIT GAME prompt as the only screen text. No dismisses it, and a second
        // Back followed by Yes sets quitRequested on the host.
        Host.Back();
        Scene.Run(0.1f);
        Assert.Single(Host.Screen().Split('\n'), "EXIT GAME");
        Scene.Tap("NoButton");
        Assert.DoesNotContain("EXIT GAME", Host.Screen());
        Host.Back();
        Scene.Run(0.1f);
        Scene.Tap("YesButton");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void FailedDownloadShowsConnectionErrorAndKeepsTheBar()
    {
        Scene.Clear();
        // A path with no files under it makes the list download fail.
        BootScene.Build(BundleServer.Url + "missing/");
        Assert.True(Scene.Until(() => Host.Screen().Contains("Connection error")));
        var menu = Object.FindObjectOfType<RalraniaMainMenu>();
        // After the failure the progress bar stays visible while the main menu content stays
        // hidden.
        Assert.True(menu.EpisodeListProgress.gameObject.activeSelf);
        Assert.False(menu.MainParent.gameObject.activeSelf);
    }
}
