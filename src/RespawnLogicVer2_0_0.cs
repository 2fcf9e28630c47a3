/*
 * Time-based respawn strategy. Start pads respawnSecLeftCounts, the wait before each successive
 * character, to maxCharactor entries and turns it into cumulative sums. RespawnCheck compares the
 * seconds since respawnBaseTime, plus extra seconds earned while a boost is active, with those
 * sums. It then respawns disabled characters until the field holds the expected count.
 * respawnBaseTime is saved in Unix seconds, so progress continues while the app is closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class RespawnLogicVer2_0_0 : RespawnLogic {

  [Header("開発用参照")]
  public GameSetting gameSetting;
  public CharaManager charaManager;
  public ItemManager item;

  [Header("設定")]
  public List<int> respawnSecLeftCounts = new List<int>();

  List<int> respawnSecLeftCountsFilled;
  List<int> elapseSums;

  /// <summary>
  /// A value of -1 means unset, and RespawnCheck replaces it with the current time.
  /// </summary>
  long respawnBaseTime = -1;
  /// <summary>
  /// Unix time at which the current boost started, or -1 while no boost is active.
  /// </summary>
  long boostStartUnixtime = -1;

  [System.Diagnostics.Conditional ("LOCAL_DEBUG")]
  public static void LOG(string str, string prefix = "PL2.0.0: ") {
    Debug.Log(prefix + str);
  }

  public void Start() {
    // Both lists are null until Start runs, so the count and time methods need Start first.
    respawnSecLeftCountsFilled = GetRespawnSecLeftCountsFilled(gameSetting.maxCharactor, respawnSecLeftCounts);
    elapseSums = GetElapsedSums(gameSetting.maxCharactor, respawnSecLeftCountsFilled);
  }

  public List<int> TEST_respawnSecLeftCountsFilled { get { return respawnSecLeftCountsFilled; } }
  public List<int> TEST_elapseSums { get { return elapseSums; } }

  // 最大値分確保したリストを作る
  List<int> GetRespawnSecLeftCountsFilled(int max, List<int> secs) {
    var respawnSecLeftCountsFilled = new List<int>();
    int last = 0;
    for (var i = 0; i < max; ++i) {
      if (secs.Count > i) {
        if (secs[i] > 0) {
          last = secs[i];
        }
      }
      respawnSecLeftCountsFilled.Add(last);
    }
    return respawnSecLeftCountsFilled;
  }

  /// <summary>
  /// Running totals, so [5, 5, 10, 10, 10] gives [5, 10, 20, 30, 40]. secs must hold at least max
  /// entries.
  /// </summary>
  public static List<int> GetElapsedSums(int max, List<int> secs) {
    var elapsedSums = new List<int>();
    int sum = 0;
    for (var i = 0; i < max; ++i) {
      sum += secs[i];
      elapsedSums.Add(sum);
    }
    return elapsedSums;
  }

  /// <summary>
  /// Sums the entries from index existCount to the end. For [5, 5, 10, 10, 10] with existCount 2,
  /// the result is 30.
  /// </summary>
  public static int SumFillByBack(List<int> secs, int existCount) {
    // secs に対して、後ろから existCount 番目までの時間を合算する
    int sum = 0;
    for (var i = secs.Count - 1; i >= existCount; --i) {
      sum += secs[i];
    }
    return sum;
  }

  public override float GetNextFullCharaSec() {
    // 場に出ているキャラの数から、計算する
    return GetNextFullCharaSec(respawnSecLeftCountsFilled, charaManager.CountExistChara());
  }

  public static float GetNextFullCharaSec(List<int> secs, int existCount) {
    return SumFillByBack(secs, existCount);
  }

  private int GetCurrentExistCountByBaseTime() {
    int boostSec = 0;
    if (boostStartUnixtime != -1) {
      // Each boosted second counts ratio times, so 10 s at ratio 3 adds 20 s. The ratio is
      // truncated to an int.
      boostSec = (int)(Utils.GetUnixTime() - boostStartUnixtime) * ((int)item.currentBoostRatio - 1);
    }
    return GetCurrentExistCountByElapsedTime(elapseSums, (int)(Utils.GetUnixTime() - respawnBaseTime) + boostSec);
  }

  /// <summary>
  /// Returns how many sums lie strictly below elapsed. For sums [5, 10, 20, 30, 40], 12 s gives 2,
  /// and exactly 10 s gives 1.
  /// </summary>
  public static int GetCurrentExistCountByElapsedTime(List<int> secs, int elapsed) {
    // 経過時間から存在するキャラクター数を逆引きする
    for (int i = secs.Count - 1; i >= 0; --i) {
      if (secs[i] < elapsed) {
        return i + 1;
      }
    }
    return 0;
  }

  /// <summary>
  /// Seconds until count characters are due: elapseSums[count] minus the seconds since the base
  /// time. It returns 0 once count reaches the maximum.
  /// </summary>
  private int GetNextCharaSec(int count = -1) {
    // 指定した個数の表示になるまでの時間を求める。
    if (count == -1) {
      count = charaManager.CountExistChara();
    }
    if (count >= gameSetting.maxCharactor) {
      return 0;
    }
    int passed = (int)(Utils.GetUnixTime() - this.respawnBaseTime);
    return elapseSums[count] - passed;
  }

  public override void UpdateWhenUpdate() {
    // Moves the base time back by the sum of the first (existing count - 1) waits. For example, 3
    // characters with sums [5, 10, ...] put it 10 s in the past. With fewer than two characters,
    // it starts from now.
    int exCnt = charaManager.CountExistChara() - 2;
    if (exCnt < 0) {
      respawnBaseTime = Utils.GetUnixTime();
    } else {
      respawnBaseTime = Utils.GetUnixTime() - elapseSums[exCnt];
    }
  }

  public override void RespawnCheck() {
    
    if (respawnBaseTime == -1) {
      // 広告によるリセットで -1 になっている可能性があるので、その場合は現在時刻を代入する
      respawnBaseTime = Utils.GetUnixTime();
    }

    int charaCount = charaManager.CountExistChara();

    //-----ブースト状態増減判定
    if (this.boostStartUnixtime == -1) {
      // The boost start is recorded when the truncated ratio leaves 1 and cleared when it returns
      // to 1.
      if ((int)item.currentBoostRatio != 1) {
        boostStartUnixtime = Utils.GetUnixTime();
      }
    } else {
      if ((int)item.currentBoostRatio == 1) {
        boostStartUnixtime = -1;
      }
    }

    if (charaCount == gameSetting.maxCharactor) {
      // maxに達していたら、処理不要

      return;
    }

    int expectExistCount = GetCurrentExistCountByBaseTime();
    // A negative difference runs no iterations, so this never removes characters.
    int diff = expectExistCount - charaCount;
    for (var i = 0; i < diff;++i) {
      charaManager.SearchDisableCharaAndRespawn();
    }
  }

  public override void Save(SaveDataManager.MyStore store) {
    store.Set("respawnlogicver200_respawnBaseTime", respawnBaseTime);

  }

  public override void Load(SaveDataManager.MyStore store) {
    respawnBaseTime = store.GetLong("respawnlogicver200_respawnBaseTime");
    // A saved base time in the future is pulled back to now, so the elapsed time does not start
    // negative.
    if (respawnBaseTime > Utils.GetUnixTime()) {
      respawnBaseTime = Utils.GetUnixTime();
    }
  }
}
