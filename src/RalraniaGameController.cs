/*
 * Wires the save to the game's managers, keeps the save file in step with play, and moves between
 * the main menu and chapter scenes. The menu's play event calls StartChapter, which loads the
 * chapter scene additively. EndChapter marks the chapter passed, unloads its scene and rebuilds
 * the menu. Chapter order and the active chapter are recomputed each time the menu gets the
 * episode list.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using NightTools.Core;
using NightTools.Core.GameInstancing;
using NightTools.Progression;
using Ralrania;
using Ralrania.PlayFabInterface;
using Ralrania.Purchasing;

/// <summary>
/// The game's start on the GameManager object: loads the save, logs in to the backend, shows the
/// main menu and plays the chapters it starts.
/// </summary>
public class RalraniaGameController : GameController
{
    /// <summary>
    /// Set in Awake; with more than one controller the last to wake wins.
    /// </summary>
    public static RalraniaGameController tempMain;

    public RalraniaMainMenu MainMenuPrefab;

    public RalraniaAudioManager audioManager = new RalraniaAudioManager();
    public AppEventLogger appEventLogger = new AppEventLogger();
    public PlayFabManager playFabManager = new PlayFabManager();
    public PurchasingManager purchasingManager = new PurchasingManager();
    public RalraniaGameInstance mainRalraniaInstance;
    public RalraniaMainSaveData saveData;
    public ProgressionManager progression;
    public RalraniaUnlockedChapters UnlockedChapters;
    public RalraniaAchievementManager achievementManager;

    private RalraniaMainMenu _menu;
    private RalraniaChapter _chapter;

    /// <summary>
    /// One JSON file in the app's persistent data folder.
    /// </summary>
    private static string SavePath
    {
        get { return Application.persistentDataPath + "/save.json"; }
    }

    private void Awake()
    {
        tempMain = this;
    }

    private void Start()
    {
        // SetupMenu reads progression and the save's indexes, so Load must run first.
        Load();
        playFabManager.Login(null);
        SetupMenu();
    }

    // The progression, unlocks, achievements and global variables work on the save's own lists; chapters play on its variables.
    private void Load()
    {
        // A missing file starts a fresh save; a present file is parsed whole, replacing any
        // earlier saveData.
        saveData = File.Exists(SavePath) ? JsonUtility.FromJson<RalraniaMainSaveData>(File.ReadAllText(SavePath)) : new RalraniaMainSaveData();
        progression = new ProgressionManager { passed = saveData.passedChapters };
        UnlockedChapters = new RalraniaUnlockedChapters { ids = saveData.unlockedChapters };
        achievementManager = new RalraniaAchievementManager { ids = saveData.achievements };
        GlobalVariableManager.main = saveData.globalVariables;
    }

    public void Save(Action<bool> onComplete)
    {
        // Any exception while writing is logged and reported as false; onComplete may be null.
        bool success = true;
        try
        {
            File.WriteAllText(SavePath, JsonUtility.ToJson(saveData));
        }
        catch (Exception e)
        {
            Debug.LogError("Save failed: " + e.Message);
            success = false;
        }
        ActionHelper.FireAction(onComplete, success);
    }

    public void DeleteSaves()
    {
        // Load then finds no file and starts fresh, the reload callbacks run, and the menu is
        // rebuilt on the new state.
        File.Delete(SavePath);
        Load();
        RalraniaGameReloader.HardReload();
        SetupMenu();
    }

    public uint GetTicketsRequiredToStartChapter(RalraniaChapter chapter)
    {
        // Unlocked or passed chapters are free; otherwise the first-play price applies, e.g. 3
        // tickets for a new chapter priced 3.
        bool free = UnlockedChapters.IsUnlocked(chapter.id) || progression.IsProgressNodePassedOrActive(chapter.chapterNode, false);
        return free ? 0 : chapter.Price.FirstPlayTicketPrice;
    }

    public void StartChapter(RalraniaChapterPlayData playData)
    {
        _chapter = playData.chapterObject;
        mainRalraniaInstance = new RalraniaGameInstance(_chapter, achievementManager, saveData.variables);
        saveData.episodeInProgress = playData.episodeIndex;
        saveData.chapterInProgress = playData.chapterIndex;
        // Saved before the scene loads, so the in-progress indexes are on disk during play.
        Save(null);
        BackButtonManager.Instance.ClearAllActions();
        _menu.gameObject.SetActive(false);
        // Chapter scenes are named after their bundle: e1c1, e1c2, ...
        SceneManager.LoadSceneAsync(_chapter.bundle.ToString(), LoadSceneMode.Additive);
    }

    public void EndChapter()
    {
        // A call with no chapter running, including a repeated call, does nothing.
        if (mainRalraniaInstance == null)
        {
            return;
        }
        // Passing the chapter writes to the save's own list, so the Save below stores it.
        progression.PassNode(_chapter.chapterNode);
        // -1 in both marks no chapter in progress.
        saveData.episodeInProgress = saveData.chapterInProgress = -1;
        if (!mainRalraniaInstance.disableAutoSave)
        {
            Save(null);
        }
        SceneManager.UnloadSceneAsync(_chapter.bundle.ToString());
        mainRalraniaInstance.End();
        mainRalraniaInstance = null;
        // The chapter faded to black on its way out.
        AsyncHelper.StartCoroutine(ColorCard.FadeToPicture(0.5f, 0f));
        SetupMenu();
    }

    // Setup needs the next chapter's indexes, so the chapter order is taken from the list first.
    private void SetupMenu()
    {
        if (_menu)
        {
            // Only one menu at a time: the old one is destroyed before the new one is made.
            Destroy(_menu.gameObject);
        }
        var menu = _menu = Instantiate(MainMenuPrefab);
        menu.onPlayEpisode += StartChapter;
        // Episodes [[a, b], [c]] with a passed give order a, b, c, active b, and episode 0,
        // chapter 1.
        MainEpisodeList.Request(list =>
        {
            progression.SetOrder(list.Episodes.SelectMany(e => e.Chapters).Select(c => c.id));
            // With every chapter passed the menu clamps these to the last chapter.
            int episode = int.MaxValue, chapter = int.MaxValue;
            for (int e = 0; e < list.Episodes.Count; e++)
            {
                int c = list.Episodes[e].Chapters.FindIndex(ch => progression.activeNode != null && ch.id == progression.activeNode.id);
                if (c >= 0)
                {
                    episode = e;
                    chapter = c;
                }
            }
            // The local menu is checked, not _menu: if the menu was destroyed before the list
            // arrived, Unity's check is false and this late answer is dropped.
            if (menu)
            {
                menu.Setup(progression, achievementManager, episode, chapter, saveData.episodeInProgress, saveData.chapterInProgress);
            }
        }, menu.SetEpisodeListDownloadProgress);
    }
}
