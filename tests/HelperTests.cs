/*
 * Checks the game's helper components: music and click sounds, fading panels and faders, the
 * loading panel, button locking, font replacement and the debug aids. A test either runs the full
 * start from Harness or builds a bare world with EngineHost.Build holding only the objects under
 * test. Each check steps the frame loop until a condition holds and then asserts on state or on
 * the captured log. Every test resets the shared static engine world, so the tests rely on the
 * assembly's disabled test parallelization.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests
{
	/// <summary>
	/// Stops as soon as the title's start button is active, so the common scene's managers exist
	/// but the main screen was never entered.
	/// </summary>
	static CommonSceneManager StartCommon()
	{
		Harness.Start();
		Harness.Until(() => Harness.Active("Button_start"));
		return Harness.Find<CommonSceneManager>("CommonSceneManager");
	}

	[Fact]
	public void BgmFollowsBoostLevelAndMainAndFades()
	{
		// The launched-once save makes StartToMain skip the opening scenario, so the level-1 music
		// should be the clip playing.
		Harness.StartToMain(Harness.LaunchedOnceDataDir());
		var sm = Harness.Find<SoundManager>("SoundManager");
		var bgm = sm.bgmAudioSource;
		Harness.Until(() => bgm.isPlaying);
		Assert.Equal("bgm_level1", bgm.clip.name);
		sm.BGMFadeOut();
		// Waits on exactly 0 and then exactly 1, so the fades must land on those values rather
		// than only approach them.
		Harness.Until(() => bgm.volume == 0f);
		sm.BGMFadeIn();
		Harness.Until(() => bgm.volume == 1f);

		// With a one-second boost and the item state set to Boost1, the clip must switch to the
		// boost track at once. The waits then expect a fade-down and a return to bgm_level1 at
		// full volume after the boost.
		Scenes.settings.items[0].boostSec = 1;
		Harness.Find<ItemManager>("ItemManager").usingItemType = ItemManager.UsingItemState.Boost1;
		Assert.Equal("bgm_boost", bgm.clip.name);
		Assert.Same(sm.boostBGMClip, sm.GetBGM());
		Harness.Until(() => bgm.volume < 0.5f);
		Harness.Until(() => bgm.clip.name == "bgm_level1" && bgm.volume == 1f);
		// With level 1's own music cleared, GetBGM is expected to fall back to mainBGMClip.
		Scenes.settings.game.levelSettings[0].bgm = null;
		Assert.Same(sm.mainBGMClip, sm.GetBGM());

		Harness.Tap("Button_shop");
		Assert.Equal("se_click", sm.fxAudioSource.clip.name);
	}

	[Fact]
	public void ClickSoundPlaysItsSettingElseItsOwnClipThroughItsManager()
	{
		// Resets the world and builds only the sound objects, without loading Title.
		EngineHost.ResetWorld();
		SoundManager sm = null;
		SimpleSoundManager simple = null;
		ClickSound both = null, own = null;
		EngineHost.Build("Test", () => {
			sm = new GameObject("sm").AddComponent<SoundManager>();
			sm.fxAudioSource = sm.gameObject.AddComponent<AudioSource>();
			simple = new GameObject("simple").AddComponent<SimpleSoundManager>();
			both = new GameObject("both").AddComponent<ClickSound>();
			// "both" has a shared setting as well as its own clip, while "own" has only its own
			// clip. The asserts show that a setting wins over the clip, and that each sound plays
			// through the manager it was given.
			both.setting = EngineHost.CreateAsset<AudioClipSetting>(a => a.audioClip = new AudioClip { name = "shared" });
			both.soundManager = sm;
			own = new GameObject("own").AddComponent<ClickSound>();
			own.individualClip = both.individualClip = new AudioClip { name = "own" };
			own.simpleSoundManager = both.simpleSoundManager = simple;
		});
		EngineHost.Step();
		EngineHost.Tap(both.gameObject);
		Assert.Equal("shared", sm.fxAudioSource.clip.name);
		// Calls the submit handler directly with null event data, the non-pointer route to the
		// same sound.
		own.OnSubmit(null);
		Assert.Equal("own", simple.audioSource.clip.name);
	}

	[Fact]
	public void PanelFadesOpenAndClosedAndClosesOnItsClickGuard()
	{
		// The network-error panel is used only as a ready-made panel instance.
		var panel = StartCommon().panelNetworkError.panel;
		var cg = panel.GetComponent<CanvasGroup>();
		int inits = 0, closed = 0, guarded = 0;
		panel.SetInitAction(() => inits++);
		// Open starts from alpha 0 and fades up. The wait needs the alpha to reach exactly 1.
		panel.Open();
		Assert.Equal(0f, cg.alpha);
		Harness.Until(() => cg.alpha == 1f);
		panel.Close(() => closed++);
		Harness.Until(() => !panel.gameObject.activeSelf);
		Assert.Equal(0f, cg.alpha);

		panel.Open();
		Harness.Until(() => cg.alpha == 1f);
		// Replaces the guard's handler with a counter. The final tuple expects, over two opens and
		// two guard taps, one init call, one close callback and one guard call.
		Harness.Find<ClickGuard>("clickguard").onClick = () => guarded++;
		Harness.Tap("clickguard");
		Harness.Tap("clickguard");
		Harness.Until(() => !panel.gameObject.activeSelf);
		Assert.Equal((1, 1, 1), (inits, closed, guarded));
	}

	[Fact]
	public void FaderFadesInAndOutRunningEachCallbackOnce()
	{
		var fader = StartCommon().fader;
		// The common fader hides itself after its opening fade; driving it before then would
		// overlap that fade.
		Harness.Until(() => !fader.gameObject.activeSelf);
		int ins = 0, outs = 0;
		fader.FadeIn(() => ins++);
		Assert.True(fader.gameObject.activeSelf && fader.alpha == 0f);
		Harness.Until(() => ins == 1);
		Assert.Equal(1f, fader.alpha);
		fader.FadeOut(() => outs++);
		Harness.Until(() => !fader.gameObject.activeSelf);
		// A callback-less FadeIn followed by extra time checks that the earlier callbacks are not
		// run again.
		fader.FadeIn();
		Harness.Until(() => fader.alpha == 1f);
		EngineHost.RunFor(0.1f);
		Assert.Equal((1, 1), (ins, outs));
	}

	[Fact]
	public void OldFaderRaisesAndLowersItsMusicAgainstTheAlpha()
	{
		EngineHost.ResetWorld();
		Fader_oldWithBGM fader = null;
		AudioSource music = null;
		EngineHost.Build("Test", () => {
			fader = new GameObject("fader").AddComponent<Fader_oldWithBGM>();
			fader.spriteRenderer = fader.GetComponent<SpriteRenderer>();
			music = new GameObject("music").AddComponent<AudioSource>();
			music.clip = new AudioClip { name = "music" };
		});
		int ins = 0, outs = 0;
		// Starting opaque means FadeOut begins at alpha 1. Throughout both fades the music volume
		// is expected to equal 1 minus the alpha to three decimals, e.g. alpha 0.65 with volume
		// 0.35.
		fader.FadeInImmediate();
		fader.FadeOut(() => outs++, music);
		Assert.True(music.isPlaying);
		Harness.Until(() => fader.alpha < 0.7f);
		Assert.Equal(1f - fader.alpha, music.volume, 3);
		Harness.Until(() => outs == 1);
		Assert.Equal((1f, false), (music.volume, fader.gameObject.activeSelf));
		fader.FadeIn(() => ins++, music);
		Harness.Until(() => fader.alpha > 0.3f);
		Assert.Equal(1f - fader.alpha, music.volume, 3);
		Harness.Until(() => ins == 1);
		Assert.Equal((0f, 1f), (music.volume, fader.alpha));
	}

	[Fact]
	public void LoadingPanelSpinsItsIconUntilItsTimeout()
	{
		var loading = StartCommon().panelNowLoading;
		var finder = new Finder(loading.transform);
		var icon = finder.Find("loadingicon").transform;
		// Finder.Find throws UnityException for a missing name instead of returning null.
		Assert.Throws<UnityException>(() => finder.Find("nothing"));
		var timeouts = 0;
		// Opens with a null first argument and a 0.3 s timeout. The asserts expect no cancel
		// button, a spinning icon, one timeout call, and no further rotation after the timeout.
		loading.Open(null, 0.3f, () => timeouts++);
		var start = icon.localRotation;
		Harness.Until(() => !icon.localRotation.Equals(start));
		Assert.False(Harness.Active("Button_cancel"));
		Harness.Until(() => timeouts == 1);
		var stopped = icon.localRotation;
		EngineHost.RunFor(0.3f);
		Assert.Equal((1, stopped), (timeouts, icon.localRotation));
	}

	[Fact]
	public void MainLocksButtonsReplacesFontsAndTracksTheMouse()
	{
		Harness.StartToMain(Harness.LaunchedOnceDataDir());
		var buttons = Harness.Find("MainCanvas").GetComponentsInChildren<Button>(true);
		var state = Harness.Find<ButtonStateManager>("ButtonStateManager");
		// Set must reach every Button under MainCanvas, inactive ones included, in both
		// directions.
		state.Set(false);
		Assert.All(buttons, b => Assert.False(b.interactable));
		state.Set(true);
		Assert.All(buttons, b => Assert.True(b.interactable));
		// Texts under FrontCanvas get font_main, while those under Canvas_Common are expected to
		// keep no font.
		Assert.All(Harness.Find("FrontCanvas").GetComponentsInChildren<Text>(true), t => Assert.Equal("font_main", t.font.name));
		Assert.All(Harness.Find("Canvas_Common").GetComponentsInChildren<Text>(true), t => Assert.Null(t.font));

		// KeyPressChecker.pressed is expected to hold on the frame after the tap and clear on the
		// next one.
		Harness.Tap("Button_library");
		EngineHost.Step();
		Assert.True(KeyPressChecker.pressed);
		EngineHost.Step();
		Assert.False(KeyPressChecker.pressed);
	}

	[Fact]
	public void DebugAidsMirrorCharasDriveParticlesAndSelfCheckCounters()
	{
		// Starts with the debug components present, which the reflection checks below need.
		StartTests.DebugStart(Harness.LaunchedOnceDataDir(), true);
		var cm = Harness.Find<CharaManager>("CharaManager");
		var check = cm.GetComponent<DebugCharaTransparentCheck>();
		var type = check.GetType();
		// Reads the fields state1..state10 and c1..c10 by reflection. It waits until each one
		// mirrors the state and alpha of the character at the same index, with at least one
		// character out of disable so the match is not just the idle start.
		Harness.Until(() => cm.charas.Any(c => c.state != Chara.State.disable) && Enumerable.Range(0, 10).All(i =>
			(string)type.GetField("state" + (i + 1)).GetValue(check) == cm.charas[i].state.ToString()
			&& (float)type.GetField("c" + (i + 1)).GetValue(check) == cm.charas[i].GetComponent<Renderer>().material.color.a));

		// Particle controls are driven by their button names, and each dump writes isPlaying and
		// isStopped into the log.
		Harness.Tap("Button_particlePlay");
		Harness.Tap("Button_particleDump");
		Assert.Contains("isPlaying=True", Harness.Log);
		Harness.Tap("Button_particleStop");
		Harness.Tap("Button_particleClear");
		Harness.Tap("Button_particleDump");
		Assert.Contains("isStopped=True", Harness.Log);

		// Triggers the ad manager's self-check by message. The log must then contain exactly three
		// "succeed" matches, so any other "succeed" text in the log would break the count.
		Harness.Find("AdManager").SendMessage("UNITTEST_CountUpAndShowFullscreenAd");
		Assert.Equal(3, Regex.Matches(Harness.Log, "succeed").Count);
	}
}
