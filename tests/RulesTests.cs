/*
 * Unit tests for the game's pure rules: login-bonus reward choice, experience and respawn
 * schedules, the XOR-encoded integer, ad counters, version comparison, coin lookup by product and
 * sprite direction choice. The login-bonus helpers reset the engine world and build a fresh
 * LoginBonusDef for every call, so no test shares component state. Dates come from the current
 * clock, so each run checks the rules relative to today.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Reward = LoginBonusDef.Reward;
using ItemType = LoginBonusDef.ItemType;
using VCR = Utils.VersionCompareResult;

public class LoginBonusTests {
	/// <summary>
	/// Today shifted by addDays as a yyyyMMdd integer, so a later day always compares larger.
	/// </summary>
	static int Ymd(int addDays) { return int.Parse(DateTime.Now.AddDays(addDays).ToString("yyyyMMdd")); }

	// Streak: coin, boost1, nothing; Sunday: 2 boost3.
	static LoginBonusDef Def() {
		EngineHost.ResetWorld();
		var def = new GameObject("def").AddComponent<LoginBonusDef>();
		def.resetWithDateInterval = true;
		def.continuousRewardItems = new List<Reward> {
			new Reward { itemType = ItemType.Coin, amount = 10 },
			new Reward { itemType = ItemType.Boost1, amount = 1 },
			new Reward { itemType = ItemType.NoItem },
		};
		def.dayOfWeekRewardItems = new LoginBonusDef.RewardItemDOWPairTable();
		def.dayOfWeekRewardItems.list.Add(new LoginBonusDef.RewardItemDOWPair(DayOfWeek.Sunday, new Reward { itemType = ItemType.Boost3, amount = 2 }));
		return def;
	}

	/// <summary>
	/// days is the streak so far and latest the last rewarded yyyyMMdd; the weekday defaults to
	/// Monday, which has no day-of-week reward.
	/// </summary>
	static LoginBonus.ResultSet Get(int days, int latest, DayOfWeek dow = DayOfWeek.Monday) {
		return LoginBonus.GetRewards(Def(), days, latest, (int)dow);
	}

	/// <summary>
	/// Checks that a reward is due now, the streak the caller should store next and that exactly
	/// one reward came back.
	/// </summary>
	static void AssertSingle(LoginBonus.ResultSet r, int nextDays, LoginBonusDef.RewardType type, ItemType item, int amount) {
		Assert.Equal(LoginBonus.ResultType.RewardingNow, r.resultType);
		Assert.Equal(nextDays, r.nextContinuousDays);
		var reward = Assert.Single(r.rewards);
		Assert.Equal((type, item, amount), (reward.rewardType, reward.itemType, reward.amount));
	}

	[Fact]
	public void SameDayIsAlreadyRewarded() {
		// A last-rewarded date of today means no second reward on the same day.
		Assert.Equal(LoginBonus.ResultType.AlreadyRewarded, Get(1, Ymd(0)).resultType);
	}

	[Fact]
	public void FutureDateIsBackdated() {
		// A last-rewarded date after today is reported as Backdated rather than rewarded.
		Assert.Equal(LoginBonus.ResultType.Backdated, Get(1, Ymd(1)).resultType);
	}

	[Fact]
	public void YesterdayKeepsStreak() {
		// Streak 1 plus yesterday gives day 2, the table's second entry.
		AssertSingle(Get(1, Ymd(-1)), 2, LoginBonusDef.RewardType.ContinuousDaily, ItemType.Boost1, 1);
	}

	[Fact]
	public void GapResetsStreak() {
		// Two days ago breaks the streak, so it restarts at day 1 with the first entry.
		AssertSingle(Get(1, Ymd(-2)), 1, LoginBonusDef.RewardType.ContinuousDaily, ItemType.Coin, 10);
	}

	[Fact]
	public void StreakWrapsPastLastDay() {
		// latest 0 does not reset here; 4 + 1 = 5 overruns the three-entry table and comes back as
		// day 2 with its Boost1.
		AssertSingle(Get(4, 0), 2, LoginBonusDef.RewardType.ContinuousDaily, ItemType.Boost1, 1);
	}

	[Fact]
	public void DayOfWeekRewardAndNoItemDay() {
		// Day 3 is the NoItem entry, which adds nothing, so the Sunday bonus is the only reward.
		AssertSingle(Get(2, Ymd(-1), DayOfWeek.Sunday), 3, LoginBonusDef.RewardType.DayOfWeek, ItemType.Boost3, 2);
	}
}

public class ScheduleTests {
	[Fact]
	public void ExperienceTotals() {
		// Running sums of the requirements with -1 closing the table: 0, 10, 10 + 20 = 30, then
		// -1.
		Assert.Equal(new List<int> { 0, 10, 30, -1 }, Experience.GetTotalExps(new List<int> { 10, 20, 30 }));
		// A zero requirement ends the table early, so the 5 after it is never reached.
		Assert.Equal(new List<int> { 0, 10, -1 }, Experience.GetTotalExps(new List<int> { 10, 0, 5 }));
	}

	[Fact]
	public void ExperienceTotalsInInstantLevelup() {
		// Every level costs the given 3 instead of its own requirement, giving 0, 3, 6, -1.
		Assert.Equal(new List<int> { 0, 3, 6, -1 }, Experience.GetTotalExpsInInstantLevelupMode(new List<int> { 10, 20, 30 }, 3));
		// A leading zero ends the table at once.
		Assert.Equal(new List<int> { 0, -1 }, Experience.GetTotalExpsInInstantLevelupMode(new List<int> { 0, 20 }, 3));
	}

	[Fact]
	public void Ver2TablesFillGapsWithLastInterval() {
		EngineHost.ResetWorld();
		var logic = new GameObject("logic").AddComponent<RespawnLogicVer2_0_0>();
		logic.gameSetting = ScriptableObject.CreateInstance<GameSetting>();
		logic.gameSetting.maxCharactor = 4;
		// Four characters but only three intervals, one of them zero.
		logic.respawnSecLeftCounts = new List<int> { 3, 0, 5 };
		logic.Start();
		// The zero takes the previous interval and the missing fourth repeats the last one.
		Assert.Equal(new List<int> { 3, 3, 5, 5 }, logic.TEST_respawnSecLeftCountsFilled);
		// Running sums of the filled table: 3, 3 + 3, 6 + 5, 11 + 5.
		Assert.Equal(new List<int> { 3, 6, 11, 16 }, logic.TEST_elapseSums);
	}

	[Fact]
	public void Ver2CountsAndFullTime() {
		var sums = new List<int> { 5, 10, 18 };
		// Only sums strictly below the elapsed time count, so 5 at time 5 does not count yet.
		Assert.Equal(0, RespawnLogicVer2_0_0.GetCurrentExistCountByElapsedTime(sums, 5));
		Assert.Equal(1, RespawnLogicVer2_0_0.GetCurrentExistCountByElapsedTime(sums, 10));
		// With one character present, the remaining intervals 5 + 8 make 13.
		Assert.Equal(13, RespawnLogicVer2_0_0.GetNextFullCharaSec(new List<int> { 5, 5, 8 }, 1));
	}

	static Chara NewChara(Chara.State state, long deflated) {
		var c = new GameObject("chara").AddComponent<Chara>();
		// State and down time are set directly, so no spawning is needed.
		c._state = state;
		c.latestDeflateUnixtime = deflated;
		return c;
	}

	[Fact]
	public void Ver1FullTime() {
		EngineHost.ResetWorld();
		long now = Utils.GetUnixTime();
		// No list with 4 and 10 gives 12, which matches (10 - 4) × 2.
		Assert.Equal(12f, RespawnLogicVer1_0_0.GetNextFullCharaSec(null, 4, 10, 60f, 2f));
		var walking = new List<Chara> { NewChara(Chara.State.walk, now) };
		// A count of 11 at or above 10 with only a walking character means nothing to wait for.
		Assert.Equal(0f, RespawnLogicVer1_0_0.GetNextFullCharaSec(walking, 11, 10, 60f, 2f));
		var waiting = new List<Chara> { NewChara(Chara.State.disable, now - 50), NewChara(Chara.State.initwait, now - 20), NewChara(Chara.State.walk, now) };
		// The character that went down 20 s ago fits 60 - 20 = 40 s, the longest wait; the range
		// absorbs the clock moving since now was read.
		Assert.InRange(RespawnLogicVer1_0_0.GetNextFullCharaSec(waiting, 11, 10, 60f, 2f), 39f, 40f);
		var old = new List<Chara> { NewChara(Chara.State.disable, now - 100) };
		// Down 100 s ago is past the 60 s span, so nothing is left to wait.
		Assert.Equal(0f, RespawnLogicVer1_0_0.GetNextFullCharaSec(old, 11, 10, 60f, 2f));
	}
}

public class SmallRuleTests {
	[Fact]
	public void XorIntKeepsOnlyEncodedValue() {
		var a = new XorInt(5, 3);
		// The first argument is the seed: 5 ^ 3 = 6.
		Assert.Equal(6, a.encvalue);
		var b = a + 4;
		// Adding keeps the seed and builds a new value, leaving a at 3.
		Assert.Equal((7, 5, 3), (b.intvalue, b.seed, a.intvalue));
		// Decoding an encoded 6 with seed 5 gives 6 ^ 5 = 3.
		Assert.Equal(3, XorInt.ByEncValue(5, 6).intvalue);
		Assert.True(a < 4 && a >= 3 && !(a > 3));
	}

	[Fact]
	public void CounterReachesGoalAndResets() {
		int reached = 0;
		var c = new AdManager.Counter { goal = 3, onReached = () => reached++ };
		Assert.False(c.CountUp());
		Assert.False(c.CountUp());
		// The third count reaches the goal of 3.
		Assert.True(c.CountUp());
		// onReached ran once and the count went back to 0.
		Assert.Equal((1, 0), (reached, c.count));
		// A step of 5 passes the goal in one call.
		Assert.True(c.CountUp(5));
	}

	[Fact]
	public void CounterWithoutGoalNeverReaches() {
		// The callback throws, so any call to it would fail the test.
		var c = new AdManager.Counter { goal = 0, onReached = () => throw new Exception() };
		Assert.False(c.CountUp(100));
	}

	[Fact]
	public void CompareVersionString() {
		// Parts compare as numbers, so 10 beats 9 where a text compare would not.
		Assert.Equal(VCR.FIRST_ARGUMENT_IS_LARGER, Utils.CompareVersionString("1.10", "1.9"));
		// The two names are one value.
		Assert.Equal(VCR.LAST_ARGUMENT_IS_SMALLER, VCR.FIRST_ARGUMENT_IS_LARGER);
		Assert.Equal(VCR.LAST_ARGUMENT_IS_LARGER, Utils.CompareVersionString("1.2", "1.2.1"));
		// A missing part counts as zero, so 1.2 equals 1.2.0.
		Assert.Equal(VCR.AGRUMENTS_IS_EQUALS, Utils.CompareVersionString("1.2", "1.2.0"));
		var bad = Utils.CompareVersionString("2.x", "1.0");
		// A part that is not a number yields none of the three usual outcomes.
		Assert.DoesNotContain(bad, new[] { VCR.AGRUMENTS_IS_EQUALS, VCR.FIRST_ARGUMENT_IS_LARGER, VCR.LAST_ARGUMENT_IS_LARGER });
	}

	[Fact]
	public void CoinCountByProductId() {
		EngineHost.ResetWorld();
		var table = new InventorySetting.ItemPairTable();
		table.list.Add(new InventorySetting.ItemPair("coin100", 100));
		var setting = EngineHost.CreateAsset<InventorySetting>(s => s.itemDefs = table);
		Assert.Equal(100, setting.GetCoinCountByProductId("coin100"));
		// An unknown product id gives -1.
		Assert.Equal(-1, setting.GetCoinCountByProductId("unknown"));
	}

	[Fact]
	public void DirectionFacesLongerAxisAndMirrorsMissingSide() {
		List<Sprite> up = new List<Sprite>(), down = new List<Sprite>(), right = new List<Sprite>();
		var h = CharactorDirectionHelper.Builder().SetUpSprites(up).SetDownSprites(down).SetRightSprites(right);
		// Facing down before any move.
		Assert.Same(down, h.GetCurrentAnimation());
		h.CheckDirection(new Vector2(0, 0), new Vector2(10, 3));
		Assert.Same(right, h.GetCurrentAnimation());
		Assert.False(h.mirrored);
		// No left sprites were set, so a move left mirrors the right ones.
		h.CheckDirection(new Vector2(0, 0), new Vector2(-10, 3));
		Assert.Same(right, h.GetCurrentAnimation());
		Assert.True(h.mirrored);
		// The vertical axis is longer here, so up wins and the mirroring is cleared.
		h.CheckDirection(new Vector2(0, 0), new Vector2(3, 10));
		Assert.Same(up, h.GetCurrentAnimation());
		Assert.False(h.mirrored);
		h.CheckDirection(new Vector2(0, 0), new Vector2(3, -10));
		Assert.Same(down, h.GetCurrentAnimation());
	}
}
