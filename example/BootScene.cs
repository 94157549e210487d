using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using NightTools.AssetBundleManagement;
using NightTools.Core.GameInstancing;
using NightTools.NightDraft;
using NightTools.Progression;
using Ralrania;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the game's saved boot scene, prefabs and chapter scenes would hold, built with the Unity stand-in's
/// scene-data calls. The tests build their scenes through it too.
/// </summary>
public static class BootScene
{
    public static RalraniaGameController Build(string odrUrl)
    {
        AssetBundleManifestSingleton.instance.OdrUrl = odrUrl.EndsWith("/") ? odrUrl : odrUrl + "/";
        RegisterResources();

        var controller = Host.Create<RalraniaGameController>("GameManager");
        controller.gameObject.AddComponent<GameManager>();
        // In the menu prefab all that the episode list fills, and the header, sits under MainParent: only the bar shows until the list arrives.
        var menu = controller.MainMenuPrefab;
        foreach (Component part in new Component[] { menu.EpisodeParent, menu.NextChapterSelector, menu.LockedChapterArea, menu.ComingSoonBannerPrototype, menu.SettingsButton, menu.TicketCounter })
        {
            part.transform.SetParent(menu.MainParent, false);
        }
        // In the store prefab the item list sits inside the standard (no season pass) contents, the countdown text in its panel.
        var store = controller.MainMenuPrefab.StoreOverlayPrefab;
        store.StoreItemParent.SetParent(store.StandardWindowContents, false);
        store.FreeTicketText.transform.SetParent(store.FreeTicketParent, false);

        var network = new GameObject("NetworkController");
        network.SetActive(false);
        SetField(network.AddComponent<RalraniaNetworkController>(), "_networkReachabilityInterval", 5f);
        network.SetActive(true);

        // The date check asks the bundle server for its Date header instead of outside hosts.
        var dateCheck = Host.Create<IncorrectDateTest>("DateCheck");
        dateCheck.urls = new[] { AssetBundleManifestSingleton.instance.OdrUrl };
        AddText(dateCheck.CorrectDateMessage, "The device date is correct.");
        dateCheck.CorrectDateMessage.SetActive(false);
        AddText(dateCheck.IncorrectDateMessage, "The device date is wrong: set it to buy tickets.");
        dateCheck.TimeDifferenceMessageText.text = "Device time {0}, server time {1}";
        dateCheck.TimeDifferenceMessageText.transform.SetParent(dateCheck.IncorrectDateMessage.transform, false);
        return controller;
    }

    /// <summary>
    /// The prefabs and scenes that the code loads by name.
    /// </summary>
    public static void RegisterResources()
    {
        var panelCamera = Host.CreatePrefab<RalraniaPanelCamera>("PanelCamera").gameObject;
        panelCamera.tag = "PanelCamera";
        Resources.Register("PanelCamera", panelCamera);
        Resources.Register("Achievement UI Canvas", Host.CreatePrefab<RalraniaAchievementMessage>("Achievement UI Canvas").gameObject);
        var bust = Shot(Host.CreatePrefab<RalraniaCharacterShot>("527758623"));
        bust.gameObject.AddComponent<Animator>();
        Resources.Register("527758623", bust.gameObject);
        var titleCard = Host.CreatePrefab<TitleCard>("TitleCard");
        var titleShot = titleCard.gameObject.AddComponent<RalraniaShot>();
        Host.Fill(titleShot);
        Shot(titleShot);
        titleCard.gameObject.AddComponent<Animator>();
        Resources.Register("TitleCard", titleCard.gameObject);
        SceneManager.Register("JournalScene", () =>
        {
            var journal = Host.Create<JournalCamera>("JournalCamera");
            Shot(journal.Page);
            Shot(journal.TitlePage);
            journal.TransitionMask.gameObject.SetActive(false);
        });
        foreach (var chapter in Enum.GetNames(typeof(AssetBundles)).Where(name => Regex.IsMatch(name, @"^e\dc\d$")))
        {
            SceneManager.Register(chapter, () => BuildChapterScene(chapter == "e1c1" ? FirstChapterDraft() : ShortDraft(chapter)));
        }
    }

    static void BuildChapterScene(NightDraft draft)
    {
        Shot(Host.Create<RalraniaShot>("Shot"));
        Host.Create<ProgressBehaviour>("Progress");
        Host.Create<RalraniaNightDraftPlayerBehaviour>("Draft").draft = draft;
    }

    /// <summary>
    /// A shot as its prefab holds it: the bubble's parts under the bubble, so that hiding the bubble hides them.
    /// </summary>
    public static T Shot<T>(T shot) where T : RalraniaShot
    {
        foreach (Component part in new Component[] { shot.BubbleCharacter, shot.BubbleText, shot.BubbleButton })
        {
            part.transform.SetParent(shot.Bubble.transform, false);
        }
        return shot;
    }

    static NightDraft FirstChapterDraft()
    {
        return new NightDraft
        {
            name = "e1c1",
            nodes =
            {
                new NightDraftLine { line = new NightDraftLineData { character = "Guide", text = "The tomb is open." } },
                new NightDraftLine { line = new NightDraftLineData { character = "Guide", text = "Stay close to me." } },
                new NightDraftLine { line = new NightDraftLineData { character = "Stranger", text = "Who goes there?" } },
                new NightDraftChoice
                {
                    description = "Answer the stranger",
                    choices =
                    {
                        new NightDraftChoiceOption { choiceTextID = "Tell the truth" },
                        new NightDraftChoiceOption { choiceTextID = "Run" },
                    },
                },
                new NightDraftEndpoint { name = "exit" },
            },
        };
    }

    static NightDraft ShortDraft(string chapter)
    {
        return new NightDraft
        {
            name = chapter,
            nodes =
            {
                new NightDraftLine { line = new NightDraftLineData { character = "Guide", text = "This chapter is a placeholder." } },
                new NightDraftEndpoint { name = "exit" },
            },
        };
    }

    static Text AddText(GameObject parent, string text)
    {
        var label = new GameObject("Text").AddComponent<Text>();
        label.text = text;
        label.transform.SetParent(parent.transform, false);
        return label;
    }

    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
