/*
 * Holds the helpers the command tests share and checks the presentation commands. These cover
 * shots and journal pages, environment and panel cameras, character animation, the camera rig and
 * letterbox, and audio fades. Chapter boots the menu and enters the first chapter. Script makes an
 * empty NightScript whose added steps run in order, and Play runs one and waits until it is idle.
 * Most tests gather state into a log string between steps and compare it in one assertion at the
 * end.
 */
using System.Linq;
using NightTools.CameraRig;
using NightTools.NightScript;
using UnityEngine;
using Xunit;
using C = StaticScriptCommands;

public class PresentationCommandTests
{
    /// <summary>
    /// Waiting for the first line's text means the chapter's game instance and shot manager are in
    /// place on return.
    /// </summary>
    internal static RalraniaGameController Chapter()
    {
        var controller = Scene.Boot();
        Scene.Tap("1");
        Scene.Tap("HeaderButton");
        Assert.True(Scene.Until(() => Host.Screen().Contains("tomb is open")));
        return controller;
    }

    internal static NightScript Script()
    {
        return Host.Create<NightScript>("Script");
    }

    internal static void Play(NightScript script)
    {
        script.Run();
        Assert.True(Scene.Until(() => !script.isBusy));
    }

    [Fact]
    public void ShotJournalPanelAndTitleCommandsLeaveTheirScene()
    {
        var controller = Chapter();
        var game = RalraniaGameInstance.current;
        var rig = Host.Create<RalraniaEnvironmentRig>("Environment");
        var pan = Host.Create<CameraPanning>("Pan");
        // The panel prefab gets an Animator so the ZoomIn trigger can be read afterwards.
        var panel = Host.CreatePrefab<RalraniaShot>("Panel");
        panel.gameObject.AddComponent<Animator>();
        var props = ScriptableObject.CreateInstance<RalraniaShotProperties>();
        props.background = new Sprite();
        props.showFog = true;
        props.darkenAmount = .5f;
        string log = "";
        Play(Script()
            .Add(() => C.SetupShot(props))
            .Add(m => C.ShowCharacterBustShot(RalraniaShotTransitionType.Fade))
            .Add(() => log += game.shotManager.currentShot.name + game.shotManager.currentShot.Fog.activeSelf + (game.shotManager.currentShot.Background.sprite == props.background) + ";")
            .Add(() => C.PlayStandardAnimation("Wave"))
            .Add(m => C.Wait(.1f))
            .Add(() => C.ShowEnvironment("Find the key"))
            .Add(() => C.ShowEnvironment(null))
            .Add(m => C.PanEnvironmentCameraTo(3))
            .Add(() => C.BlockEnvironmentInput(true))
            .Add(() => log += game.savedEnvironmentHint + rig.IsCameraEnabled + Host.Screen().Contains("Find the key") + ";")
            .Add(m => C.ShowUniquePanelPrefab(null))
            .Add(m => C.ShowUniquePanelPrefab(panel, RalraniaShotAnimationType.ZoomIn))
            .Add(() => log += game.shotManager.currentShot.name + game.shotManager.currentShot.GetComponent<Animator>().GetTrigger("ZoomIn") + RalraniaPanelCamera.Instance.IsCameraEnabled + rig.IsCameraEnabled + ";")
            .Add(m => C.ShowJournalShot(null))
            .Add(m => C.ShowJournalShot(null, false))
            .Add(() => log += JournalCamera.Instance.IsCameraEnabled + game.savedEnvironmentHint + controller.audioManager.SceneEffectsEnabled + RalraniaPanelCamera.Instance.gameObject.activeSelf + ";")
            .Add(m => C.ShowTitleCard())
            .Add(() => C.UnlockRalraniaAchievement("e1c1_a1")));
        // Segments: first, after SetupShot and the bust shot, the current shot is 527758623 with
        // fog on and the given background. Second, after ShowEnvironment(null), the saved hint is
        // still "Find the key", the rig camera is on and the hint shows on screen. Third, the
        // panel is current with ZoomIn set, the panel camera on and the rig camera off. Fourth,
        // after the journal shots, the journal camera is on, the hint is empty, scene effects are
        // off and the panel camera object is inactive.
        Assert.Equal("527758623TrueTrue;Find the keyTrueTrue;PanelTrueTrueFalse;TrueFalseFalse;", log);
        // SetupShot passed darkenAmount through as a global shader float.
        Assert.Equal(.5f, Shader.GetGlobalFloat("_RalraniaBustDarken"));
        Assert.True(((RalraniaCharacterShot)game.shotManager.Get("527758623")).CharacterAnimator.GetTrigger("Wave"));
        Assert.True(pan.transform.position.x == 3 && EnvironmentInputBlocker.Instance.BlockInput);
        // Two journal shots still leave a single journal camera, and it is disabled once the title
        // card has run.
        Assert.Single(Object.FindObjectsOfType<JournalCamera>());
        Assert.False(JournalCamera.Instance.IsCameraEnabled);
        Assert.True(controller.achievementManager.IsUnlocked("e1c1_a1"));
        // The screen ends with the title card text followed by the unlocked achievement id.
        Assert.EndsWith("Episode 1, Chapter 1\nThe Tomb\ne1c1_a1\n", Host.Screen());
    }

