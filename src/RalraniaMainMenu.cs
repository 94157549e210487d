/*
 * Drives the main menu. While the episode list downloads, a slider animates back and forth. When
 * the list arrives, the menu builds episode selectors, coming-soon banners and the locked-chapter
 * area, picks the chapter for the next-chapter banner, and locks chapters the progression has not
 * passed or activated. Awake must run before Setup, since it creates the overlay stack and starts
 * the waiting animation; Setup supplies progression and achievement state and requests the list.
 * Synopsis, store, settings and confirmation overlays are instantiated from prefabs and handed to
 * the UIOverlayMenuStack, and a synopsis Play ends in the onPlayEpisode event.
 */
#region Usings
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;
#endregion

public class RalraniaMainMenu : MonoBehaviour
{
    #region Delegates
    /// <summary>
    /// Initialized with an empty delegate, so invoking it from a synopsis Play callback never hits
    /// null.
    /// </summary>
    public event System.Action<RalraniaChapterPlayData> onPlayEpisode = delegate {};
    #endregion

    #region Publics
	public NextChapterInfo NextChapter;

    [Header("Prefab References")]
    public UIEpisodeSelector EpisodeSelectorPrefab;
    /// <summary>
    /// Filled by BuildEpisodeList and walked by ActivateUnlockedEpisodes to set lock states.
    /// </summary>
    private List<UIEpisodeSelector> _episodeSelectors = new List<UIEpisodeSelector>();
    public UISynopsisOverlay SynopsisOverlayPrefab;
    public UISettingsOverlay SettingsOverlayPrefab;
    public UIStoreOverlay StoreOverlayPrefab;
    public UIConfirmationOverlay ConfirmationOverlayPrefab;
    public UIAchievementModeOverlay AchievementModeOverlayPrefab;
    public UITextDisplayOverlay TextDisplayOverlayPrefab;

    [Header("Internal References")]
    public RectTransform EpisodeParent;
	public RectTransform PanelTransform;
    private NightTools.Progression.ProgressionManager _latestProgressState;
    private RalraniaAchievementManager _achievementManager;
	public Button SettingsButton;
    public UINextChapterSelector NextChapterSelector; 
	public UIComingSoonBanner ComingSoonBannerPrototype;
    List<UIComingSoonBanner> _comingSoonBanners = new List<UIComingSoonBanner>();
    public UILockedChapterArea LockedChapterArea;
	public RectTransform MainParent;
    public Slider EpisodeListProgress;
    public UITicketCounter TicketCounter;
    public AudioSource MusicSource;
    #endregion

    #region Unity Methods
	protected void Awake ()
	{
        if (TicketCounter)
        {
            // Tapping the ticket counter opens the store, or returns the store overlay already
            // open.
            TicketCounter.Init(() =>
                {
                    ShowStoreOverlay();
                });
        }
		SettingsButton.onClick.AddListener(ShowSettingsOverlay);
        // Added at runtime; every Show method depends on it, so it must exist before any of them
        // is called.
        _overlayStack = this.gameObject.AddComponent<UIOverlayMenuStack>();
        // Stays hidden until the episode list arrives in Setup's completion callback.
        MainParent.gameObject.SetActive(false);
        EpisodeListProgress.gameObject.SetActive(true);

        StartCoroutine(EpisodeListWaitingRoutine());
    }

