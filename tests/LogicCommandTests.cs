/*
 * Exercises StaticScriptCommands, aliased as C, through NightScripts built and run with the
 * PresentationCommandTests helpers, aliased as P. Each step is either a plain action or, in the m
 * => form, an IEnumerator the script waits on. P.Play runs the steps in order until the script is
 * idle, so values captured between steps record the state at that point. The tests cover dialogue
 * packs and script control, variable commands on a bank and on globals, vibration and fades under
 * a changed time scale, object and particle fades, chapter reporting with autosave, and variables
 * that last across chapters and a rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InControl;
using NightTools.Core.GameInstancing;
using NightTools.NightScript;
using NightTools.Variables;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using C = StaticScriptCommands;
using P = PresentationCommandTests;

public class LogicCommandTests
{
    /// <summary>
    /// Turns a condition into a coroutine step that yields one frame at a time until the condition
    /// holds.
    /// </summary>
    static IEnumerator When(Func<bool> condition)
    {
        while (!condition())
        {
            yield return null;
        }
    }

    [Fact]
    public void PlayLinesAndScriptCommandsInterruptResumeAndStop()
    {
        Scene.Clear();
        // lines is a second script that plays three keys from the pack, the middle one being
        // "nope". The player runs it, and the outer script only controls and watches it.
        var lines = P.Script().Add(m => C.PlayLines("dlg_e1c1", new List<string> { "guide_intro", "nope", "stranger_hail" }, m));
        var player = Host.Create<NightScriptPlayer>("Player");
        player.scripts.Add(lines);
        Speaker guide = SpeakerFinder.main.FindSpeaker("Guide"), stranger = SpeakerFinder.main.FindSpeaker("Stranger");
        string log = "";
        P.Play(P.Script()
            .Add(m => C.LoadDlgPack("dlg_e1c1"))
            .Add(m => C.UnloadDlgPack("dlg_e1c1"))
            .Add(() => log += Dialogue.GetLine("dlg_e1c1", "guide_intro").isLoaded + ";")
            .Add(() => C.RunScriptPlayer(player))
            .Add(m => When(() => guide.isPlaying))
            .Add(() => log += guide.LineText.text + C.IsScriptRunning(lines) + ";")
            .Add(() => C.InterruptScript(lines))
            .Add(m => C.WaitForScript(lines))
            .Add(() => log += (Time.time > 1.7f) + ";")
            .Add(() => C.ResumeScript(lines))
            .Add(m => When(() => guide.isPlaying || stranger.isPlaying))
            .Add(() => log += guide.isPlaying + ";")
            .Add(m => When(() => stranger.isPlaying))
            .Add(() => C.InterruptScript(lines, false))
            .Add(() => log += stranger.isPlaying + "" + C.IsScriptRunning(lines) + ";")
            .Add(() => C.ResumeScript(lines))
            .Add(m => When(() => guide.isPlaying || stranger.isPlaying))
            .Add(() => log += stranger.LineText.text + guide.isPlaying + ";")
            .Add(() => C.StopScriptPlayer(player, false))
            .Add(() => log += stranger.isPlaying + "" + C.IsScriptRunning(lines) + ";")
            .Add(m => C.RunScriptAndWait(lines)));
        // Read in order: the line is not loaded after Load then Unload, and the guide's line plays
        // while lines runs. Waiting on the interrupted script lasts past 1.7 s, and after resume
        // the guide is speaking again. Interrupting with false silences the stranger at once and
        // stops the script, and resume plays the stranger line again. Stopping the player with
        // false also ends everything at once.
        Assert.Equal("False;Placeholder line: welcome to the tomb.True;True;True;FalseFalse;Placeholder line: who goes there?False;FalseFalse;", log);
        Assert.False(lines.isBusy);
    }

    // A bank whose entries Doors and Seen have the ids 7 and 8.
    static readonly GameVariableBank bank = new GameVariableBank { name = "Bank", entries = { new GameVariableEntry { id = "7", name = "Doors" }, new GameVariableEntry { id = "8", name = "Seen" } } };
    /// <summary>
    /// Commands locate entries by variable name, so doors writes under id 7 and seen under id 8, as
    /// the checks by id below confirm.
    /// </summary>
    static readonly IntegerGameVariable doors = new IntegerGameVariable { name = "Doors" };
    static readonly BooleanGameVariable seen = new BooleanGameVariable { name = "Seen" };

    [Fact]
    public void VariableCommandsUseTheBankIdsAndGlobals()
    {
        Scene.Clear();
        // A new GameInstance gives the commands a store, and game.variables is read afterwards.
        var game = new GameInstance(new GameVariableStore());
        GlobalVariableManager.main.SetInt("Count", 3);
        string got = null;
        P.Play(P.Script()
            .Add(() => C.SetInteger(bank, doors, 4))
            .Add(() => C.SetFlag(bank, seen))
            .Add(() => C.IncrementInteger("Count"))
            .Add(() => C.SetFloat("Speed", 2))
            .Add(() => C.SetString("Name", "Ana"))
            .Add(() => got = C.GetInteger(bank, doors) + "," + C.GetFlag(bank, seen) + C.CheckFlag(bank, "8") + C.GetFlag(bank, new BooleanGameVariable { name = "Nope" })
                + C.GetFloat("Speed") + C.GetString("Name") + C.GetStringEqual("Name", "ana")));
        // Traced: doors reads 4. GetFlag(seen) is True, CheckFlag by id "8" is True, and a
        // variable the bank lacks is False. Speed reads 2 and Name reads Ana. The compare of Ana
        // with "ana" gives False, so the string check is case-sensitive.
        Assert.Equal("4,TrueTrueFalse2AnaFalse", got);
        Assert.Equal(4, game.variables.GetNumber(bank, "7"));
        // IncrementInteger raised the global Count from 3 to 4.
        Assert.Equal(4, GlobalVariableManager.main.GetInt("Count"));
    }

    [Fact]
    public void GeneralCommandsFadeVibrateAndFollowTheTimeScale()
    {
        Scene.Clear();
        // The InControl active device; its motor values show what the vibrate commands sent.
        var pad = InputManager.ActiveDevice;
        var obj = new GameObject("Obj").transform;
        var spot = new GameObject("Spot").transform;
        spot.position = new Vector3(1, 2, 3);
        spot.rotation = new Quaternion { x = 1 };
        string felt = null;
        float black = 0;
        P.Play(P.Script()
            .Add(() => C.ControllerVibrate(1.5f, 1, 0, 0, 1))
            .Add(() => felt = pad.LeftMotor + "," + pad.RightMotor)
            .Add(() => C.SetObjectPosition(obj, spot, false))
            .Add(m => C.FadeToBlack(.5f))
            .Add(() => black = GameObject.Find("ColorCard").GetComponent<Image>().color.a)
            .Add(m => C.FadeToPicture(.5f)));
        // ControllerVibrate set both motors to 1 while it ran.
        Assert.Equal("1,1", felt);
        // The object took the spot's y of 2 but kept rotation x at 0, so SetObjectPosition with
        // false moved the position only.
        Assert.Equal("2,0", obj.position.y + "," + obj.rotation.x);
        Assert.Equal(1f, black);
        Assert.Equal(0f, GameObject.Find("ColorCard").GetComponent<Image>().color.a);
        // A 2-second pulse, then time scale 0, then a one-second Wait. The pulse runs in real
        // time, while Wait uses scaled time and so cannot end while the scale stays at 0.
        var wait = P.Script().Add(() => C.ControllerPulse(2, 1, .2f)).Add(() => C.SetTimeScale(0)).Add(m => C.Wait(1));
        wait.Run();
        Scene.Run(1);
        // One second into the pulse, the left motor reads between .5 and .65.
        Assert.InRange(pad.LeftMotor, .5f, .65f);
        Scene.Run(1.1f);
        // The pulse has ended and both motors are back at 0.
        Assert.Equal(0f, pad.LeftMotor + pad.RightMotor);
        // After 2.1 s of real time the Wait is still pending; it completes only once the time
        // scale is set back to 1.
        Assert.True(wait.isBusy);
        C.SetTimeScale(1);
        Scene.Run(1.1f);
        Assert.False(wait.isBusy);
    }

    [Fact]
    public void ObjectAndParticleCommandsFadeAndSwitch()
    {
        Scene.Clear();
        var sprite = Host.Create<SpriteRenderer>("Sprite");
        var glow = Host.Create<GlowingObject>("Glow");
        var fade = Host.Create<FadeParticle>("Particle");
        string mid = null;
        // FadeObject takes the sprite from alpha 1 to 0 over one second. ActivateObject(null) does
        // not stop the script, and the glow object is switched off.
        P.Play(P.Script()
            .Add(() => C.FadeObject(sprite, 0, 1))
            .Add(() => C.ActivateObject(null))
            .Add(() => C.ActivateObject(glow.gameObject, false))
            .Add(m => C.Wait(.5f))
            .Add(() => mid = Mathf.Round(sprite.color.a * 10) + "," + C.IsObjectActive(glow.gameObject))
            .Add(m => C.FadeGlowingObject(glow, 3, 1))
            .Add(m => C.FadeParticle(fade, .5f)));
        // Halfway through the fade, alpha rounds to 0.5, logged as 5, and the glow object reports
        // inactive.
        Assert.Equal("5,False", mid);
        Assert.Equal(0f, sprite.color.a);
        Assert.Equal(3f, glow.intensity);
        Assert.Equal(5f, fade.GetComponent<ParticleSystem>().emissionRate);
    }

    [Fact]
    public void ChapterCommandsReportSaveAndEndTheChapter()
    {
        // P.Chapter boots the menu and enters the first chapter, so a game instance and save data
        // exist.
        var controller = P.Chapter();
        var game = controller.mainRalraniaInstance;
        var save = Application.persistentDataPath + "/save.json";
        string off = null, on = null;
        bool playing = false;
        P.Play(P.Script()
            .Add(() => C.SetAchievement("a1"))
            .Add(() => C.BeginPuzzle("door"))
            .Add(() => C.EndPuzzle("door"))
            .Add(() => controller.saveData.choices.Add("first"))
            .Add(() => C.SetAutoSaveEnabled(false))
            .Add(() => controller.saveData.choices.Add("second"))
            .Add(() => C.SetAutoSaveEnabled(false))
            .Add(() => off = File.ReadAllText(save))
            .Add(() => C.SetAutoSaveEnabled(true))
            .Add(() => on = File.ReadAllText(save))
            .Add(() => C.EndChapter())
            .Add(m => C.Wait(.6f))
            .Add(() => playing = RalraniaGameInstance.current == game));
        // SetAchievement reports progress 100 for the given id.
        Assert.Equal(100, Social.reported["a1"]);
        Assert.Equal(new[] { "puzzle_started", "puzzle_ended" }, controller.appEventLogger.logged.Where(e => e.StartsWith("puzzle")));
        // While autosave is off, the file holds "first" but not "second"; turning autosave back on
        // writes "second".
        Assert.Contains("first", off);
        Assert.DoesNotContain("second", off);
        Assert.Contains("second", on);
        Assert.False(game.disableAutoSave);
        // 0.6 s after EndChapter the same instance is still current. It is cleared only once the
        // menu shows the next-chapter banner.
        Assert.True(playing);
        Assert.True(Scene.Until(() => Host.Screen().Contains("Next: The Curse")));
        Assert.Null(RalraniaGameInstance.current);
    }

    [Fact]
    public void VariablesAndTicketsLastAcrossChaptersAndRestartsWithAutoSaveOffHoldingTheEndSave()
    {
        // The values set in chapter one are read back unchanged after chapter two starts, so they
        // are carried across chapters.
        var controller = P.Chapter();
        P.Play(P.Script().Add(() => C.SetInteger(bank, doors, 4)).Add(() => C.SetFlag(bank, seen)).Add(() => C.EndChapter()));
        Assert.True(Scene.Until(() => Host.Screen().Contains("Next: The Curse")));
        Scene.Tap("2");
        Scene.Tap("HeaderButton");
        Assert.True(Scene.Until(() => Host.Screen().Contains("This chapter is a placeholder.")));
        Assert.Equal("4True", C.GetInteger(bank, doors) + "" + C.GetFlag(bank, seen));
        // Autosave is turned off before chapter two ends.
        P.Play(P.Script().Add(() => C.SetAutoSaveEnabled(false)).Add(() => C.EndChapter()));
        Assert.True(Scene.Until(() => Host.Screen().Contains("Next: The Escape")));
        // After the rebuild, the menu offers to resume The Curse, and the saved variables still
        // hold the chapter-one values under ids 7 and 8.
        Host.Clear();
        controller = BootScene.Build(BundleServer.Url);
        Assert.True(Scene.Until(() => Host.Screen().Contains("Resume: The Curse") && Host.Screen().Contains("Tickets: 1")));
        Assert.Equal(4, controller.saveData.variables.GetNumber(bank, "7"));
        Assert.True(controller.saveData.variables.GetState(bank, "8"));
    }
}
