using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class UITicketCounter : MonoBehaviour
{
	public Text CountText;
	public Button Button;
	
	void OnEnable()
	{
		StartCoroutine(RefreshRoutine());
	}
	
	// Kept current while shown, as tickets are bought and spent elsewhere.
	IEnumerator RefreshRoutine()
	{
		while(true)
		{
			UpdateTicketCounter();
			yield return new WaitForSeconds(1);
		}
	}
	
	public void Init(Action onTapped)
	{
		Button.onClick.AddListener(() => onTapped());
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void UpdateTicketCounter()
	{
		var controller = RalraniaGameController.tempMain;
		if(controller)
		{
			// The count arrives after login, possibly once this counter is gone.
			controller.playFabManager.IsInitialized(() => controller.purchasingManager.GetTicketCurrencyCount((count) => {
				if(CountText)
				{
					CountText.text = "Tickets: " + count;
				}
			}));
		}
	}
}
