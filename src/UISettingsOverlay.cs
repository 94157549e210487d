/*
 * Close only closes the menu. Clear save asks the RalraniaMainMenu found in the scene to clear and
 * restart, then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsOverlay : UIOverlayMenu
{
	public Button CloseButton;
	public Button ClearSaveButton;
	
	void Awake()
	{
		CloseButton.onClick.AddListener(CloseMenu);
		ClearSaveButton.onClick.AddListener(() => {
			FindObjectOfType<RalraniaMainMenu>().ClearSaveAndRestart();
			CloseMenu();
		});
	}
}
