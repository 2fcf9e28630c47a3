/*
 * Plays the main screen end to end and adds small unit checks. The end-to-end part covers respawn
 * and walking, tapping to kill and eat, experience and level-ups with their scenarios, the
 * library, reset, and quitting mid-scenario. The unit checks cover level thresholds, Chara state
 * rules and frame animation. Most tests start from a save written by Seeded through
 * PreviewLabs.PlayerPrefs, then drive the frame loop with Harness.Until and taps. Alive and Kill
 * wait for the mutant to finish its action first, because taps made during an action are ignored.
 * Scenario progress is checked by counting lines in the captured log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PL = PreviewLabs.PlayerPrefs;
using S = Chara.State;

public class MainScreenTests
{
	// A launched-once save with this experience; fullField puts the respawn base far back so every character comes at once.
	static string Seeded(int exp, bool fullField = true)
	{
		var dir = Harness.LaunchedOnceDataDir();
		// Experience is stored XORed with 1234, as the later asserts on PL.GetInt("experience")
		// also expect. For example, 3 is stored as 3 ^ 1234 = 1233.
		PL.SetInt("experience", exp ^ 1234);
		if (fullField) PL.SetString("respawnlogicver200_respawnBaseTime", (Utils.GetUnixTime() - 100).ToString());
		PL.Flush();
		return dir;
	}

	static CharaManager Charas { get { return Harness.Find<CharaManager>("CharaManager"); } }
	static LevelSetting Level(int lv) { return Scenes.settings.game.levelSettings[lv - 1]; }
	/// <summary>
	/// Escapes the text so that dots and brackets match literally.
	/// </summary>
	static int Count(string text) { return Regex.Matches(Harness.Log, Regex.Escape(text)).Count; }
	/// <summary>
	/// Idle means the main screen is up, no fader is showing, and the library button is
	/// interactable again, since the tests show buttons locked during actions and transitions.
	/// </summary>
	static bool Idle() { return Harness.Active("MainScreen") && !Harness.Active("Fader_Main") && Harness.Find<Button>("Button_library").interactable; }

	/// <summary>
	/// Bounds are inclusive on all four edges.
	/// </summary>
	static bool In(Rect r, Vector2 p) { return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height; }

	static Chara Alive()
	{
		var cm = Charas;
		Chara c = null;
		// The assignment inside the condition keeps the first alive character seen on the frame
		// when the wait succeeds.
		Harness.Until(() => !cm.mutant.isAction && (c = cm.charas.FirstOrDefault(x => x.isAlive)) != null);
		return c;
	}

	/// <summary>
	/// Returns a character that is dead and still lying on the field, so a second tap eats it.
	/// </summary>
	static Chara Kill()
	{
		var c = Alive();
		EngineHost.Tap(c.gameObject);
		Harness.Until(() => c.state == S.dead && !Charas.mutant.isAction);
		return c;
	}

	static void DebugMode(Action start)
	{
		// GAME_DEBUG is set only while start runs and is cleared in finally, even if the start
		// throws, so later tests start without the debug items.
		Environment.SetEnvironmentVariable("GAME_DEBUG", "1");
		try { start(); } finally { Environment.SetEnvironmentVariable("GAME_DEBUG", null); }
	}

	[Fact]
	public void CharactersRespawnOnScheduleFadeInAndWalkInsideTheField()
	{
		Harness.StartToMain(Harness.LaunchedOnceDataDir());
		var cm = Charas;
		var rect = cm.gameRectRTF.rect;
		Harness.Until(() => cm.CountExistChara() > 0);
		var first = cm.charas[0];
		var t = Time.time;
		// On a fresh save only the first character exists, still respawning and not yet fully
		// opaque. The others are disabled, parked at x -5000 and fully transparent.
		Assert.Equal((1, S.respawn), (cm.CountExistChara(), first.state));
		Assert.True(first.GetComponent<SpriteRenderer>().material.color.a < 1);
		Assert.All(cm.charas.Skip(1), c => Assert.Equal((S.disable, -5000f, 0f), (c.state, c.rtfHelper.x, c.GetComponent<SpriteRenderer>().material.color.a)));

		Harness.Until(() => first.state == S.wait);
		// The first character takes over 1.8 s from respawn to wait.
		Assert.True(Time.time - t > 1.8f);
		Assert.Equal(1f, first.GetComponent<SpriteRenderer>().material.color.a);
		Harness.Until(() => first.state == S.walk);
		var from = first.rtfHelper.pos;
		EngineHost.RunFor(0.3f);
		float dx = first.rtfHelper.x - from.x, dy = first.rtfHelper.y - from.y;
		// Takes the walk direction from the larger axis of the 0.3 s move, with y growing upward.
		// For example, dx -3 and dy 10 give "up".
		var side = Math.Abs(dx) > Math.Abs(dy) ? (dx < 0 ? "left" : "right") : (dy > 0 ? "up" : "down");
		Assert.StartsWith("chara1_walk_" + side, first.rtfHelper.sprite.name);
		Assert.True(In(rect, first.rtfHelper.pos));
		// Sorting order is 1000 minus y, so a character lower on the field is drawn in front: y
		// 250 gives order 750.
		Assert.Equal(1000 - (int)first.rtfHelper.y, first.rtfHelper.sortingOrder);

		Harness.Until(() => cm.CountExistChara() == 2);
		Assert.True(Time.time - t > 0.9f);
		Harness.Until(() => cm.mutant.state == Mutant.State.walk);
		// A walk across the 600x800 field at charaWalkSpeed 70 can take over 14 s.
		Harness.Until(() => cm.mutant.state == Mutant.State.wait, 16);
		Assert.True(In(rect, cm.mutant.rtfHelper.pos));
	}

	[Fact]
	public void OtherRespawnLogicsRespawnThroughCharaManager()
	{
		Harness.StartToMain(Harness.LaunchedOnceDataDir());
		var cm = Charas;
		// Swaps in the older respawn logic by hand, setting the references it reads before making
		// it active.
		var v1 = cm.gameObject.AddComponent<RespawnLogicVer1_0_0>();
		v1.gameSetting = cm.gameSetting;
		v1.charaManager = cm;
		v1.item = Harness.Find<ItemManager>("ItemManager");
		cm.logic = v1;
		var n = cm.CountExistChara();
		Harness.Until(() => cm.CountExistChara() == n + 2, 5);

		// After the first round a character comes back respawnSec after it was eaten.
		cm.respawnCount = cm.gameSetting.maxCharactor + 1;
		var disabled = cm.charas.Where(c => c.state == S.disable).ToList();
		disabled.ForEach(c => c.latestDeflateUnixtime = Utils.GetUnixTime());
		// Only the first disabled character's deflate time is moved 61 s back. It alone should
		// respawn within 3 s, while the rest, stamped now, stay disabled.
		disabled[0].latestDeflateUnixtime -= 61;
		Harness.Until(() => disabled[0].state != S.disable, 3);
		Assert.All(disabled.Skip(1), c => Assert.Equal(S.disable, c.state));

		// The oldest logic with a 0.5 s interval must bring two more characters within 5 s.
		var v0 = cm.gameObject.AddComponent<RespawnLogicVer0_1_0_firstTest>();
		v0.charaManager = cm;
		v0.mainScreen = Harness.Find("MainScreen");
		v0.respawnIntervalSec = 0.5f;
		cm.logic = v0;
		n = cm.CountExistChara();
		Harness.Until(() => cm.CountExistChara() == n + 2, 5);
	}

	[Fact]
	public void TapOnALiveCharacterDashesAttacksAndKillsIt()
	{
		Harness.StartToMain(Seeded(0));
		var mutant = Charas.mutant;
		var c = Alive();
		EngineHost.Tap(c.gameObject);
		Assert.Equal(Mutant.State.dash, mutant.state);
		var other = Charas.charas.First(x => x != c && x.isAlive);
		var otherState = other.state;
		EngineHost.Tap(other.gameObject); // ignored while the mutant is in action
		EngineHost.Tap(c.gameObject);
		// Taps on another character, or again on the target, leave both the mutant and the other
		// character unchanged while the dash runs.
		Assert.Equal((Mutant.State.dash, otherState), (mutant.state, other.state));

		var t = Time.time;
		Harness.Until(() => c.state == S.damage);
		// The dash reaches its target between 0.15 and 0.4 s after the tap.
		Assert.InRange(Time.time - t, 0.15f, 0.4f);
		Assert.Equal(Mutant.State.attack, mutant.state);
		Assert.Contains("_attack_", mutant.rtfHelper.sprite.name);
		Assert.Equal("se_attack", mutant.audioSource.clip.name);
		t = Time.time;
		EngineHost.RunFor(0.2f);
		Assert.Equal((S.damage, "chara1_damage"), (c.state, c.rtfHelper.sprite.name));
		Harness.Until(() => c.state == S.dead);
		// Damage lasts over 0.45 s before death, and the body then stays where it fell.
		Assert.True(Time.time - t > 0.45f);
		Assert.Equal("chara1_dead", c.rtfHelper.sprite.name);
		var pos = c.rtfHelper.pos;
		EngineHost.RunFor(0.3f);
		Assert.Equal(pos, c.rtfHelper.pos);
		// Three taps still give exactly one attack sound.
		Assert.Equal(1, Count("play se_attack"));
	}

	[Fact]
	public void TapOnADeadCharacterEatsItAndRaisesExperience()
	{
		Harness.StartToMain(Seeded(0));
		var cm = Charas;
		var save = Harness.Find<MainSaveData>("MainSaveData");
		var icon = Harness.Find<ExpIndicatorTexture>("ExpIcon");
		var library = Harness.Find<Button>("Button_library");
		var c = Kill();
		EngineHost.Tap(c.gameObject);
		Assert.False(library.interactable);
		Assert.Equal(Mutant.State.dashToEat, cm.mutant.state);
		Harness.Until(() => c.state != S.dead);
		// An eaten character goes back to disable, or straight on to respawn.
		Assert.Contains(c.state, new[] { S.disable, S.respawn });
		var soul = icon.soulImage.transform;
		Assert.True(soul.gameObject.activeSelf);
		var start = Vector2.Distance(soul.position, icon.transform.position);
		bool nearer = false, spun = false, glowed = false;
		Harness.Until(() => {
			// Each flag is sampled on every frame of the wait, because the soul's flight, the
			// icon's spin and the partial blur may each last only briefly.
			nearer |= soul.gameObject.activeSelf && Vector2.Distance(soul.position, icon.transform.position) < start / 2;
			spun |= icon.transform.localRotation.z != 0;
			glowed |= icon.blurImage.color.a > 0 && icon.blurImage.color.a < 1;
			return save.experience.intvalue == 3;
		});
		Assert.True(nearer && spun && glowed);
		// Level 1 ends at 6 exp, so 3 exp shows "3 / 6" and a slider value of 3 / 6 = 0.5.
		Assert.Equal("EXP 3 / 6", Harness.Find<Text>("Text_Exp").text);
		Assert.Equal(0.5f, Harness.Find<Slider>("Slider_Exp").value);
		Assert.InRange(c.latestDeflateUnixtime, Utils.GetUnixTime() - 2, Utils.GetUnixTime());
		Assert.Equal(3, Harness.Find<AdManager>("AdManager").interstitialExp);
		Assert.True(library.interactable);
		Harness.Find<SaveDataManager>("SaveDataManager").Save();
		// After an eat, saving moves the respawn base to within 50 s of now, from the seeded 100 s
		// back.
		Assert.True(long.Parse(PL.GetString("respawnlogicver200_respawnBaseTime")) > Utils.GetUnixTime() - 50);
	}

	[Fact]
	public void EatPastTheThresholdPlaysTheScenarioThenTheNewLevelTakesOver()
	{
		// Starting at 3 exp, one eat's 3 exp reaches level 1's threshold of 6.
		Harness.StartToMain(Seeded(3));
		var cm = Charas;
		var c = Kill();
		EngineHost.Tap(c.gameObject);
		Harness.Until(() => !Harness.Active("MainScreen"));
		Assert.Same(Level(1).mutantSetting, cm.mutant.setting);
		Harness.Until(Idle, 15);
		var log = Harness.Log;
		// The level-up scenario must be logged before the last interstitial is shown. Only level 2
		// is reached, so levelup2 must not appear.
		Assert.True(log.IndexOf("levelup1 scenario played") < log.LastIndexOf("interstitial YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID show"));
		Assert.DoesNotContain("levelup2", log);
		Assert.Same(Level(2).mutantSetting, cm.mutant.setting);
		Assert.All(cm.charas, x => Assert.Same(Level(2).materialSetting, x.setting));
		Assert.Equal("background_level2", cm.background_fix.sprite.name);
		Assert.Equal("icon_level2", Harness.Find<Image>("ExpIcon").sprite.name);
		Assert.Equal("bgm_level2", Harness.Find<SoundManager>("SoundManager").bgmAudioSource.clip.name);
		// Level 2 spans 6 to 15 exp, so its bar starts at 0 / 9.
		Assert.Equal("EXP 0 / 9", Harness.Find<Text>("Text_Exp").text);
	}

	static void Browse(string button)
	{
		// Each page change locks the memory button until it finishes, which is how Browse knows
		// the new page is in place.
		var memory = Harness.Find<Button>("Button_memory");
		Harness.Tap(button);
		Assert.False(memory.interactable);
		Harness.Until(() => memory.interactable);
	}

	static void AssertLibrary(int lv, bool prev, bool nextAndCurrent)
	{
		// The status text is linear in the level; for example, level 3 gives Strength 30, Length
		// 4.5m and Weight 150kg.
		Assert.Equal("Level " + lv + " Strength " + 10 * lv + " Length " + 1.5f * lv + "m Weight " + 50 * lv + "kg", Harness.Find<Text>("Text_Status").text);
		Assert.Equal("The level " + lv + " mutant.", Harness.Find<Text>("Text_About").text);
		// On the current (highest) level prev shows but next and current are hidden, while on
		// lower levels next and current show.
		Assert.Equal((prev, nextAndCurrent, nextAndCurrent), (Harness.Active("Button_prev"), Harness.Active("Button_next"), Harness.Active("Button_current")));
	}

	[Fact]
	public void LibraryBrowsesUnlockedLevelsPlaysAMemoryAndGoesBack()
	{
		// 15 exp is level 3 and the maximum; with fullField false the respawn base time is not
		// seeded.
		Harness.StartToMain(Seeded(15, false));
		var ads = Harness.Find<AdManager>("AdManager");
		Harness.Tap("Button_library");
		Assert.True(Harness.Active("Fader_Main"));
		Harness.Until(() => Harness.Active("LibraryScreen") && !Harness.Active("Fader_Main"));
		Assert.False(Harness.Active("MainScreen"));
		// Entering the library counts one visit for the OnEmaki interstitial scene.
		Assert.Equal(1, ads.interstitialSceneSettings[AdManager.InterstitialScene.OnEmaki].count);
		Assert.Equal("alternative_level3", Harness.Find<Image>("AlternativeImage").sprite.name);
		// On the current level an alternative image is shown in place of the walking mutant
		// animation.
		Assert.False(Harness.Active("MutantAnim"));
		AssertLibrary(3, true, false);

		Browse("Button_prev");
		AssertLibrary(2, true, true);
		Assert.Same(Level(2).mutantSetting.walk.left, Harness.Find<ImageAnimation>("MutantAnim").sprites);
		Browse("Button_prev");
		AssertLibrary(1, false, true);
		Browse("Button_current");
		AssertLibrary(3, true, false);

		Harness.Tap("Button_memory");
		Harness.Until(() => !Harness.Active("LibraryScreen"));
		Harness.Until(() => Harness.Active("LibraryScreen") && !Harness.Active("Fader_Main"));
		Assert.Contains("memory3 scenario played", Harness.Log);
		AssertLibrary(3, true, false);

		// Going back from the library must show exactly one more interstitial.
		var shown = Count("INTERSTITIAL_UNIT_ID show");
		Harness.Tap("Button_back");
		Harness.Until(Idle);
		Assert.False(Harness.Active("LibraryScreen"));
		Assert.Equal(shown + 1, Count("INTERSTITIAL_UNIT_ID show"));
	}

	[Fact]
	public void ResetAsksThenClearsProgressAndGoesToTitle()
	{
		Harness.StartToMain(Seeded(6));
		var cm = Charas;
		var save = Harness.Find<MainSaveData>("MainSaveData");
		Harness.Until(() => cm.CountExistChara() > 0);
		Harness.Tap("Button_reset");
		// The panel's buttons become interactable only after it opens, and meanwhile the main
		// buttons stay locked.
		Harness.Until(() => Harness.Active("Panel_Reset") && Harness.Find<Button>("Button_no").interactable);
		Assert.False(Harness.Find<Button>("Button_library").interactable);
		Harness.Tap("Button_no");
		Harness.Until(() => !Harness.Active("Panel_Reset"));
		Assert.True(Harness.Find<Button>("Button_library").interactable);
		Assert.Equal(6, save.experience.intvalue);

		Harness.Tap("Button_reset");
		Harness.Until(() => Harness.Find<Button>("Button_yes").interactable);
		Harness.Tap("Button_yes");
		Harness.Until(() => Harness.Active("Button_start"));
		Assert.False(Harness.Active("MainScreen"));
		// Yes clears experience and both character counters, disables every character, and saves.
		Assert.Equal((0, 0, 0), (save.experience.intvalue, cm.respawnCount, cm.deflateCount));
		Assert.All(cm.charas, c => Assert.Equal(S.disable, c.state));
		// 0 ^ 1234 is 1234, the stored form of zero experience.
		Assert.Equal(0 ^ 1234, PL.GetInt("experience"));
	}

	[Fact]
	public void ScenarioPlaysOverTheFaderAndSkipEndsIt()
	{
		// In debug mode the main screen gains the TestItems buttons used below.
		DebugMode(() => Harness.StartToMain(Harness.LaunchedOnceDataDir()));
		Assert.True(Harness.Active("TestItems"));
		var player = Harness.Find<MyUtagePlayer>("MyUtagePlayer");
		var color = player.fader.color;
		var library = Harness.Find<Button>("Button_library");
		Harness.Tap("Button_testPlayer");
		Harness.Until(() => player.isPlaying);
		Assert.False(Harness.Active("MainScreen"));
		// While a scenario plays, the player's fader is white; once it ends, the fader's earlier
		// color is restored.
		Assert.Equal(Color.white, player.fader.color);
		Assert.False(library.interactable);
		Harness.Until(Idle);
		Assert.Contains("lastA scenario played", Harness.Log);
		Assert.Equal(color, player.fader.color);
		// The saved scenario-playing flag is 0 again once the scenario ends.
		Assert.Equal(0, PL.GetInt("isUtagePlaying"));

		Harness.Tap("Button_testPlayer");
		Harness.Until(() => player.isPlaying);
		Harness.Tap("Button_skip");
		Harness.Until(Idle);
		// Skip ends the scenario without logging lastA a second time.
		Assert.Equal(1, Count("lastA scenario played"));

		Harness.Tap("Button_testScenario");
		Harness.Until(() => !Harness.Active("MainScreen"));
		Harness.Until(Idle);
		Assert.Contains("MyScenario01 test scenario played", Harness.Log);
	}

	[Fact]
	public void ScenarioInterruptedByQuitResumesFromItsStart()
	{
		var dir = Harness.LaunchedOnceDataDir();
		Harness.StartToMain(dir);
		Harness.Tap("Button_library");
		Harness.Until(() => Harness.Active("LibraryScreen") && Harness.Find<Button>("Button_memory").interactable);
		Harness.Tap("Button_memory");
		Harness.Until(() => Harness.Log.Contains("A memory of the cage"));
		EngineHost.SendQuit();

		Harness.StartToMain(dir);
		// Start replaces the captured log, so the memory's first line in the new log shows that it
		// replayed from its start. It then finishes and lands outside the library.
		Assert.Contains("A memory of the cage", Harness.Log);
		Assert.Contains("memory1 scenario played", Harness.Log);
		Assert.False(Harness.Active("LibraryScreen"));
	}

	[Fact]
	public void LastLevelUpOpensTheLastChoiceWhoseButtonsPlayTheirScenarios()
	{
		// 12 exp plus one eat's 3 reaches 15, the last threshold, which brings levelup2 and the
		// last choice.
		Harness.StartToMain(Seeded(12));
		var player = Harness.Find<MyUtagePlayer>("MyUtagePlayer");
		var slider = Harness.Find<Slider>("Slider_Exp");
		EngineHost.Tap(Kill().gameObject);
		Harness.Until(() => Harness.Active("Panel_LastChoice") && Harness.Find<Button>("Button_choiceA").interactable, 15);
		Assert.Contains("levelup2 scenario played", Harness.Log);
		// At the maximum level the experience slider is hidden.
		Assert.False(slider.gameObject.activeSelf);
		Assert.False(Harness.Active("MainScreen"));

		Harness.Tap("Button_choiceA");
		Harness.Until(Idle);
		Assert.Contains("lastA scenario played", Harness.Log);
		Assert.False(Harness.Active("Panel_LastChoice"));

		// Plays levelup2 again directly to reach the choice a second time. Choice B is expected to
		// fade to the title and clear experience.
		player.Play("levelup2");
		Harness.Until(() => Harness.Active("Panel_LastChoice") && Harness.Find<Button>("Button_choiceB").interactable);
		Harness.Tap("Button_choiceB");
		var faded = false;
		Harness.Until(() => { faded |= Harness.Active("Fader_Common"); return Harness.Active("Button_start"); });
		Assert.True(faded);
		Assert.Equal(0 ^ 1234, PL.GetInt("experience"));
	}

	[Fact]
	public void LevelFollowsExperienceThresholds()
	{
		EngineHost.ResetWorld();
		var s = new Settings();
		var save = new GameObject("save").AddComponent<MainSaveData>();
		var lh = new GameObject("lh").AddComponent<LevelHelper>();
		lh.gameSetting = s.game;
		lh.developSetting = s.develop;
		lh.mainSaveData = save;
		// Level 1 is below 6 exp, level 2 is 6 to 14, and level 3 starts at 15 and is the maximum.
		// expInCurrentLevel keeps counting past the last threshold, so 99 gives 99 - 15 = 84.
		foreach (var (exp, level, inLevel, max) in new[] { (0, 1, 0, false), (5, 1, 5, false), (6, 2, 0, false), (14, 2, 8, false), (15, 3, 0, true), (99, 3, 84, true) }) {
			save.experience.intvalue = exp;
			Assert.Equal((level, inLevel, max), (lh.level, lh.expInCurrentLevel, lh.isLevelMax));
		}
	}

	[Fact]
	public void CharaRejectsTheSameStateAndRespawnFromALiveState()
	{
		EngineHost.ResetWorld();
		var c = new GameObject("chara").AddComponent<Chara>();
		// A new Chara starts in initwait, so setting initwait again is expected to throw.
		Assert.Throws<UnityException>(() => c.state = S.initwait);
		foreach (var live in new[] { S.wait, S.walk }) {
			// Writes _state directly to skip the setter's checks, then checks that respawn is
			// refused from each live state.
			c._state = live;
			Assert.Throws<UnityException>(() => c.state = S.respawn);
		}
	}

	[Fact]
	public void FrameAnimationRestartedWithinAFrameKeepsOneChainOfFrames()
	{
		EngineHost.ResetWorld();
		SpriteAnimation anim = null;
		EngineHost.Build("Test", () => {
			anim = new GameObject("anim").AddComponent<SpriteAnimation>();
			anim.looping = true;
			anim.intervalSec = 0.2f;
			anim._sprites = new List<Sprite> { Art.Sprite("a"), Art.Sprite("b") };
		});
		anim.Play();
		EngineHost.RunFor(0.1f);
		anim.Stop();
		anim.Play();
		// After a Stop and Play in the same frame, 1.05 s at 0.2 s per frame should advance about
		// 5 frames, so 4 to 6 is accepted. Two chains running together would reach about 10.
		EngineHost.RunFor(1.05f);
		Assert.InRange(anim.currentFrame, 4, 6);
	}
}
