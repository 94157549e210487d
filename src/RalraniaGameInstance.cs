/*
 * Runs one chapter on screen for the script commands. It owns a RalraniaShotManager that fetches
 * and shows shots by ID and keeps a made list of every object created here, so End can destroy
 * them all at once. Lines go to the current shot's speech bubble, and choices become generated
 * buttons. Transitions are short timer coroutines that callers can wait on. The constructor makes
 * the newest instance the static current, and End clears it only if this instance is still
 * current. The bust settings are stored in fields for other code to read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NightTools.Core;
using NightTools.Core.GameInstancing;
using NightTools.NightDraft;
using NightTools.NightDraft.Interactive;
using NightTools.Variables;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A played chapter: its shots, lines, choices and the scene state the script commands set.
/// </summary>
public class RalraniaGameInstance : GameInstance
{
    public bool disableAutoSave;
    public string savedEnvironmentHint;
    public Sprite bustBGImage;
    public bool bustShowFog;
    public RalraniaBustOverrides bustOverrides;
    /// <summary>
    /// Counts non-Cut transitions still running. Each Transition coroutine holds it up for half a
    /// second, and WaitForShotTransition waits until it is back to zero.
    /// </summary>
    private int _transitions;
    /// <summary>
    /// Made on the first PlaySFX and reused after that. Its object goes into shotManager.made, so
    /// End destroys it, and the next PlaySFX then makes a new one.
    /// </summary>
    private AudioSource _sfx;

    /// <summary>
    /// The new modifier hides GameInstance.current, so code typed against the base class reads the
    /// base property instead. The constructor here sets only this one.
    /// </summary>
    public static new RalraniaGameInstance current { get; private set; }
    public RalraniaChapter currentChapter { get; private set; }
    public RalraniaAchievementManager achievementsManager { get; private set; }
    public RalraniaShotManager shotManager { get; private set; }

    public RalraniaGameInstance(RalraniaChapter chapter, RalraniaAchievementManager achievements, GameVariableStore variables)
        : base(variables)
    {
        // A new instance replaces any earlier one as current without ending it, so objects the old
        // one made stay until its own End runs.
        current = this;
        this.currentChapter = chapter;
        this.achievementsManager = achievements;
        this.shotManager = new RalraniaShotManager();
    }

    /// <summary>Loads the shot at once; the routine returned is already finished.</summary>
    public IEnumerator PreloadShot(string shotID)
    {
        this.shotManager.Get(shotID);
        return new object[0].GetEnumerator();
    }

    public void ShowShot(string shotID, RalraniaShotTransitionType transition)
    {
        this.ShowShot(this.shotManager.Get(shotID), transition);
    }

    public void ShowShot(RalraniaShot shot, RalraniaShotTransitionType transition)
    {
        // The shot is shown at once for every transition type. A non-Cut type only starts the
        // half-second timer that WaitForShotTransition observes.
        this.shotManager.Show(shot);
        if (transition != RalraniaShotTransitionType.Cut)
        {
            AsyncHelper.StartCoroutine(this.Transition(), "game");
        }
    }

    private IEnumerator Transition()
    {
        this._transitions++;
        yield return new WaitForSeconds(0.5f);
        this._transitions--;
    }

    /// <summary>
    /// Waits waitTime seconds first, then one frame at a time until no transition is running.
    /// Example: a transition starts at time 0 and waitTime is 0.2, so the caller keeps waiting
    /// until about 0.5 s.
    /// </summary>
    public IEnumerator WaitForShotTransition(float waitTime = 0f)
    {
        yield return new WaitForSeconds(waitTime);
        while (this._transitions > 0)
        {
            yield return null;
        }
    }

    /// <summary>The journal scene's page, or its title page, becomes the current shot.</summary>
    public void ShowJournalShot(bool titleVariant)
    {
        this.shotManager.Show(titleVariant ? JournalCamera.Instance.TitlePage : JournalCamera.Instance.Page);
    }

    public IEnumerator LoadJournalScene()
    {
        // An additive load keeps the chapter's scene and its shots in place. Yielding the
        // operation makes the routine end only when the load completes.
        yield return SceneManager.LoadSceneAsync("JournalScene", LoadSceneMode.Additive);
    }

    public void SetBackgroundSprite(Sprite sprite, bool fade)
    {
        // Without a current shot the sprite is dropped, not kept for a later shot.
        if (this.shotManager.currentShot)
        {
            this.shotManager.currentShot.Background.sprite = sprite;
        }
    }

    /// <summary>The character's speaker is drawn in front of the others; an unknown character changes nothing.</summary>
    public void SetForegroundCharacter(string characterID)
    {
        var speaker = SpeakerFinder.main.Find(characterID);
        if (speaker)
        {
            speaker.transform.SetAsLastSibling();
        }
    }

    public void SetFogState(bool on)
    {
        if (this.shotManager.currentShot)
        {
            this.shotManager.currentShot.Fog.SetActive(on);
        }
    }

    /// <summary>
    /// These three setters only store values; nothing in this class reads the bust fields back.
    /// </summary>
    public void SetBustBackground(Sprite sprite, bool fade)
    {
        this.bustBGImage = sprite;
    }

    public void SetBustFog(bool on)
    {
        this.bustShowFog = on;
    }

    public void SetBustOverrides(RalraniaBustOverrides overrides)
    {
        this.bustOverrides = overrides;
    }

    public void PlaySFX(AudioClip clip, float volume)
    {
        if (!this._sfx)
        {
            // Registered in made so End destroys the SFX object together with the chapter's other
            // objects.
            var source = new GameObject("SFX");
            this.shotManager.made.Add(source);
            this._sfx = source.AddComponent<AudioSource>();
        }
        this._sfx.volume = volume;
        this._sfx.PlayOneShot(clip);
    }

    public void EndConversation()
    {
        // Hiding only deactivates the bubble. The pending onComplete of the shown line is not
        // called.
        if (this.shotManager.currentShot)
        {
            this.shotManager.currentShot.HideCurrentBubble();
        }
    }

    public void TriggerPuzzleStarted(string puzzleID)
    {
        LogEvent("puzzle_started", puzzleID);
    }

    public void TriggerPuzzleEnded(string puzzleID)
    {
        LogEvent("puzzle_ended", puzzleID);
    }

    /// <summary>
    /// Events are dropped when RalraniaGameController.tempMain is not set. Each event carries the
    /// ID under the key puzzle_id.
    /// </summary>
    private static void LogEvent(string eventName, string puzzleID)
    {
        var controller = RalraniaGameController.tempMain;
        if (controller)
        {
            controller.appEventLogger.LogEvent(eventName, new Dictionary<string, object> { { "puzzle_id", puzzleID } });
        }
    }

    /// <summary>Shows the line in the current shot's bubble (the scene's first shot if none); onComplete runs on tap, or at once for a line without data.</summary>
    public void PlayLine(NightDraftLineData line, Action onComplete)
    {
        // A null line completes synchronously, so the caller's onComplete runs before PlayLine
        // returns.
        if (line == null)
        {
            onComplete();
            return;
        }
        if (!this.shotManager.currentShot)
        {
            // With no current shot, FindObjectOfType supplies some active RalraniaShot from the
            // loaded scenes, or null when there is none.
            this.shotManager.Show(GameObject.FindObjectOfType<RalraniaShot>());
        }
        var shot = this.shotManager.currentShot;
        if (shot)
        {
            shot.ShowLine(line.character, line.text, onComplete);
        }
        else
        {
            // Logging and completing anyway keeps the script moving even when no shot exists.
            Debug.LogWarning("No shot to show the line: " + line.text);
            onComplete();
        }
    }

    public void ShowMainCharacter()
    {
        if (this.shotManager.currentShot)
        {
            this.shotManager.currentShot.gameObject.SetActive(true);
        }
    }

    /// <summary>One button per option ("Option0", ...); the tapped one is the selection.</summary>
    public InteractiveChoiceInstance InitiateChoice(InteractiveChoice choice)
    {
        // The instance is shared by every option's listener. The first tap selects an option and
        // destroys the whole Choices root, buttons included.
        var instance = new InteractiveChoiceInstance();
        var root = new GameObject("Choices");
        // Adding root to made means End also removes choices that were never answered.
        this.shotManager.made.Add(root);
        for (int i = 0; i < choice.options.Count; i++)
        {
            // index copies i for each loop pass. The for loop shares one i, so with three options
            // every listener capturing i would select 3.
            int index = i;
            var option = new GameObject("Option" + i);
            // Passing false keeps the option's local transform rather than preserving its world
            // position.
            option.transform.SetParent(root.transform, false);
            option.AddComponent<Text>().text = choice.options[i];
            option.AddComponent<Button>().onClick.AddListener(() =>
            {
                instance.Select(index);
                GameObject.Destroy(root);
            });
        }
        return instance;
    }

    public void RecordChoice(string scriptName, int choiceID, int selectedOptionID)
    {
        var controller = RalraniaGameController.tempMain;
        if (controller)
        {
            // Stored as scriptName:choiceID:selectedOptionID, for example "intro:2:1". Nothing is
            // recorded without a controller, and a repeated choice is appended again.
            controller.saveData.choices.Add(scriptName + ":" + choiceID + ":" + selectedOptionID);
        }
    }

    /// <summary>Destroys the shots and objects this instance made; there is no current instance after.</summary>
    public void End()
    {
        foreach (var made in this.shotManager.made)
        {
            // Objects already destroyed test as false and are skipped.
            if (made)
            {
                GameObject.Destroy(made);
            }
        }
        // An older instance that ends after a newer one took over leaves current alone.
        if (current == this)
        {
            current = null;
            GameInstance.current = null;
        }
    }
}
