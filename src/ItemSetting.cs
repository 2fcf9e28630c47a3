/*
 * Asset for one coin-priced item, holding its localized texts, boost values, starting count and
 * cost. It also carries the item's runtime balance.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/App/ItemSetting",
                 fileName = "ItemSetting")]
public class ItemSetting : ScriptableObject {

	[Header("i18nタイトル、詳細情報")]
	public i18nTextSetting i18nTitle;
	public i18nTextSetting i18nDetail;

	public enum ItemType {
		Boost,
	}
	public ItemType itemType;
	public int boostSec;
	public int boostRatio;

	private XorInt _balance;
	/// <summary>
	/// Created on first read from encryptionSeed. The private field isn't serialized, so it starts
	/// null each time the asset loads.
	/// </summary>
	public XorInt balance {
		get {
			if (_balance == null) {
				_balance = new XorInt(encryptionSeed);
			}
			return _balance;
		}
		set {
			_balance = value;
		}
	}
	[Header("初回起動時の保持数")]
	public int firstReward = 123;
	[Header("購入に必要なコイン数")]
	public int cost = 100;
	[Header("セーブ用簡易暗号化キー: 適当な数字を入れてください。")]
	public int encryptionSeed = 34567;

}
