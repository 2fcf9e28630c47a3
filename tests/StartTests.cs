/*
 * xUnit tests that drive the game's startup through Harness: each starts a session, polls with
 * Until, taps named buttons and asserts on which objects are active, audio clips, Harness.Log and
 * save data. Defs and DebugStart set up a session's inputs: Defs writes a definitions file and
 * points the android defs URL at it, and DebugStart turns on debug mode for a start. Tests also
 * change static state (Scenes.settings, EngineHost, FelloPush, PlayerPrefs) before or during a
 * session, and EngineHost.SendQuit ends a session so the next start reuses the same data
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class StartTests
{
	// The definitions file the game fetches, set before Common's parser starts.
	internal static void Defs(string text)
	{
		var path = Path.Combine(Harness.NewDataDir(), "defs.txt");
		// With null no file is written, so the URL points at a missing file; the null theory row
		// expects Panel_NetworkError from that.
		if (text != null) File.WriteAllText(path, text);
		Scenes.settings.defsUrl.android = new Uri(path).AbsoluteUri;
	}

	internal static void DebugStart(string dataDir, bool toMain = false)
	{
		// The variable is cleared in finally even if the start throws, so later tests in the
		// process don't start in debug mode.
		Environment.SetEnvironmentVariable("GAME_DEBUG", "1");
		try {
			if (toMain) Harness.StartToMain(dataDir); else Harness.Start(dataDir);
		} finally {
			Environment.SetEnvironmentVariable("GAME_DEBUG", null);
		}
	}

	[Fact]
	public void TitleLoadsCommonPlaysBgmAndItsEffectsRunOnlyWithIt()
	{
		Harness.Start();
		var bgm = Harness.Find<AudioSource>("BGM");
		var glitch = Harness.Find<GlitchFx>("MainCamera");
		var noise = glitch.GetComponent<NoiseAndScratches>();
		// Records each distinct (glitch, noise) enabled pair seen while BGM plays; more than one
		// pair means the effects changed state during the music.
		var seen = new HashSet<(bool, bool)>();
		Harness.Until(() => { if (bgm.isPlaying) seen.Add((glitch.enabled, noise.enabled)); return Time.time > 1.5f; });
		Assert.True(seen.Count > 1);
		Assert.True(Harness.Active("CommonSceneManager") && Harness.Active("Button_start"));
		Assert.False(Harness.Active("Text_NowLoading") || Harness.Active("Button_release"));
		Assert.Equal("bgm_title", bgm.clip.name);

		Harness.Tap("Button_start");
		Assert.Equal("se_click", Harness.Find<SimpleSoundManager>("SimpleSoundManager").audioSource.clip.name);
		Assert.False(bgm.isPlaying);
		seen.Clear();
		// After the tap stops BGM, exactly one pair may be seen until MainCamera goes inactive, so
		// the effects no longer change.
		Harness.Until(() => { seen.Add((glitch.enabled, noise.enabled)); return !Harness.Active("MainCamera"); });
		Assert.Single(seen);
	}

	[Fact]
	public void StartChecksTheNetworkThenLoadsMainThroughTheLoadingPanel()
	{
		Harness.Start();
		Harness.Until(() => Harness.Active("Button_start"));
		// Reachability is checked when Start is tapped: offline shows the error panel, skips the
		// loading panel and keeps BGM playing.
		EngineHost.Reachability = NetworkReachability.NotReachable;
		Harness.Tap("Button_start");
		Assert.True(Harness.Active("Panel_NetworkError"));
		Assert.False(Harness.Active("Panel_NowLoading"));
		Assert.True(Harness.Find<AudioSource>("BGM").isPlaying);

		Harness.Tap("Button_networkErrorClose");
		EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Harness.Tap("Button_start");
		Assert.True(Harness.Active("Panel_NowLoading"));
		Harness.Until(() => !Harness.Active("TitleSceneManager") && !Harness.Active("Panel_NowLoading"));
		Assert.True(Harness.Active("MainSceneManager"));
		// Parsed values are lists; with no Defs call the first MaintenanceMode value is OFF.
		Assert.Equal("OFF", Harness.Find<ServerSideDefParser>("CommonSceneManager").parsed["MaintenanceMode"][0]);
	}

	[Theory]
	[InlineData("MaintenanceModeText: 12時まで\nMaintenanceMode: ON\n", "Panel_Maintenance")]
	[InlineData("MaintenanceMode: OFF\nRequireVersion: 1.0.1\n", "Panel_NewVersion")]
	[InlineData(null, "Panel_NetworkError")]
	public void ServerStopsTheStartWithItsPanel(string defs, string panel)
	{
		Harness.Start();
		Defs(defs);
		Harness.Until(() => Harness.Active("Button_start"));
		Harness.Tap("Button_start");
		Harness.Until(() => Harness.Active(panel) && !Harness.Active("Panel_NowLoading"));
		Assert.True(Harness.Find<AudioSource>("BGM").isPlaying);
		Assert.True(Harness.Active("Button_start"));
		Assert.False(SceneManager.GetSceneByName("Main").isLoaded);
	}

	[Fact]
	public void ReleaseModeButtonChecksTheVersionInDebugMode()
	{
		DebugStart(null);
		Defs("RequireVersion: 9.0\n");
		Harness.Until(() => Harness.Active("Button_release"));
		Harness.Tap("Button_release");
		Harness.Until(() => Harness.Active("Panel_NewVersion"));
		// Tapping the release button also turns debug mode off in the settings.
		Assert.False(Scenes.settings.develop.debugMode);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CommonClosesPanelsAsksMissingPermissionAndLogsTheDeviceVersion(bool permitted)
	{
		Harness.Start();
		FelloPush.OverlayPermission = permitted;
		EngineHost.Version = "2.3.4";
		EngineHost.BuildNumber = 56;
		Harness.Until(() => Harness.Active("Button_start"));
		Assert.Contains("APP Version=2.3.4/56", Harness.Log);
		// The permission request is logged only when overlay permission is missing.
		Assert.Equal(!permitted, Harness.Log.Contains("request overlay permission"));
		Assert.False(Harness.Active("Panel_NetworkError"));

		var csm = Harness.Find<CommonSceneManager>("CommonSceneManager");
		csm.SetMaintenanceModeText_Japanese("12時まで");
		// A second call must not replace the first text, as the assertion below shows.
		csm.SetMaintenanceModeText_Japanese("13時まで");
		Assert.Equal("メンテナンス中です。12時まで", csm.panelMaintenanceModeText.text);
	}

	[Fact]
	public void FirstLaunchPlaysTheOpeningAndTheSecondGoesToTheMainScreen()
	{
		var dir = Harness.NewDataDir();
		Harness.StartToMain(dir);
		Assert.Contains("opening scenario played", Harness.Log);
		// Quitting keeps the data directory, so the next start counts as the second launch.
		EngineHost.SendQuit();

		Harness.StartToMain(dir);
		Assert.DoesNotContain("opening scenario played", Harness.Log);
		Assert.Contains("i-mobile: show", Harness.Log);
		Assert.Equal(2, Harness.Find<MainSaveData>("MainSaveData").launchCount.intvalue);
		Assert.False(Harness.Active("TestItems"));
		var bgm = Harness.Find<SoundManager>("SoundManager").bgmAudioSource;
		Harness.Until(() => bgm.isPlaying);
		Assert.NotNull(Harness.Find<LifeCycleManager>("LifeCycleManager").commonSceneManager);
	}

	[Fact]
	public void InterruptedScenarioResumes()
	{
		var fresh = Harness.NewDataDir();
		Harness.Start(fresh);
		Harness.Until(() => Harness.Active("Button_start"));
		Harness.Tap("Button_start");
		Harness.Until(() => Harness.Log.Contains("opening scenario played"));
		// Quitting while the opening runs means it plays again on the next start, and that start
		// still counts as launch 2.
		EngineHost.SendQuit();
		Harness.StartToMain(fresh);
		Assert.Contains("opening scenario played", Harness.Log);
		Assert.Equal(2, Harness.Find<MainSaveData>("MainSaveData").launchCount.intvalue);

		var dir = Harness.LaunchedOnceDataDir();
		// These prefs mark memory1 as an unfinished scenario; the next start resumes it instead of
		// logging "i-mobile: show".
		PreviewLabs.PlayerPrefs.SetInt("isUtagePlaying", 1);
		PreviewLabs.PlayerPrefs.SetString("utagePlayingScenarioName", "memory1");
		PreviewLabs.PlayerPrefs.Flush();
		Harness.StartToMain(dir);
		Assert.Contains("memory1 scenario played", Harness.Log);
		Assert.DoesNotContain("i-mobile: show", Harness.Log);
	}

	[Fact]
	public void DebugModeSkipsTheVersionCheckAndShowsTestItems()
	{
		DebugStart(Harness.LaunchedOnceDataDir());
		// RequireVersion 9.0 would stop a normal start, but debug mode goes straight to MainScreen
		// with TestItems shown.
		Defs("RequireVersion: 9.0\n");
		Harness.Until(() => Harness.Active("Button_start"));
		Harness.Tap("Button_start");
		Harness.Until(() => Harness.Active("MainScreen") && Harness.Active("TestItems"));
	}
}
