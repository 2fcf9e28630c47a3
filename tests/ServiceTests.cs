/*
 * End-to-end tests that boot the game from its Title scene into Main with the Harness, tap UI
 * objects by name and check the on-screen texts, the captured log and both save stores. ToMain
 * sets the stage: it can point the definitions URL at a local file, keeping the file's path in
 * defsPath so that Serve can swap the served content mid-test, and it runs an onBuilt hook once
 * Main is built, so fields can be tuned before the game uses them. Saved values are read back from
 * the plain and the encrypted PlayerPrefs, each decoded with its key's fixed XOR seed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ChartboostSDK;
using NendUnityPlugin.AD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using H = Harness;
using PL = PreviewLabs.PlayerPrefs;
using Plain = UnityEngine.PlayerPrefs;
using Scene = AdManager.InterstitialScene;

public class ServiceTests
{
	/// <summary>
	/// Set by ToMain when it serves definitions; Serve writes here, so Serve needs such a ToMain
	/// first.
	/// </summary>
	static string defsPath;

	static int Ymd(int days) { return int.Parse(DateTime.Now.AddDays(days).ToString("yyyyMMdd")); }
	/// <summary>
	/// Upper-case SHA-256 of a code, the form used as keys in the remote serial tables.
	/// </summary>
	static string Sha(string code) { return Utils.GetSHA256String(code).ToUpper(); }
	/// <summary>
	/// Counts literal occurrences in the harness log; escaping keeps dots and brackets literal.
	/// </summary>
	static int Count(string text) { return Regex.Matches(H.Log, Regex.Escape(text)).Count; }
	static string Text(string name) { return H.Find<Text>(name).text; }
	static T Get<T>(string name) where T : Component { return H.Find<T>(name); }
	/// <summary>
	/// Current coin total, read through the game's encoded integer.
	/// </summary>
	static int Coins { get { return Get<ItemManager>("ItemManager").coin.intvalue; } }
	/// <summary>
	/// Owned count of shop item i, 0-based.
	/// </summary>
	static int Balance(int i) { return Scenes.settings.items[i].balance.intvalue; }
	static PanelSerialKeyReward SerialPanel { get { return Get<ServerSideDefApplier>("ServerSideDefApplier").panelSerialKeyReward; } }

	// A launched-once save with more encrypted keys (stored as value ^ seed, as the game does).
	static string Saved(params (string key, int value)[] keys)
	{
		var dir = H.LaunchedOnceDataDir();
		// Callers pass values already XORed with the key's seed.
		foreach (var k in keys) PL.SetInt(k.key, k.value);
		// Flushed so the game reads these keys from disk when it starts.
		PL.Flush();
		return dir;
	}

	// Replaces the definitions file the game fetches (written aside, then moved in).
	static void Serve(string defs)
	{
		// Renaming the finished file over the old one means a fetch in progress reads either all
		// of the old content or all of the new.
		File.WriteAllText(defsPath + ".new", defs);
		File.Move(defsPath + ".new", defsPath, true);
	}

	// Title -> Main as the Player does. defs: served from a file of our own; onBuilt: runs once Main is built, before its Start.
	static void ToMain(string dir, string defs = null, Action onBuilt = null)
	{
		H.Start(dir);
		if (defs != null) {
			defsPath = Path.Combine(dir, "defs.txt");
			Serve(defs);
			// The file URI is set as the Android definitions URL, so the game's normal fetch reads
			// the test's own file.
			Scenes.settings.defsUrl.android = new Uri(defsPath).AbsoluteUri;
		}
		H.Until(() => H.Active("Button_start"));
		H.Tap("Button_start");
		// SaveDataManager being active marks Main as built, which is when onBuilt may tune fields.
		H.Until(() => H.Active("SaveDataManager"));
		if (onBuilt != null) onBuilt();
		// Main counts as ready only once its fade-in object is gone.
		H.Until(() => H.Active("MainScreen") && !H.Active("Fader_Main"), 20);
	}

	static void Open(string button, string panel)
	{
		H.Until(() => H.Active(button));
		H.Tap(button);
		H.Until(() => H.Active(panel));
	}

	static void CloseShop()
	{
		H.Tap("Button_shopClose");
		H.Until(() => !H.Active("Inventory"));
	}

	static void Serial(string code, string result)
	{
		H.Find<InputField>("InputField_serial").text = code;
		H.Tap("Button_serialOK");
		Assert.Equal(result, Text("Text_Result"));
	}

	static void Eat()
	{
		var cm = Get<CharaManager>("CharaManager");
		Chara c = null;
		// Waits until the mutant is idle and some character is alive, keeping that character.
		H.Until(() => !cm.mutant.isAction && (c = cm.charas.FirstOrDefault(x => x.isAlive)) != null);
		EngineHost.Tap(c.gameObject);
		// The first tap kills it; the second tap, once the mutant is idle again, lets it be eaten.
		H.Until(() => c.state == Chara.State.dead && !cm.mutant.isAction);
		EngineHost.Tap(c.gameObject);
		// Assumes a save starting at EXP 0 / 6 and waits for the gain to show.
		H.Until(() => Text("Text_Exp") != "EXP 0 / 6");
	}

	[Fact]
	public void SecondRunContinuesWithTheSavedGame()
	{
		var dir = H.LaunchedOnceDataDir();
		// A short autosave interval makes the purchase reach the plain store within the wait
		// below.
		ToMain(dir, null, () => Get<SaveDataManager>("SaveDataManager").autoSaveIntervalSec = 0.5f);
		Eat();
		var exp = Text("Text_Exp");
		Open("Button_shop", "Panel_Shop");
		H.Tap("Button_buy1");
		// Item 1 costs 100 of the starting 244 coins and lifts its count from 1 to 2.
		Assert.Equal((144, 2), (Coins, Balance(0)));
		H.Until(() => (Plain.GetInt("coin") ^ 6789) == 144, 3);
		CloseShop();
		Open("Button_serial", "Panel_Serial");
		// This code gives the second shop item, so both first items end at 2.
		Serial("MUTANT-BOOST-2", "You got Boost x3!");
		EngineHost.SendQuit();

		// The store is reopened from disk after quitting, to prove what was written.
		EngineHost.ResetWorld();
		PL.EnableEncryption(true);
		PL.Init();
		// Launch count 2 is the prepared first launch plus this run, equal in both stores.
		Assert.Equal((2, 2, 144), (Plain.GetInt("launchCount") ^ 4567, PL.GetInt("launchCount") ^ 4567, PL.GetInt("coin") ^ 6789));

		ToMain(dir);
		var data = Get<MainSaveData>("MainSaveData");
		Assert.Equal(exp, Text("Text_Exp"));
		// A third launch on the same day: the streak stays at 1 and today is already rewarded, so
		// no login panel shows.
		Assert.Equal((3, 1, Ymd(0)), (data.launchCount.intvalue, data.dailyBonusContinuousDays.intvalue, data.dailyBonusLastRewardedYmdInt.intvalue));
		Assert.Equal(new[] { "MUTANT-BOOST-2" }, data.usedSerials);
		Assert.False(H.Active("Panel_LoginBonus"));
		Open("Button_shop", "Panel_Shop");
		Assert.Equal(("144 coins", "Owned 2 / 100 coins", "Owned 2 / 100 coins"), (Text("Text_Coin"), Text("Text_Item1"), Text("Text_Item2")));
	}

	[Fact]
	public void PauseSavesAndSchedulesTheReminderAndResumeAsksThePopupUnlessSkipped()
	{
		ToMain(H.LaunchedOnceDataDir(), null, () => {
			// A long autosave interval leaves the pause as the only path that writes the coins
			// checked below.
			Get<SaveDataManager>("SaveDataManager").autoSaveIntervalSec = 1000;
			// A goal of 1 shows the interstitial on every shop opening.
			Get<AdManager>("AdManager").ivc_OnIAPPanelOpen = 1;
			// Pausing before Main starts has no character manager, so nothing is scheduled.
			EngineHost.SendPause(true);
		});
		Assert.Contains("Warning: SetApplicationStopActions(): charaManager is NULL.", H.Log);
		Assert.Empty(FelloPush.Scheduled);
		var life = Get<LifeCycleManager>("LifeCycleManager");
		H.Until(() => life.commonSceneManager != null);
		// Popup shows so far, counted after the scene manager exists.
		var popups = Count("i-mobile: show 0\n");

		Open("Button_shop", "Panel_Shop");
		Assert.Equal(1, Count("interstitial YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID show"));
		H.Tap("Button_buy1");
		EngineHost.SendPause(false);
		CloseShop();
		var next = Get<CharaManager>("CharaManager").GetNextFullCharaSec();
		Assert.True(next > 0);
		// Pausing with characters present schedules a reminder for when the field will be full.
		EngineHost.SendPause(true);
		var n = Assert.Single(FelloPush.Scheduled);
		Assert.Equal(("chara_max", "The field is full of food for your mutant!"), (n.tag, n.message));
		// The reminder's time is about next seconds ahead, with slack for the time spent.
		Assert.InRange((n.time - DateTime.UtcNow).TotalSeconds, next - 2, next + 1);
		Assert.Equal(144, Plain.GetInt("coin") ^ 6789);

		EngineHost.SendPause(false);
		// The first resume after this pause shows no popup; the one after it shows it once.
		Assert.Equal(popups, Count("i-mobile: show 0\n"));
		EngineHost.SendPause(false);
		Assert.Equal(popups + 1, Count("i-mobile: show 0\n"));
	}

	[Fact]
	public void LoginBonusRestartsTheStreakAfterAGapAndGrantsOncePerDay()
	{
		// A streak of 3 whose last reward was two days ago, so today's login breaks it.
		var dir = Saved(("dailyBonusContinuousDays", 3 ^ 3456), ("dailyBonusLastRewardedYmdInt", Ymd(-2) ^ 4567));
		ToMain(dir, null, () => H.Find("Panel_LoginBonus").GetComponent<LoginBonusDef>().dayOfWeekRewardItems.list = new List<LoginBonusDef.RewardItemDOWPair> {
			new LoginBonusDef.RewardItemDOWPair(DateTime.Now.DayOfWeek, new LoginBonusDef.Reward { itemType = LoginBonusDef.ItemType.Boost2, amount = 2 }) });
		var panel = H.Find("Panel_LoginBonus");
		// Boost2 is labelled Boost x3, the second shop item.
		Assert.Equal("Login bonus\nDay 1: coins x10\nDay-of-week bonus: Boost x3 x2\n", panel.transform.Find("back/Text").GetComponent<Text>().text);
		// Balance(1) goes from 1 to 1 + 2.
		Assert.Equal((244, 3), (Coins, Balance(1)));
		Assert.Equal((1, Ymd(0)), (Plain.GetInt("dailyBonusContinuousDays") ^ 3456, Plain.GetInt("dailyBonusLastRewardedYmdInt") ^ 4567));
		H.Tap("Button_OK");
		H.Until(() => !H.Active("Panel_LoginBonus"));
		// Running on after closing shows no second panel and no second grant.
		EngineHost.RunFor(1.2f);
		Assert.False(H.Active("Panel_LoginBonus"));
		Assert.Equal(244, Coins);
	}

	[Fact]
	public void ShopBuysBoostsWithCoinsUsesOneAndDeclinesUnpaidPurchases()
	{
		float t0 = 0;
		// t0 records the time Main was built, the start of the spawn timing below.
		ToMain(H.LaunchedOnceDataDir(), null, () => t0 = Time.time);
		// A 6 s boost, so its end is reached within the waits below.
		Scenes.settings.items[2].boostSec = 6;
		var items = Get<ItemManager>("ItemManager");
		var bgm = Get<SoundManager>("SoundManager").bgmAudioSource;
		var counter = Get<AdManager>("AdManager").interstitialSceneSettings;
		Open("Button_shop", "Panel_Shop");
		Assert.Equal("244 coins", Text("Text_Coin"));
		Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal("Owned 1 / 100 coins", Text("Text_Item" + i)));
		H.Tap("Button_buy1");
		H.Tap("Button_buy1");
		H.Tap("Button_buy1");
		// 244 - 2 × 100 = 44; the button is disabled at that point, so the third tap never tries a
		// purchase and logs no failure.
		Assert.Equal(("44 coins", "Owned 3 / 100 coins", false), (Text("Text_Coin"), Text("Text_Item1"), H.Find<UnityEngine.EventSystems.EventTrigger>("Button_buy1").enabled));
		Assert.DoesNotContain("cannot buyable", H.Log);

		Open("Button_use3", "Panel_UseConfirm");
		H.Tap("Button_useYes");
		H.Until(() => !H.Active("Inventory"));
		// The third item boosts 4 times, swaps the music and is used up.
		Assert.Equal((4f, 0, "bgm_boost"), (items.currentBoostRatio, Balance(2), bgm.clip.name));
		Assert.Matches("^00:0[4-6]$", Text("Text_Item"));
		H.Until(() => Get<CharaManager>("CharaManager").CountExistChara() >= 5, 6);
		// Five characters within 12 s proves the boost sped up spawning.
		Assert.True(Time.time - t0 < 12, "unboosted, the fifth character comes after 12 s");
		// When the boost ends its timer text clears and the level music returns at full volume.
		H.Until(() => Text("Text_Item") == "" && bgm.clip.name == "bgm_level1" && bgm.volume == 1, 8);
		Assert.Equal(1f, items.currentBoostRatio);

		Open("Button_shop", "Panel_Shop");
		Assert.Equal(2, counter[Scene.OnIAPPanelOpen].count);
		H.Tap("Button_tabShop");
		H.Until(() => !H.Active("Panel_Items") && H.Active("Panel_Store"));
		Assert.Equal(new[] { "100コイン / 100 coins (¥120)", "500コイン / 500 coins (¥600)", "1200コイン / 1200 coins (¥1440)", "3000コイン / 3000 coins (¥3600)" },
			new[] { 1, 2, 3, 4 }.Select(i => Text("Text_Product" + i)));
		H.Tap("Button_product2");
		// The store declines the purchase, so the coins stay at 44.
		Assert.Contains("billing: purchase coin_500 declined\n支払いに問題がありました。。", H.Log);
		// The legal-notice button stays hidden in English.
		Assert.Equal(("44 coins", false), (Text("Text_Coin"), H.Active("Button_legal")));
	}

	[Fact]
	public void ShopShowsTheLegalNoticeInJapanese()
	{
		var lang = EngineHost.Language;
		// EngineHost.Language is global, so it is restored in finally for later tests.
		EngineHost.Language = SystemLanguage.Japanese;
		try {
			ToMain(H.LaunchedOnceDataDir());
			Open("Button_shop", "Panel_Shop");
			Assert.Equal("244コイン", Text("Text_Coin"));
			H.Tap("Button_legal");
			H.Until(() => H.Active("Panel_Legal") && !H.Active("Panel_Shop"));
			Assert.Equal(Scenes.settings.inventory.tokushouhouText, Get<Inventory>("Inventory").tokushouhouViewportText.text);
			H.Tap("Button_legalBack");
			H.Until(() => H.Active("Panel_Shop") && !H.Active("Panel_Legal"));
		} finally {
			EngineHost.Language = lang;
		}
	}

	[Fact]
	public void SerialCodesGiveItemsAndCoinsOnce()
	{
		ToMain(H.LaunchedOnceDataDir());
		// Waits until the served definitions have filled the remote serial table.
		H.Until(() => SerialPanel.remoteItemSerials.Count > 0);
		Open("Button_serial", "Panel_Serial");
		Serial("", "Please enter a code.");
		Serial("MUTANT-BOOST-1", "You got Boost x2!");
		// 244 + 500 = 744.
		Serial("COIN-CODE-500", "You got 500 coins!");
		Serial("BOOST-CODE-2", "You got Boost x3!");
		// A used code is refused before the tables are looked up again.
		Serial("MUTANT-BOOST-1", "This code was already used.");
		Serial("COIN-CODE-5000", "The code does not match.");
		Assert.Equal((744, 2, 2, 1), (Coins, Balance(0), Balance(1), Balance(2)));
		Assert.Equal(new[] { "MUTANT-BOOST-1", "COIN-CODE-500", "BOOST-CODE-2" }, Get<MainSaveData>("MainSaveData").usedSerials);
		// The third code is stored under index 2 in the plain store.
		Assert.Equal(("BOOST-CODE-2", 744), (Plain.GetString("usedSerial2"), Plain.GetInt("coin") ^ 6789));
	}

	[Fact]
	public void ServerDefinitionsApplyEveryIntervalAndMaintenanceGoesBackToTitle()
	{
		ToMain(H.LaunchedOnceDataDir(), "# served\nMaintenanceMode: OFF\nNewsURL: https|||//example.com/n.html\nMovieReward: OFF\nSerialCodeItem: ON\n"
			+ "coin77: " + Sha("SEVENTY-SEVEN") + "\nboost3: " + Sha("THIRD-BOOST") + "\nno colon here\n",
			() => {
				var applier = Get<ServerSideDefApplier>("ServerSideDefApplier");
				applier.serverSideDefCheckIntervalSec = 0.5f;
				// Automatic start is off, so checks begin only from this call with the 0.5 s
				// interval.
				applier.autoStart = false;
				applier.StartCheckInterval();
			});
		H.Until(() => SerialPanel.remoteItemSerials.Count > 0);
		Assert.True(H.Active("Button_serial") && !H.Active("Button_movie"));
		// Coin codes map to amounts, item codes to item names.
		Assert.Equal((77, "boost3"), (SerialPanel.remoteCoinSerials[Sha("SEVENTY-SEVEN")], SerialPanel.remoteItemSerials[Sha("THIRD-BOOST")]));
		// The line without a colon is reported while the other lines still apply.
		Assert.Contains("Analytics CustomEvent ERROR {functionName=GetServerSideDefs(), line=no colon here,", H.Log);
		H.Tap("Button_news");
		Assert.Contains("WebView: load https://example.com/n.html?lang=English", H.Log);

		// The new file drops SerialCodeItem, and the serial button hides with it.
		Serve("MovieReward: ON\nMaintenanceMode: ON\n");
		H.Until(() => H.Active("Panel_Maintenance"));
		Assert.True(H.Active("Button_movie") && !H.Active("Button_serial"));
		Assert.Equal("Back to title", Get<PanelIsMaintenanceMode>("Panel_Maintenance").closeButtonText.text);
		H.Tap("Button_maintenanceClose");
		// Closing the maintenance panel returns to Title.
		H.Until(() => H.Active("Button_start") && !H.Active("MainScreen"));
	}

	[Fact]
	public void ANewerRequiredVersionInMainOpensTheNewVersionPanel()
	{
		ToMain(H.LaunchedOnceDataDir(), "RequireVersion: 1.0.0\nMovieReward: OFF\n",
			() => Get<ServerSideDefApplier>("ServerSideDefApplier").serverSideDefCheckIntervalSec = 0.5f);
		H.Until(() => !H.Active("Button_movie"));
		Assert.False(H.Active("Panel_NewVersion"));
		// Requiring 1.0.1 opens the panel that 1.0.0 did not.
		Serve("RequireVersion: 1.0.1\n");
		H.Until(() => H.Active("Panel_NewVersion"));
		H.Tap("Button_store");
		Assert.Contains("OpenURL market://details?id=jp.example.mutantidle", H.Log);
		H.Tap("Button_newVersionClose");
		H.Until(() => H.Active("Button_start") && !H.Active("MainScreen"));
	}

	[Fact]
	public void NewsOpensTheServersUrlAndThePageClosesIt()
	{
		ToMain(H.LaunchedOnceDataDir(), "MovieReward: OFF\n", () => Get<ServerSideDefApplier>("ServerSideDefApplier").serverSideDefCheckIntervalSec = 0.3f);
		H.Until(() => !H.Active("Button_movie"));
		H.Tap("Button_news");
		// No NewsURL yet, so tapping news logs a notice and opens no page.
		Assert.Contains("ニュースURLが登録されていませんでした。", H.Log);
		Assert.False(H.Active("WebViewObject"));
		Serve("NewsURL: https|||//example.com/news.html\nMovieReward: ON\n");
		H.Until(() => H.Active("Button_movie"));
		var counter = Get<AdManager>("AdManager").interstitialSceneSettings[Scene.KawarabanComplete];
		for (var i = 1; i <= 2; i++) {
			H.Tap("Button_news");
			Assert.Equal(i, Count("WebView: load https://example.com/news.html?lang=English"));
			// The page closes itself through the JavaScript bridge message.
			H.Find("WebViewObject").SendMessage("CallFromJS", "close");
			H.Until(() => !H.Active("WebViewObject"));
			// The counter's goal is 2: the first close counts to 1 with no ad, the second resets
			// to 0 and shows one.
			Assert.Equal((i % 2, i - 1), (counter.count, Count("interstitial YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID show")));
		}
	}

	[Fact]
	public void MovieRewardCreditsTheVideosCoinsAndAFailedLoadShowsTheNetworkError()
	{
		ToMain(H.LaunchedOnceDataDir());
		var bgm = Get<SoundManager>("SoundManager").bgmAudioSource;
		H.Until(() => bgm.isPlaying);
		// The fake video pays 25 coins, and caching fails from here on, so the second watch finds
		// no video.
		Chartboost.Reward = 25;
		Chartboost.CachingWorks = false;
		Open("Button_movie", "Button_watch");
		H.Tap("Button_watch");
		H.Until(() => bgm.volume < 0.5f);
		// Coins are not credited while the video plays.
		Assert.Equal(244, Coins);
		H.Until(() => H.Active("Panel_Rewarded"));
		// 244 + 25 = 269.
		Assert.Equal(("You got 25 coins!", 269), (H.Find("Panel_Rewarded").transform.Find("Text").GetComponent<Text>().text, Coins));
		H.Until(() => bgm.volume == 1 && !H.Active("Panel_MovieReward"));

		Open("Button_movie", "Button_watch");
		H.Tap("Button_watch");
		Assert.True(H.Active("Panel_NetworkError") && !H.Active("Panel_MovieReward"));
		Assert.Contains("didFailToLoadRewardedVideo: NoAdFound at location MainMenu", H.Log);
		// After the failure, time passes with the music still at full volume and no coins added.
		EngineHost.RunFor(1.1f);
		Assert.Equal((1f, 269), (bgm.volume, Coins));
	}

	[Fact]
	public void AdsAreSetUpAndACounterShowsTheInterstitialAtItsGoalOnly()
	{
		AdManager ads = null;
		ToMain(H.LaunchedOnceDataDir(), null, () => {
			ads = Get<AdManager>("AdManager");
			// Goal 2 for shop opening; goal 0 for the news counter, which never reaches.
			ads.ivc_OnIAPPanelOpen = 2;
			ads.ivc_KawarabanComplete = 0;
		});
		Assert.Contains("AdMob: banner YOUR_ANDROID_ADMOB_BANNER_UNIT_ID load", H.Log);
		Assert.Contains("i-mobile: registerFullScreen 0/0/0\ni-mobile: start 0\n", H.Log);
		Assert.False(H.Active("dummyAdRect"));
		const string show = "interstitial YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID show";
		for (var i = 1; i <= 3; i++) {
			Open("Button_shop", "Panel_Shop");
			// Opening 1 counts to 1, opening 2 shows an ad and resets, opening 3 counts to 1
			// again.
			Assert.Equal((i / 2, i % 2), (Count(show), ads.interstitialSceneSettings[Scene.OnIAPPanelOpen].count));
			CloseShop();
		}
		// After each show the interstitial is destroyed and loaded again.
		Assert.Contains(show + "\nAdMob: interstitial YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID destroy\nAdMob: interstitial YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID load", H.Log);
		// The show sets a flag so the next pause callback is ignored.
		Assert.True(Get<LifeCycleManager>("LifeCycleManager").ignoreNextOnApplicationPause);
		for (var i = 0; i < 3; i++)
			Assert.False(ads.CountUpAndShowFullscreenAd(Scene.KawarabanComplete));
		Assert.Equal(1, Count(show));
		// Direct calls show an ad whatever the counters, adding two shows.
		ads.ShowFullScreenAd();
		ads.ShowFullScreenAd();
		Assert.Equal(3, Count(show));
	}

	// Rules and error paths under the jobs above.

	[Fact]
	public void ACorruptEncryptedStoreFailsOverToThePlainCopy()
	{
		var dir = H.NewDataDir();
		EngineHost.ResetWorld();
		EngineHost.DataPath = dir;
		// Plain copies with XOR-encoded values; the last reward date is today, so no login bonus
		// changes the coins.
		Plain.SetInt("launchCount", 4 ^ 4567);
		Plain.SetInt("experience", 5 ^ 1234);
		Plain.SetInt("coin", 321 ^ 6789);
		Plain.SetInt("dailyBonusLastRewardedYmdInt", Ymd(0) ^ 4567);
		// Garbage in the encrypted file forces the failover to the plain copy.
		File.WriteAllText(PL.FilePath, "not an encrypted store");
		ToMain(dir);
		Assert.Contains("Warning: warning: pls failover start. ", H.Log);
		Assert.Contains("Warning: warning: pls failover finish. ", H.Log);
		Assert.Equal(("EXP 5 / 6", 321), (Text("Text_Exp"), Coins));
		EngineHost.SendQuit();
		PL.EnableEncryption(true);
		PL.Init();
		// After quitting, the encrypted store holds the recovered values again.
		Assert.Equal((5, 321), (PL.GetInt("experience") ^ 1234, PL.GetInt("coin") ^ 6789));
	}

	[Fact]
	public void DefinitionsParserSkipsCommentsAndBlankLinesAndReportsMalformedOnes()
	{
		// Only the Title scene is needed for the parser.
		H.Start();
		var parser = H.Find<ServerSideDefParser>("CommonSceneManager");
		var path = Path.Combine(H.NewDataDir(), "defs.txt");
		// Comments, indented comments, blank and whitespace-only lines, CRLF endings, padded keys
		// and values, a line with no colon and one with two colons.
		File.WriteAllText(path, "# comment\n   # indented comment\n\n \t \nKey: a\r\n Key :  b  \nNoColon\nA: b: c\nUrl: https|||//x\n");
		var url = new Uri(path).AbsoluteUri;
		Dictionary<string, List<string>> parsed = null;
		parser.Get(url, p => parsed = p);
		H.Until(() => parsed != null);
		// Padding is trimmed, a repeated key collects its values in order, only the first colon
		// splits, and ||| is kept as it is.
		Assert.Equal("Key=a,b;A=b: c;Url=https|||//x", string.Join(";", parsed.Select(kv => kv.Key + "=" + string.Join(",", kv.Value))));
		Assert.Equal(1, Count("Analytics CustomEvent ERROR {functionName=GetServerSideDefs()"));
		Assert.Contains("line=NoColon,", H.Log);

		// In debug mode a malformed line throws instead of being reported.
		Scenes.settings.develop.debugMode = true;
		parsed = null;
		parser.Get(url, p => parsed = p);
		H.Until(() => H.Log.Contains("UnityException: GetServerSideDefs() : 不正な書式です。\nline=NoColon"));
		EngineHost.RunFor(0.1f);
		// The callback never ran and no second analytics event was sent.
		Assert.Null(parsed);
		Assert.Equal(1, Count("Analytics CustomEvent ERROR"));
	}

	[Fact]
	public void SerialChecksRunInOrder()
	{
		ToMain(H.LaunchedOnceDataDir());
		var panel = SerialPanel;
		H.Until(() => panel.remoteItemSerials.Count > 0);
		// This code is also given remote coins, to see which table wins.
		panel.remoteCoinSerials[Sha("MUTANT-BOOST-3")] = 999;
		panel.remoteCoinSerials[Sha("BOTH")] = 5;
		panel.remoteItemSerials[Sha("BOTH")] = "boost1";
		Open("Button_serial", "Panel_Serial");
		// A blank code is not trimmed to empty, so it gets the mismatch message rather than the
		// prompt.
		Serial(" ", "The code does not match.");
		// Codes are hashed as typed, so lower case does not match.
		Serial("coin-code-500", "The code does not match.");
		// The built-in item code wins over the remote coin entry.
		Serial("MUTANT-BOOST-3", "You got Boost x4!");
		// Present in both remote tables, the coin entry wins.
		Serial("BOTH", "You got 5 coins!");
		Serial("MUTANT-BOOST-3", "This code was already used.");
		// 244 + 5 coins; only the third item rose, from 1 to 2.
		Assert.Equal((249, 1, 2), (Coins, Balance(0), Balance(2)));
	}

	[Fact]
	public void ShopSerialMovieAndNewsNeedTheNetwork()
	{
		ToMain(H.LaunchedOnceDataDir());
		// With no network each button opens the network error panel instead of its own screen.
		EngineHost.Reachability = NetworkReachability.NotReachable;
		foreach (var (button, opened) in new[] { ("Button_shop", "Panel_Shop"), ("Button_serial", "Panel_Serial"), ("Button_movie", "Panel_MovieReward"), ("Button_news", "WebViewObject") }) {
			Open(button, "Panel_NetworkError");
			EngineHost.RunFor(0.1f);
			Assert.False(H.Active(opened), opened);
			H.Tap("Button_networkErrorClose");
			H.Until(() => !H.Active("Panel_NetworkError"));
		}
		// The shop never opened, so its ad counter did not move.
		Assert.Equal(0, Get<AdManager>("AdManager").interstitialSceneSettings[Scene.OnIAPPanelOpen].count);
	}

	[Fact]
	public void InitAdSetsUpEachModesBannersAndInterstitial()
	{
		var log = new StringWriter();
		// Console output is captured, since the ad plugins log there.
		Console.SetOut(log);
		EngineHost.ResetWorld();
		Func<AdManager.AdMode, Action<AdManager>, AdManager> init = (mode, set) => {
			AdManager ad = null;
			EngineHost.Build("Ads", () => {
				ad = new GameObject("AdManager").AddComponent<AdManager>();
				// autoInit is off so that InitAd runs only in the call below, after the log is
				// cleared.
				ad.autoInit = false;
				ad.adMode = mode;
				ad.dummyAdRect = new GameObject("dummyAdRect");
				ad.imobilePublisherID = 5;
				ad.androidImobileMediaID = 11;
				ad.androidImobileIconSpotID = 22;
				ad.androidImobileBannerSpotID = 33;
				ad.androidImobileFullScreenSpotID = 44;
				ad.androidNendInterstitialApiKey = "key";
				ad.androidNendInterstitialSpotID = 66;
				ad.nendBanner1 = ad.gameObject.AddComponent<NendAdBanner>();
				ad.nendIcon1 = ad.gameObject.AddComponent<NendAdIcon>();
				ad.nendTestBanner1 = ad.gameObject.AddComponent<NendAdBanner>();
				ad.nendTestIcon1 = ad.gameObject.AddComponent<NendAdIcon>();
				set(ad);
			});
			// Clearing here leaves only what InitAd and the full-screen ad print.
			log.GetStringBuilder().Clear();
			ad.InitAd();
			ad.ShowFullScreenAd();
			Assert.False(ad.dummyAdRect.activeSelf);
			return ad;
		};
		// Every mode first caches rewarded video for two locations.
		Action<string> expect = lines => Assert.Equal("Chartboost: cache rewarded video Default\nChartboost: cache rewarded video MainMenu\n" + lines, log.ToString());

		init(AdManager.AdMode.IMobileOnly, a => { });
		expect("i-mobile: registerInline 5/11/22 ORIENTATION_LANDSCAPE\ni-mobile: start 22\ni-mobile: registerFullScreen 5/11/44\ni-mobile: start 44\n"
			+ "i-mobile: show 22 inline CENTER TOP True\ni-mobile: show 44\n");
		// Test mode replaces the configured IDs with fixed ones.
		init(AdManager.AdMode.IMobileOnly, a => { a.androidUseIconAd = false; a.imobileTestAdMode = true; });
		expect("i-mobile: registerInline 34816/135179/342414 ORIENTATION_LANDSCAPE\ni-mobile: start 342414\ni-mobile: registerFullScreen 34816/135179/342419\n"
			+ "i-mobile: start 342419\ni-mobile: show 342414 inline CENTER TOP True\ni-mobile: show 342419\n");
		init(AdManager.AdMode.NendOnly, a => { });
		expect("nend: banner show\nnend: interstitial load key/66\nnend: interstitial show\n");
		// Nend test mode uses a fixed key and the test icon in place of the configured one.
		var test = init(AdManager.AdMode.NendOnly, a => { a.useNendIconAd = true; a.nendTestAdMode = true; });
		expect("nend: icon show\nnend: interstitial load 8c41b4309a07ad2bd2670a9c84512ea5e4a48d53/213206\nnend: interstitial show\n");
		Assert.Same(test.nendTestIcon1, test.nendIcon1);
	}
}
