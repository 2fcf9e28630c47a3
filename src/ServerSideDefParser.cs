using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// サーバーサイド定義をパースする.
/// </summary>
public class ServerSideDefParser : MonoBehaviour {

	/// <summary> 開発用設定. </summary>
	[SerializeField] public DevelopSetting developSetting;

	private bool componentInited = false;

	/// <summary> RELEASEモードのサイドデフのURL. </summary>
	[SerializeField] public UrlForDeviceTypes urlForRelease;
	/// <summary> DEBUGモードのサイドデフのURL. </summary>
	[SerializeField] public UrlForDeviceTypes urlForDebug;

	private string _serverSideDefsURL = string.Empty;

	/// <summary> パースしたデータ. </summary>
	public Dictionary<string, List<string>> parsed = new Dictionary<string, List<string>>();

	/// <summary>
	/// サーバーサイド定義（デバッグを考慮してURLを添加）.
	/// </summary>
	public string serverSideDefsURL {
		get {
			this.InitComponent();
			return this._serverSideDefsURL;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start(){
		this.InitComponent();
	}

	/// <summary>
	/// コンポーネント初期化.
	/// </summary>
	private void InitComponent(){
		if(this.componentInited){ return; }

#if UNITY_IOS && !UNITY_EDITOR
		this._serverSideDefsURL = this.developSetting.debugMode ? this.urlForDebug.iOS : this.urlForRelease.iOS;
#else
		this._serverSideDefsURL = this.developSetting.debugMode ? this.urlForDebug.android : this.urlForRelease.android;
#endif
		
		this.componentInited = true;
	}

	/// <summary>
	/// データ取得.
	/// </summary>
	/// <param name="onComplete">データ取得後の処理.</param>
	/// <param name="onUpdate">ローディング中の処理.</param>
	public void Get(System.Action<Dictionary<string, List<string>>> onComplete, System.Action<float> onUpdate = null) {
		this.Get(this.serverSideDefsURL, onComplete, onUpdate);
	}

	/// <summary>
	/// データ取得.
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="onComplete">データ取得後の処理.</param>
	/// <param name="onUpdate">ローディング中の処理.</param>
	public void Get(string url, System.Action<Dictionary<string, List<string>>> onComplete, System.Action<float> onUpdate = null) {
		StartCoroutine(GetServerSideDefs(url, onComplete, onUpdate));
	}
	
	/// <summary>
	/// サーバーからサーバー側定義を取得.
	/// </summary>
	/// <returns>The server side defs.</returns>
	/// <param name="url">URL.</param>
	/// <param name="onComplete">処理完了時.</param>
	/// <param name="onUpdate">ローディング中の処理.</param>
	private IEnumerator GetServerSideDefs(string url, System.Action<Dictionary<string, List<string>>> onComplete, System.Action<float> onUpdate = null) {
		// クエリーでキャッシュを回避.
		url += (url.Contains("?") ? "&" : "?") + "t=" + Time.time;

		var www = new WWW(url);
		while (!www.isDone) {
			if (onUpdate != null) { onUpdate(www.progress); }
			yield return null;
		}

		// 取得失敗時は null を渡す.
		if (!string.IsNullOrEmpty(www.error)) {
			onComplete(null);
			yield break;
		}

		// 取得エラー発生時の処理.
		System.Action<string> raise = (line) => {

			if (developSetting.debugMode) {
				throw new UnityException("GetServerSideDefs() : 不正な書式です。\nline=" + line);
			}

			// Analyticsへ送信.
			var category = "ERROR";

			var everyParam = new Dictionary<string, object> ();
			everyParam.Add ("functionName", "GetServerSideDefs()");
			everyParam.Add ("line", line);
			everyParam.Add ("url", url);
			everyParam.Add ("body", www.text);


			Utils.SendCustomEventToAnalytics (category, everyParam);
		};

		// 正常取得時.
		this.parsed = new Dictionary<string, List<string>>();

		var lines = www.text.Split(new char[]{'\n'});

		foreach (var line in lines) {
			var trimmed = line.Trim();

			//	コメント
			if (trimmed.IndexOf("#") == 0) { continue; }
			if (trimmed == string.Empty) { continue; }

			// ":" を含んでいるか.
			if (trimmed.IndexOf(":") == -1) {
				// エラー.
				raise(line);
				continue;
			}

			// 指定された列数.
			var words = trimmed.Split(new char[]{':'}, 2);
			if (words.Length != 2) {
				raise(line);
				continue;
			}

			// 前後の空白を消します。
			words[0] = words[0].Trim();
			words[1] = words[1].Trim();

			if (!this.parsed.ContainsKey(words[0])) { this.parsed[words[0]] = new List<string>(); }
			this.parsed[words[0]].Add(words[1]);
		}
		
		onComplete (parsed);
	}
}
