/*
 * One chapter from the episode list JSON: its texts, bundle, ticket price and achievements, with
 * helpers for its display reference, progress node and header image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NightTools.Core;
using NightTools.Progression;
using Ralrania.DataInterface;

[Serializable]
public class RalraniaChapter
{
    public string id;
    public string Title;
    public string Description;
    public AssetBundles bundle;
    public RalraniaChapterPrice Price = new RalraniaChapterPrice();
    public List<RalraniaAchievement> Achievements = new List<RalraniaAchievement>();

    // The numbers come from the bundle name: e1c2 is episode 1, chapter 2.
    public string FullChapterReference
    {
        get
        {
            var name = bundle.ToString();
            return "Episode " + name[1] + ", Chapter " + name[3];
        }
    }

    public string FullTitle
    {
        // e1c2 titled Dawn gives "Episode 1: Chapter 2 - Dawn".
        get { return FullChapterReference.Replace(",", ":") + " - " + Title; }
    }

    public ProgressNode chapterNode
    {
        // A new node on each call; progression compares by id, so that is enough.
        get { return new ProgressNode(id); }
    }

    // A passed chapter is a replay.
    public bool ShouldShowAchievementModeWarning()
    {
        return RalraniaGameController.tempMain.progression.IsProgressNodePassedOrActive(chapterNode, false);
    }

    public void RequestHeader(Action<Sprite> onLoaded)
    {
        AsyncHelper.StartCoroutine(LoadHeader(onLoaded));
    }

    /// <summary>
    /// Waits one frame, then hands over a new sprite named "Header " plus the id.
    /// </summary>
    IEnumerator LoadHeader(Action<Sprite> onLoaded)
    {
        yield return null;
        onLoaded(new Sprite { name = "Header " + id });
    }
}
