/*
 * Creates every settings asset the scenes use, once, in the constructor, through
 * EngineHost.CreateAsset with an initializer. Two environment variables steer it: GAME_DEBUG set
 * to 1 turns debugMode on, and GAME_DEFS_URL replaces the default server defs file. Levels with
 * their mutant and material characters, and three boost items, are built in loops from small
 * helper methods, and all text goes through Text as Japanese and English pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's settings assets, made once and shared by all scenes as Unity shares assets. The data is
/// the plainest that lets every job run in a short session. Art and sound are named blank placeholders.
/// </summary>
public class Settings
{
	public DevelopSetting develop;
	public GameSetting game;
	public UserInterfaceSetting ui;
	public StagingSetting staging;
	public RewardSetting reward;
	public BuildSetting build;
	public VersionCheckLogic versionCheck;
	public UrlForDeviceTypes defsUrl;
	public InventorySetting inventory;
	public List<ItemSetting> items = new List<ItemSetting>();
	public AudioClipSetting clickSound;

	public Settings()
	{
		develop = EngineHost.CreateAsset<DevelopSetting>(d => {
			// Only the exact value 1 turns debug on; unset or any other value leaves it off.
			d.debugMode = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
		});
		ui = EngineHost.CreateAsset<UserInterfaceSetting>(u => u.dialogFadeSpeed = 0.3f);
		staging = EngineHost.CreateAsset<StagingSetting>(null);
		reward = EngineHost.CreateAsset<RewardSetting>(null);
		// The Android package is read from EngineHost.Identifier, so Register must set that before
		// creating Settings.
		build = EngineHost.CreateAsset<BuildSetting>(b => b.androidPackage = EngineHost.Identifier);
		versionCheck = EngineHost.CreateAsset<VersionCheckLogic>(null);
		clickSound = EngineHost.CreateAsset<AudioClipSetting>(a => a.audioClip = Art.Clip("se_click"));

		var url = Environment.GetEnvironmentVariable("GAME_DEFS_URL");
		if (string.IsNullOrEmpty(url)) {
			// The default is a file URI to server/defs.txt under the program's base directory,
			// used for both Android and iOS.
			url = new Uri(Path.Combine(AppContext.BaseDirectory, "server", "defs.txt")).AbsoluteUri;
		}
		defsUrl = EngineHost.CreateAsset<UrlForDeviceTypes>(u => { u.android = url; u.iOS = url; });

		var levels = new List<LevelSetting>();
		// One level per entry, and entry i is level i+1's nextLevelExp: level 1 gets 6, level 2
		// gets 9, level 3 gets -1.
		var exps = new[] { 6, 9, -1 };
		for (var i = 1; i <= exps.Length; i++) {
			// Copied because the for loop variable is shared across iterations; each initializer
			// then sees its own level even if CreateAsset runs it later.
			var lv = i;
			levels.Add(EngineHost.CreateAsset<LevelSetting>(l => {
				l.bgm = Art.Clip("bgm_level" + lv);
				l.background = Art.Sprite("background_level" + lv);
				l.indicatorIconSprite = Art.Sprite("icon_level" + lv);
				l.mutantSetting = Mutant(lv);
				l.materialSetting = Material(lv);
				l.utageScenarioWhenLevelup = "levelup" + lv;
				l.memoryScenarioUtageName = "memory" + lv;
				l.nextLevelExp = exps[lv - 1];
				// Library stats scale with level: level 2 has strength 20, weight 100 and length
				// 3.
				l.libStrength = 10 * lv;
				l.libWeight = 50 * lv;
				l.libLength = 1.5f * lv;
				l.i18nLibDetailText = Text("レベル" + lv + "のミュータント。", "The level " + lv + " mutant.");
				l.i18nShareText = Text("レベル" + lv + "になった!", "Reached level " + lv + "!");
				l.libUtageButton = Art.Sprite("lib_memory_level" + lv);
				l.libUtageButtonHighlight = Art.Sprite("lib_memory_level" + lv + "_highlight");
				l.libBackground = Art.Sprite("lib_background_level" + lv);
				// Only the last level gets an alternative image, at 300 by 300.
				if (lv == exps.Length) {
					l.alternativeImage = Art.Sprite("alternative_level" + lv);
					l.alternativeImageSize = new Vector2(300, 300);
				}
			}));
		}
		game = EngineHost.CreateAsset<GameSetting>(g => {
			g.levelSettings = levels;
			g.developSetting = develop;
			g.respawnCheckIntervalSec = 1f;
		});

		// Three boost items: item n (0 to 2) lasts 10(n+1) seconds at ratio n+2, so x3 lasts 20 s
		// at 3; all cost 100 with a first reward of 1.
		var names = new[] { "x2", "x3", "x4" };
		for (var i = 0; i < 3; i++) {
			// Copied for the same reason as lv above.
			var n = i;
			items.Add(EngineHost.CreateAsset<ItemSetting>(s => {
				s.i18nTitle = Text("ブースト" + names[n], "Boost " + names[n]);
				s.i18nDetail = Text("所持数 [count] / [cost]コイン", "Owned [count] / [cost] coins");
				s.boostSec = 10 * (n + 1);
				s.boostRatio = n + 2;
				s.firstReward = 1;
				s.cost = 100;
				// Each item gets its own seed by adding its index.
				s.encryptionSeed = 34567 + n;
			}));
		}

		inventory = EngineHost.CreateAsset<InventorySetting>(s => {
			s.itemDefs = new InventorySetting.ItemPairTable();
			s.itemDefs.list = new List<InventorySetting.ItemPair> {
				new InventorySetting.ItemPair("coin_100", 100),
				new InventorySetting.ItemPair("coin_500", 500),
				new InventorySetting.ItemPair("coin_1200", 1200),
				new InventorySetting.ItemPair("coin_3000", 3000),
			};
			s.firstLaunchCoin = 234;
			s.tokushouhouText = "販売事業者: ミュータント放置ゲーム開発チーム";
		});
	}

	public static i18nTextSetting Text(string ja, string en)
	{
		// Every i18n text asset is made here from a Japanese and an English string.
		return EngineHost.CreateAsset<i18nTextSetting>(t => { t.ja = ja; t.en = en; });
	}

	static DirectionSetting Direction(string prefix, int frames, bool right = false)
	{
		// Frame sprites are named prefix_side followed by the frame index, so two walk frames of
		// level 1 are mutant1_walk_left0 and mutant1_walk_left1.
		Func<string, List<Sprite>> list = side => {
			var sprites = new List<Sprite>();
			for (var i = 0; i < frames; i++) {
				sprites.Add(Art.Sprite(prefix + "_" + side + i));
			}
			return sprites;
		};
		return EngineHost.CreateAsset<DirectionSetting>(d => {
			d.left = list("left");
			// Without right, the right list is empty rather than null.
			d.right = right ? list("right") : new List<Sprite>();
			d.up = list("up");
			d.down = list("down");
			d.duration = 6;
		});
	}

	static MutantCharaSetting Mutant(int lv)
	{
		var p = "mutant" + lv;
		return EngineHost.CreateAsset<MutantCharaSetting>(m => {
			m.wait = Direction(p + "_wait", 2);
			m.walk = Direction(p + "_walk", 2);
			m.attack = Direction(p + "_attack", 2);
			m.eat = Direction(p + "_eat", 2);
			m.attackSound = Art.Clip("se_attack");
			m.eatSound = Art.Clip("se_eat");
			// Mutant size grows a quarter per level: 1.25 at level 1, 1.75 at level 3.
			m.size = new Vector2(1 + lv * 0.25f, 1 + lv * 0.25f);
		});
	}

	static MaterialCharaSetting Material(int lv)
	{
		var p = "chara" + lv;
		return EngineHost.CreateAsset<MaterialCharaSetting>(m => {
			// Characters do not mirror their sprites as the mutant does, so they have right frames.
			m.wait = Direction(p + "_wait", 2, true);
			m.walk = Direction(p + "_walk", 2, true);
			m.damageSprite = Art.Sprite(p + "_damage");
			m.deadSprite = Art.Sprite(p + "_dead");
			m.size = new Vector2(1, 1);
			m.damageDurationSec = 0.5f;
		});
	}
}
