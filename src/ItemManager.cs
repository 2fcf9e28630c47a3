/*
 * Keeps the coin count, the balance of each boost item and the running boost, and writes them
 * through the PartialStore Save/Load pair. Setting usingItemType starts a boost: it stamps a Unix
 * end time from the item's boostSec, switches to the boost music and refreshes the level display.
 * Update then polls the seconds left each frame, refreshes the display when the whole second
 * changes, and at zero returns to the main music. Boost1 to Boost3 index itemSettings 0 to 2.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コイン、アイテム所持数、使用中のブーストを管理し、セーブ・ロードする.
/// </summary>
public class ItemManager : SaveDataManager.PartialStore {

	public enum UsingItemState {
		None = 0,
		Boost1 = 1,
		Boost2 = 2,
		Boost3 = 3,
	}

	[Header("参照")]
	public InventorySetting inventorySetting;
	public SoundManager soundManager;
	public LevelHelper levelHelper;

	[Header("ブーストアイテム (Boost1～3)")]
	public List<ItemSetting> itemSettings;

	int coinSeed = 6789;
	XorInt _coin;
	public XorInt coin {
		get {
			// The first read creates _coin, so coin never returns null.
			if (_coin == null) {
				_coin = new XorInt(coinSeed, 0);
			}
			return _coin;
		}
		set {
			_coin = value;
		}
	}

	UsingItemState _usingItemType = UsingItemState.None;
	long boostEndUnixtime = -1;
	long shownLeftSec = -1;

	/// <summary>
	/// 設定するとそのアイテムのブーストを boostSec の間開始する.
	/// </summary>
	public UsingItemState usingItemType {
		get {
			return _usingItemType;
		}
		set {
			_usingItemType = value;
			// Setting None only clears the end time; unlike the expiry path in Update, it neither
			// fades back to the main music nor refreshes the display.
			if (!isItemUsing) {
				boostEndUnixtime = -1;
				return;
			}
			boostEndUnixtime = Utils.GetUnixTime() + usingItem.boostSec;
			// Primes shownLeftSec with the full boostSec, so the next Update does not refresh
			// again for the same second.
			shownLeftSec = leftSec;
			soundManager.PlayBoostBGM();
			levelHelper.UpdateExperienceAndItemSec();
		}
	}

	public bool isItemUsing {
		get {
			return _usingItemType != UsingItemState.None;
		}
	}

	ItemSetting usingItem {
		get {
			// Boost1..Boost3 map to itemSettings[0..2]; None would give index -1, so every read
			// sits behind isItemUsing.
			return itemSettings[(int)_usingItemType - 1];
		}
	}

	public float currentBoostRatio {
		get {
			return isItemUsing ? usingItem.boostRatio : 1f;
		}
	}

	long leftSec {
		get {
			return boostEndUnixtime - Utils.GetUnixTime();
		}
	}

	public string GetLeftTimeText() {
		if (!isItemUsing || leftSec <= 0) {
			return string.Empty;
		}
		// 125 seconds left gives "02:05"; minutes are not capped, so 6000 seconds gives "100:00".
		return string.Format("{0:00}:{1:00}", leftSec / 60, leftSec % 60);
	}

	void Update() {
		if (!isItemUsing) {
			return;
		}
		var left = leftSec;
		if (left <= 0) {
			_usingItemType = UsingItemState.None;
			boostEndUnixtime = -1;
			soundManager.FadeToMainBGM();
			levelHelper.UpdateExperienceAndItemSec();
		} else if (left != shownLeftSec) {
			// 残り時間の表示を1秒ごとに更新
			shownLeftSec = left;
			levelHelper.UpdateExperienceAndItemSec();
		}
	}

	public override void Save(SaveDataManager.MyStore store) {
		store.Set("coin", coin);
		// Balances are keyed by list position, so reordering itemSettings pairs the saved balances
		// with other items.
		for (var i = 0; i < itemSettings.Count; i++) {
			store.Set("itemBalance" + i, itemSettings[i].balance);
		}
		store.Set("usingItemType", (int)_usingItemType);
		store.Set("boostEndUnixtime", boostEndUnixtime);
	}

	public override void Load(SaveDataManager.MyStore store) {
		coin = store.GetXorInt("coin", coin, inventorySetting.firstLaunchCoin);
		for (var i = 0; i < itemSettings.Count; i++) {
			itemSettings[i].balance = store.GetXorInt("itemBalance" + i, itemSettings[i].balance, itemSettings[i].firstReward);
		}
		_usingItemType = (UsingItemState)store.GetInt("usingItemType");
		boostEndUnixtime = store.GetLong("boostEndUnixtime");
		// 終了していたブーストは起動時に解除しておく
		if (leftSec <= 0) {
			_usingItemType = UsingItemState.None;
			boostEndUnixtime = -1;
		}
	}
}
