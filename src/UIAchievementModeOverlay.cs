/*
 * A two-button overlay. Play or Cancel runs its callback, if one was given, and then closes the
 * menu through UIOverlayMenu.CloseMenu.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UIAchievementModeOverlay : UIOverlayMenu
{
	public Button PlayButton;
	public Button CancelButton;
	
	public void Init(Action onPlaySelectedCallback, Action onCancelSelectedCallback)
	{
		PlayButton.onClick.AddListener(() => Choose(onPlaySelectedCallback));
		CancelButton.onClick.AddListener(() => Choose(onCancelSelectedCallback));
	}
	
	private void Choose(Action callback)
	{
		// A null callback is skipped, and the menu still closes.
		if(callback != null)
		{
			callback();
		}
		CloseMenu();
	}
}
