/*
 * ScriptableObject asset holding the idle game's tunable values: the level definition list, the
 * character limit, the respawn check interval, the opening scenario name, and the character walk
 * speed and wait range.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/Game/GameSetting", fileName = "GameSetting")]
// キャラ挙動、放置ゲーム全体の設定
public class GameSetting : ScriptableObject {

  [Header("レベル定義リスト")]
  public List<LevelSetting> levelSettings;

  [Header("参照")]
  public DevelopSetting developSetting;

  // 放置ゲーム全体設定
  [Header("放置ゲーム全体設定")]
  public int eatExperience = 3; // 1餌の経験値
  /// <summary>
  /// The respawn logic classes size their save and load loops and their full-field checks by this
  /// count.
  /// </summary>
  public int maxCharactor = 10; // 最大同時に存在できるキャラの数
  public float respawnCheckIntervalSec = 1f; // リスポーンチェックの間隔
  public string openingUtageScenarioName = "opening";

  // キャラ挙動設定
  [Header("キャラ挙動設定")]
  public float charaWalkSpeed = 70f; //キャラ移動速度
  public float charaWaitMinSec = 1f; //待機時間最小
  public float charaWaitMaxSec = 2f; //待機時間最大

  void OnEnable() {
  }
}
