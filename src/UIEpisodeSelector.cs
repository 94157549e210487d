/*
 * Builds one UIChapterSelector per chapter by cloning a prototype under the same parent, then
 * hides the prototype. Tapping a clone reports a RalraniaChapterPlayData with the episode and
 * chapter indices and that selector's lock state.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UIEpisodeSelector : MonoBehaviour
{
	public Text TitleText;
	public UIChapterSelector ChapterSelectorPrototype;
	
	public List<UIChapterSelector> chapterSelectors = new List<UIChapterSelector>();
	
	public void Init(RalraniaEpisode episode, RalraniaAchievementManager achievements, Action<RalraniaChapterPlayData> onChapterTapped)
	{
		TitleText.text = episode.Title;
		// The menu builds from the list MainEpisodeList delivered last.
		int episodeIndex = MainEpisodeList.Latest.Episodes.IndexOf(episode);
		
		// If the episode is missing from MainEpisodeList.Latest.Episodes, IndexOf gives -1 and
		// every play data carries episodeIndex -1.
		for(int i = 0; i < episode.Chapters.Count; i++)
		{
			// A per-pass copy, so each listener keeps its own chapter; the third selector reports
			// 2.
			int chapterIndex = i;
			var selector = Instantiate(ChapterSelectorPrototype);
			selector.transform.SetParent(ChapterSelectorPrototype.transform.parent, false);
			// isLocked is read at tap time, so IsLocked set after Init still counts.
			selector.Init(episode.Chapters[i], () => onChapterTapped(new RalraniaChapterPlayData {
				episodeIndex = episodeIndex,
				chapterIndex = chapterIndex,
				episodeObject = episode,
				chapterObject = episode.Chapters[chapterIndex],
				isLocked = selector.IsLocked,
			}));
			chapterSelectors.Add(selector);
		}
		
		// Hidden only after cloning, since clones copy the active state. The prototype is never
		// added to chapterSelectors.
		ChapterSelectorPrototype.gameObject.SetActive(false);
	}
}
