/*
 * Polls server-side definitions at a fixed interval and applies each key: maintenance mode,
 * required version, news URL, reward toggles and serial codes. Each poll first turns the reward
 * flags and buttons off, then turns on only what the server sets to "ON". Opening the maintenance
 * or version panel installs a return-to-title callback that clears intervalEnable and so ends the
 * polling loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;
using System.Diagnostics;

public class ServerSideDefApplier : MonoBehaviour {

	public DevelopSetting developSetting;
	public RewardSetting rewardSetting;

	public MainSceneManager mainSceneManager;

	public GameObject ButtonSerialInput;
	public GameObject ButtonMovieReward;

	public PanelSerialKeyReward panelSerialKeyReward;
	public NewsPage newsPage;

	public bool autoStart = true;
	public float serverSideDefCheckIntervalSec = 30;
	/// <summary>
	/// Keeps the polling loop running; cleared by the return-to-title callbacks.
	/// </summary>
	private bool intervalEnable = false;

	/// <summary>
	/// Calls to LOG, including building their arguments, are left out of builds unless LOCAL_DEBUG
	/// is defined.
	/// </summary>
	[Conditional("LOCAL_DEBUG")]
	public static void LOG(string str, string prefix = "SSDefApp: ") {
		UnityEngine.Debug.Log(prefix + str);
	}

	void Start() {
		if (autoStart) {
			StartCheckInterval();
		}
	}
	public void StartCheckInterval() {
		intervalEnable = true;
		StartCoroutine(ServerSideDefCheck());
	}

	IEnumerator ServerSideDefCheck() {
		// The first check comes one second after start and later ones every
		// serverSideDefCheckIntervalSec. The flag is tested only after each wait, so a stop takes
		// effect on the next pass.
		yield return new WaitForSeconds(1);

		while (intervalEnable) {
			DownloadAndApplyDefs();
			yield return new WaitForSeconds(serverSideDefCheckIntervalSec);
		}
	}

	public void DownloadAndApplyDefs() {

		// With server definitions off, the buttons follow the local settings and nothing is
		// fetched.
		if (!rewardSetting.enableServerDefs) {
			ButtonMovieReward.SetActive(rewardSetting.enableMovieReward);
			ButtonSerialInput.SetActive(rewardSetting.enableSerialCodeItem);
			return;
		}
		//既に初期化されているかもしれないのでリセット
		rewardSetting.enableMovieReward = false;
		// The reset happens before the request, so if the fetch fails or returns null, all three
		// rewards stay off and both buttons stay hidden.
		rewardSetting.enableSocialConnectorReward = false;
		rewardSetting.enableSerialCodeItem = false;
		ButtonMovieReward.SetActive(false);
		ButtonSerialInput.SetActive(false);

		// Throws in debug mode; otherwise reports the message to analytics.
		var raise2 = new Action<string>(str => {
			if (developSetting.debugMode) {
				throw new UnityException(str);
			}
			Utils.SendCustomEventToAnalytics("ERROR", new Dictionary<string, object>{
				{"functionName", "GetServerSideDefs() raise2"}
				,{"message",str}
			});
		});

		if (mainSceneManager.commonSceneManager == null) {
			UnityEngine.Debug.LogWarning("mainSceneManager.commonSceneManagerがnullでした。");
			return;
		}
		var csm = mainSceneManager.commonSceneManager;

		//サーバ上の定義ファイルをパースし、取得する
		mainSceneManager.commonSceneManager.serverSideDefParser.Get(
			parsed => {
				if (parsed == null) {
					return;
				}

				// Each key can carry several values, and each is handled in turn.
				foreach (var kv in parsed) {
					foreach (string val in kv.Value) {
						switch (kv.Key) {
						case "MaintenanceModeText":
							csm.SetMaintenanceModeText_Japanese(val);
							break;
						case "MaintenanceMode":
							// Skipped while the panel is already open, so later polls don't reopen
							// it.
							if (csm.panelIsMaintenanceMode.panel.isOpen) {
								break;
							}
							if (val.ToUpper() == "ON") {
								csm.panelIsMaintenanceMode.SetToReturnTitleMode(()=>{
									intervalEnable = false;
								});
								csm.panelIsMaintenanceMode.Open();
								// Returns from the whole callback, so keys after this one are not
								// applied on this poll.
								return;
							}
							break;
						case "RequireVersion":
							if (csm.panelIsNewVersionRequired.panel.isOpen) {
								break;
							}
							// In debug mode, ignoreNewVersionCheck turns this check off.
							if (developSetting.debugMode
								&& developSetting.ignoreNewVersionCheck)
							{
								break;
							}
							string targetVersion = csm.versionCheckLogic.GetAppVersion();
							// The panel opens only when the server's value compares larger than
							// the app version. Equal or smaller values do nothing, and any other
							// result is logged.
							var compareResult = Utils.CompareVersionString(targetVersion, val);
							if (compareResult == Utils.VersionCompareResult.AGRUMENTS_IS_EQUALS
								|| compareResult == Utils.VersionCompareResult.LAST_ARGUMENT_IS_SMALLER)
							{
								//なにもしない
							} else if (compareResult == Utils.VersionCompareResult.LAST_ARGUMENT_IS_LARGER) {

								//ここにアプリ終了処理を定義する
								csm.panelIsNewVersionRequired.SetToReturnTitleMode(()=>{
									intervalEnable = false;
								});
								csm.panelIsNewVersionRequired.Open();
								return;
							} else {
								UnityEngine.Debug.LogWarning("RequireVersion check fail undefined case: " + compareResult.ToString());
							}
							break;
						case "NewsURL":
							// The value comes with "|||" in place of ":", so "scheme|||rest"
							// becomes "scheme:rest".
							string url = val.Replace("|||", ":");
							newsPage.SetURL(url);
							break;
						case "MovieReward":
							// Values are compared case-insensitively. "OFF" leaves the flag false
							// from the reset, and anything else is reported through raise2.
							if (val.ToUpper() == "ON") {
								rewardSetting.enableMovieReward = true;
								ButtonMovieReward.SetActive(rewardSetting.enableMovieReward);
							} else if (val.ToUpper() == "OFF") {
							} else {
								raise2(val.ToUpper());
							}
							break;
						case "SocialConnectorReward":
							if (val.ToUpper() == "ON") {
								rewardSetting.enableSocialConnectorReward = true;
							} else if (val.ToUpper() == "OFF") {
							} else {
								raise2(val.ToUpper()); break;
							}
							break;
						case "SerialCodeItem":
							if (val.ToUpper() == "ON") {
								rewardSetting.enableSerialCodeItem = true;
								ButtonSerialInput.SetActive(rewardSetting.enableSerialCodeItem);
							} else if (val.ToUpper() == "OFF") {
							} else {
								raise2(val.ToUpper()); break;
							}
							break;
						default:
							// For keys starting with "coin", the rest of the key is the coin count
							// and the value is the serial code. "coin500" with value "abc" stores
							// remoteCoinSerials["ABC"] = 500.
							if (kv.Key.IndexOf("coin") == 0) {
								string coinStr = kv.Key.Substring(4,kv.Key.Length-4);
								int coin = -1;
								try {
									coin = int.Parse(coinStr);
								} catch (Exception e) {
									raise2(
										 "GetServerSideDefs() : coinStrのパースに失敗しました。coinStr=" + coinStr  + "\n" + e.ToString());
									// This break leaves only the switch, so the next value is
									// still processed.
									break;
								}
								panelSerialKeyReward.remoteCoinSerials[val.ToUpper()] = coin;
							} else if (kv.Key.IndexOf("boost") == 0) {
								// Only boost1, boost2 and boost3 are accepted; the key itself is
								// stored as the reward for the upper-cased serial.
								if (kv.Key != "boost1"
									&& kv.Key != "boost2"
									&& kv.Key != "boost3")
								{
									raise2(
										"GetServerSideDefs() : boostアイテムが未定義の値でした。kv.Key=" + kv.Key);
									break;
								}
								//コインアイテムの場合は、キーとなるシリアルコードの値はコイン枚数
								//ブーストアイテムの場合は、キーとなるシリアルコードの値は"boostX"となる。Xは1,2,3のいずれか
								panelSerialKeyReward.remoteItemSerials[val.ToUpper()] = kv.Key;
							} else {
								// Unknown keys are logged and skipped.
								UnityEngine.Debug.LogWarning("undefined default. kv=" + kv.Key + "/" + val);
								break;
							}
							break;
						}
					} //end foreach string val in kv.Value
				} //end foreach kv in parsed


			} /*end SSD.Get(callback)*/
		); //end SSD.Get()
	} //end DownloadAndApplyDefs()
}
