/*
 * A chapter button. Init stores the chapter and shows its title, and setting IsLocked rewrites the
 * title with or without " (locked)".
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UIChapterSelector : MonoBehaviour
{
	public Text TitleText;
	public Button Button;
	
	private bool _isLocked;
	
	public RalraniaChapter Chapter { get; private set; }
	
	public bool IsLocked
	{
		get { return _isLocked; }
		set
		{
			_isLocked = value;
			// Reads Chapter, so IsLocked may be set only after Init has stored one.
			TitleText.text = Chapter.Title + (value ? " (locked)" : "");
		}
	}
	
	public void Init(RalraniaChapter chapter, Action onTapped)
	{
		Chapter = chapter;
		IsLocked = false;
		Button.onClick.AddListener(() => onTapped());
	}
}
