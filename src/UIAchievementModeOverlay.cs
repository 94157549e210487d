using System;

using UnityEngine;
using UnityEngine.UI;

public class UIAchievementModeOverlay : UIOverlayMenu
{
	public Button PlayButton;
	public Button CancelButton;
	
	private bool _chosen;
	
	public void Init(Action onPlaySelectedCallback, Action onCancelSelectedCallback)
	{
		PlayButton.onClick.AddListener(() => Choose(onPlaySelectedCallback));
		CancelButton.onClick.AddListener(() => Choose(onCancelSelectedCallback));
	}
	
	// Only the first tap counts: the overlay lives until the end of the frame.
	private void Choose(Action callback)
	{
		if(_chosen)
		{
			return;
		}
		_chosen = true;
		if(callback != null)
		{
			callback();
		}
		CloseMenu();
	}
}