    DG.Tweening.Sequence _episodeListWaitingSequence;
    bool _hasEpisodeListProgress;
    /// <summary>
    /// Each pass plays one 0.8-second cycle: the slider fills left to right from 0 to 1 over 0.4s,
    /// then its direction flips and the value falls back to 0 over 0.4s. The flag is checked only
    /// after a cycle ends. Killing the sequence in SetEpisodeListDownloadProgress also releases
    /// WaitForCompletion, so the loop stops.
    /// </summary>
    IEnumerator EpisodeListWaitingRoutine()
    {
        while (!_hasEpisodeListProgress)
        {
            _episodeListWaitingSequence = DOTween.Sequence();
            _episodeListWaitingSequence.AppendCallback(() =>
            {
                EpisodeListProgress.SetDirection(Slider.Direction.LeftToRight, true);
            });
            _episodeListWaitingSequence.Append(DOVirtual.Float(0.0f, 1.0f, 0.4f, (x) =>
            {
                EpisodeListProgress.value = x;
            }).SetEase(Ease.Linear));

            _episodeListWaitingSequence.AppendCallback(() =>
            {
                EpisodeListProgress.SetDirection(Slider.Direction.RightToLeft, true);
            });
            _episodeListWaitingSequence.Append(DOVirtual.Float(1.0f, 0.0f, 0.4f, (x) =>
            {
                EpisodeListProgress.value = x;
            }).SetEase(Ease.Linear));

            yield return _episodeListWaitingSequence.WaitForCompletion();
        }
    }

    /// <summary>
    /// The first progress report kills the waiting animation, restores left-to-right direction and
    /// sets the flag that ends the loop; later reports only move the value.
    /// </summary>
    public void SetEpisodeListDownloadProgress(float progress)
    {
        if (_episodeListWaitingSequence != null)
            _episodeListWaitingSequence.Kill();
        EpisodeListProgress.SetDirection(Slider.Direction.LeftToRight, true);
        _hasEpisodeListProgress = true;
        EpisodeListProgress.value = progress;
    }
    #region BuildEpisodeList
    void BuildEpisodeList(RalraniaEpisodeList episodeList)
    {
        // Counts chapters, not episodes, across the whole list.
        int totalChaptersCreated = 0;
        foreach (var ep in episodeList)
        {
            var epObj = Instantiate(EpisodeSelectorPrefab).GetComponent<UIEpisodeSelector>();
            epObj.transform.SetParent(EpisodeParent, false);
            epObj.Init(ep, _achievementManager, OnChapterTapped);
            _episodeSelectors.Add(epObj);

            totalChaptersCreated += ep.Chapters.Count;
        }
        foreach (var c in episodeList.ComingSoonBanners)
        {
            var banner = Instantiate(ComingSoonBannerPrototype).GetComponent<UIComingSoonBanner>();
            // Clones go under the prototype's own parent; the prototype is hidden afterwards, so
            // only the clones show.
            banner.transform.SetParent(ComingSoonBannerPrototype.transform.parent, false);
            banner.Init(c);
            _comingSoonBanners.Add(banner);
        }
        ComingSoonBannerPrototype.gameObject.SetActive(false);
        // Example: MinEpisodesToShow 10 and episodes with 2, 3 and 1 chapters give 6 chapters, so
        // Init receives 4 and 7, the second being one past the chapter count.
        LockedChapterArea.Init(episodeList.MinEpisodesToShow - totalChaptersCreated, totalChaptersCreated+1);
    }
    void SetBannerChapter(RalraniaEpisodeList episodeList, int episodeIndex, int chapterIndex, bool isInProgress)
    {
        // Clamps both indices down to the last valid entry. With 3 episodes, an episodeIndex of 5
        // becomes 2; if that episode has 4 chapters, a chapterIndex of 7 becomes 3. Indices are
        // never raised, so they must not be negative.
        episodeIndex = System.Math.Min(episodeList.Episodes.Count-1, episodeIndex);
        chapterIndex = System.Math.Min(episodeList.Episodes[episodeIndex].Chapters.Count-1, chapterIndex);
        var latestPlayData = new RalraniaChapterPlayData()
		{
			episodeIndex = episodeIndex,
			chapterIndex = chapterIndex,
			episodeObject = episodeList.Episodes[episodeIndex],
			chapterObject = episodeList.Episodes[episodeIndex].Chapters[chapterIndex],
			isResuming = isInProgress,
		};
        NextChapterSelector.Init(latestPlayData, OnChapterTapped);
    }
    void ActivateUnlockedEpisodes()
    {
        foreach (var ep in _episodeSelectors)
        {
            foreach (var button in ep.chapterSelectors)
            {
                // A chapter button is unlocked once its progress node is passed or active; this
                // call passes true as the second argument, while IsChapterUnlocked passes false.
                button.IsLocked = !_latestProgressState.IsProgressNodePassedOrActive(button.Chapter.chapterNode, true);
            }
        }
    }
    #endregion
    #endregion

