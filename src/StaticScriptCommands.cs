/*
 * Static commands for the NightScript scripting system, grouped by CommandCategory, that stage
 * shots, journal and panel views, the explorable environment, character animation, audio, camera,
 * dialogue, script control, controller rumble and game variables. IEnumerator commands run as
 * coroutines and yield until their work is done. Void commands act at once and hand any longer
 * work to AsyncHelper. Most Ralrania commands go through RalraniaGameInstance.current,
 * GameManager.main.gameController and scene singletons. The journal, panel and environment cameras
 * are switched on and off across these commands, so the order of steps inside each shot command
 * decides which view ends up visible and whether scene audio effects are on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using InControl;
using NightTools.NightScript;
using System;
using NightTools.Core;
using NightTools.Core.GameInstancing;
using NightTools.CameraRig;
using System.Linq;
using NightTools.NightDraft;
using NightTools.Progression;
using NightTools.Variables;
using NightTools.NightDraft.Interactive;
using NightTools.Save;
using NightTools.Core.Graphs;
using UnityEngine.EventSystems;

/// <summary>
/// Preserve keeps this class and its members from Unity's managed code stripping in player builds.
/// </summary>
[UnityEngine.Scripting.Preserve]
public static class StaticScriptCommands
{
    static Action cacheWaits;
    static SaveCallback<RalraniaMainSaveData> cacheAutoSave;

    [ParameterClassType("shotID", typeof(RalraniaShotSelectionParameter))]
    [CommandCategory("Ralrania")]
    [Depricated]
    public static IEnumerator TransitionToShot(RalraniaShotTransitionType transition = RalraniaShotTransitionType.Cut, string shotID = "")
    {
        // Requests a preload, pauses for a fixed second, then shows the shot with the chosen
        // transition.
        RalraniaGameInstance.current.PreloadShot(shotID);
        yield return new WaitForSeconds(1f);
        RalraniaGameInstance.current.ShowShot(shotID, transition);
    }

    [ParameterClassType("shotID", typeof(RalraniaShotSelectionParameter))]
    [CommandCategory("Ralrania")]
    [Depricated]
    public static IEnumerator PreloadShot(string shotID = "")
    {
        // The empty callback fills the completion-callback argument, so the command ends when the
        // preload coroutine finishes.
        yield return AsyncHelper.StartCoroutine(RalraniaGameInstance.current.PreloadShot(shotID), () => { }, "game");
    }

    [ParameterClassType("shotID", typeof(RalraniaShotSelectionParameter))]
    [CommandCategory("Ralrania")]
    [Depricated]
    public static IEnumerator ShowShot(RalraniaShotTransitionType transition = RalraniaShotTransitionType.Cut, string shotID = "")
    {
        // The shot is shown first; the command only yields while WaitForShotTransition runs, so
        // the script resumes once the transition ends.
        RalraniaGameInstance.current.ShowShot(shotID, transition);
        yield return AsyncHelper.StartCoroutine(RalraniaGameInstance.current.WaitForShotTransition(), "game");
    }

    [ParameterClassType("shotID", typeof(RalraniaShotSelectionParameter))]
    [CommandCategory("Ralrania")]
    [DirectorEssential("shot")]
    public static IEnumerator ShowJournalShot(Sprite drawing, bool useAnimation = true, bool titleVariant = false)
    {
        // The hint is cleared first: it belongs to the environment view, which the journal view
        // covers.
        HideEnvironmentHint();

        // The scene must be loaded and its transition mask fully shown before the journal shot and
        // background sprite are applied.
        yield return AsyncHelper.StartCoroutine(EnsureJournalSceneIsLoaded(useAnimation), "game");
        RalraniaGameInstance.current.ShowJournalShot(titleVariant);

        RalraniaGameInstance.current.SetBackgroundSprite(drawing, false);

        if (GameManager.main != null)
        {
            var controller = GameManager.main.gameController as RalraniaGameController;
            // Scene effects are turned off here, while the panel, bust, title card and environment
            // commands turn them back on. The cast is not null-checked, so gameController must be
            // a RalraniaGameController.
            controller.audioManager.SceneEffectsEnabled = false;
        }

        yield return AsyncHelper.StartCoroutine(RalraniaGameInstance.current.WaitForShotTransition(), "game");
    }

    /// <summary>
    /// Loads JournalScene only when it is not already loaded, enables the journal camera, then
    /// reveals it. With animation, it polls each frame until the mask's Show callback sets the
    /// flag. Without animation, it shows the mask at once and yields a single frame. Both paths run
    /// OnJournalSceneShowComplete and turn off the environment rig camera if the rig exists.
    /// </summary>
    public static IEnumerator EnsureJournalSceneIsLoaded(bool useAnimation)
    {
        if (!SceneManager.GetSceneByName("JournalScene").isLoaded)
        {
            yield return RalraniaGameInstance.current.LoadJournalScene();
        }
        JournalCamera.Instance.IsCameraEnabled = true;
        if (useAnimation)
        {
            bool isShowComplete = false;
            // Camera hand-off runs inside the callback, so the environment view stays on screen
            // until the mask has fully covered it.
            JournalCamera.Instance.TransitionMask.Show(() =>
            {
                isShowComplete = true;
                OnJournalSceneShowComplete();

                if (RalraniaEnvironmentRig.Exists)
                {
                    RalraniaEnvironmentRig.Instance.IsCameraEnabled = false;
                }
            });
            // The local flag is captured by the lambda; the coroutine yields one frame per pass
            // until the callback sets it.
            while (!isShowComplete)
            {
                yield return null;
            }
        }
        else
        {
            JournalCamera.Instance.TransitionMask.ShowImmediate();
            OnJournalSceneShowComplete();
            if (RalraniaEnvironmentRig.Exists)
            {
                RalraniaEnvironmentRig.Instance.IsCameraEnabled = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Hides views that the journal replaces. It deactivates the TapController under the object
    /// tagged EnvironmentCamera, so taps on the environment are no longer handled. It also
    /// deactivates the object tagged PanelCamera. FindGameObjectWithTag only returns active
    /// objects, so each lookup can come back null and is checked.
    /// </summary>
    static void OnJournalSceneShowComplete()
    {
        var camObj = GameObject.FindGameObjectWithTag("EnvironmentCamera");
        if (camObj != null)
        {
            TapController controller = camObj.GetComponentInChildren<TapController>();
            if (controller)
                controller.gameObject.SetActive(false);
        }

        var panelCamObj = GameObject.FindGameObjectWithTag("PanelCamera");
        if (panelCamObj != null)
            panelCamObj.SetActive(false);
    }

    [CommandCategory("Ralrania")]
    [DirectorEssential("shot")]
    public static IEnumerator ShowUniquePanelPrefab(RalraniaShot shotPrefab = null, RalraniaShotAnimationType animationType = RalraniaShotAnimationType.Default, RalraniaShotTransitionType transition = RalraniaShotTransitionType.Cut, bool useAnimWaitTime = true)
    {
        // A null prefab logs a warning and ends the command at once, before any camera is touched.
        if (shotPrefab == null)
        {
            Debug.LogWarning("Tried loading a null panel!");
            yield break;
        }
        // The first use instantiates the PanelCamera prefab from Resources; later uses re-enable
        // the existing instance instead of creating a second one.
        if(!RalraniaPanelCamera.Exists)
        {
            UnityEngine.Object.Instantiate(Resources.Load("PanelCamera") as GameObject);
        }
        else
        {
            RalraniaPanelCamera.Instance.IsCameraEnabled = true;
        }

        RalraniaShot shot = shotPrefab.GetComponent<RalraniaShot>();
        // The enum name becomes the Animator trigger. For example,
        // RalraniaShotAnimationType.Default gives "Default", which fires no trigger, so the shot
        // plays its entry state.
        string animState = animationType.ToString();

        RalraniaGameInstance.current.ShowShot(shot, transition);
        // The journal unload is started but not awaited, so its mask can hide while the panel shot
        // is already transitioning in.
        AsyncHelper.StartCoroutine(UnloadJournalScene(), "game");
        // The Animator is taken from shotManager.currentShot, which is the shot ShowShot has just
        // made current. It is assumed to have an Animator when a trigger is set or the wait time
        // is read.
        Animator anim = RalraniaGameInstance.current.shotManager.currentShot.GetComponent<Animator>();
        if(animState != "Default")
        {
            anim.SetTrigger(animState);
        }
        
        if (useAnimWaitTime)
        {
            // The 0.1 second wait lets the trigger take effect before the state length is read.
            // Subtracting it keeps the total near the clip length. For example, a 2.0 second state
            // gives animTime 1.9, and 0.1 + 1.9 = 2.0.
            yield return new WaitForSeconds(0.1f);
            float animTime = anim.GetCurrentAnimatorStateInfo(0).length - 0.1f;
            yield return AsyncHelper.StartCoroutine(RalraniaGameInstance.current.WaitForShotTransition(animTime), "game");
        }
        else
        {
            yield return AsyncHelper.StartCoroutine(RalraniaGameInstance.current.WaitForShotTransition(), "game");
        }
        
        // The environment camera is only turned off after the panel shot has finished
        // transitioning, so the environment stays visible behind it until then.
        if (RalraniaEnvironmentRig.Exists)
        {
            RalraniaEnvironmentRig.Instance.IsCameraEnabled = false;
        }
        HideEnvironmentHint();

        if (GameManager.main != null)
        {
            var controller = GameManager.main.gameController as RalraniaGameController;
            controller.audioManager.SceneEffectsEnabled = true;
        }
    }

    [ParameterClassType("shotID", typeof(RalraniaShotSelectionParameter))]
    [CommandCategory("Ralrania")]
    [DirectorEssential("shot")]
    public static IEnumerator ShowCharacterBustShot(RalraniaShotTransitionType transition = RalraniaShotTransitionType.Cut)
    {
        // The same fixed shot ID is passed to both PreloadShot and ShowShot. The bust background
        // image and fog setting both come from fields on the game instance.
        RalraniaGameInstance.current.PreloadShot("527758623");

        RalraniaGameInstance.current.ShowShot("527758623", transition);
        RalraniaGameInstance.current.SetBackgroundSprite(RalraniaGameInstance.current.bustBGImage, false);
        RalraniaGameInstance.current.SetFogState(RalraniaGameInstance.current.bustShowFog);

        // The journal is only unloaded when its camera singleton exists; the unload is started
        // without waiting for it.
        if (JournalCamera.Exists)
        {
            AsyncHelper.StartCoroutine(UnloadJournalScene(), "game");
        }

        if (RalraniaPanelCamera.Exists)
        {
            RalraniaPanelCamera.Instance.IsCameraEnabled = false;
        }

        if (GameManager.main != null)
        {
            var controller = GameManager.main.gameController as RalraniaGameController;
            controller.audioManager.SceneEffectsEnabled = true;
        }

        yield return AsyncHelper.StartCoroutine(RalraniaGameInstance.current.WaitForShotTransition(), "game");
    }

    /// <summary>
    /// Forwards to ShowJournalShot; titleVariant keeps its default of false.
    /// </summary>
    [ParameterClassType("shotID", typeof(RalraniaShotSelectionParameter))]
    [CommandCategory("Ralrania")]
    [Depricated]
    public static IEnumerator ShowJournalChoice(Sprite drawing, bool useAnimation)
    {
        yield return AsyncHelper.StartCoroutine(ShowJournalShot(drawing, useAnimation), "game");
    }

    [CommandCategory("Ralrania")]
    [Depricated]
    public static IEnumerator SetupJournalScene(bool useAnimation)
    {
        // Yields one frame and does nothing else.
        yield return null;
    }


    [CommandCategory("Ralrania")]
    [ParameterClassType("scene", typeof(SceneSelectionParameter))]
    [Depricated]
    public static IEnumerator UnloadJournalScene()
    {
        // Only acts if JournalScene is loaded. The mask's Hide callback turns off the journal
        // camera and releases the wait. Despite the name, the scene stays loaded; only its camera
        // and mask change.
        if (SceneManager.GetSceneByName("JournalScene").isLoaded)
        {
            bool isUnloaded = false;
            JournalCamera.Instance.TransitionMask.Hide(() => { JournalCamera.Instance.IsCameraEnabled = false; isUnloaded = true; });
            while (!isUnloaded) { yield return null; }
        }
    }

    [Depricated]
    [CommandCategory("Ralrania")]
    public static void SetShotBackground(Sprite sprite)
    {
        RalraniaGameInstance.current.SetBackgroundSprite(sprite, false);
    }

    [CommandCategory("Ralrania")]
    [ParameterClassType("characterID", typeof(CharacterSelectionParameter))]
    public static void SetForegroundCharacter(string characterID)
    {
        RalraniaGameInstance.current.SetForegroundCharacter(characterID);
    }

    [ParameterClassType("scene", typeof(SceneSelectionParameter))]
    [CommandCategory("Ralrania")]
    [Depricated]
    public static IEnumerator LoadBackgroundScene(string scene = "")
    {
        // Yields a single frame; the scene argument is not used.
        yield return null;
    }

    [ParameterClassType("scene", typeof(SceneSelectionParameter))]
    [CommandCategory("Ralrania")]
    [Depricated]
    public static void UnloadBackgroundScene(string scene = "")
    {

    }

    [Depricated]
    [CommandCategory("Ralrania")]
    [HideNextLastPorts]
    public static bool CheckFlag(GameVariableBank bank, string variable = "")
    {
        // Reads a flag by variable name string through GetState, unlike GetFlag below, which first
        // resolves an entry id from the bank.
        return GameInstance.current.variables.GetState(bank, variable);
    }

    [CommandCategory("Ralrania")]
    public static void RalraniaPlaySFX(AudioClip clip = null, float vol = 1f)
    {
        RalraniaGameInstance.current.PlaySFX(clip, vol);
    }

    [CommandCategory("Ralrania")]
    public static void EndChapter()
    {
        // FadeToBlack runs as a 0.75 second coroutine, and EndChapter is only called in its
        // completion callback. This command returns right away, so the script does not wait for
        // the fade.
        AsyncHelper.StartCoroutine(ColorCard.FadeToBlack(.75f), () =>
        {
            (GameManager.main.gameController as RalraniaGameController).EndChapter();
        });
    }

    [CommandCategory("Ralrania")]
    public static void EndChapterNoFade()
    {
        (GameManager.main.gameController as RalraniaGameController).EndChapter();
    }

    [CommandCategory("Ralrania")]
    public static void ShowEnvironment(string hint)
    {
        // The environment rig camera comes on first. Then the journal is hidden without waiting,
        // the panel camera is turned off, and the conversation is ended.
        RalraniaEnvironmentRig.Instance.IsCameraEnabled = true;
        AsyncHelper.StartCoroutine(UnloadJournalScene(), "game");
        if (RalraniaPanelCamera.Exists)
        {
            RalraniaPanelCamera.Instance.IsCameraEnabled = false;
        }

        RalraniaGameInstance.current.EndConversation();

        // Every Tapable in the scene has its glint timing restarted, so the highlights start over
        // when the environment returns.
        foreach(Tapable tap in GameObject.FindObjectsOfType<Tapable>())
        {
            tap.RestartGlintTiming();
        }

        EnvironmentAction.HideAll();

        // A null or empty hint keeps the current hint message; only a real string replaces it.
        if (!string.IsNullOrEmpty(hint))
        {
            ShowEnvironmentHint(hint);
        }

        if (GameManager.main != null)
        {
            var controller = GameManager.main.gameController as RalraniaGameController;
            controller.audioManager.SceneEffectsEnabled = true;
        }
    }

    [CommandCategory("Ralrania")]
    public static void ShowEnvironmentHint(string hint)
    {
        // FindObjectOfType returns null when no rig is active, so the hint text can be stored on
        // the game instance even when it cannot be displayed.
        RalraniaEnvironmentRig rig = GameObject.FindObjectOfType<RalraniaEnvironmentRig>();

        if (RalraniaGameInstance.current != null)
        {
            // Keeps the hint on the game instance so it is known even without a rig to show it.
            RalraniaGameInstance.current.savedEnvironmentHint = hint;
        }

        if (rig && rig.HintMessage != null)
        {
            rig.HintMessage.Show(hint);
        }
    }

    [CommandCategory("Ralrania")]
    public static void HideEnvironmentHint()
    {
        RalraniaEnvironmentRig rig = GameObject.FindObjectOfType<RalraniaEnvironmentRig>();

        if (RalraniaGameInstance.current != null)
        {
            // Clears the stored hint so it no longer matches what is on screen.
            RalraniaGameInstance.current.savedEnvironmentHint = string.Empty;
        }

        if (rig && rig.HintMessage != null)
        {
            rig.HintMessage.Hide();
        }
    }

    [Depricated]
    [CommandCategory("Ralrania")]
    [ParameterClassType("character", typeof(CharacterSelectionParameter))]
    [ParameterClassType("anim", typeof(AnimatorStateParameter))]
    public static void PlayCharacterAnimation(string character, string anim = "")
    {
        // Only acts when the current shot is a RalraniaCharacterShot; otherwise nothing happens.
        // The animation goes to that shot, not to a looked-up character.
        if (RalraniaGameInstance.current != null && RalraniaGameInstance.current.shotManager.currentShot != null && RalraniaGameInstance.current.shotManager.currentShot is RalraniaCharacterShot)
        {
            ((RalraniaCharacterShot)RalraniaGameInstance.current.shotManager.currentShot).PlayCharacterAnimation(anim);
        }
    }

    [CommandCategory("Ralrania")]
    [ParameterClassType("trigger", typeof(StandardRalraniaAnimationParameter))]
    public static void PlayStandardAnimation(string trigger = "")
    {
        // Returns at once; the trigger is fired two frames later by the coroutine below.
        AsyncHelper.StartCoroutine(_PlayStandardAnimation(trigger), "game");
    }

    static IEnumerator _PlayStandardAnimation(string trigger)
    {
        //wait two frames before calling the animation so that all characters have time to load in
        yield return null;
        yield return null;
        // The shot is checked again after the two frames, because it may have changed or been
        // cleared in between.
        if (RalraniaGameInstance.current != null && RalraniaGameInstance.current.shotManager.currentShot != null && RalraniaGameInstance.current.shotManager.currentShot is RalraniaCharacterShot)
        {
            ((RalraniaCharacterShot)RalraniaGameInstance.current.shotManager.currentShot).TriggerCharacterAnimation(trigger);
        }
    }

    [Depricated]
    [CommandCategory("Ralrania")]
    [ParameterClassType("character", typeof(CharacterSelectionParameter))]
    [ParameterClassType("layer", typeof(AnimatorLayerParameter))]
    [ParameterClassType("anim", typeof(AnimatorStateParameter))]
    public static void PlayCharacterAnimationOnLayer(string character, int layer, string anim = "")
    {
        if (RalraniaGameInstance.current != null && RalraniaGameInstance.current.shotManager.currentShot != null && RalraniaGameInstance.current.shotManager.currentShot is RalraniaCharacterShot)
        {
            ((RalraniaCharacterShot)RalraniaGameInstance.current.shotManager.currentShot).PlayCharacterAnimation(layer, anim);
        }
    }

    [CommandCategory("Ralrania")]
    [DirectorEssential("shotproperties")]
    public static void SetupShot(RalraniaShotProperties properties)
    {
        // Null properties log an error and return, so no lighting or fog is changed.
        if (properties == null)
        {
            Debug.LogError("Properties passed to SetupShot was null!");
            return;
        }

        // A null background leaves the current bust background in place, while fog, lighting,
        // darkening and overrides are always applied.
        if (properties.background != null)
        {
            RalraniaGameInstance.current.SetBustBackground(properties.background, true);
        }

        RalraniaGameInstance.current.SetBustFog(properties.showFog);
        // These global shader values reach every shader that reads these property names, not only
        // the current shot.
        Shader.SetGlobalColor("_RalraniaBustTopColor", properties.topLighting);
        Shader.SetGlobalColor("_RalraniaBustBottomColor", properties.bottomLighting);
        Shader.SetGlobalFloat("_RalraniaBustDarken", properties.darkenAmount);
        RalraniaGameInstance.current.SetBustOverrides(properties.bustOverrides);
    }

    [Depricated]
    [CommandCategory("Ralrania")]
    public static void SetLighting(Color bottomColor, Color topColor)
    {
        // Same global properties as SetupShot, but it leaves fog, darkening and background
        // unchanged.
        Shader.SetGlobalColor("_RalraniaBustTopColor", topColor);
        Shader.SetGlobalColor("_RalraniaBustBottomColor", bottomColor);
    }

    [CommandCategory("Analytics")]
    public static void BeginPuzzle(string puzzleID)
    {
        RalraniaGameInstance.current.TriggerPuzzleStarted(puzzleID);
    }

    [CommandCategory("Analytics")]
    public static void EndPuzzle(string puzzleID)
    {
        RalraniaGameInstance.current.TriggerPuzzleEnded(puzzleID);
    }

    [Depricated]
    [CommandCategory("Ralrania")]
    public static void EnableTapable(Tapable interact, bool on)
    {
        if (on)
        {
            interact.ActivateTapable();
        }
        else
        {
            interact.DeactivateTapable();
        }
    }

    [CommandCategory("Ralrania")]
    public static IEnumerator PanEnvironmentCameraTo(float xPos)
    {
        // Uses the first CameraPanning found; with none in the scene the command ends without
        // panning.
        var pan = GameObject.FindObjectOfType<CameraPanning>();
        if (pan)
        {
            yield return pan.PanToXPosition(xPos);
        }
    }

    [CommandCategory("Ralrania")]
    public static void EnablePanning(bool panningEnabled = true)
    {
        var pan = GameObject.FindObjectOfType<CameraPanning>();
        if (pan)
        {
            pan.IsPanningEnabled = panningEnabled;
        }
    }

    [CommandCategory("Ralrania")]
    public static void UnlockRalraniaAchievement(string id)
    {
        // The achievement is recorded first, then an "Achievement UI Canvas" prefab is
        // instantiated from Resources to show the id as its message.
        RalraniaGameInstance.current.achievementsManager.SetAchievement(id);

        GameObject prefab = GameObject.Instantiate(Resources.Load("Achievement UI Canvas") as GameObject);
        if (prefab)
        {
            prefab.GetComponentInChildren<RalraniaAchievementMessage>().SetText(id);
        }
    }

    [CommandCategory("Ralrania")]
    [DirectorEssential("music")]
    public static void SetDynamicMusic(float snapCrossFadeTime, AudioMixerSnapshot snapshot, AudioClip drums = null, AudioClip strings = null, AudioClip drone = null, AudioClip brass = null)
    {
        // Each argument is optional. Null clips leave that music layer as it is, and all given
        // layers use snapCrossFadeTime both for the mixer snapshot and for synced playback.
        if (snapshot != null)
            snapshot.TransitionTo(snapCrossFadeTime);

        if (drums != null)
            MusicManager.main.SyncedPlayDrums(drums, snapCrossFadeTime);

        if (strings != null)
            MusicManager.main.SyncedPlayStrings(strings, snapCrossFadeTime);

        if (drone != null)
            MusicManager.main.SyncedPlayDrone(drone, snapCrossFadeTime);

        if (brass != null)
            MusicManager.main.SyncedPlayBrass(brass, snapCrossFadeTime);
    }

    [CommandCategory("Ralrania")]
    public static IEnumerator ShowTitleCard()
    {
        // Follows ShowUniquePanelPrefab, but with the title card shot from shotManager. The
        // animation type is fixed to Default, so no trigger fires and the wait always uses the
        // state length.
        RalraniaShot shot = RalraniaGameInstance.current.shotManager.GetTitleCard();
        TitleCard title = shot.GetComponent<TitleCard>();
        // Chapter text is only filled in when a chapter is current; otherwise the card keeps the
        // text it already has.
        if (RalraniaGameInstance.current.currentChapter != null)
        {
            title.SetTextFields(RalraniaGameInstance.current.currentChapter.FullChapterReference, RalraniaGameInstance.current.currentChapter.Title);
        }

        if (!RalraniaPanelCamera.Exists)
        {
            UnityEngine.Object.Instantiate(Resources.Load("PanelCamera") as GameObject);
        }
        else
        {
            RalraniaPanelCamera.Instance.IsCameraEnabled = true;
        }

        RalraniaShotAnimationType animationType = RalraniaShotAnimationType.Default;
        string animState = animationType.ToString();



        RalraniaGameInstance.current.ShowShot(shot, RalraniaShotTransitionType.Cut);
        AsyncHelper.StartCoroutine(UnloadJournalScene(), "game");

        Animator anim = RalraniaGameInstance.current.shotManager.currentShot.GetComponent<Animator>();
        if (animState != "Default")
        {
            anim.SetTrigger(animState);
        }
        yield return new WaitForSeconds(0.1f);
        {
            // After the 0.1 second wait, the remaining time is the state length minus that wait.
            // For example, 3.0 s gives 2.9 s.
            float animTime = anim.GetCurrentAnimatorStateInfo(0).length - 0.1f;
            yield return AsyncHelper.StartCoroutine(RalraniaGameInstance.current.WaitForShotTransition(animTime), "game");
        }

        if (RalraniaEnvironmentRig.Exists)
        {
            RalraniaEnvironmentRig.Instance.IsCameraEnabled = false;
        }
        HideEnvironmentHint();

        if (GameManager.main != null)
        {
            var controller = GameManager.main.gameController as RalraniaGameController;
            controller.audioManager.SceneEffectsEnabled = true;
        }
    }

    [CommandCategory("Ralrania")]
    public static void TriggerExitPoint(string exitPoint)
    {
        // Takes the first ProgressBehaviour in the scene and does not check it for null.
        ProgressBehaviour progress = GameObject.FindObjectOfType<ProgressBehaviour>();
        progress.TriggerExitPoint(exitPoint);
    }

    [CommandCategory("Ralrania")]
    public static void SetAutoSaveEnabled(bool on)
    {
        var controller = GameManager.main.gameController as RalraniaGameController;

        var instance = controller.mainRalraniaInstance;
        // When disabling, it saves once while autosave is still on. When enabling, it saves after
        // clearing the flag. Worked case: on=false with autosave on saves, then disables. A second
        // on=false finds it already disabled and does not save. on=true clears the flag and saves.
        if (!on && instance != null && !instance.disableAutoSave)
        {
            SaveGame();
        }
        if (instance != null)
        {
            instance.disableAutoSave = !on;
        }

        if (on)
        {
            SaveGame();
        }
    }

    [CommandCategory("Ralrania")]
    public static void SaveGame()
    {
        var controller = GameManager.main.gameController as RalraniaGameController;
        // The save runs through the controller, and the callback only logs whether it succeeded.
        controller.Save(success => Debug.Log("Manual save: Save success: " + success));
    }

    [CommandCategory("Ralrania")]
    public static void BlockEnvironmentInput(bool isBlocking)
    {
        // Sets the blocking flag on the EnvironmentInputBlocker singleton; nothing is restored
        // automatically, so a later call must unblock.
        var inputBlocker = EnvironmentInputBlocker.Instance;
        inputBlocker.BlockInput = isBlocking ;
    }

    private static Animator GetAnimatorFromCharacterID(string characterID)
    {
        // Looks the speaker up by character ID and returns its Animator, or null when no speaker
        // matches.
        Speaker speaker = SpeakerFinder.main.Find(characterID);
        return speaker ? speaker.GetComponent<Animator>() : null;
    }

    [NodeWidth(240)]
    [ParamDisplayName("characterID", "Character")]
    [ParameterClassType("characterID", typeof(CharacterSelectionParameter))]
    [ParameterClassType("layer", typeof(AnimatorLayerParameter))]
    [ParameterClassType("animState", typeof(AnimatorStateParameter))]
    [CommandCategory("Animation")]
    public static IEnumerator AnimateCharacter(string characterID, string layer, string animState, float fadeTime = 0.5f, float waitTime = 0f)
    {
        Animator animator = GetAnimatorFromCharacterID(characterID);
        if (animator == null)
        {
            //can be null if thread cancelled and destroying a shot.
            Debug.LogError("AnimateCharacter: Could not find character with ID: " + characterID);
            yield break;
        }

        // A missing layer name gives -1, which is logged and replaced by the base layer 0, so the
        // crossfade still plays on layer 0.
        int layerIndex = animator.GetLayerIndex(layer);

        if (layerIndex < 0)
        {
            Debug.LogWarning("WARNING: Animation layer '" + layer + "' was not found on '" + animator.gameObject.name);
            layerIndex = 0;
        }

        animator.CrossFade(animState, fadeTime, layerIndex);

        // With waitTime 0 the coroutine ends right after starting the crossfade, without waiting
        // for it.
        if (waitTime > 0f)
        {
            yield return new WaitForSeconds(waitTime);
        }
    }

    [NodeWidth(240)]
    [CommandCategory("Animation")]
    [ParamDisplayName("characterID", "Character")]
    [ParameterClassType("characterID", typeof(CharacterSelectionParameter))]
    [ParameterClassType("trigger", typeof(AnimatorTriggerParameter))]
    public static void TriggerCharacter(string characterID, string trigger, int animIndex = 0)
    {
        Animator animator = GetAnimatorFromCharacterID(characterID);
        if (animator == null)
        {
            //can be null if thread cancelled and destroying a shot.
            return;
        }
        // AnimIndex is set before the trigger, so the transition the trigger starts can read the
        // chosen index.
        animator.SetInteger("AnimIndex", animIndex);
        animator.SetTrigger(trigger);
        // The trigger is reset after 5 seconds if still pending, so a trigger that no state
        // consumed does not fire later.
        AsyncHelper.StartCoroutine(DisableTriggerInTime(animator, trigger, 5f));
    }

    [NodeWidth(240)]
    [CommandCategory("Animation")]
    [ParamDisplayName("characterID", "Character")]
    [ParameterClassType("characterID", typeof(CharacterSelectionParameter))]
    public static void SetAnimatorBool(string characterID, string boolName, bool on)
    {
        Animator animator = GetAnimatorFromCharacterID(characterID);
        if (animator == null)
        {
            //can be null if thread cancelled and destroying a shot.
            return;
        }
        animator.SetBool(boolName, on);
    }

    /// <summary>
    /// Waits the given time, then resets the trigger, skipping the reset when the Animator was
    /// destroyed meanwhile.
    /// </summary>
    static IEnumerator DisableTriggerInTime(Animator animator, string trigger, float time)
    {
        yield return new WaitForSeconds(time);
        if (animator != null)
            animator.ResetTrigger(trigger);
    }

    [CommandCategory("Animation")]
    [ParamDisplayName("characterID", "Character")]
    [ParameterClassType("characterID", typeof(CharacterSelectionParameter))]
    public static IEnumerator MatchAnimation(string characterID, Transform target, AvatarTarget bodyPart = AvatarTarget.Root, float start = 0.25f, float end = 0.75f, float posMask = 1, float rotMask = 0)
    {
        Animator animator = GetAnimatorFromCharacterID(characterID);

        if (animator == null) yield break;

        //don't do anything until the animator is actually doing something!

        yield return null;
        while (animator.IsInTransition(0))
        {
            yield return null;
        }

        // posMask weights all three position axes equally and rotMask weights rotation. start and
        // end are normalized times in the current state. For example, 0.25 to 0.75 matches over
        // the middle half of the clip.
        animator.MatchTarget(target.position, target.rotation,
                             bodyPart, new MatchTargetWeightMask(new Vector3(posMask, posMask, posMask), rotMask), start, end);
    }

    [CommandCategory("Animation")]
    [ParameterClassType("animation", typeof(AnimatorStateParameter))]
    [ParameterClassType("layer", typeof(AnimatorLayerParameter))]
    public static void CrossFadeToAnimation(Animator animator, string layer, string animation, float fadeTime = 0.2f)
    {
        if (animator == null)
        {
            //can be null if thread cancelled and destroying a shot.
            return;
        }

        // An unknown layer name falls back to layer 0 without any warning, unlike
        // AnimateCharacter.
        int layerIndex = animator.GetLayerIndex(layer);
        if (layerIndex < 0)
        {
            layerIndex = 0;
        }

        animator.CrossFade(animation, fadeTime, layerIndex);
    }

    [CommandCategory("Animation")]
    public static void SetTrigger(Animator animator, string trigger, int animIndex = 0)
    {
        if (animator == null)
        {
            //can be null if thread cancelled and destroying a shot.
            return;
        }

        // Same as TriggerCharacter but on a given Animator, and without the delayed trigger reset.
        animator.SetInteger("AnimIndex", animIndex);
        animator.SetTrigger(trigger);
    }

    [CommandCategory("Animation")]
    [ParamDisplayName("characterID", "Character")]
    [ParameterClassType("characterID", typeof(CharacterSelectionParameter))]
    public static void SetMatchLocation(string characterID, Transform target)
    {

    }

    [CommandCategory("Audio")]
    public static void PlaySource(AudioSource source, float startTime = 0f, bool loop = true)
    {
        source.loop = loop;
        source.Play();
        // The start time is only applied when positive, and it is set after Play.
        if (startTime > 0f)
        {
            source.time = startTime;
        }
    }

    [CommandCategory("Audio")]
    public static void PlayClipOnSource(AudioSource source, AudioClip clip, float startTime = 0f, bool loop = true)
    {
        source.loop = loop;
        source.clip = clip;
        source.Play();
        if (startTime > 0f)
        {
            source.time = startTime;
        }
    }

    [CommandCategory("Audio")]
    public static IEnumerator PlaySoundOnce(AudioClip clip, AudioMixerGroup mixerGroup, float volume = 1f)
    {
        // Creates a temporary GameObject with a non-spatial AudioSource routed to the given mixer
        // group and plays the clip once. The object is destroyed 0.5 s after the clip length, so a
        // 2 s clip is removed after 2.5 s.
        GameObject go = new GameObject("Sound");
        go.AddComponent<AudioSource>();
        go.GetComponent<AudioSource>().spatialBlend = 0;
        go.GetComponent<AudioSource>().volume = volume;
        go.GetComponent<AudioSource>().outputAudioMixerGroup = mixerGroup;
        go.GetComponent<AudioSource>().PlayOneShot(clip);
        yield return new WaitForSeconds(clip.length + 0.5f);
        GameObject.Destroy(go);
    }

    [CommandCategory("Audio")]
    public static void StopSource(AudioSource source)
    {
        source.Stop();
    }

    [CommandCategory("Audio")]
    public static void FadeSource(AudioSource source, float volume = -1, float time = 1f)
    {
        if (source == null)
        {
            //can be null if thread cancelled and destroying a shot.
            return;
        }

        // A negative volume means fade to the current volume. If the source is stopped, it starts
        // at 0.0001 and plays, so the fade rises from near silence. For example, a stopped source
        // at 0.8 with volume -1 fades from 0.0001 up to 0.8.
        if (volume < 0.0f)
            volume = source.volume;

        if (!source.isPlaying)
        {
            source.volume = 0.0001f;
            source.Play();
        }
        source.Fade(volume, time);
    }

    [CommandCategory("Audio")]
    public static void CrossFadeSource(AudioSource sourceDown, AudioSource sourceUp, float volume = -1, float time = 1)
    {
        // If either source is null, nothing happens.
        if (sourceUp == null || sourceDown == null)
        {
            return;
        }

        // The target defaults to sourceUp's current volume, as in FadeSource. sourceDown always
        // fades to 0 over the same time.
        if (volume < 0.0f)
            volume = sourceUp.volume;

        if (!sourceUp.isPlaying)
        {
            sourceUp.volume = 0.0001f;
            sourceUp.Play();
        }
        sourceDown.Fade(0f, time);
        sourceUp.Fade(volume, time);
    }

    [CommandCategory("Audio")]
    public static void FadePitch(AudioSource source, float pitch = -1, float time = 1)
    {
        source.FadePitch(pitch, time);
    }

    [CommandCategory("Audio")]
    public static void SetSourceVolume(AudioSource source, float volume = 1)
    {
        source.volume = volume;
    }

    [CommandCategory("Audio")]
    public static void FadeLevels(AudioMixerSnapshot snapshot, float fadeTime)
    {
        snapshot.TransitionTo(fadeTime);
    }

    [CommandCategory("Camera")]
    public static void CutToCam(CameraRig cam, bool hardCut, Transform cutPos, float cutOrtho)
    {
        if (cam == null)
        {
            //can be null if thread cancelled and destroying a shot.
            return;
        }

        // A hard cut with cutPos uses its position, with z carrying the orthographic size:
        // cutOrtho if positive, else the rig's orthSize. For example, cutOrtho 5 gives z = 5.
        // Without cutPos, it transitions and then snaps at once. A soft cut only calls
        // TransitionTo.
        if (hardCut)
        {
            if (cutPos != null)
            {
                Vector3 camPosition = cutPos.position;
                if (cutOrtho > 0)
                {
                    camPosition.z = cutOrtho;
                }
                else
                {
                    camPosition.z = cam.orthSize;
                }
                cam.CutToAt(camPosition);
            }
            else
            {
                cam.TransitionTo();
                cam.UpdatePositionImmediate();
            }
        }
        else
        {
            cam.TransitionTo();
        }
    }

    [CommandCategory("Camera")]
    public static void LockCamera(bool doLock)
    {
        CameraRig.LockCamera(doLock);
    }

    [CommandCategory("Camera")]
    public static void LetterboxMode(bool on, CameraRig cam)
    {
        // When turning on, the camera transition starts before the lock. When turning off, the
        // lock is released before the transition. In both cases the letterbox change comes last.
        if (on)
        {
            if (cam != null)
                CutToCam(cam, false, null, 0f);
            LockCamera(true);
            EngageLetterbox(true);
        }
        else
        {
            LockCamera(false);
            if (cam != null)
                CutToCam(cam, false, null, 0f);
            EngageLetterbox(false);
        }
    }

    [CommandCategory("Debug")]
    public static string IntToString(int val)
    {
        return val.ToString();
    }

    [CommandCategory("Debug")]
    public static string FloatToString(float val)
    {
        return val.ToString();
    }

    [CommandCategory("Debug")]
    public static string BoolToString(bool val)
    {
        return val.ToString();
    }

    [CommandCategory("Debug")]
    public static void DebugLog(string Message)
    {
        Debug.Log(Message);
    }

    [CommandCategory("Debug")]
    public static void DebugWarning(string Message)
    {
        Debug.LogWarning(Message);

    }

    [CommandCategory("Debug")]
    public static void DebugError(string Message)
    {
        Debug.LogError(Message);

    }

    [NodeWidth(300)]
    [CommandCategory("Dialogue")]
    [ParameterClassType("packageName", typeof(PackageSelectionParameter))]
    public static IEnumerator LoadDlgPack(string packageName, bool async = true)
    {
        yield return Dialogue.LoadPackage(packageName, async);
    }

    [NodeWidth(300)]
    [CommandCategory("Dialogue")]
    [ParameterClassType("packageName", typeof(PackageSelectionParameter))]
    public static IEnumerator UnloadDlgPack(string packageName, bool async = true)
    {
        yield return Dialogue.UnloadPackage(packageName, async);
    }

    [NodePainterType("PlayLinesCommandPainter")]
    [ParameterClassType("package", typeof(PackageSelectionParameter))]
    [ParameterClassType("lineKeys", typeof(DialogLinesListParameter))]
    [HideParamPort("package")]
    [HideParamPort("lineKeys")]
    [CommandCategory("Dialogue")]
    [NodeWidth(300)]
    [VariableChoiceNode("lineKeys", 74f, 78f)]
    public static IEnumerator PlayLines(string package, List<string> lineKeys, ScriptThreadMetaData data)
    {
        // Resumes from the index stored under the "lineAt" metadata key. The current index is
        // written back before each line, so a restarted thread starts at the line it was on.
        int lineAt = data.GetMetaData<int>("lineAt");

        for(int i = lineAt; i < lineKeys.Count; i++)
        {
            data.SetMetaData<int>("lineAt", i);
            // The parallel thread for index i is triggered before the line plays, one per line.
            data.TriggerParallelThread(i);
            yield return null;
            // If a thought bubble has just been spawned, the line waits an extra 0.5 seconds.
            if (ThoughtBubble.wasSpawnedRecently)
            {
                yield return new WaitForSeconds(.5f);
            }

            string key = lineKeys[i];
            DialogueLine line = Dialogue.GetLine(package, key);
            // A line missing from the package is logged and skipped. The cancellation check at the
            // end of the loop is then skipped for that pass.
            if (line == null)
            {
                Debug.LogError("Dialog Line '" + key + "' of package '" + package + "' could not be found. From script " + data.threadRef.scriptRef.name);
                continue;
            }
            if (!line.isLoaded)
            {
                Debug.LogError("WARNING: Dialog Line '" + key + "' of package '" + package + "' was loaded on the spot! consider pre-loading.");
                // A line that is not yet loaded is loaded here in English before it plays, and
                // this is logged.
                line.Load(SystemLanguage.English, true);
            }

            // Attach to scenes delegates
            Speaker speaker = SpeakerFinder.main.FindSpeaker(line.character);

            // StopDialog is hooked to hard cancel only while this line plays and unhooked right
            // after, so a hard cancel stops the current speaker. Each speaker is hooked at most
            // once per line.
            data.onHardCancelled += speaker.StopDialog;

            speaker.PlayDialog(line, 0f);

            while (speaker.isPlaying)
                yield return null;
            
            data.onHardCancelled -= speaker.StopDialog;

            // The line ends with a 0.2 second gap, yielded as two 0.1 second waits. Cancellation
            // is only checked after a line has finished.
            yield return new WaitForSeconds(.1f);
            yield return new WaitForSeconds(.1f);
            if (data.isCancelled)
            {
                break;
            }
        }
    }

    [CommandCategory("General")]
    [NodeWidth(100)]
    [AlwaysActive]
    public static IEnumerator Wait(float time = 1)
    {
        yield return new WaitForSeconds(time);
    }

    [CommandCategory("Scripts")]
    public static void InterruptScript(NightScript script, bool soft = true)
    {
        // Pauses the script, soft or hard as chosen; ResumeScript continues it.
        script.Pause(soft);
    }

    [CommandCategory("Scripts")]
    public static void ResumeScript(NightScript script)
    {
        script.Resume();
    }

    [CommandCategory("Scripts")]
    public static void StopScript(NightScript script, bool soft = true)
    {
        script.Stop(soft);
    }

    [CommandCategory("Scripts")]
    public static void RunScript(NightScript script)
    {
        script.Run();
    }

    [CommandCategory("Scripts")]
    public static void RunScriptPlayer(NightScriptPlayer player)
    {
        player.Run();
    }

    [CommandCategory("Scripts")]
    public static void StopScriptPlayer(NightScriptPlayer player, bool soft = true)
    {
        player.Stop(soft);
    }

    [CommandCategory("Scripts")]
    public static void RunDraftPlayer(RalraniaNightDraftPlayerBehaviour player)
    {
        player.Run();
    }

    [CommandCategory("Scripts")]
    public static IEnumerator RunScriptAndWait(NightScript script)
    {
        // Starts the script and polls isBusy each frame. If the script finishes during Run, the
        // loop does not run.
        script.Run();
        while (script.isBusy)
        {
            yield return null;
        }
    }

    [CommandCategory("Scripts")]
    public static bool IsScriptRunning(NightScript script)
    {
        return script.isBusy;
    }

    [CommandCategory("Scripts")]
    public static IEnumerator WaitForScript(NightScript script)
    {
        // Returns with no frame yielded when the script is already idle.
        while (script.isBusy)
        {
            yield return null;
        }
    }

    [CommandCategory("Scripts")]
    public static IEnumerator InterruptAndWait(NightScript script)
    {
        // Always a soft pause, then waits each frame until the script is no longer busy.
        script.Pause(true);
        while (script.isBusy)
            yield return null;
    }

    [CommandCategory("Math")]
    public static float DistanceBetween(Transform a, Transform b)
    {
        // Straight-line world-space distance between the two transforms.
        return (a.position - b.position).magnitude;
    }

    [CommandCategory("General")]
    [DirectorEssential("colorcard")]
    public static IEnumerator FadeToBlack(float time = 1f)
    {
        yield return ColorCard.FadeToBlack(time);
    }

    [CommandCategory("General")]
    [DirectorEssential("colorcard")]
    public static IEnumerator FadeToPicture(float time = 1f)
    {
        // The second argument is passed as 0.
        yield return ColorCard.FadeToPicture(time, 0f);
    }

    [CommandCategory("General")]
    public static void SetTimeScale(float timeScale)
    {
        // This also affects every scaled wait above, such as WaitForSeconds. FadeVibration uses
        // unscaled time, so it keeps running at timeScale 0.
        Time.timeScale = timeScale;
    }

    [CommandCategory("General")]
    public static void ControllerVibrate(float amount, float leftWeight = 1f, float rightWeight = 1f, float ltWeight = 0f, float rtWeight = 0f)
    {
        // All inputs are clamped to 0..1.
        amount = Mathf.Clamp01(amount);
        leftWeight = Mathf.Clamp01(leftWeight);
        rightWeight = Mathf.Clamp01(rightWeight);
        ltWeight = Mathf.Clamp01(ltWeight);
        rtWeight = Mathf.Clamp01(rtWeight);

        if (InputManager.ActiveDevice != null)
        {
            // Each motor gets amount times the larger of its side weights. For example, amount 0.5
            // with left 1 and lt 0 gives 0.5. With right 0.2 and rt 0.6 it gives 0.3. With no
            // active device, nothing happens.
            InputManager.ActiveDevice.Vibrate(amount * Mathf.Max(leftWeight, ltWeight), amount * Mathf.Max(rightWeight, rtWeight));
        }
    }

    [CommandCategory("General")]
    public static void StopVibration()
    {
        ControllerVibrate(0f);
    }

    [CommandCategory("General")]
    public static void ControllerPulse(float duration, float amount, float endAmount = 0f, float leftWeight = 1f, float rightWeight = 1f, float ltWeight = 0f, float rtWeight = 0f)
    {
        // Starts the fade and returns; the pulse runs on its own for the given duration.
        AsyncHelper.StartCoroutine(FadeVibration(amount, endAmount, leftWeight, rightWeight, ltWeight, rtWeight, duration));
    }

    static IEnumerator FadeVibration(float from, float to, float left, float right, float lt, float rt, float seconds)
    {
        float t = 0f;
        // The level is interpolated by elapsed unscaled time. For example, from 1 to 0 over 2 s
        // gives 0.75 at t = 0.5. A duration of 0 or less skips the loop, and vibration is always
        // stopped at the end.
        while (t < seconds)
        {
            t += Time.unscaledDeltaTime;
            float amt = Mathf.Lerp(from, to, t / seconds);
            ControllerVibrate(amt, left, right, lt, rt);
            yield return null;
        }
        StopVibration();
    }
    [CommandCategory("General")]
    public static void EngageLetterbox(bool enable = true)
    {
        Letterbox.main.Enable(enable);
    }

    [CommandCategory("General")]
    public static void SetObjectPosition(Transform obj, Transform locator, bool rotation)
    {
        // Position is always copied; rotation only when rotation is true. Both use the transforms'
        // world values.
        obj.transform.position = locator.position;
        if (rotation)
            obj.transform.rotation = locator.rotation;
    }

    [CommandCategory("Social")]
    public static void SetAchievement(string key)
    {
        // Reports full progress only after authentication succeeds. A failed authentication ends
        // silently, and the report result is only logged.
        Social.Active.Authenticate(Social.localUser, success =>
        {
            if (success)
            {
                Social.Active.ReportProgress(key, 100.0f, s =>
                {
                    Debug.Log("Achievment '" + key + "' success? " + s);
                });
            }
        });
    }

    [AlwaysActive, HideNextLastPorts]
    [HideParamPort("value")]
    [NodeWidth(160)]
    [CommandCategory("Literal Values")]
    public static int Integer(int value)
    {
        // The literal value nodes return their input unchanged, providing constants to the graph.
        return value;
    }

    [AlwaysActive, HideNextLastPorts]
    [HideParamPort("value")]
    [NodeWidth(160)]
    [CommandCategory("Literal Values")]
    public static float Float(float value)
    {
        return value;
    }
    [AlwaysActive, HideNextLastPorts]
    [HideParamPort("value")]
    [NodeWidth(160)]
    [CommandCategory("Literal Values")]
    public static string String(string value)
    {
        return value;
    }

    [AlwaysActive, HideNextLastPorts]
    [HideParamPort("value")]
    [NodeWidth(160)]
    [CommandCategory("Literal Values")]
    public static bool Flag(bool value)
    {
        return value;
    }

    [CommandCategory("Objects")]
    public static void EnableCollider(Collider collider, bool on)
    {
        collider.enabled = on;
    }

    [CommandCategory("Objects")]
    public static void FadeObject(SpriteRenderer sprite, float alpha, float time)
    {
        sprite.Fade(alpha, time);
    }

    [CommandCategory("Objects")]
    public static void FadeUIObject(Graphic graphic, float alpha, float duration = .5f)
    {
        // ignoreTimeScale is false, so the fade uses scaled time and stops while timeScale is 0.
        graphic.CrossFadeAlpha(alpha, duration, false);
    }

    [CommandCategory("Objects")]
    public static void ActivateObject(GameObject obj, bool active = true)
    {
        if (obj == null)
        {
            Debug.LogError("Object in ActivateObject was null!");
            return;
        }
        obj.SetActive(active);
    }

    [HideNextLastPorts, CommandCategory("Objects")]
    public static bool IsObjectActive(GameObject obj)
    {
        // activeSelf reflects the object's own flag, so it can be true while a parent is inactive.
        return obj.activeSelf;
    }

    [CommandCategory("Objects")]
    public static IEnumerator FadeGlowingObject(GlowingObject obj, float intensity, float duration)
    {
        // Progress advances by deltaTime over duration each frame. Lerp clamps past 1, so the last
        // frame lands on the target. For example, duration 2 at 0.5 s per frame finishes in 4
        // frames.
        float startInten = obj.intensity;
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            obj.intensity = Mathf.Lerp(startInten, intensity, t);
            yield return null;
        }
    }

    [CommandCategory("Particles")]
    public static void PlayParticle(ParticleSystem particle)
    {
        particle.Play();
    }

    [CommandCategory("Particles")]
    public static IEnumerator FadeParticle(FadeParticle particle, float targetPercent = 1f, float time = 1f)
    {
        yield return AsyncHelper.StartCoroutine(particle.FadeEmission(targetPercent, time));
    }

    [CommandCategory("Particles")]
    public static void StopParticle(ParticleSystem particle)
    {
        particle.Stop();
    }

    [AlwaysActive, HideNextLastPorts]
    [ParameterClassType("key", typeof(GlobalVariableIntParameter))]
    [CommandCategory("Variables")]
    public static int GetInteger(GameVariableBank bank, IntegerGameVariable variable)
    {
        // The bank entry is found by the variable's name, and its id is used with the game
        // instance's variable store.
        return GameInstance.current.variables.GetNumber(bank, bank.GetEntryByName(variable.name).id);
    }

    [AlwaysActive, HideNextLastPorts]
    [ParameterClassType("key", typeof(GlobalVariableFloatParameter))]
    [CommandCategory("Variables")]
    public static float GetFloat(string key)
    {
        // Float and string values, and IncrementInteger, use GlobalVariableManager keyed by
        // string. Integer and flag values use the bank-based store on GameInstance.current.
        return GlobalVariableManager.main.GetFloat(key);
    }
    [AlwaysActive, HideNextLastPorts]
    [ParameterClassType("key", typeof(GlobalVariableBoolParameter))]
    [CommandCategory("Variables")]
    public static bool GetFlag(GameVariableBank bank, BooleanGameVariable variable)
    {
        // A name missing from the bank logs an error and returns false instead of reading a value.
        GameVariableEntry entry = bank.GetEntryByName(variable.name);
        if (entry != null)
        {
            return GameInstance.current.variables.GetState(bank, entry.id);
        }
        else
        {
            Debug.LogError("Could not find variable " + variable.name + " in bank " + bank.name + "!");
            return false;
        }
    }
    [AlwaysActive, HideNextLastPorts]
    [ParameterClassType("key", typeof(GlobalVariableStringParameter))]
    [CommandCategory("Variables")]
    public static string GetString(string key)
    {
        return GlobalVariableManager.main.GetString(key);
    }

    [CommandCategory("Variables")]
    [ParameterClassType("key", typeof(GlobalVariableIntParameter))]
    public static void SetInteger(GameVariableBank bank, IntegerGameVariable variable, int value)
    {
        // Resolves the entry id by name, the same way GetInteger does, before writing.
        GameInstance.current.variables.SetNumber(bank, bank.GetEntryByName(variable.name).id, value);
    }

    [CommandCategory("Variables")]
    [ParameterClassType("key", typeof(GlobalVariableFloatParameter))]
    public static void SetFloat(string key, float value)
    {
        GlobalVariableManager.main.SetFloat(key, value);
    }

    [CommandCategory("Variables")]
    [ParameterClassType("key", typeof(GlobalVariableBoolParameter))]
    public static void SetFlag(GameVariableBank bank, BooleanGameVariable variable, bool value = true)
    {
        // value defaults to true, so a plain SetFlag sets the flag.
        GameInstance.current.variables.SetState(bank, bank.GetEntryByName(variable.name).id, value);
    }

    [CommandCategory("Variables")]
    [ParameterClassType("key", typeof(GlobalVariableStringParameter))]
    public static void SetString(string key, string value)
    {
        GlobalVariableManager.main.SetString(key, value);
    }

    [CommandCategory("Variables")]
    [ParameterClassType("key", typeof(GlobalVariableIntParameter))]
    public static void IncrementInteger(string key, int increment = 1)
    {
        // Reads the current integer, adds the increment, and writes it back. With increment 1 and
        // a stored 4, the result is 5.
        GlobalVariableManager.main.SetInt(key, GlobalVariableManager.main.GetInt(key) + increment);
    }

    [AlwaysActive, HideNextLastPorts]
    [ParameterClassType("key", typeof(GlobalVariableStringParameter))]
    [CommandCategory("Variables")]
    public static bool GetStringEqual(string key, string comparison)
    {
        // Ordinal string equality, so the comparison is case-sensitive.
        return GlobalVariableManager.main.GetString(key) == comparison;
    }
}