    [Fact]
    public void BackgroundFogJournalPageAndForegroundReachTheScene()
    {
        Chapter();
        var game = RalraniaGameInstance.current;
        var shot = game.shotManager.currentShot;
        Sprite sky = new Sprite(), drawing = new Sprite();
        var guide = Host.Create<Speaker>("Guide");
        guide.character = "Guide";
        Host.Create<Speaker>("Stranger").character = "Stranger";
        // Scene.Log captures log output during the run, so the error about the unknown character
        // can be checked.
        string output = Scene.Log(() => Play(Script()
            .Add(() => C.SetShotBackground(sky))
            .Add(() => C.SetupShot(ScriptableObject.CreateInstance<RalraniaShotProperties>()))
            .Add(m => C.ShowCharacterBustShot())
            .Add(m => C.ShowJournalShot(drawing, false, true))
            .Add(() => C.SetForegroundCharacter("Guide"))
            .Add(() => C.SetForegroundCharacter("Nobody"))
            .Add(m => C.AnimateCharacter("Nobody", "Face", "Smile"))));
        Assert.Same(sky, shot.Background.sprite);
        // Default shot properties turn fog off on the bust shot.
        Assert.False(game.shotManager.Get("527758623").Fog.activeSelf);
        // ShowJournalShot with these flags makes the journal's TitlePage current, with drawing as
        // its background and the transition mask shown.
        Assert.Same(JournalCamera.Instance.TitlePage, game.shotManager.currentShot);
        Assert.Same(drawing, JournalCamera.Instance.TitlePage.Background.sprite);
        var mask = JournalCamera.Instance.TransitionMask.gameObject;
        Assert.True(mask.activeSelf);
        // SetForegroundCharacter moves Guide to last among the speakers, and creates nothing for
        // an unknown id.
        Assert.Same(guide, Object.FindObjectsOfType<Speaker>().Last());
        Assert.Null(GameObject.Find("Speaker Nobody"));
        Assert.Contains("[Error] AnimateCharacter: Could not find character with ID: Nobody", output);
        bool shown = true;
        // Two UnloadJournalScene calls in a row hide both the mask and the journal camera. A
        // single-argument ShowJournalShot then uses the regular Page rather than the TitlePage.
        Play(Script()
            .Add(m => C.UnloadJournalScene())
            .Add(m => C.UnloadJournalScene())
            .Add(() => shown = mask.activeSelf || JournalCamera.Instance.IsCameraEnabled)
            .Add(m => C.ShowJournalShot(sky)));
        Assert.False(shown);
        Assert.True(mask.activeSelf);
        Assert.Same(sky, JournalCamera.Instance.Page.Background.sprite);
        Assert.Same(JournalCamera.Instance.Page, game.shotManager.currentShot);
        // With an environment rig present, ShowEnvironment hides the journal mask and camera.
        Host.Create<RalraniaEnvironmentRig>("Environment");
        Play(Script().Add(() => C.ShowEnvironment(null)));
        Assert.True(Scene.Until(() => !mask.activeSelf && !JournalCamera.Instance.IsCameraEnabled));
    }

