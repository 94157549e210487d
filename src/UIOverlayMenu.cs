using System;

using UnityEngine;

/// <summary>
/// A window shown over the menu; subclasses animate ShowMenu/HideMenu. The stack that shows it
/// listens to OnMenuHideSelf to remove it.
/// </summary>
public class UIOverlayMenu : MonoBehaviour
{
	public Action OnMenuHideSelf;
	
	public virtual void ShowMenu(Action onShowCompleteCallback = null)
	{
		if(onShowCompleteCallback != null)
		{
			onShowCompleteCallback();
		}
	}
	
	public virtual void HideMenu(Action onHideCompleteCallback = null)
	{
		if(onHideCompleteCallback != null)
		{
			onHideCompleteCallback();
		}
	}
	
	public void CloseMenu()
	{
		HideMenu(() => {
			if(OnMenuHideSelf != null)
			{
				OnMenuHideSelf();
			}
		});
	}
}
