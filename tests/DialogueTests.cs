/*
 * Drives the dialogue player end to end. The first test plays the opening chapter from the menu,
 * taps through speech bubbles and a two-way choice, and checks the saved choice record, the logged
 * event and the passed chapter. It then replays the chapter to show that the record repeats
 * exactly. The second test builds a NightDraft in code to check remembered flags in the draft's
 * own bank and in a dependency bank, a set value, if/else branches, a go-to by label, a timed
 * wait, an endpoint that ends the draft, and a line with no data.
 */
using NightTools.NightDraft;
using NightTools.Variables;
using UnityEngine;
using Xunit;

public class DialogueTests
{
    [Fact]
    public void PlayedChapterShowsItsLinesAndChoiceThenReturnsToTheMenuPassed()
    {
        var controller = Scene.Boot();
        // Tapping the button named 1 and then HeaderButton starts the first chapter.
        Scene.Tap("1");
        Scene.Tap("HeaderButton");
        // In the expected screen text, the speaker name sits above the line, and tappable buttons
        // are listed as numbered entries.
        Assert.True(Scene.Until(() => Host.Screen().Contains("Guide\nThe tomb is open.\n[1] BubbleButton")));
        Scene.Tap("BubbleButton");
        // The same character speaks next: the bubble stays up.
        Assert.True(Scene.Until(() =>
        {
            Assert.Contains("BubbleButton", Host.Screen());
            return Host.Screen().Contains("Guide\nStay close to me.");
        }));
        Scene.Tap("BubbleButton");
        // When the speaker changes, the bubble button goes away before the next speaker's line
        // appears.
        Assert.True(Scene.Until(() => !Host.Screen().Contains("BubbleButton")));
        Assert.True(Scene.Until(() => Host.Screen().Contains("Stranger\nWho goes there?")));
        Scene.Tap("BubbleButton");
        Assert.True(Scene.Until(() => Host.Screen().Contains("Tell the truth\n[1] Option0\nRun\n[2] Option1")));
        Scene.Tap("Option1");
        Assert.True(Scene.Until(() => Host.Screen().Contains("Next: The Curse")));
        // A choice is saved as chapter id, then the choice id, then that id plus 2. The id is read
        // from the player's static latest choice rather than fixed in the test.
        int choice = RalraniaNightDraftPlayer.latestNightDraftChoice;
        Assert.Equal(new[] { "e1c1:" + choice + ":" + (choice + 2) }, controller.saveData.choices);
        Assert.Contains("dialogue_chosen", controller.appEventLogger.logged);
        Assert.Contains("e1c1", controller.saveData.passedChapters);
        Assert.DoesNotContain("Option", Host.Screen());
        // A replay of the chapter builds its draft anew: the choice keeps its ids.
        Scene.Tap("1");
        Scene.Tap("HeaderButton");
        Scene.Run(0.5f);
        Scene.Tap("PlayButton");
        foreach (var line in new[] { "The tomb is open.", "Stay close to me.", "Who goes there?" })
        {
            Assert.True(Scene.Until(() => Host.Screen().Contains(line)));
            Scene.Tap("BubbleButton");
        }
        Assert.True(Scene.Until(() => Host.Screen().Contains("Option1")));
        Scene.Tap("Option1");
        Assert.True(Scene.Until(() => controller.saveData.choices.Count == 2));
        // Both records are equal, so rebuilding the draft gave the same option the same ids.
        Assert.Equal(controller.saveData.choices[0], controller.saveData.choices[1]);
    }

    [Fact]
    public void DraftRulesGoToIfVariablesWaitAndEnds()
    {
        Scene.Clear();
        // The instance gets a fresh variable store, so game.variables holds exactly what the draft
        // writes.
        var game = new RalraniaGameInstance(null, null, new GameVariableStore());
        BootScene.Shot(Host.Create<RalraniaShot>("Shot"));
        GameVariableBank bank = new GameVariableBank { name = "bank" }, other = new GameVariableBank { name = "other" };
        // Run order: "met" is remembered in bank, "seen" in dependency dep (bank other), and gold
        // is set to 7. The first If sees met true and shows "met". The second If looks up met in
        // other, where it is unset, so its else branch jumps to the wait labeled on, skipping
        // "skipped". After the 2 s wait, "waited" shows.
        var draft = new NightDraft
        {
            variableBank = bank,
            dependencies = { { "dep", other } },
            nodes =
            {
                new NightDraftRemember { variableReference = Ref(null, "met") },
                new NightDraftRemember { variableReference = Ref("dep", "seen") },
                new NightDraftSetValue { bank = bank, variableReference = Ref(null, "gold"), value = 7 },
                new NightDraftIf { variableReference = Ref(null, "met"), children = { Line("met") }, elseChildren = { Line("new") } },
                new NightDraftIf { variableReference = Ref("dep", "met"), children = { Line("wrong") }, elseChildren = { new NightDraftGoTo { tag = "on" } } },
                Line("skipped"),
                new NightDraftWait { waitTime = 2, label = "on" },
                Line("waited"),
            },
        };
        string ended = null;
        new RalraniaNightDraftPlayer(draft, null, e => ended = e).Play();
        Assert.True(Scene.Until(() => Host.Screen().Contains("A\nmet")));
        Assert.True(game.variables.GetState(bank, "met"));
        Assert.True(game.variables.GetState(other, "seen"));
        // The remember that used dep wrote "seen" only to other, not to the draft's own bank.
        Assert.False(game.variables.GetState(bank, "seen"));
        Assert.Equal(7, game.variables.GetNumber(bank, "gold"));
        // After the tap, 1.5 s into the 2 s wait nothing shows; one more second brings up
        // "waited".
        Scene.Tap("BubbleButton");
        Scene.Run(1.5f);
        Assert.DoesNotContain("BubbleButton", Host.Screen());
        Scene.Run(1f);
        Assert.Contains("A\nwaited", Host.Screen());
        Scene.Tap("BubbleButton");
        // This draft has no endpoint node, so running out of nodes never calls the end callback.
        Scene.Run(3f);
        Assert.Null(ended);
        Assert.DoesNotContain("BubbleButton", Host.Screen());
        // A line without data shows nothing and the draft goes on.
        Assert.DoesNotContain("[Error]", Scene.Log(() =>
        {
            // The line with no data shows nothing. The endpoint passes its name "out" to the
            // callback, and the line after it never plays.
            new RalraniaNightDraftPlayer(new NightDraft { nodes = { new NightDraftLine(), new NightDraftEndpoint { name = "out" }, Line("after") } }, null, e => ended = e).Play();
            Scene.Run(1f);
        }));
        Assert.Equal("out", ended);
        Assert.DoesNotContain("after", Host.Screen());
    }

    static NightDraftVariableReference Ref(string bank, string id)
    {
        return new NightDraftVariableReference { bankID = bank, variableID = id };
    }

    static NightDraftLine Line(string text)
    {
        return new NightDraftLine { line = new NightDraftLineData { character = "A", text = text } };
    }
}