    UISynopsisOverlay ShowChapterSynopsisOverlay(RalraniaChapterPlayData playData, System.Action<RalraniaChapterPlayData> onPlay)
    {
		var synopsis = Instantiate(SynopsisOverlayPrefab);
		// The Play callback closes over playData, so onPlay receives the same chapter the overlay
		// shows.
		synopsis.Init(playData, playData.isLocked, ()=>{onPlay(playData);});
        _overlayStack.ShowOverlayMenu(synopsis);
		var gc =NightTools.Core.GameInstancing.GameManager.main.gameController as RalraniaGameController;
		// chapter_num joins the episode and chapter indices with a dash; for example, episode 2
		// and chapter 0 give "2-0".
		gc.appEventLogger.LogEvent("chapter_clicked", new Dictionary<string, object>{
			{"chapter", playData.chapterObject.FullTitle},
			{"chapter_num", playData.episodeIndex.ToString()+"-"+playData.chapterIndex.ToString()},
		});
		return synopsis;
    }

    public void OnChapterTapped(RalraniaChapterPlayData chapterPlayData)
    {
        // Passes the event itself, so Play on the synopsis raises onPlayEpisode for this chapter.
        ShowChapterSynopsisOverlay(chapterPlayData, this.onPlayEpisode);
	}

    public void OnTicketTapped()
    {
    }

    UIOverlayMenuStack _overlayStack;

    public UIStoreOverlay ShowStoreOverlay()
    {
        // Keeps a single store overlay: if one is already showing it is returned, and open_store
        // is logged only when a new one is pushed.
        if (!_overlayStack.IsShowingOverlay<UIStoreOverlay>())
        {
            var store = Instantiate(StoreOverlayPrefab);
            _overlayStack.PushOverlayMenu(store);
            var gc = NightTools.Core.GameInstancing.GameManager.main.gameController as RalraniaGameController;
            gc.appEventLogger.LogEvent("open_store", new Dictionary<string, object>{
                {"opened_from", "main_menu"}
            });
            return store;
        }
        else
        {
            return _overlayStack.GetOverlayOfType<UIStoreOverlay>() as UIStoreOverlay;
        }
    }

    public UITextDisplayOverlay ShowTextOverlay()
    {
        // Same single-instance rule as the store, without logging.
        if (!_overlayStack.IsShowingOverlay<UITextDisplayOverlay>())
        {
            var text = Instantiate(TextDisplayOverlayPrefab);
            _overlayStack.PushOverlayMenu(text);
            return text;
        }
        else
        {
            return _overlayStack.GetOverlayOfType<UITextDisplayOverlay>() as UITextDisplayOverlay;
        }
    }

    public UIConfirmationOverlay ShowConfirmationOverlay(string title, string message, string yesButton, string noButton, System.Action onYesSelectedCallback, System.Action onNoSelectedCallback = null)
    {
        // Unlike the store and text overlays, each confirmation call pushes a new overlay even if
        // one is already showing.
        var confirm = Instantiate(ConfirmationOverlayPrefab);
        confirm.Init(title, message, yesButton, noButton, onYesSelectedCallback, onNoSelectedCallback);
        _overlayStack.PushOverlayMenu(confirm);
        return confirm;
    }
    
