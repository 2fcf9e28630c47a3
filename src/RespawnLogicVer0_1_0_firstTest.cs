/*
 * Simple respawn strategy: while the main screen is active, each RespawnCheck after the interval
 * has passed respawns one disabled character. It reports no time until the field is full and saves
 * nothing.
 */
using UnityEngine;

public class RespawnLogicVer0_1_0_firstTest : RespawnLogic {

  [Header("開発用参照")]
  public CharaManager charaManager;
  public GameObject mainScreen;

  [Header("設定")]
  public float respawnIntervalSec = 2f;

  float latestCheckSec = -1f;

  public override void RespawnCheck() {
    if (mainScreen.activeInHierarchy && Utils.IsTimeOver(latestCheckSec, respawnIntervalSec)) {
      charaManager.SearchDisableCharaAndRespawn();
      // The timestamp is updated only when a respawn attempt ran, so the interval counts from that
      // attempt.
      latestCheckSec = Time.time;
    }
  }

  public override void UpdateWhenUpdate() {

  }

  public override float GetNextFullCharaSec() {
    return -1;
  }

  public override void Save(SaveDataManager.MyStore store) {

  }

  public override void Load(SaveDataManager.MyStore store) {

  }
}
