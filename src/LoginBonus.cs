/*
 * Works out which login rewards are due now from a streak length and a last reward date that the
 * caller stores. GetRewards compares dates as yyyyMMdd ints, skips the reset check when the stored
 * date is 0, resets the streak after a gap when def asks for it, wraps the streak around the
 * continuous reward list, then adds that day's streak reward and any weekday reward.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ログインボーナスTopSceneで必要な情報を提供するクラス.
/// </summary>
public class LoginBonus : MonoBehaviour {

	[SerializeField]
	public LoginBonusDef def;
    
    /// <summary>
    /// The instance GetRewards uses def without checking it, so it is checked here.
    /// </summary>
    void Start() {
		if (def == null) {
			//	定義を設定するの忘れてないか？
			throw new UnityException("ログインボーナス定義が設定されていません！");
		}
    }
    
    
	/// <summary>
	/// 本日の yyyyMMdd を int で返す
	/// </summary>
	public static int GetTodayYmdInt() {
		// In yyyyMMdd form, numeric order matches calendar order, which the greater-than and
		// equality tests in GetRewards rely on.
		return int.Parse(System.DateTime.Now.ToString("yyyyMMdd"));
	}
    
	public static int GetYesterdayYmdInt() {
		return int.Parse(System.DateTime.Now.AddDays(- 1).ToString("yyyyMMdd"));
	}


	/// <summary>
	/// 受取報酬リストと、ボーナス詳細番号(if exists) を返す
	/// </summary>
	public ResultSet GetRewards(int continuousDays,int latestRewardingYmdint) {
		// Passing -1 makes the real current weekday be used.
		return GetRewards(def,continuousDays,latestRewardingYmdint,-1);
	}


	//	NOTE: テストで曜日差し替えに使うので、引数に指定しています。普通はそのまま指定しないでください
	public static ResultSet GetRewards(LoginBonusDef def, int continuousDays,int latestRewardingYmdint, int dayOfWeekIntForTest = -1) {
		int todayYmdInt = GetTodayYmdInt();
		var dayOfWeek = System.DateTime.Now.DayOfWeek;
	

		var resultSet = new ResultSet();

		// Any other value is cast to DayOfWeek, where 0 is Sunday.
		if (dayOfWeekIntForTest != -1) {
			//	テストプレイ用に。
			dayOfWeek = (System.DayOfWeek) dayOfWeekIntForTest;
		}
        

		//	昨日確認していたのか、ではでは報酬を。
		if (latestRewardingYmdint > todayYmdInt) {
			// A stored date later than today gives Backdated with no rewards and no next streak
			// count.
			resultSet.resultType = ResultType.Backdated;
			return resultSet;
		}
		// A second call on the same day gives AlreadyRewarded, so the stored date prevents a
		// double reward.
		if (latestRewardingYmdint == todayYmdInt) {
			resultSet.resultType = ResultType.AlreadyRewarded;
			return resultSet;
		}


        
		//	前回日付を記録していない場合はなしで。
		if (latestRewardingYmdint != 0) {
			//	昨日かを調べたい場合
			if (def.resetWithDateInterval && latestRewardingYmdint != LoginBonus.GetYesterdayYmdInt()) {
				//	昨日ではなかったので、つまり、1日空いたから連続ログインボーナスはリセット。
				continuousDays = 0;
			}
		}
        
		//	今noのcontinuousDaysを補正
		if (continuousDays >= def.continuousRewardItems.Count) {
			//	連続ログインボーナスの日数をオーバーしたら、先頭に戻ります。
			continuousDays = continuousDays % def.continuousRewardItems.Count;
		}
        

		//	チェックしていない場合は報酬がもらえる。
		resultSet = new ResultSet();
		resultSet.rewards = new List<LoginBonusDef.Reward>();
		resultSet.resultType = ResultType.RewardingNow;
		// With 7 streak entries and continuousDays 7, the index wraps to 0 and nextContinuousDays
		// is 1, which the caller should save.
		resultSet.nextContinuousDays = continuousDays + 1;


		// The list needs at least one entry for the modulo and this index; a NoItem entry keeps
		// its day in the cycle but grants nothing.
		if (def.continuousRewardItems[continuousDays].itemType != LoginBonusDef.ItemType.NoItem) {
			resultSet.rewards.Add(
				new LoginBonusDef.Reward() {
					rewardType = LoginBonusDef.RewardType.ContinuousDaily,
					itemType = def.continuousRewardItems[continuousDays].itemType,
					amount = def.continuousRewardItems[continuousDays].amount
				}
			);
		}

        
		// The weekday reward does not depend on the streak and is added only when the table has an
		// entry for the chosen weekday.
		var dict = def.dayOfWeekRewardItems.GetTable();

		if (dict.ContainsKey(dayOfWeek)) {
			resultSet.rewards.Add(
				new LoginBonusDef.Reward() {
					rewardType = LoginBonusDef.RewardType.DayOfWeek,
					itemType = dict[dayOfWeek].itemType,
					amount = dict[dayOfWeek].amount
				}
			);
		}


		return resultSet;
	}
    
	public enum ResultType
	{
		Undefined			= 0,
		AlreadyRewarded		= 1,
		Backdated			= 2,
		RewardingNow		= 3,
	}

	/// <summary>
	/// 計算結果を
	/// </summary>
	public class ResultSet
	{
		public ResultType		resultType			;
		public int				nextContinuousDays	;//	次に保存してくだされ
		public List<LoginBonusDef.Reward>	rewards				= new List<LoginBonusDef.Reward>();

		public string Dump() {
			return
				"resultType=" + this.resultType.ToString()
				+ " / rewards.Count=" + this.rewards.Count
				+ " / nextContinuousDays=" + this.nextContinuousDays;
		}
	}
}
