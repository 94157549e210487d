/*
 * Shows one chapter's details in a popup: its title, reference, description, header image,
 * achievements, and whether a ticket is needed. Init must run after Awake; it fills the popup,
 * puts it in its hidden start state, and wires the header button unless the chapter is locked.
 * Pressing the header either consumes tickets or, for a free chapter, waits briefly. A successful
 * purchase unlocks and saves the chapter, logs an analytics event, and plays it; a failed one
 * restores the buttons and opens the store. Playing may first pass through the main menu's
 * achievement-mode warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

using NightTools.Core.GameInstancing;

using Ralrania.DataInterface;

public class UISynopsisOverlay : UIOverlayMenu
{
	/**
	 **    Achievement Mode Warning
	 **/
	
	public string AchievementModeWarningTitle;
	[TextArea]
	public string AchivementModeWarningMessage;
	public string AchivementModeConfirmationButton;
	public string AchievementModeWarningCancelButton;
	
	/**
	 **    External References
	 **/
	
	[Header("External References")]
	public Material LockedMaterial;
	
	/**
	 **    Internal References
	 **/
	
	[Header("Internal References")]
	public Image Scrim;
	public Button ScrimButton;
	public RectTransform Window;
	public RectTransform TicketCounterHolder;
	
	[Space]
	
	public Image DefaultImage;
	public Image HeaderImage;
	public Text TitleText;
	public Text ReferenceText;
	public Text DescriptionText;
	
	[Space]
	
	public Button HeaderButton;
	
	[Space]
	
	public Button CloseButton;
	
	[Space]
	
	public RectTransform PlayImage;
	public RectTransform TicketImage;
	public UILoadingSpinner LoadingSpinnner;
	
	[Space]
	
	public UIAchievementItem AchievementItemObject;
	public RectTransform AchievementParent;
	
	[Space]
	
	public UITicketCounter TicketCounter;
	
	/**
	 **    Loading
	 **/
	
	[Header("Loading")]
	public float LoadingSymbolRotationSpeed;
	public float LoadingSymbolAppearDelay;
	/// <summary>
	/// The scrim's shown colour; Awake derives the hidden colour from it with alpha 0.
	/// </summary>
	public Color ScrimColor;
	
	/**
	 **    Internal values
	 **/
	
	private Color _scrimHiddenColor;
	
	private RalraniaChapter _chapter;
	private Action _playCallback;
	
	private bool _isLocked;
	
	/// <summary>
	/// Both stay -1 until Init and are used only for the analytics chapter_num value; episode 2,
	/// chapter 5 gives "2-5".
	/// </summary>
	private int _episodeIndex = -1;
	private int _chapterIndex = -1;
	
	/**
	 **    UIOverlayMenu Implementation
	 **/
	
	void Awake()
	{
		_scrimHiddenColor = ScrimColor;
		_scrimHiddenColor.a = 0;
		
		HeaderImage.gameObject.SetActive(false);
		DefaultImage.gameObject.SetActive(true);
		
		// The spinner starts hidden and is not shown anywhere in this class.
		LoadingSpinnner.Hide();
		
		CloseButton.onClick.AddListener(CloseButtonPressed);
		ScrimButton.onClick.AddListener(CloseButtonPressed);
	}
	
	/// <summary>
	/// Unlike the store, this overlay does not wait for readiness; Init has already set the scrim
	/// and scale to their hidden values for this animation.
	/// </summary>
	public override void ShowMenu(Action onShowCompleteCallback = null)
	{
		var showSequence = DOTween.Sequence();
		showSequence.Insert(0.0f, Scrim.DOColor(ScrimColor, 0.2f));
		showSequence.Insert(0.0f, Window.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack));
		
		showSequence.OnComplete(() => {
			if(onShowCompleteCallback != null)
			{
				onShowCompleteCallback();
			}
			// Only the scrim button is toggled by show and hide; the close and header buttons are
			// switched by the ticket flow.
			ScrimButton.interactable = true;
		});
	}
	
	public override void HideMenu(Action onHideCompleteCallback = null)
	{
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
	
	// Used to initialize values for the overlay. This is called after Awake has already been called.
	public void Init(RalraniaChapterPlayData playData, bool isLocked, Action callback)
	{
		_chapter = playData.chapterObject;
		_episodeIndex = playData.episodeIndex;
		_chapterIndex = playData.chapterIndex;
		
		_playCallback = callback;

		name = string.Format("Synopsis: {0}", _chapter.Title);
		
		ReferenceText.text = _chapter.FullChapterReference;
		TitleText.text = _chapter.Title;
		DescriptionText.text = _chapter.Description;
		
		// The header sprite arrives asynchronously through OnHeaderLoaded; the default image stays
		// up until then.
		playData.chapterObject.RequestHeader(OnHeaderLoaded);

		// The ticket icon shows only when starting the chapter costs at least one ticket.
		TicketImage.gameObject.SetActive(GetTicketsRequiredToStart() > 0);
		
		// Because this constant is true, the condition below always passes, so every achievement
		// gets a row, hidden ones included, each marked with its unlocked state.
		const bool showAllAchievements = true;
		
		for(int i = 0; i < playData.chapterObject.Achievements.Count; i++)
		{
			RalraniaAchievement achievement = playData.chapterObject.Achievements[i];
			
			if(!achievement.IsHidden || playData.IsAchievementUnlocked(i) || showAllAchievements)
			{
				var item = Instantiate(AchievementItemObject);
				item.Init(achievement.Description, playData.IsAchievementUnlocked(i));
				item.transform.SetParent(AchievementParent, false);
			}
		}
		
		// The template is deactivated after cloning, so only the real rows show.
		AchievementItemObject.gameObject.SetActive(false);
		
		Scrim.color = _scrimHiddenColor;
		Window.transform.localScale = Vector3.zero;
		
		_isLocked = isLocked;
		
		// A locked chapter gets LockedMaterial and a non-interactive header with no play icon; an
		// unlocked one starts LoadChapter when the header is clicked.
		if(_isLocked)
		{
			HeaderImage.material = LockedMaterial;
			HeaderButton.interactable = false;
			
			PlayImage.gameObject.SetActive(false);
		}
		else
		{
			PlayImage.gameObject.SetActive(true);
			
			HeaderButton.onClick.AddListener(LoadChapter);
		}
		
		gameObject.SetActive(true);
	}
	
	/**
	 **    Event Handlers
	 **/
	
	public void OnHeaderLoaded(Sprite sprite)
	{
		// Unity's overloaded null check means a sprite arriving after this overlay has been
		// destroyed is ignored.
		if(HeaderImage != null)
		{
			HeaderImage.sprite = sprite;
			HeaderImage.gameObject.SetActive(true);
			DefaultImage.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hides the popup first and then raises OnMenuHideSelf so that its owner can remove it.
	/// </summary>
	public void CloseButtonPressed()
	{
		HideMenu(() => {
			if(OnMenuHideSelf != null)
			{
				OnMenuHideSelf();
			}
		});
	}
	
	public void LoadChapter()
	{
		StartCoroutine(ConsumeTicketAndPlayRoutine());
	}

	/// <summary>
	/// All three buttons stay disabled until a result arrives. A paid start waits for
	/// TicketConsumeCallback, and a free one plays after 0.4 s.
	/// </summary>
	private IEnumerator ConsumeTicketAndPlayRoutine()
	{
		CloseButton.interactable = false;
		ScrimButton.interactable = false;
		HeaderButton.interactable = false;
		RalraniaGameController ralrania = (RalraniaGameController)GameManager.main.gameController;

		uint ticketsRequired = GetTicketsRequiredToStart();

		if(ticketsRequired > 0)
		{
			ralrania.purchasingManager.ConsumeTickets(ticketsRequired, TicketConsumeCallback);
		}
		else
		{
			yield return StartCoroutine(WaitAndThenPlay(0.4f));
		}
	}

	private IEnumerator WaitAndThenPlay(float time)
	{
		yield return new WaitForSeconds(time);

		PlayChapter();
	}

	void TicketConsumeCallback(bool success)
	{
		if(success)
		{
			// Requires a RalraniaMainMenu in the scene, on both success and failure.
			var mainMenu = GameObject.FindObjectOfType<RalraniaMainMenu>();
			// Refreshes the main menu's ticket counter after the tickets have been spent.
			mainMenu.TicketCounter.UpdateTicketCounter();

			var animation = TicketImage.GetComponent<Animation>();
			if(animation != null)
			{
				animation.Play();
			}

			if(GameManager.main != null)
			{
				var gameController = GameManager.main.gameController as RalraniaGameController;

				if(gameController != null)
				{
					// Unlocks the chapter by id and saves; the save result is only logged.
					gameController.UnlockedChapters.UnlockChapter(_chapter.id);

					gameController.Save((bool saveSuccess) => {
						Debug.Log("Unlock Chapter: Save success: " + saveSuccess);
					});
				}

				// Analytics Event
				gameController.appEventLogger.LogEvent("use_ticket", new Dictionary<string, object>() { 
					{ "chapter", _chapter.FullTitle },
					{ "chapter_num", _episodeIndex.ToString() + "-" + _chapterIndex.ToString()}
				});
			}

			// Waits 1.5 s here, compared with 0.4 s on the free path, before PlayChapter runs.
			StartCoroutine(WaitAndThenPlay(1.5f));
		}
		else
		{
			CloseButton.interactable = true;
			ScrimButton.interactable = true;
			HeaderButton.interactable = true;
			
			// On failure the buttons come back, the play icon scales back in after a 0.2 s delay,
			// and the store opens so the player can buy tickets.
			PlayImage.DOScale(Vector3.one, 0.2f).SetDelay(0.2f).SetEase(Ease.OutQuad);
			
			var mainMenu = GameObject.FindObjectOfType<RalraniaMainMenu>();
			mainMenu.ShowStoreOverlay();
		}
	}

	/// <summary>
	/// Opens the store through the main menu, the same way as the failed-consume branch.
	/// </summary>
	private void ShowStore()
	{
		Debug.Log("Show Store");
		
		var mainMenu = GameObject.FindObjectOfType<RalraniaMainMenu>();
		mainMenu.ShowStoreOverlay();
	}

	private uint GetTicketsRequiredToStart()
	{
		if(GameManager.main != null)
		{
			var gameController = GameManager.main.gameController as RalraniaGameController;

			if(gameController != null)
			{
				// The game controller decides the price for this chapter.
				return gameController.GetTicketsRequiredToStartChapter(_chapter);
			}
		}
		// Without a RalraniaGameController, the chapter's first-play price is used.
		return _chapter.Price.FirstPlayTicketPrice;
	}

	private bool ShouldShowAchievementModeWarning()
	{
		return _chapter.ShouldShowAchievementModeWarning();
	}

	/// <summary>
	/// When a warning is needed, the popup is made usable again and the ticket counter is hidden.
	/// Confirming plays the chapter, and cancelling shows the counter again.
	/// </summary>
	private void PlayChapter()
	{
		if(ShouldShowAchievementModeWarning())
		{
			CloseButton.interactable = true;
			ScrimButton.interactable = true;
			HeaderButton.interactable = true;
			
			PlayImage.DOScale(Vector3.one, 0.2f).SetDelay(0.2f).SetEase(Ease.OutQuad);
			
			var mainMenu = GameObject.FindObjectOfType<RalraniaMainMenu>();
			mainMenu.TicketCounter.Hide();
			
			mainMenu.ShowAchievementModeOverlay(
				() => {
					_playCallback();
				},
				() => {
					mainMenu.TicketCounter.Show();
				}
			);
			
		}
		else
		{
			_playCallback();
		}
	}
}
