using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Shows overlays under this object and destroys each one once it has hidden itself.
/// </summary>
public class UIOverlayMenuStack : MonoBehaviour
{
	private List<UIOverlayMenu> _menus = new List<UIOverlayMenu>();
	
	public void ShowOverlayMenu(UIOverlayMenu menu)
	{
		PushOverlayMenu(menu);
	}
	
	public void PushOverlayMenu(UIOverlayMenu menu)
	{
		menu.transform.SetParent(transform, false);
		_menus.Add(menu);
		menu.OnMenuHideSelf += () => {
			_menus.Remove(menu);
			Destroy(menu.gameObject);
		};
		menu.ShowMenu();
	}
	
	public bool IsShowingOverlay<T>() where T : UIOverlayMenu
	{
		return GetOverlayOfType<T>() != null;
	}
	
	public UIOverlayMenu GetOverlayOfType<T>() where T : UIOverlayMenu
	{
		// Overlays destroyed without hiding (the offline store) are dropped too.
		_menus.RemoveAll(m => m == null);
		return _menus.Find(m => m is T);
	}
}
