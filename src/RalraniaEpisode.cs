/*
 * One episode from the episode list JSON: its title and its chapters in list order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RalraniaEpisode
{
    public string Title;
    public List<RalraniaChapter> Chapters = new List<RalraniaChapter>();
}