    [Fact]
    public void AnimationAndCameraCommandsMoveCharactersAndRig()
    {
        Scene.Clear();
        var guide = Host.Create<Speaker>("Guide");
        guide.character = "Guide";
        var a = guide.gameObject.AddComponent<Animator>();
        // "Face" becomes layer 1, which AnimateCharacter targets by name.
        a.layers.Add("Face");
        var spot = new GameObject("Spot").transform;
        spot.position = new Vector3(2, 3, 0);
        var rig = Host.Create<CameraRig>("Rig");
        var cam = rig.gameObject.AddComponent<Camera>();
        rig.target = new Vector3(4, 5, 6);
        Host.Create<Letterbox>("Letterbox");
        string log = "";
        Play(Script()
            .Add(m => C.AnimateCharacter("Guide", "Face", "Smile", .5f, 1))
            .Add(() => C.CrossFadeToAnimation(a, "Nope", "Run"))
            .Add(() => C.SetTrigger(a, "Jump"))
            .Add(() => C.TriggerCharacter("Guide", "Wave", 2))
            .Add(() => C.SetAnimatorBool("Guide", "Sit", true))
            .Add(m => C.MatchAnimation("Guide", spot))
            .Add(() => C.CutToCam(rig, true, spot, 7))
            .Add(() => log += rig.transform.position.x + "," + rig.transform.position.y + "," + cam.orthographicSize + ";")
            .Add(() => C.LetterboxMode(true, rig))
            .Add(m => C.Wait(1.1f))
            .Add(() => rig.target = new Vector3(0, 0, 5))
            .Add(() => C.CutToCam(rig, false, null, 0))
            .Add(m => C.Wait(1.1f))
            .Add(() => log += rig.transform.position.x + "," + cam.orthographicSize + Letterbox.main.IsEnabled + ";")
            .Add(() => C.LetterboxMode(false, rig))
            .Add(m => C.Wait(1.1f))
            .Add(m => C.AnimateCharacter("Guide", "Nope", "Walk")));
        // Smile landed on layer 1. The final AnimateCharacter used the unknown layer "Nope", and
        // its Walk state landed on layer 0.
        Assert.Equal("Smile", a.GetCurrentState(1));
        Assert.Equal("Walk", a.GetCurrentState(0));
        // AnimIndex holds the 2 passed to TriggerCharacter.
        Assert.Equal(2, a.GetInteger("AnimIndex"));
        Assert.True(a.GetTrigger("Wave") && a.GetBool("Sit") && a.GetTrigger("Jump"));
        Assert.Equal(2f, a.matchTarget.x);
        // The cut to spot gives x 2, y 3 and size 7. After that, x and size follow the rig
        // target's x and z: (4,5,6) gives 4 and 6 while the letterbox is on, even though the
        // target is already (0,0,5). The (0,0,5) values of 0 and 5 appear only after the letterbox
        // is turned off.
        Assert.Equal("2,3,7;4,6True;0,5False", log + rig.transform.position.x + "," + cam.orthographicSize + Letterbox.main.IsEnabled);
    }

    [Fact]
    public void AudioCommandsPlayAndFadeSources()
    {
        Scene.Clear();
        // 441000 samples at 44100 Hz is ten seconds, so the clip outlasts every wait in the test.
        var clip = AudioClip.Create("Clip", 441000, 1, 44100, false);
        var down = Host.Create<AudioSource>("Down");
        var up = Host.Create<AudioSource>("Up");
        up.clip = clip;
        up.volume = .6f;
        var music = Host.Create<MusicManager>("Music");
        string log = "";
        float start = 0;
        Play(Script()
            .Add(() => C.PlayClipOnSource(down, clip, 2, false))
            .Add(() => C.FadePitch(down, 2))
            .Add(() => C.FadePitch(up, -1))
            .Add(() => C.FadeSource(up))
            .Add(m => C.Wait(.5f))
            .Add(() => log += Mathf.Round(up.volume * 10) + ",")
            .Add(m => C.Wait(.6f))
            .Add(() => log += Mathf.Round(up.volume * 10) + ",")
            .Add(() => C.CrossFadeSource(up, down))
            .Add(m => C.Wait(1.1f))
            .Add(() => C.SetDynamicMusic(1, null, clip, clip))
            .Add(() => start = Time.time)
            .Add(m => C.PlaySoundOnce(AudioClip.Create("Once", 44100, 1, 44100, false), null)));
        // Traced: FadeSource brings up's volume to its set 0.6, rounding to 3 at 0.5 s and to 6 at
        // 1.1 s. After the crossfade, up is still playing at volume 0 with pitch 1, and down plays
        // at volume 1 with pitch 2.
        Assert.Equal("3,6,True0,1,True2,2", log + up.isPlaying + up.volume + "," + up.pitch + "," + down.isPlaying + down.volume * 2 + "," + down.pitch);
        // SetDynamicMusic started both drums and strings, with strings at full volume.
        Assert.True(music.Drums.isPlaying && music.Strings.isPlaying);
        Assert.Equal(1f, music.Strings.volume);
        Assert.Null(GameObject.Find("Sound"));
        // The PlaySoundOnce step lasted 1.5 to 1.6 s, though the clip is one second long, and left
        // no object named Sound behind.
        Assert.InRange(Time.time - start, 1.5f, 1.6f);
    }
}