    public UIConfirmationOverlay ShowConfirmationOverlay(string title, string message, System.Action onYesSelectedCallback, System.Action onNoSelectedCallback = null)
    {
        var confirm = Instantiate(ConfirmationOverlayPrefab);
        confirm.Init(title, message, onYesSelectedCallback, onNoSelectedCallback);
        _overlayStack.PushOverlayMenu(confirm);
        return confirm;
    }

    public UIConfirmationOverlay ShowDialogueOverlay(string title, string message, string OkButton, System.Action onOkCallback)
    {
        // Reuses the confirmation prefab through its single-button Init.
        var dialogue = Instantiate(ConfirmationOverlayPrefab);
        dialogue.Init(title, message, OkButton, onOkCallback);
        _overlayStack.PushOverlayMenu(dialogue);
        return dialogue;
    }

    public UIAchievementModeOverlay ShowAchievementModeOverlay(System.Action onPlaySelectedCallback, System.Action onCancelSelectedCallback = null)
    {
        var achieveOverlay = Instantiate(AchievementModeOverlayPrefab);
        achieveOverlay.Init(onPlaySelectedCallback, onCancelSelectedCallback);
        _overlayStack.PushOverlayMenu(achieveOverlay);
        return achieveOverlay;
    }

    public void Setup(NightTools.Progression.ProgressionManager progression, RalraniaAchievementManager achievements, int nextEpisodeIndex, int nextChapterIndex, int episodeInProgress, int chapterInProgress)
    {
        _latestProgressState = progression;
        _achievementManager = achievements;
        // Hidden until the completion callback below reveals it, even if an earlier Setup had
        // shown it.
        MainParent.gameObject.SetActive(false);
        MainEpisodeList.Request(
            (episodeList) =>
            {
                MainParent.gameObject.SetActive(true);
                EpisodeListProgress.gameObject.SetActive(false);
                BuildEpisodeList(episodeList);
                // The in-progress chapter takes the banner, marked as resuming, only when both
                // indices are non-negative; otherwise the next chapter is shown.
                if (episodeInProgress >= 0 && chapterInProgress >= 0)
                {
                    SetBannerChapter(episodeList, episodeInProgress, chapterInProgress, true);
                }
                else
                {
                    SetBannerChapter(episodeList, nextEpisodeIndex, nextChapterIndex, false);
                }
                // Must follow BuildEpisodeList, because it walks the selectors that call creates.
                ActivateUnlockedEpisodes();
            }, (progress) =>
            {
                SetEpisodeListDownloadProgress(progress);
            });
        // Clearing first leaves the quit prompt as the only registered back action after Setup.
        BackButtonManager.Instance.ClearAllActions();
        BackButtonManager.Instance.PushAction(this, QuitConfirmation);
    }

    void QuitConfirmation()
    {
        ShowConfirmationOverlay("EXIT GAME", "Do you want to exit The Mummy Dark Universe Stories?",
            ()=>{Application.Quit();}, null);
    }

    void ShowSettingsOverlay()
    {
        if (TicketCounter != null)
        {
            TicketCounter.Hide();
        }
        var settings = Instantiate(SettingsOverlayPrefab);
        // The ticket counter is hidden while settings are open and shown again when the settings
        // overlay hides itself.
        settings.OnMenuHideSelf += () =>
            {
                if (TicketCounter != null)
                {
                    TicketCounter.Show();
                }
            };
        _overlayStack.ShowOverlayMenu(settings);
    }

    #region Debug
    public void ClearSaveAndRestart()
    {
		// Deletes saves through RalraniaGameController.tempMain.
		RalraniaGameController.tempMain.DeleteSaves();
    }
    #endregion

    public bool IsChapterUnlocked(RalraniaChapter chapter)
    {
        // Returns false and logs an error when Setup has not yet supplied a progression state.
        if (_latestProgressState != null)
        {
            return _latestProgressState.IsProgressNodePassedOrActive(chapter.chapterNode, false);
        }
        else
        {
            Debug.LogError("Progress State was not specified in RalraniaMainMenu.");
            return false;
        }
    }
}
