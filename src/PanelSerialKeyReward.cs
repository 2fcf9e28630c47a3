/*
 * Serial code redemption panel. GetBySerialKey checks the entered code in this order: empty input,
 * codes already in the save data, then the three Inspector lists of plain codes, each granting one
 * of items 1 to 3. After that come the remote tables keyed by the uppercase SHA-256 hex of the
 * code, which grant coins or an item. A match shows a localized message, records the code as used,
 * updates the coins or the item balance and saves. No match shows an error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelSerialKeyReward : MonoBehaviour {

  bool serialKeyPanelInited;
  GameObject Panel_SerialKey;

  [Header("参照")]
  public MainSaveData mainSaveData;
  public SaveDataManager saveDataManager;
  public MyPanel panel;
  public UserInterfaceSetting userInterfaceSetting;
  public MainSceneManager mainSceneManager;
  private CommonSceneManager csm { get { return mainSceneManager.commonSceneManager; } }
  public Text serialKeyText;
  public Text serialKeyResultText;
  public InputField serialKeyIF;
  public ItemManager itemManager;

  public i18nText i18nSerialGet;
  public i18nText i18nSerialGetCoin;
  public i18nText i18nSerialNoInputError;
  public i18nText i18nSerialAlreadyUsed;
  public i18nText i18nSerialNotMatchError;

  [HideInInspector]
  public Dictionary<string, string> remoteItemSerials = new Dictionary<string, string>(); // A*_*の形式、key:SHA256(value)
  [HideInInspector]
  public Dictionary<string, int> remoteCoinSerials = new Dictionary<string, int>();

  [Header("アプリ埋め込みのアイテムシリアルコード登録枠")]
  public List<string> item1Serials = new List<string>();
  public List<string> item2Serials = new List<string>();
  public List<string> item3Serials = new List<string>();

  /// <summary>
  /// Built on the first Open. Indexes 0 to 2 map to itemSettings 0 to 2, so the lists and the item
  /// settings must stay in the same order.
  /// </summary>
  List<List<string>> serialSet;

  // Use this for initialization
  void Awake() {
    panel.fadeSpeed = userInterfaceSetting.dialogFadeSpeed;
  }

  public void Open() {

    if (!csm.panelNetworkError.CheckNetwork()) {
      return;
    }

    // GetBySerialKey reads serialSet, so Open must have run at least once before a code is
    // submitted.
    if (!serialKeyPanelInited) {
      serialSet = new List<List<string>>() {
        item1Serials, item2Serials, item3Serials
      };
      serialKeyPanelInited = true;
    }

    serialKeyResultText.text = string.Empty;
    serialKeyIF.text = string.Empty;
    panel.Open();
  }

  public void Close()
  {
    panel.Close();
  }

  public void GetBySerialKey() {

    string serial = this.serialKeyIF.text;
    // Only exactly empty text is rejected; whitespace is looked up as a code.
    if (serial == string.Empty) {
      serialKeyResultText.text = this.i18nSerialNoInputError.GetCurrentLangDefault();
      return;
    }

    // 使われたシリアルかどうか判定
    if (mainSaveData.usedSerials.Contains(serial)) {
      this.serialKeyResultText.text = this.i18nSerialAlreadyUsed.GetCurrentLangDefault();
      return;
    }

    // i runs from 1 to 3 as item numbers, and i - 1 selects both the list and the item setting. A
    // code present in several lists grants only the first match.
    for (int i = 1; i <= 3; ++i) {
      List<string> serials = serialSet[i-1];
      if (serials.Contains(serial)) {
        this.serialKeyResultText.text = this.i18nSerialGet.GetCurrentLangDefault().Replace("[itemname]", itemManager.itemSettings[i-1].i18nTitle.Get());
        this.mainSaveData.usedSerials.Add(serial);
        this.itemManager.itemSettings[i-1].balance += 1;
        this.saveDataManager.Save();
        return;

      }
    }

    // キャッシュ済みのシリアルと一致するかどうか判定
    var serialSHA256 = Utils.GetSHA256String(serial).ToUpper();
    foreach (var serialSet in remoteCoinSerials) {
      if (serialSet.Key == serialSHA256) {
        this.serialKeyResultText.text = this.i18nSerialGetCoin.GetCurrentLangDefault().Replace("[coincount]", serialSet.Value.ToString());
        this.mainSaveData.usedSerials.Add(serial);
        this.itemManager.coin += serialSet.Value;
        this.saveDataManager.Save();
        return;
      }
    }

    foreach (var serialSet in remoteItemSerials) {
      if (serialSet.Key == serialSHA256) {
        // The sixth character of the stored value is parsed as the item number. A value whose
        // sixth character is '2' grants itemSettings[1].
        int targetItemId = int.Parse(serialSet.Value.Substring(5,1));
        this.serialKeyResultText.text = this.i18nSerialGet.GetCurrentLangDefault().Replace("[itemname]", itemManager.itemSettings[targetItemId-1].i18nTitle.Get());
        this.mainSaveData.usedSerials.Add(serial);
        this.itemManager.itemSettings[targetItemId-1].balance += 1;
        this.saveDataManager.Save();
        return;
      }
    }



    // The code is not recorded as used here, so it can be entered again.
    serialKeyResultText.text = this.i18nSerialNotMatchError.GetCurrentLangDefault();
  }


}
