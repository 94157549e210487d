/*
 * A simple text popup whose first line becomes the title and the rest the body. Awake starts it
 * scaled to zero and wires the close and scrim buttons to CloseMenu. Show and hide run a 0.2 s
 * scale and scrim-fade animation, and the buttons can be used only between them.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class UITextDisplayOverlay : UIOverlayMenu
{	
	/**
	 **    Internal References
	 **/
	
	[Header("Internal References")]
	public Image Scrim;
	public Button ScrimButton;
	public RectTransform Window;
	
	[Space]
	
	public Button CloseButton;
	
	[Space]
	
	public Text TitleText;
	public Text MessageText;
	
	/**
	 **    Internal values
	 **/
	
	private Color _scrimHiddenColor;
	private Color _scrimColor;
	
	/**
	 **    UIOverlayMenu Implementation
	 **/
	
	void Awake()
	{
		_scrimColor = Scrim.color;
		
		_scrimHiddenColor = _scrimColor;
		_scrimHiddenColor.a = 0.0f;
		
		Window.transform.localScale = Vector3.zero;
		
		CloseButton.onClick.AddListener(() => {
			CloseMenu();
		});
		
		ScrimButton.onClick.AddListener(() => {
			CloseMenu();
		});
	}
	
	/// <summary>
	/// "Credits\nLine one\nLine two" gives the title "Credits" and the message "Line one\nLine
	/// two"; single-line text leaves the message empty.
	/// </summary>
	public void Init(string text)
	{
		var reader = new StringReader(text);
		
		TitleText.text = reader.ReadLine();
		MessageText.text = reader.ReadToEnd();
	}
	
	public override void ShowMenu(Action onShowCompleteCallback = null)
	{
		var showSequence = DOTween.Sequence();
		showSequence.Insert(0.0f, Scrim.DOColor(_scrimColor, 0.2f));
		showSequence.Insert(0.0f, Window.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack));
		
		showSequence.OnComplete(() => {
			if(onShowCompleteCallback != null)
			{
				onShowCompleteCallback();
			}
			
			CloseButton.interactable = true;
			ScrimButton.interactable = true;
		});
	}
	
	/// <summary>
	/// Both buttons are disabled before the animation so a close cannot start twice.
	/// </summary>
	public override void HideMenu(Action onHideCompleteCallback = null)
	{
		CloseButton.interactable = false;
		ScrimButton.interactable = false;
		
		var hideSequence = DOTween.Sequence();
		hideSequence.Insert(0.0f, Scrim.DOColor(_scrimHiddenColor, 0.2f));
		hideSequence.Insert(0.0f, Window.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack));
		
		hideSequence.OnComplete(() => {
			if(onHideCompleteCallback != null)
			{
				onHideCompleteCallback();
			}
		});
	}
}
