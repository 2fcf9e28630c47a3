/*
 * Shows a news page in a full-screen WebViewObject and removes it when the page sends the message
 * close. Open returns early without a network connection or without a URL from SetURL, then
 * creates the view, installs a JavaScript bridge so page script can send messages back, loads the
 * URL with the system language appended and makes the view visible.
 */
using UnityEngine;

/// <summary>
/// ニュースページ.
/// </summary>
public class NewsPage : MonoBehaviour {
	private WebViewObject	webViewObject = null;
	private string newsURL = string.Empty;

	/// <summary>
	/// ニュースページが閉じられた時のアクション.
	/// </summary>
	public static System.Action onNewsClosedAction;

	[Header("参照")]
	/// <summary> メインシーンマネージャ. </summary>
	[SerializeField] public MainSceneManager mainSceneManager;

	/// <summary>
	/// URL設定
	/// </summary>
	public void SetURL(string url){
		this.newsURL = url;
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Open this instance.
	/// </summary>
	public void Open () {

		// ネット接続ない時は処理スルー.
		if (!this.mainSceneManager.commonSceneManager.panelNetworkError.CheckNetwork ()){ return; }

		// An empty URL logs and returns before any web view is created.
		if (string.IsNullOrEmpty(this.newsURL)) {
			Debug.Log ("ニュースURLが登録されていませんでした。");
			return;
		}

		// js呼ぶためにwebオブジェクト作る.
		this.webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		// The callback receives each message from the page; only close is handled, by destroying
		// the view object found by name and firing onNewsClosedAction.
		this.webViewObject.Init((msg) => {
			
			if (msg == "close") {
				this.webViewObject = null;

				Destroy (GameObject.Find("WebViewObject"));

				if (NewsPage.onNewsClosedAction != null) {
					NewsPage.onNewsClosedAction ();
				}
			}
		});
		this.webViewObject.SetMargins (0, 0, 0, 0);
		// Kept hidden while the bridge script and URL are set up, and shown only after LoadURL.
		this.webViewObject.SetVisibility (false);

		switch (Application.platform) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:

				// iphone, android, unity editor等デバイスの場合は、Javascriptでどんなメッセージがブラウザから飛んでくるか定義.
				if (Application.platform != RuntimePlatform.Android) {
					// Defines window.Unity.call, which sends a message by briefly adding an iframe
					// whose source is a unity: URL; Android skips this script.
					this.webViewObject.EvaluateJS(
						"window.addEventListener('load', function() {" +
						"\twindow.Unity = {" +
						"\t\tcall:function(msg) {" +
						"\t\t\tvar iframe = document.createElement('IFRAME');" +
						"\t\t\tiframe.setAttribute('src', 'unity:' + msg);" +
						"\t\t\tdocument.documentElement.appendChild(iframe);" +
						"\t\t\tiframe.parentNode.removeChild(iframe);" +
						"\t\t\tiframe = null;" +
						"\t\t}" +
						"\t}}, false);"
					);
				}
				break;
			// Web players instead forward messages to the parent page's unityWebView.sendMessage,
			// addressed to the WebViewObject name.
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:

				//	webplayerの場合は親ウインドウにメッセージ飛ばす
				this.webViewObject.EvaluateJS (
					"parent.$(function() {" +
					"\twindow.Unity = {" +
					"\t\tcall:function(msg) {" +
					"\t\t\tparent.unityWebView.sendMessage('WebViewObject', msg)" +
					"\t\t}" +
					"\t};});"
				);
				break;
		}

		// The language is appended as its SystemLanguage name, e.g. lang=English.
		this.webViewObject.LoadURL (this.newsURL + "?lang=" + Application.systemLanguage);
		this.webViewObject.SetVisibility (true);
	}
}
