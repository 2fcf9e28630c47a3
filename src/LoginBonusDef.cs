using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inspector-edited definition of login rewards: a cycle of daily streak rewards, a weekday reward
/// table, and whether a missed day resets the streak. LoginBonus.GetRewards reads all three fields.
/// </summary>
public class LoginBonusDef : MonoBehaviour {
	/// <summary>
	/// ログインボーナス定義
	/// </summary>

	[SerializeField]
	public bool resetWithDateInterval = false;	// 日付が間が空いたら、連続ログインボーナスをリセットするか？
    
	[Header("連続ログインボーナス")][SerializeField]
	public List<Reward> continuousRewardItems;

	[Header("曜日別ログインボーナス")][SerializeField]
	public RewardItemDOWPairTable dayOfWeekRewardItems;


	[System.Serializable]
	public class Reward {
		public ItemType itemType;
		public int amount;
		[HideInInspector]
		public RewardType rewardType;
		//	（付与時に、これが連続か曜日かを把握するために使っています）
        

		public string Dump() {
			return 
				"ItemType=" + this.itemType
				+ "\namount=" + this.amount
				+ "\nrewardType=" + this.rewardType.ToString();
		}
	}

	/// <summary>
	/// GetRewards reads this as a table keyed by DayOfWeek through GetTable.
	/// </summary>
	[System.Serializable]
	public class RewardItemDOWPairTable : InspectableDictionaryBase<System.DayOfWeek, Reward, RewardItemDOWPair> {
	}
    
	[System.Serializable]
	public class RewardItemDOWPair : InspectableKeyAndValue<System.DayOfWeek, Reward> {
		public RewardItemDOWPair(System.DayOfWeek key, Reward value) : base(key, value) {}
	}
    
	public enum ItemType
	{
		/// <summary>
		/// NoItem marks a streak day that grants nothing; GetRewards adds no reward for it.
		/// </summary>
		NoItem		= 0,
		Coin 		= 1, 
		Boost1		= 2, 
		Boost2		= 3, 
		Boost3		= 4, 
	}

	/// <summary>
	/// Set by GetRewards on each reward it builds; Undefined stays only on rewards made elsewhere.
	/// </summary>
	public enum RewardType
	{
		Undefined			= 0,
		ContinuousDaily		= 1,
		DayOfWeek			= 2,
	}
}
