/*
 * Two-phase respawn strategy. While CharaManager's respawnCount is at most maxCharactor, one
 * character appears every firstRespawnIntervalSec divided by the boost ratio. After that, each
 * disabled character returns respawnSec, divided by the boost, after its own deflate time. That
 * time is measured in Unix seconds, so the wait continues across sessions. Deflate times are saved
 * and loaded per character index.
 */
using UnityEngine;
using System.Collections.Generic;

public class RespawnLogicVer1_0_0 : RespawnLogic {

  [Header("参照")]
  public GameSetting gameSetting;
  public CharaManager charaManager;
  public ItemManager item;

  [System.Diagnostics.Conditional ("LOCAL_DEBUG")]
  public static void LOG(string str, string prefix = "PL1.0.0: ") {
    Debug.Log(prefix + str);
  }

  // Use this for initialization
  void Start() {

  }

  public override void RespawnCheck() {

    if (charaManager.respawnCount <= gameSetting.maxCharactor) {
      //---初期バルネスぞろぞろ
      float now = Time.time;
      // With a 2 s interval and a boost of 2, the next character is due 1 s after the previous
      // one.
      var diff = latestFirstRespawnsSec + (firstRespawnIntervalSec / item.currentBoostRatio) - now;

      if (diff <= 0f) {
        charaManager.SearchDisableCharaAndRespawn();
        latestFirstRespawnsSec = now;
      } else {
        // まだ出さない
      }
    } else {
      //---リスポーンラジャ

      var currentUnixTime = Utils.GetUnixTime();

      foreach (var c in charaManager.charas) {
        if (c.state == Chara.State.disable) {
          // Integer division of whole seconds: respawnSec 60 with a boost of 2 waits 30 s, and a
          // ratio of 2.5 is truncated to 2.
          var diff = c.latestDeflateUnixtime + (long)respawnSec / (long)item.currentBoostRatio - currentUnixTime;
          if (diff <= 0) {
            // The state change marks the character for respawn, and respawnCount records that it
            // has been scheduled.
            c.state = Chara.State.respawn;
            charaManager.respawnCount++;
          } else {
            // まだ出さない
          }
        }
      }
    }
  }

  public override void UpdateWhenUpdate() {
  }

  [Header("設定")]
  public float respawnSec = 60f;
  public float firstRespawnIntervalSec = 2f;

  float latestFirstRespawnsSec = -1f;

  public override float GetNextFullCharaSec() {
    return GetNextFullCharaSec(charaManager.charas, charaManager.respawnCount, gameSetting.maxCharactor, respawnSec, firstRespawnIntervalSec);
  }

  /// <summary>
  /// In the first phase the result is (maxCharactor - respawnCount) * firstRespawnIntervalSec, so
  /// max 10, count 4 and a 2 s interval give 12 s. Later phases return the time until the most
  /// recently deflated waiting character returns. Neither branch applies the boost.
  /// </summary>
  public static float GetNextFullCharaSec(List<Chara> charas, int respawnCount, int maxCharactor, float respawnSec, float firstRespawnIntervalSec) {
    bool firstRespawnProgress = respawnCount <= maxCharactor;
    if (firstRespawnProgress) {
      return (maxCharactor - respawnCount) * firstRespawnIntervalSec;
    } else {

      long latestUnixTime = -1;
      foreach (var chara in charas) {
        if (chara.isRespawnWait) {
          if (chara.latestDeflateUnixtime > latestUnixTime) {
            latestUnixTime = chara.latestDeflateUnixtime;
          }
        }
      }
      // No character is waiting, so the field counts as full now.
      if (latestUnixTime == -1) {
        return 0f;
      }
      float t = latestUnixTime + (long)respawnSec - Utils.GetUnixTime();
      // The result is clamped so an overdue respawn reports 0 rather than a negative time.
      if (t < 0f) {
        t = 0f;
      }
      return t;
    }
  }
  public override void Save(SaveDataManager.MyStore store) {
    // Uses the keys deflateUnixtime0 to deflateUnixtime{max-1}, so charas needs at least
    // maxCharactor entries.
    for (var i = 0; i < gameSetting.maxCharactor; ++i) {
      store.Set("deflateUnixtime" + i, charaManager.charas[i].latestDeflateUnixtime);
    }
  }

  public override void Load(SaveDataManager.MyStore store) {
    for (var i = 0; i < gameSetting.maxCharactor; ++i) {
      charaManager.charas[i].latestDeflateUnixtime = store.GetLong("deflateUnixtime" + i);
    }
  }
}
