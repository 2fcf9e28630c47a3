/*
 * Runs the shop and inventory panel, where three items are bought with in-game coin and then used,
 * and four store products are bought through in-app purchase to add coin. Awake wires the item buy
 * and use buttons and the purchase callbacks. Open checks the network and purchase setup, binds
 * the store product buttons the first time, then waits one frame before refreshing the text and
 * showing the inventory tab. Tab switches cross-fade two canvas groups with iTween, which calls
 * the update and complete handlers by name. Every panel swap disables all child buttons until its
 * close callback turns them back on.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;
using System.Collections;
using System.Collections.Generic;

public class Inventory : MonoBehaviour {

	[Header("参照")]
	public DevelopSetting developSetting;
	public InventorySetting releaseSetting;
	public InventorySetting debugSetting;
	private InventorySetting _setting;
	public UserInterfaceSetting userInterfaceSetting;

	public MainSceneManager mainSceneManager;
	public IAPManager iapManager;
	public AdManager adManager;

	public ItemManager itemManager;

	private CommonSceneManager csm {
		get {
			return mainSceneManager.commonSceneManager;
		}
	}
	public MyPanel panel;
	public MyPanel panelItemUseConfirm;
	public MyPanel panelTokushouhou;

	public bool viewEnabled {
		get {
			return panel != null && panel.gameObject.activeInHierarchy;
		}
	}

	public Button tabShop;
	public Button tabInventry;

	public List<Button> inventryBuyButtons;
	public List<Button> inventryUseButtons;
	public List<Button> shopBuyButtons;

	public List<Text> shopItemDetails;
	public List<Text> inventryItemDetails;

	public Text text_CurrentCurrency;
	public Text tokushouhouViewportText;

	public GameObject Panel_Shop;
	public CanvasGroup Panel_ShopCG;
	public GameObject Panel_Inventry;
	public CanvasGroup Panel_InventryCG;

	public GameObject Panel_UseConfirm;
	public GameObject Button_OpenTokushouhou;

	public i18nReplaceManager _i18nManager;
	public i18nTextSetting i18nCurrencyTextSetting;

	private List<ItemSetting> items {
		get {
			return itemManager.itemSettings;
		}
	}

	/// <summary>
	/// Chooses releaseSetting when debugSetting is unassigned, so developSetting is read only when
	/// a debug asset exists. The choice is cached in _setting on first access, so changing
	/// debugMode later has no effect.
	/// </summary>
	private InventorySetting setting {
		get {
			if (_setting == null) {
				if (debugSetting == null) {
					_setting = releaseSetting;
				} else {
					if (developSetting.debugMode) {
						_setting = debugSetting;
					} else {
						_setting = releaseSetting;
					}
				}
			}
			return _setting;
		}
	}

	/// <summary>
	/// The 1-based id (1 to 3) of the item whose use button was clicked last, and -1 until then;
	/// UseItem reads it as index latestUseItemID-1.
	/// </summary>
	private int latestUseItemID = -1;


	void Awake() {
		// The tokushouhou button and its text are shown only when the setting enables it and the
		// current language is Japanese.
		if (setting.tokushouhouEnabledInJapanese
		    && _i18nManager.lang == SystemLanguage.Japanese) {
			Button_OpenTokushouhou.SetActive(true);
			this.tokushouhouViewportText.text = setting.tokushouhouText;
		} else {
			Button_OpenTokushouhou.SetActive(false);
		}
	
		// Binds the buttons at index 0 to 2 to items[0] to items[2], so both button lists and the
		// item list need at least three entries.
		for (int i = 1; i <= 3; i++) {
			// A C# for loop shares one variable across iterations, so without this copy every
			// handler would see i as 4 after the loop ends.
			int _i = i;

			Utils.AddEvent(inventryBuyButtons[i-1].gameObject, EventTriggerType.PointerClick, 
				(e) => {
				//購入ボタン
				var item = items[_i-1];

				//コインの方が少なかったら購入しない
				if (itemManager.coin < item.cost) {
					UnityEngine.Debug.LogError("cannot buyable item purchased! cancel buy item " + _i);
					return;
				}
	
				// For example, with 250 coin and a cost of 100, the balance goes up by one and
				// coin drops to 150; the check above stops a buy that would take coin below zero.
				item.balance += 1;
				itemManager.coin -= item.cost;

				UpdateIAPCurrencyAndItemText();

				Utils.SendCustomEventToAnalytics("purchase item"
					, new Dictionary<string, object>{
						{ "itemName", "boost" + _i }
				});
			});
			Utils.AddEvent(inventryUseButtons[i-1].gameObject, EventTriggerType.PointerClick,
				(e) => {
				//使用ボタン
				latestUseItemID = _i;
				OpenItemUseConfirmPanel();
			});
		}

		//課金アイテムの処理を登録する
		iapManager.onProcessPurchaseAction = (purchaseEventArgs) => {
			//You will receive the result here
			var productId = purchaseEventArgs.purchasedProduct.definition.storeSpecificId;

			// Adds the coin amount that the setting maps to the product's store-specific id, then
			// refreshes the balance text.
			itemManager.coin += setting.GetCoinCountByProductId(productId);

			UpdateIAPCurrencyAndItemText();

			UnityEngine.Debug.Log("購入完了");
		};

		//購入に失敗した時はコレ
		iapManager.onPurchaseFailedAction = (product, purchaseFailureReason) => {

			// Failures are only logged; coin and balances stay unchanged.
			switch (purchaseFailureReason) {
			case PurchaseFailureReason.PurchasingUnavailable:
				//IAP機能が無効化されている場合
				UnityEngine.Debug.Log("システムの購入機能が利用できません。");
				break;
			case PurchaseFailureReason.ExistingPurchasePending:
				//すでに購入処理をリクエスト済の商品を2重に購入リクエストしている場合
				UnityEngine.Debug.Log("新たに購入をリクエストしましたが、すでに購入処理中でした。。");
				break;
			case PurchaseFailureReason.ProductUnavailable:
				//ストアで購入できない商品を買おうとしている場合
				UnityEngine.Debug.Log("ストアで購入できる商品ではありません。。");
				break;
			case PurchaseFailureReason.SignatureInvalid:
				//Android MarketのLicense keyが不正なために、正規品ではないと判断された場合
				UnityEngine.Debug.Log("課金レシートのシグネチャ検証に失敗しました。。");
				break;
			case PurchaseFailureReason.UserCancelled:
				//ユーザが購入をキャンセルした場合
				UnityEngine.Debug.Log("ユーザは購入の続行よりキャンセルを選びました。。");
				break;
			case PurchaseFailureReason.PaymentDeclined:
				//支払いに失敗(カードの有効期限切れなど)
				UnityEngine.Debug.Log("支払いに問題がありました。。");
				break;
			default:
				//不明なエラーが発生
				UnityEngine.Debug.Log("認識不能な問題のある購入でした。");
				break;
			}
		};
	}

	/// <summary>
	/// Set after the first successful Open, so the store button handlers and descriptions are set
	/// up only once.
	/// </summary>
	bool iapProductTextsInitialized = false;
	private void InitializeIAPProductTexts() {
		// Needs at least four products in iapManager.products, in the same order as shopBuyButtons
		// and shopItemDetails.
		for (int i = 1; i <= 4; i++) {
			// Declared inside the loop, so each click handler keeps its own product id.
			var productId = iapManager.products[i-1].definition.storeSpecificId;
			var metadata = iapManager.products[i-1].metadata;

			Utils.AddEvent(shopBuyButtons[i-1].gameObject, EventTriggerType.PointerClick,
				(e) => {
				//購入ボタン
				iapManager.Buy(productId);

			});

			// Shows the store's localized description followed by its localized price in
			// parentheses.
			shopItemDetails[i-1].text = metadata.localizedDescription + " (" + metadata.localizedPriceString + ")";
		}
	}
	private void SetIAPPanelButtonStatus(bool enable) {
		// Passing true includes inactive children, so buttons on the hidden tab and in child
		// panels are toggled too.
		Button[] buttons = this.GetComponentsInChildren<Button> (true);
	
		foreach (Button button in buttons) {
			button.interactable = enable;
		}
	}

	public void Open() {
		//ネット接続が無い場合はここで止める
		if (!csm.panelNetworkError.CheckNetwork()) { return; }

		if (!iapManager.initialized) {
			UnityEngine.Debug.Log("TODO : IAP: アプリ内課金が初期化されていません。中断します。");
			return;
		}

		if (!iapProductTextsInitialized) {
			InitializeIAPProductTexts();
			iapProductTextsInitialized = true;
		}

		// The ad counter is advanced on every successful open, before the panel is shown.
		adManager.CountUpAndShowFullscreenAd(AdManager.InterstitialScene.OnIAPPanelOpen);

		this.gameObject.SetActive(true);
		this.Panel_Shop.SetActive(false);
		this.Panel_Inventry.SetActive(true);
		StartCoroutine(Open2());
	}
	IEnumerator Open2() {
		// Waits one frame after activation before updating the text and opening the panel.
		yield return null;
		UpdateIAPCurrencyAndItemText();

		// Resets the tab state and alphas so each open starts on the inventory tab, whatever tab
		// was shown at the last close.
		currentIAPTab = Inventory.IAPTab.Inventry;
		this.Panel_ShopCG.alpha = 0;
		this.Panel_InventryCG.alpha = 1;
		this.Panel_Shop.SetActive(false);
		this.Panel_Inventry.SetActive(true);

		SetIAPPanelButtonStatus(true);
		panel.Open();
	}
	public void UpdateIAPCurrencyAndItemText() {
		// The "#,0" format adds group separators, so with a comma-grouping culture 1234567 coin
		// shows as "1,234,567".
		text_CurrentCurrency.text = i18nCurrencyTextSetting.Get().Replace("[coin]", itemManager.coin.intvalue.ToString("#,0"));

		for (int i = 1; i <= 3; i++) {
			var item = items[i-1];

			inventryItemDetails[i-1].text = items[i-1].i18nDetail.Get().Replace("[count]", item.balance.ToString()).Replace("[cost]", item.cost.ToString());

			{
				Button btn = inventryUseButtons[i - 1];
				// Use is enabled only while the balance is above zero. The EventTrigger is
				// disabled too, because the click handlers live on it and Button.interactable
				// alone does not block them.
				bool isEnable = item.balance > 0;
				btn.interactable = isEnable;
				btn.GetComponent<Image>().color = isEnable ? Color.white : new Color(1f,1f,1f,0.5f);
				btn.gameObject.GetComponent<EventTrigger>().enabled = isEnable;
			}
			{
				Button btn = inventryBuyButtons[i - 1];
				// Uses the same coin >= cost test as the buy handler, so a button is clickable
				// only when that buy would go through.
				bool isEnable = (itemManager.coin >= item.cost);
				btn.interactable = isEnable;
				btn.GetComponent<Image>().color = isEnable ? Color.white : new Color(1f,1f,1f,0.5f);
				btn.gameObject.GetComponent<EventTrigger>().enabled = isEnable;
			}
		}
	}

	public void Close() { 

		// Buttons are disabled at once, and the whole object is deactivated only after the panel's
		// close finishes.
		SetIAPPanelButtonStatus(false);


		panel.Close(() => {
			gameObject.SetActive(false);
		});
	}

	public void OpenItemUseConfirmPanel() {
		// Opens the confirm panel first, then closes the main panel, and turns the buttons back on
		// once that close completes.
		SetIAPPanelButtonStatus(false);
		panelItemUseConfirm.Open();
		panel.Close(() => {
			SetIAPPanelButtonStatus(true);
		});
	}

	public void UseItem() {
		// Closing the confirm panel deactivates the whole inventory object, not just the confirm
		// panel.
		panelItemUseConfirm.Close(() => {
			gameObject.SetActive(false);
		});

		itemManager.itemSettings[latestUseItemID-1].balance -= 1; //使用数を減らす

		Utils.SendCustomEventToAnalytics("use item", new Dictionary<string, object>{
			{ "itemName", "boost" + latestUseItemID }
		});
		// An id outside 1 to 3 leaves usingItemType unchanged.
		switch (latestUseItemID) {
		case 1: itemManager.usingItemType = ItemManager.UsingItemState.Boost1; break;
		case 2: itemManager.usingItemType = ItemManager.UsingItemState.Boost2; break;
		case 3: itemManager.usingItemType = ItemManager.UsingItemState.Boost3; break;
		}
	}
	public void CloseItemUseConfirmPanel() {
		// Reverses OpenItemUseConfirmPanel by reopening the main panel and closing the confirm
		// panel.
		SetIAPPanelButtonStatus(false);
		panel.Open();
		panelItemUseConfirm.Close(() => {
			SetIAPPanelButtonStatus(true);
		});
	}
	private enum IAPTab {
		Shop,
		Inventry
	}
	private IAPTab currentIAPTab = IAPTab.Inventry;
	public void SetShopTab() {
		// A second click on the active tab does nothing, so no second fade starts.
		if (currentIAPTab == IAPTab.Shop) {
			return;
		}

		currentIAPTab = IAPTab.Shop;

		SetIAPPanelButtonStatus(false);

		// Both panels stay active during the fade. The tween runs from 0 to 1, and the update
		// handler maps that to the shop fading in while the inventory fades out.
		this.Panel_ShopCG.alpha = 0;
		this.Panel_InventryCG.alpha = 1;
		this.Panel_Shop.SetActive(true);
		this.Panel_Inventry.SetActive(true);

		// Sets the final state once the fade ends: only the shop stays active, and buttons are
		// enabled again.
		onTabChangeCompleteAction = () => {
			this.Panel_ShopCG.alpha = 1;
			this.Panel_InventryCG.alpha = 0;
			this.Panel_Shop.SetActive(true);
			this.Panel_Inventry.SetActive(false);

			SetIAPPanelButtonStatus(true);
		};

		// iTween calls these handlers by name on this GameObject, so renaming those methods breaks
		// the fade.
		iTween.ValueTo(this.gameObject,
			iTween.Hash("from", 0f,
				"to", 1f,
				"time", userInterfaceSetting.dialogFadeSpeed,
				"onupdate", "onTabChangeUpdateHandler",
				"oncomplete", "onTabChangeCompleteHandler"
			));
	}

	public void SetInventryTab() {

		if (currentIAPTab == IAPTab.Inventry) {
			return;
		}

		currentIAPTab = IAPTab.Inventry;

		SetIAPPanelButtonStatus(false);

		// Mirrors SetShopTab, with the tween running from 1 down to 0 so the inventory fades in.
		this.Panel_ShopCG.alpha = 1;
		this.Panel_InventryCG.alpha = 0;
		this.Panel_Shop.SetActive(true);
		this.Panel_Inventry.SetActive(true);


		onTabChangeCompleteAction = () => {
			this.Panel_ShopCG.alpha = 0;
			this.Panel_InventryCG.alpha = 1;
			this.Panel_Shop.SetActive(false);
			this.Panel_Inventry.SetActive(true);

			SetIAPPanelButtonStatus(true);
		};

		iTween.ValueTo(this.gameObject,
			iTween.Hash("from", 1f,
				"to", 0f,
				"time", userInterfaceSetting.dialogFadeSpeed,
				"onupdate", "onTabChangeUpdateHandler",
				"oncomplete", "onTabChangeCompleteHandler"
			));
	}

	/// <summary>
	/// Holds one pending completion step; a new tab change replaces it before the next fade starts.
	/// </summary>
	private Action onTabChangeCompleteAction;
	public void onTabChangeUpdateHandler(object obj) {
		// The tween value drives both alphas in opposite directions; 0.3 gives the shop 0.3 and
		// the inventory 0.7.
		float value = (float) obj;
		Panel_ShopCG.alpha = value;
		Panel_InventryCG.alpha = 1 - value;
	}
	public void onTabChangeCompleteHandler() {
		if (onTabChangeCompleteAction != null) {
			onTabChangeCompleteAction();
			// Cleared after running so one completion step can't run twice.
			onTabChangeCompleteAction = null;
		}
	}

	public void OpenTokushouhouPanel() {
		// Swaps the main panel for the tokushouhou panel, using the same disable-then-reenable
		// pattern as the confirm panel.
		SetIAPPanelButtonStatus(false);

		panelTokushouhou.Open();
		panel.Close(() => {
			SetIAPPanelButtonStatus(true);
		});
	}
	public void BackToIAPPanel() {
		// Reverses OpenTokushouhouPanel.
		SetIAPPanelButtonStatus(false);

		panel.Open();
		panelTokushouhou.Close(() => {
			SetIAPPanelButtonStatus(true);
		});
	}
}
