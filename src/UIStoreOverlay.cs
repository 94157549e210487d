/*
 * Builds a ticket store from the purchasing manager's product list and keeps its header and
 * free-ticket countdown current. A coroutine polls the ticket count and recharge time every 10
 * seconds, and Update turns those values into a countdown that shows only when the player has no
 * tickets. Showing the window waits until an asynchronous season-pass check has chosen between the
 * standard and pass-owner contents. Purchases run one at a time through a UIPurchaseOverlay pushed
 * on a local overlay stack, and a successful purchase closes the store once that overlay hides.
 * Losing internet reachability shows ConnectionError and destroys the store.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using VelveZo.InAppPurchases;
using NightTools.Core.GameInstancing;

using Ralrania.PlayFabInterface;

// A menu displaying information about and providing the option of purchasing a variety of in-app items.

public class UIStoreOverlay : UIOverlayMenu
{
	/**
	 **    Messages
	 **/
	
	[Header("Messages")]
	public string DefaultTitle = "GET MORE TICKETS";
	/// <summary>
	/// NoTicketsTitle replaces DefaultTitle when the reported ticket count is 0; FreeTicketsFormat
	/// receives the output of ToReadableString as {0}.
	/// </summary>
	public string NoTicketsTitle = "OUT OF TICKETS";
	public string FreeTicketsFormat = "Next free ticket in {0}";
	
	/**
	 **    Prefab References
	 **/
	
	[Header("Prefab References")]
	public UIPurchaseOverlay PurchasingOverlayPrefab;
	
	/**
	 **    Internal References
	 **/
	
	[Header("Internal References")]
	public Image Scrim;
	public Button ScrimButton;
	public RectTransform Window;
	public Text TitleText;

	[Space]
	public Button CloseButton;
	
	[Space]
	
	public RectTransform StoreItemParent;
	/// <summary>
	/// BuildStore clones this object once per product and then deactivates the prototype itself, so
	/// only the clones stay visible.
	/// </summary>
	public UIStoreItem StoreItemPrototype;

	[Space]

	public RectTransform FreeTicketParent;
	public Text FreeTicketText;

	[Space]
	
	public RectTransform StandardWindowContents;
	/// <summary>
	/// Awake starts with StandardWindowContents shown; AdjustContentBasedOnTicketCount swaps to
	/// SeasonPassOwnedContents when the season pass is owned.
	/// </summary>
	public RectTransform SeasonPassOwnedContents;
	
	/**
	 **    Internal Values
	 **/
	
	private Color _scrimColor;
	/// <summary>
	/// Same colour as the scrim's starting colour but with alpha 0; HideMenu fades the scrim to it.
	/// </summary>
	private Color _scrimHiddenColor;
	
	private RalraniaGameController _gameController;
	/// <summary>
	/// Keyed by productID; Dictionary.Add throws if two products share an ID.
	/// </summary>
	private Dictionary<string, UIStoreItem> _storeItems = new Dictionary<string, UIStoreItem>();
	
	/// <summary>
	/// Set while a purchase overlay exists and cleared by that overlay's OnMenuHideSelf handler, so
	/// IsPurchaseInProgress follows it.
	/// </summary>
	private UIPurchaseOverlay _purchasingOverlay;

	private UIOverlayMenuStack _overlayStack;
	
	/// <summary>
	/// Stays -1 until the first count callback arrives; Update shows the countdown only at exactly
	/// 0.
	/// </summary>
	private int _currentTicketCount = -1;
	private DateTime? _estimatedRechargeTime;

	/// <summary>
	/// Awake sets this to false, and it becomes true again only when the season-pass check answers;
	/// ShowMenuWhenReady waits on it.
	/// </summary>
	private bool _isReadyToShow = true;
	
	/**
	 **    Private Properties
	 **/
	 
	 private bool IsPurchaseInProgress
	 {
		 get {
			 return _purchasingOverlay != null;
		 }
	 }
	
	/**
	 **    UIOverlayMenu Implementation
	 **/
	
    void Awake()
    {
		// Destroy is deferred until the end of the frame, so the rest of Awake still runs even
		// when there is no connection.
		CheckNetworkReachability();
		
		// Assign scrim color
		_scrimColor = Scrim.color;
		
		_scrimHiddenColor = _scrimColor;
		_scrimHiddenColor.a = 0;

		SeasonPassOwnedContents.gameObject.SetActive(false);
		StandardWindowContents.gameObject.SetActive(true);

		_isReadyToShow = false;
		
		// Hide all the contents of the window
		Window.transform.localScale = Vector3.zero;
		
		// Setup Close functionality
		CloseButton.onClick.AddListener(() =>{
			CloseMenu();
		});
		
		ScrimButton.onClick.AddListener(() => {
			CloseMenu();
		});

		_gameController = GameManager.main.gameController as RalraniaGameController;
		FreeTicketParent.gameObject.SetActive(false);
		TitleText.text = DefaultTitle;
		// Polling starts before BuildStore, but both lookups are asynchronous, so their values
		// arrive later through callbacks.
		StartCoroutine(UpdateTicketCountRoutine());

		// Prepare overlay manager
		_overlayStack = gameObject.AddComponent<UIOverlayMenuStack>();
		
		// Build the actual store
		BuildStore();
	}

	/// <summary>
	/// Runs for as long as the component lives. Each pass asks for the count and recharge info and
	/// then waits 10 s, so the values Update reads can be up to one poll old.
	/// </summary>
	private IEnumerator UpdateTicketCountRoutine()
	{
		while(true)
		{
			UpdateTicketCounter();
			UpdateCountdownInfo();
			yield return new WaitForSeconds(10);
		}
	}

	private void Update()
	{
		CheckNetworkReachability();

		// When the recharge time has passed, it is cleared and fresh info is requested. The
		// countdown stays hidden until a callback supplies a new time.
		if(_estimatedRechargeTime.HasValue && _currentTicketCount == 0)
		{
			if(_estimatedRechargeTime.HasValue && _estimatedRechargeTime.Value <= DateTime.Now)
			{
				_estimatedRechargeTime = null;
				FreeTicketParent.gameObject.SetActive(false);
				UpdateCountdownInfo();
			}
			else
			{
				// A recharge due in 90 s gives "Next free ticket in 1 minute, 30 seconds ".
				FreeTicketText.text = string.Format(FreeTicketsFormat, ToReadableString(_estimatedRechargeTime.Value - DateTime.Now));
				FreeTicketParent.gameObject.SetActive(true);
			}
		}
		else
		{
			FreeTicketParent.gameObject.SetActive(false);
		}
	}

	public static string ToReadableString(TimeSpan span)
	{
		string formatted = string.Empty;
		// Branches are tried from the longest span down. 7 h 20 m gives "about 7 hours"; 2 h 30 m
		// gives "2 hours, 30 minutes"; exactly 1 h fails TotalHours > 1 and gives "about 60
		// minutes"; 12 m 40 s rounds to "about 13 minutes"; 3 m 5 s gives "3 minutes, 5 seconds "
		// with a trailing space.
		if(span.TotalHours > 5)
		{
			formatted = string.Format(
			"about {0:0} hours"
			, Mathf.Round((float)span.TotalHours)
			);
		}
		else if(span.TotalHours > 1)
		{
			formatted = string.Format(
			"{0:0} hour{1}, {2} minute{3}"
			, span.Hours, Mathf.Approximately(span.Hours, 1) ? string.Empty : "s"
			, span.Minutes, span.Minutes == 1 ? string.Empty : "s"
			);
		}
		else if(span.TotalMinutes > 5)
		{
			formatted = string.Format(
			"about {0:0} minute{1}"
			, Mathf.Round((float)span.TotalMinutes), span.TotalMinutes == 1 ? string.Empty : "s"
			);
		}
		else if(span.TotalMinutes >= 1)
		{
			formatted = string.Format(
				"{0:0} minute{1}, {2} second{3} "
				, span.Minutes, Mathf.Approximately(span.Minutes, 1) ? string.Empty : "s"
				, span.Seconds, span.Seconds == 1 ? string.Empty : "s"
			);
		}
		else
		{
			formatted = string.Format(
				"{0} second{1} "
				, span.Seconds, span.Seconds == 1 ? string.Empty : "s"
			);
		}

		if(string.IsNullOrEmpty(formatted))
		{
			formatted = "0 seconds";
		}

		return formatted;
	}

	/// <summary>
	/// Runs in Awake and then every frame, so the store goes away as soon as reachability reports
	/// NotReachable.
	/// </summary>
	private void CheckNetworkReachability()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			ConnectionError.Show();
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Waits for PlayFab initialisation and then checks for the Season One pass. _isReadyToShow is
	/// set after that answer whatever it is, so the title's ticket-count callback can land after
	/// the window has started showing.
	/// </summary>
	private void AdjustContentBasedOnTicketCount()
	{
		if(GameManager.main)
		{
			var ralrania = (RalraniaGameController)GameManager.main.gameController;

			ralrania.playFabManager.IsInitialized(() => {
				ralrania.playFabManager.economy.HasSeasonPass(Seasons.SeasonOne, (hasPass) => 
				{
					if(!hasPass)
					{
						SeasonPassOwnedContents.gameObject.SetActive(false);
						StandardWindowContents.gameObject.SetActive(true);

						ralrania.purchasingManager.GetTicketCurrencyCount((value) => {
							if(value == 0)
							{
								TitleText.text = NoTicketsTitle;
							}
							else
							{
								TitleText.text = DefaultTitle;
							}
						});			
					}
					else
					{
						StandardWindowContents.gameObject.SetActive(false);
						SeasonPassOwnedContents.gameObject.SetActive(true);
					}

					_isReadyToShow = true;
				});
			});
		}
	}

	private void UpdateCountdownInfo()
	{
		if(GameManager.main)
		{
			var ralrania = (RalraniaGameController)GameManager.main.gameController;
			ralrania.purchasingManager.GetTicketRechargeInfo((info) => {
				if(info != null)
				{
					// Turns the server's remaining seconds into a local clock time; for example,
					// 600 seconds reported at 14:00:00 becomes 14:10:00. A null info leaves the
					// previous estimate in place.
					_estimatedRechargeTime = DateTime.Now + new TimeSpan(0, 0, info.SecondsToRecharge);
				}
			});
		}
	}

	/// <summary>
	/// Waits for PlayFab initialisation before it asks for the count, and stores the result for
	/// Update.
	/// </summary>
	public void UpdateTicketCounter()
	{
		if(GameManager.main)
		{
			var ralrania = (RalraniaGameController)GameManager.main.gameController;
			ralrania.playFabManager.IsInitialized(() => {
				ralrania.purchasingManager.GetTicketCurrencyCount((value) => {
					_currentTicketCount = value;
				});
			});
		}
	}
	
	/// <summary>
	/// The scrim starts fading in at once, while the window's scale-up waits in ShowMenuWhenReady.
	/// </summary>
	public override void ShowMenu(Action onShowCompleteCallback = null)
	{
		Scrim.DOColor(_scrimColor, 0.2f);

		StartCoroutine(ShowMenuWhenReady(onShowCompleteCallback));
	}

	/// <summary>
	/// Checks the flag once per frame. The close and scrim buttons become interactable only after
	/// the window has finished scaling in.
	/// </summary>
	private IEnumerator ShowMenuWhenReady(Action onShowCompleteCallback = null)
	{
		while(!_isReadyToShow)
		{
			yield return null;
		}

		var showSequence = DOTween.Sequence();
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
	/// Disables both buttons before the 0.2 s animation so that a close cannot be triggered again
	/// while hiding.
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
	
	/**
	 **    Implementation
	 **/
	
	// Instantiates store items for all StoreItem data received from PlayFab
	private void BuildStore()
	{
		// Each product gets its own clone of the prototype, registered under its productID, with
		// DoPurchaseItem as its purchase callback.
		var allProductInfo = _gameController.purchasingManager.GetAllProductInfo(false);
		foreach(ProductInfo productInfo in allProductInfo)
		{
			var storeItem = Instantiate(StoreItemPrototype);
			storeItem.transform.SetParent(StoreItemParent, false);
			storeItem.Init(productInfo, this.DoPurchaseItem);
			_storeItems.Add(productInfo.productID, storeItem);
		}
		
		// Hide the dummy prototype
		StoreItemPrototype.gameObject.SetActive(false);

		// Runs after the items exist; this call chain is what finally allows ShowMenuWhenReady to
		// continue.
		AdjustContentBasedOnTicketCount();
	}
	
	// Instantiates a purchasing window and buys the chosen ticket amount
	private void DoPurchaseItem(string productID)
	{
		// Only one purchase overlay at a time; a second request while one is open is just logged.
		if(!IsPurchaseInProgress)
		{
			Debug.Log("Purchase item: " + productID);

			_purchasingOverlay = Instantiate(PurchasingOverlayPrefab);
			_overlayStack.PushOverlayMenu(_purchasingOverlay);
			// Clearing the field on hide lets a later purchase start.
			_purchasingOverlay.OnMenuHideSelf += () => {
				_purchasingOverlay = null;
			};
			
			_purchasingOverlay.ShowMenu(() => {
				try {
					// The product ID is matched case-insensitively against TicketCurrencyAmount
					// names. An ID with no matching name throws ArgumentException, which is
					// logged, and no purchase is made.
					var ticketAmount = (Ralrania.Purchasing.TicketCurrencyAmount)Enum.Parse(typeof(Ralrania.Purchasing.TicketCurrencyAmount), productID, true);
					_gameController.purchasingManager.BuyTickets(ticketAmount, (bool result) => {
						OnPurchaseResult(result, ticketAmount);
					});
				}
				catch(ArgumentException exception) {
					Debug.LogError(exception);
				}
			});
		}
		else
		{
			Debug.LogFormat("Unable to purchase {0}. Purchase already in progress.", productID);
		}
	}
	
	/// <summary>
	/// On success, a second hide handler closes the whole store after the purchase overlay
	/// dismisses itself. On failure, only the overlay is told, and the store stays open. The bool
	/// test uses Unity's object conversion, which is false for null or destroyed objects.
	/// </summary>
	private void OnPurchaseResult(bool success, Ralrania.Purchasing.TicketCurrencyAmount ticketAmount)
	{
		if(success)
		{
			if(_purchasingOverlay)
			{
				_purchasingOverlay.OnMenuHideSelf += () => {
					CloseMenu();
				};
				_purchasingOverlay.PurchaseSuccessful(ticketAmount);
			}
		}
		else if(_purchasingOverlay)
		{
			
			_purchasingOverlay.PurchaseFailed();
		}
	}
}
