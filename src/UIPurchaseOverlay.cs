using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Ralrania.Purchasing;

public class UIPurchaseOverlay : UIOverlayMenu
{
	public Text MessageText;
	public Button CloseButton;
	
	void Awake()
	{
		CloseButton.onClick.AddListener(CloseMenu);
	}
	
	// The store calls this a second time with the callback that starts the purchase.
	public override void ShowMenu(Action onShowCompleteCallback = null)
	{
		MessageText.text = "Purchasing...";
		base.ShowMenu(onShowCompleteCallback);
	}
	
	public void PurchaseSuccessful(TicketCurrencyAmount ticketAmount)
	{
		MessageText.text = "Purchase complete: " + (ticketAmount == TicketCurrencyAmount.seasonOnePass ? "Season One Pass" : (int)ticketAmount + (ticketAmount == TicketCurrencyAmount.tickets1 ? " ticket" : " tickets"));
		// Closes itself after a moment (the store closes with it), so the close button goes away.
		CloseButton.gameObject.SetActive(false);
		StartCoroutine(CloseAfter(1.5f));
	}
	
	public void PurchaseFailed()
	{
		MessageText.text = "Purchase failed";
	}
	
	private IEnumerator CloseAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		CloseMenu();
	}
}
