/*
 * Holds the player's progress between runs: chapter, achievement and choice lists plus two
 * variable stores. episodeInProgress and chapterInProgress start at -1, which is below any list
 * index.
 */
using System;
using System.Collections.Generic;
using NightTools.Variables;

/// <summary>
/// Everything kept between runs; written as JSON by RalraniaGameController.Save.
/// </summary>
[Serializable]
public class RalraniaMainSaveData
{
    public List<string> passedChapters = new List<string>();
    public List<string> unlockedChapters = new List<string>();
    public List<string> achievements = new List<string>();
    /// <summary>
    /// Entries use RecordChoice's scriptName:choiceID:selectedOptionID form.
    /// </summary>
    public List<string> choices = new List<string>();
    public int episodeInProgress = -1;
    public int chapterInProgress = -1;
    public GlobalVariableManager globalVariables = new GlobalVariableManager();
    public GameVariableStore variables = new GameVariableStore();
}
