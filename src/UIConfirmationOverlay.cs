/*
 * A yes/no or single-button dialog. Every Init form ends in the six-argument one, which fills the
 * texts and wires each button to run its callback, if any, and then close the menu. The OK form
 * reuses the Yes button and hides both the No button and its text.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UIConfirmationOverlay : UIOverlayMenu
{
	public Text TitleText;
	public Text MessageText;
	public Button YesButton;
	public Text YesText;
	public Button NoButton;
	public Text NoText;
	
	public void Init(string title, string message, string yesButton, string noButton, Action onYesSelectedCallback, Action onNoSelectedCallback)
	{
		TitleText.text = title;
		MessageText.text = message;
		YesText.text = yesButton;
		NoText.text = noButton;
		YesButton.onClick.AddListener(() => Choose(onYesSelectedCallback));
		NoButton.onClick.AddListener(() => Choose(onNoSelectedCallback));
	}
	
	public void Init(string title, string message, Action onYesSelectedCallback, Action onNoSelectedCallback)
	{
		Init(title, message, "Yes", "No", onYesSelectedCallback, onNoSelectedCallback);
	}
	
	public void Init(string title, string message, string okButton, Action onOkCallback)
	{
		// The No side gets no label and no callback. It is hidden right after, so it cannot be
		// tapped.
		Init(title, message, okButton, null, onOkCallback, null);
		NoButton.gameObject.SetActive(false);
		NoText.gameObject.SetActive(false);
	}
	
	private void Choose(Action callback)
	{
		if(callback != null)
		{
			callback();
		}
		CloseMenu();
	}
}
