using UnityEngine;
using System;
using System.Diagnostics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Debug = UnityEngine.Debug;

// Deriving the Purchaser class from IStore allows it to be plugged
// into UnityPurchasing for initialization.
public class IAPManager : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Null until OnInitialized runs.
	/// </summary>
	private IStoreController controller;

	/// <summary> 初期化済みフラグ. </summary>
	[HideInInspector] public bool initialized = false;
	
	[Header("参照")]
	/// <summary> 開発用設定. </summary>
	[SerializeField] public DevelopSetting developSetting;

	/// <summary> 購入可能なアイテム設定. </summary>
	[SerializeField] public InventorySetting inventorySetting;
	
	void Start() {

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add products to be purchasable as described in the document.
		// https://unity3d.com/jp/learn/tutorials/topics/analytics/providing-specific-iap
		foreach(var pair in this.inventorySetting.itemDefs.GetTable()) {
			// Every table key becomes a store product id, all registered as Consumable.
			builder.AddProduct(pair.Key, ProductType.Consumable);
		}

		// Asynchronous; the outcome arrives in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}
	
	/// <summary>
	/// Only logs, so initialized stays false and Buy and products keep refusing.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.LogError("OnInitializeFailed: " + error.ToString());
	}
	
	/// <summary>
	/// 商品情報の一覧.
	/// </summary>
	public Product[] products {
		get {
			if (!this.CheckInitialized()){ return null; }
			return this.controller.products.all;
		}
	}

	/// <summary>
	/// Outside debugMode, an uninitialized call is logged and reported as false; in debugMode it
	/// throws instead.
	/// </summary>
	private bool CheckInitialized(){
		if (!this.initialized) {
			Debug.LogError ("IAP NOT INITIALIZED!!", this);
			if (this.developSetting.debugMode) {
				throw new UnityException("IAP NOT INITIALIZED!!");
			}
		}
		return this.initialized;
	}

	public void Buy(string productId) {
		if (!this.CheckInitialized ()) { return; }

		// Buy the consumable product using its general identifier. Expect a response either
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		this.controller.InitiatePurchase(productId);
	}
	
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		this.controller = controller;
		this.initialized = true;
	}
	

	public System.Action<PurchaseEventArgs> onProcessPurchaseAction;

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		// onProcessPurchaseAction must be assigned before any purchase arrives. Returning Complete
		// always marks the purchase finished once the callback returns.
		this.onProcessPurchaseAction(e);
		return PurchaseProcessingResult.Complete;
	}

	public System.Action<Product, PurchaseFailureReason> onPurchaseFailedAction;
	
	public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
		// onPurchaseFailedAction must be assigned before any purchase is attempted.
		this.onPurchaseFailedAction(i, p);

	}


	/// <summary>
	/// MonoBehaviour以外でも自動でUnityEngine.Debug.LogをifdefDebugしたい場合は、
	/// Conditional属性がOKみたい。
	/// </summary>
	[Conditional("LOCAL_DEBUG")]
	public static void LOG(string str, string prefix = "MainCtl: ") {
		Debug.Log (prefix + str);
	}

	/// <summary>
	/// アプリ内課金の商品情報をコンソールに出力.
	/// </summary>
	[Conditional("LOCAL_DEBUG")]
	private void TEST_productMetadataOutput() {
	}

	/// <summary>
	/// Calls to LOCAL_DEBUG methods are removed at compile time unless that symbol is defined.
	/// </summary>
	[Conditional("LOCAL_DEBUG")]
	private void TEST_OutputBase64GoogleTangle(){
		var data = GooglePlayTangle.Data();
		string base64 = Convert.ToBase64String (data);
		Debug.Log ("GooglePlayTangle.Data().ToBase64String()=" + base64);
	}
}
