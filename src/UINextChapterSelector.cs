/*
 * A single button labelled "Resume: " or "Next: " plus the chapter title. Tapping hands back the
 * same play data it was built from.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UINextChapterSelector : MonoBehaviour
{
	public Text TitleText;
	public Button Button;
	
	public void Init(RalraniaChapterPlayData playData, Action<RalraniaChapterPlayData> onChapterTapped)
	{
		TitleText.text = (playData.isResuming ? "Resume: " : "Next: ") + playData.chapterObject.Title;
		Button.onClick.AddListener(() => onChapterTapped(playData));
	}
}
