/*
 * Asset describing in-app purchase items: a serializable table mapping each store product ID to a
 * coin count, the coins given on first launch, and the legal notice text with its Japanese display
 * flag. GetCoinCountByProductId looks up a purchased product's coin count in that table.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/App/InventorySetting", fileName = "InventorySetting")]
// 課金用アイテムID、特商表記、他
// 課金はすべてアプリ内で完結。ゲーム内アイテムの設定はgameSettingに記述
public class InventorySetting : ScriptableObject {
  /// <summary>
  /// Linear scan of the table in which the first entry whose key equals productId wins. An unknown
  /// ID logs an error and returns -1, so callers must treat a negative result as not found rather
  /// than as a coin count.
  /// </summary>
  public int GetCoinCountByProductId(string productId) {
    foreach (var item in itemDefs.GetTable()) {
      if (item.Key == productId) {
        return item.Value;
      }
    }
    Debug.LogError("GetCoinCountByProductId: Not Found! productId=" + productId);
    return -1;
  }

  //---課金アイテムID定義
  [System.Serializable]
  public class ItemPairTable : InspectableDictionaryBase<string, int, ItemPair> {}

  // iTunes/Google Play共通のアイテムID
  [Header("課金アイテムID（iOS/Android共通）")]
  public ItemPairTable itemDefs;

  // 基本設定
  [Header("基本設定")]
  public int firstLaunchCoin = 234;

  //---特商法表記関係
  [Header("特商法関係")]
  public bool tokushouhouEnabledInJapanese = true;
  [TextArea(2, 5)][SerializeField]
  public string tokushouhouText = string.Empty;

  [System.Serializable]
  public class ItemPair : InspectableKeyAndValue<string, int> {
    public ItemPair(string key, int value) : base(key, value) { }
  }

  public void OnEnable() {
    foreach (var item in itemDefs.GetTable()) {
    }
  }
}
