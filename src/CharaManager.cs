/*
 * Keeps a fixed pool of material characters and the state around them. The charas property builds
 * gameSetting.maxCharactor clones of the template under placeholder on first access, and every
 * later query walks that same list. Level changes push a level's material setting onto each pooled
 * chara, and its mutant setting and background onto the mutant and background sprite. MyUpdate
 * spaces respawn checks by an interval, and the counters and the logic's state go through the
 * store on Save and Load.
 */
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class CharaManager : SaveDataManager.PartialStore {
    [Header("再登場判定ロジック")]
    public RespawnLogic logic;
    [Header("キャラ登場範囲")]
    public RectTransform gameRectRTF;

    public GameObject placeholder;//キャラを出現させる親

    [Header("参照")]
    public GameSetting gameSetting;
    public Mutant mutant;//進化キャラの参照
    public Chara materialCharaTemplate;//素材キャラテンプレの参照
    public LevelHelper levelHelper;
    public MainSaveData mainSaveData;

    public SpriteRenderer background_fix;

    // Use this for initialization
    private void Start() {

    }

    /// <summary>
    /// With the Conditional attribute, calls to LOG are dropped at compile time unless LOCAL_DEBUG
    /// is defined.
    /// </summary>
    [Conditional("LOCAL_DEBUG")]
    public static void LOG(string str, string prefix = "CHARA: ") {
        UnityEngine.Debug.Log(prefix + str);
    }

    #region キャッシュ

    List<Chara> _charas;
    public List<Chara> charas {
        get {
            if (_charas == null) {
                _charas = new List<Chara>();
                // The template gets the level -1 material setting before cloning, and each clone's
                // setting size then gives its scale.
                materialCharaTemplate.setting = levelHelper.GetLevelSetting(-1).materialSetting;
                for (var i = 0; i < gameSetting.maxCharactor; i++) {
                    var newObject = Instantiate(materialCharaTemplate.gameObject, Vector2.zero, Quaternion.identity) as GameObject;
                    var chara = newObject.GetComponent<Chara>();
                    newObject.transform.SetParent(placeholder.transform);
                    chara.gameObject.SetActive(true);
                    chara.gameObject.transform.localScale = new Vector3(chara.setting.size.x, chara.setting.size.y, 1);
                    // Clones are named by pool index, so a maxCharactor of 3 gives 素材0, 素材1 and
                    // 素材2.
                    chara.Name = "素材" + i;
                    _charas.Add(chara);
                }
            }
            return _charas;
        }
    }

    /// <summary>
    /// Going through charas builds the pool if it does not exist yet.
    /// </summary>
    public void SetLevel(int level) {
        MaterialCharaSetting setting = levelHelper.GetLevelSetting(level).materialSetting;
        foreach (var chara in charas) {
            chara.SetupBySetting(setting);
        }
    }
    #endregion

    #region チェック系
    [HideInInspector] public int deflateCount;
    [HideInInspector] public int respawnCount;

    /// <summary>
    /// Starts at -1 and is set to Time.time after each check, so Utils.IsTimeOver judges the
    /// interval from the last check.
    /// </summary>
    float latestRespawnCheckSec = -1;
    public void MyUpdate() {
        if (Utils.IsTimeOver(latestRespawnCheckSec, gameSetting.respawnCheckIntervalSec)) {
            logic.RespawnCheck();
            latestRespawnCheckSec = Time.time;
        }
    }


    public float GetNextFullCharaSec() {
        return logic.GetNextFullCharaSec();
    }



    /// <summary>
    /// Any state other than disable counts, so a chara in respawn is counted as existing.
    /// </summary>
    public int CountExistChara() {
        int count = 0;
        foreach (var chara in charas) {
            if (chara.state != Chara.State.disable) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the first disabled chara in pool order, or null when none is disabled.
    /// </summary>
    public Chara SearchDisableChara() {
        foreach (var chara in charas) {
            if (chara.state == Chara.State.disable) {
                return chara;
            }
        }
        return null;
    }

    /// <summary>
    /// Only sets the state to respawn, and respawnCount grows only when a disabled chara was found.
    /// </summary>
    public void SearchDisableCharaAndRespawn() {
        var chara = SearchDisableChara();
        if (chara != null) {
            chara.state = Chara.State.respawn;
            respawnCount++;
        }
    }
    #endregion

    public void UpdateWhenUpdate() {
        logic.UpdateWhenUpdate();
    }

    /// <summary>
    /// Goes back to level 1, not to levelHelper's current level.
    /// </summary>
    public void Reset() {
        UpdateMutantAndCharaLevel(1);
    }

    public void UpdateMutantAndCharaLevel(int lv = -1) {
        //-1はデフォルト
        if (lv == -1) {
            lv = levelHelper.level;
        }

        //キャラ
        SetLevel(lv);

        LevelSetting levelSetting = levelHelper.GetLevelSetting(lv);
        mutant.SetupByMutantSetting(levelSetting.mutantSetting);
        // A null background keeps the sprite already shown.
        if (levelSetting.background != null) {
            background_fix.sprite = levelSetting.background;
        }
    }
    #region セーブ・ロード

    /// <summary>
    /// These keys must match the ones read in Load.
    /// </summary>
    public override void Save(SaveDataManager.MyStore store) {
        store.Set("deflateCount", deflateCount);
        store.Set("respawnCount", respawnCount);

        logic.Save(store);
    }

    public override void Load(SaveDataManager.MyStore store) {
        this.deflateCount = store.GetInt("deflateCount");
        this.respawnCount = store.GetInt("respawnCount");

        logic.Load(store);
    }
    #endregion
}
