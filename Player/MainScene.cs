/*
 * Builds the Main scene in two passes: first it creates every manager, the game field, the main
 * and library screens on MainCanvas, and the panels, shop and debug items on FrontCanvas, hooking
 * most buttons to their handlers as they are made; then a final block hands the managers their
 * references to one another. Splitting it this way lets a manager refer to objects created after
 * it. Ui.soundManager, Ui.simpleSoundManager and Ui.clickSound are set before the first button is
 * made, and Ui.soundManager is cleared after the last one, bracketing every Ui.Button call of this
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Run through the builder registered as Main in Register; s is the same Settings object the
	/// Title and Common builders receive.
	/// </summary>
	static void MainScene(Settings s)
	{
		// Made first so its Start loads the save before the others start.
		var save = Ui.Obj("SaveDataManager").AddComponent<SaveDataManager>();
		save.autoInit = true;
		save.autoLoad = true;

		var mainSaveData = Ui.Obj("MainSaveData").AddComponent<MainSaveData>();
		var items = Ui.Obj("ItemManager").AddComponent<ItemManager>();
		var charaManager = Ui.Obj("CharaManager").AddComponent<CharaManager>();
		// The respawn logic shares the CharaManager object and gets its references in the wiring
		// block at the end, along with charaManager.logic.
		var logic = charaManager.gameObject.AddComponent<RespawnLogicVer2_0_0>();
		var myUtagePlayer = Ui.Obj("MyUtagePlayer").AddComponent<MyUtagePlayer>();
		// The four components SaveDataManager handles as partial stores; all four must be created
		// before this line because the list holds the instances themselves, the same ones handed
		// to other managers below.
		save.partialStores = new List<SaveDataManager.PartialStore> { mainSaveData, items, charaManager, myUtagePlayer };

		var adManager = Ui.Obj("AdManager").AddComponent<AdManager>();
		var lifeCycle = Ui.Obj("LifeCycleManager").AddComponent<LifeCycleManager>();
		var gameState = Ui.Obj("GameStateManager").AddComponent<GameStateManager>();
		var mainSceneManager = Ui.Obj("MainSceneManager").AddComponent<MainSceneManager>();
		var levelHelper = Ui.Obj("LevelHelper").AddComponent<LevelHelper>();
		var iap = Ui.Obj("IAPManager").AddComponent<IAPManager>();
		var staging = Ui.Obj("StagingHelper").AddComponent<StagingHelper>();
		var buttonState = Ui.Obj("ButtonStateManager").AddComponent<ButtonStateManager>();
		// Kept in no variable; Program.Show reports its static pressed value rather than anything
		// on this instance.
		Ui.Obj("KeyPressChecker").AddComponent<KeyPressChecker>();
		var i18nManager = Ui.Obj("i18nReplaceManager").AddComponent<i18nReplaceManager>();
		i18nManager.developSetting = s.develop;

		var sound = Ui.Obj("SoundManager").AddComponent<SoundManager>();
		// Background music plays from a looping AudioSource on the manager's own object, while
		// effects get a second source on the child Fx, so playing an effect clip does not replace
		// the music clip.
		sound.bgmAudioSource = sound.gameObject.AddComponent<AudioSource>();
		sound.bgmAudioSource.loop = true;
		sound.fxAudioSource = Ui.Add<AudioSource>("Fx", sound.gameObject);
		sound.mainBGMClip = Art.Clip("bgm_main");
		sound.boostBGMClip = Art.Clip("bgm_boost");
		// These Ui static fields stay in force for every Ui.Button call that follows;
		// simpleSoundManager is nulled so only this scene's SoundManager is set, and soundManager
		// is cleared again once the last button is made.
		Ui.soundManager = sound;
		Ui.simpleSoundManager = null;
		Ui.clickSound = s.clickSound;

		// The game field: sprites outside the canvases.
		var field = Ui.Obj("GameField");
		// background_fix is a SpriteRenderer in the world, outside any canvas, and CharaManager
		// receives it directly.
		charaManager.background_fix = Ui.Add<SpriteRenderer>("background_fix", field);
		var gameRect = Ui.Obj("GameRect", field).AddComponent<RectTransform>();
		// GameRect is the 600 by 800 area handed to CharaManager and, as gameRectRTF, to the
		// RTFHelper of both templates below.
		gameRect.sizeDelta = new Vector2(600, 800);
		// An empty parent object, given to charaManager.placeholder in the wiring block.
		var placeholder = Ui.Obj("Charas", field);

		// The Chara template is made inactive, as the hidden screens below are, and becomes
		// charaManager.materialCharaTemplate later; its expIndicatorTexture can only be filled in
		// the wiring block, after the icon exists.
		var template = Ui.Obj("Chara", field, false).AddComponent<Chara>();
		template.gameSetting = s.game;
		template.gameStateManager = gameState;
		template.charaManager = charaManager;
		template.buttonStateManager = buttonState;
		// No RTFHelper is added in this method, so this lookup relies on the Chara component
		// having brought one; the same holds for Mutant below.
		template.GetComponent<RTFHelper>().gameRectRTF = gameRect;

		var mutant = Ui.Obj("Mutant", field, false).AddComponent<Mutant>();
		mutant.gameSetting = s.game;
		mutant.charaManager = charaManager;
		mutant.GetComponent<RTFHelper>().gameRectRTF = gameRect;

		// One parentless fader is shared by the library, the scenario player, the debug manager,
		// GameStateManager and LifeCycleManager.
		var fader = Ui.Fader("Fader_Main", null);

		var mainCanvas = Ui.Obj("MainCanvas");
		var frontCanvas = Ui.Obj("FrontCanvas");
		// ButtonStateManager gets MainCanvas as searchRoot; FrontCanvas, which holds the panels
		// and shop, is not given to it.
		buttonState.searchRoot = mainCanvas;

		// Main screen and library, shown by LifeCycleManager once the save is loaded.
		var mainScreen = Ui.Obj("MainScreen", mainCanvas, false).AddComponent<MainScreen>();
		var ms = mainScreen.gameObject;
		var expIcon = Ui.Obj("ExpIcon", ms).AddComponent<ExpIndicatorTexture>();
		expIcon.levelHelper = levelHelper;
		expIcon.blurImage = Ui.Add<Image>("ExpIconBlur", ms);
		expIcon.soulImage = Ui.Add<Image>("Soul", ms);
		expIcon.soulImage.sprite = Art.Sprite("soul");
		levelHelper.text_exp = Ui.Text("Text_Exp", ms);
		levelHelper.text_item = Ui.Text("Text_Item", ms);
		levelHelper.slider_exp = Ui.Add<Slider>("Slider_Exp", ms);
		// Only the library button gets its handler here; the shop, serial, news, movie and reset
		// buttons get listeners further down, once the panels they open have been made.
		var libraryButton = Ui.Button("Button_library", ms, gameState.SetLibraryScreen);
		var shopButton = Ui.Button("Button_shop", ms);
		var serialButton = Ui.Button("Button_serial", ms);
		var newsButton = Ui.Button("Button_news", ms);
		var movieButton = Ui.Button("Button_movie", ms);
		var resetButton = Ui.Button("Button_reset", ms);

		// Library screen
		var library = Ui.Obj("LibraryScreen", mainCanvas, false).AddComponent<LibraryScreen>();
		var lib = library.gameObject;
		library.myUtagePlayer = myUtagePlayer;
		library.levelHelper = levelHelper;
		library.fader = fader;
		library.backDotPlainRenderer = Ui.Add<SpriteRenderer>("back_dot", lib);
		library.back_lib = Ui.Add<SpriteRenderer>("back_lib", lib);
		library.mutantAnim = Ui.Obj("MutantAnim", lib).AddComponent<ImageAnimation>();
		library.mutantAnim.looping = true;
		library.alternativeImage = Ui.Add<Image>("AlternativeImage", lib);
		// Ui.I18n takes Japanese then English text with bracketed placeholders such as [level];
		// the Text component on the object it makes becomes the status line.
		library.charaStatus = Ui.I18n("Text_Status", lib, "レベル[level] 強さ[strength] 体長[length]m 体重[weight]kg", "Level [level] Strength [strength] Length [length]m Weight [weight]kg").GetComponent<Text>();
		var scroll = Ui.Obj("Scroll", lib);
		scroll.AddComponent<ScrollRect>();
		// The about text sits inside the Scroll object, which carries the ScrollRect.
		library.aboutChara = Ui.I18n("Text_About", scroll, "[detail]", "[detail]").GetComponent<Text>();
		library.current = Ui.Button("Button_current", lib, library.OnLibraryCurrent);
		library.next = Ui.Button("Button_next", lib, library.OnLibraryNext);
		library.prev = Ui.Button("Button_prev", lib, library.OnLibraryPrev);
		library.utageButton = Ui.Button("Button_memory", lib, library.MemoryUtagePlay);
		// Back calls GameStateManager.SetMainScreen, the counterpart of the library button on the
		// main screen.
		Ui.Button("Button_back", lib, gameState.SetMainScreen);

		// Scenario player
		var engine = Ui.Obj("AdvEngine", myUtagePlayer.gameObject).AddComponent<Utage.AdvEngine>();
		Ui.Obj("MyUtageCommands", engine.gameObject).AddComponent<MyUtageCommands>();
		myUtagePlayer.utageEngine = engine;
		myUtagePlayer.fadeColor = Color.white;
		myUtagePlayer.soundManager = sound;
		myUtagePlayer.fader = fader;
		myUtagePlayer.mainScreen = mainScreen;
		myUtagePlayer.libraryScreen = library;
		myUtagePlayer.buttonStateManager = buttonState;
		myUtagePlayer.levelHelper = levelHelper;
		myUtagePlayer.saveDataManager = save;
		// An empty list, so no level is listed for turning the skip buttons off.
		myUtagePlayer.skipButtonOffLevels = new List<int>();
		// The single skip button lives on FrontCanvas, so it is outside ButtonStateManager's
		// search root, and calls myUtagePlayer.OnTapSkip.
		myUtagePlayer.skipButtons = new List<Button> { Ui.Button("Button_skip", frontCanvas, myUtagePlayer.OnTapSkip) };

		// Panels
		var panels = Ui.Obj("Panels", frontCanvas);

		var loginPanel = Ui.Panel("Panel_LoginBonus", panels, s);
		var def = loginPanel.gameObject.AddComponent<LoginBonusDef>();
		def.resetWithDateInterval = true;
		def.continuousRewardItems = new List<LoginBonusDef.Reward>();
		// Seven continuous-login rewards: days 1 to 6 give 10 times the day in coins, so day 3
		// gives 30, and day 7 gives one Boost3 instead.
		for (var day = 1; day <= 7; day++) {
			def.continuousRewardItems.Add(new LoginBonusDef.Reward {
				itemType = day == 7 ? LoginBonusDef.ItemType.Boost3 : LoginBonusDef.ItemType.Coin, amount = day == 7 ? 1 : 10 * day });
		}
		// Day-of-week extras exist only for Sunday, one Boost1, and Wednesday, 50 coins; other
		// weekdays have no entry.
		def.dayOfWeekRewardItems = new LoginBonusDef.RewardItemDOWPairTable();
		def.dayOfWeekRewardItems.list = new List<LoginBonusDef.RewardItemDOWPair> {
			new LoginBonusDef.RewardItemDOWPair(System.DayOfWeek.Sunday, new LoginBonusDef.Reward { itemType = LoginBonusDef.ItemType.Boost1, amount = 1 }),
			new LoginBonusDef.RewardItemDOWPair(System.DayOfWeek.Wednesday, new LoginBonusDef.Reward { itemType = LoginBonusDef.ItemType.Coin, amount = 50 }),
		};
		var loginBonus = loginPanel.gameObject.AddComponent<PanelLoginBonus>();
		// The reward table goes to a LoginBonus that is looked up on the panel object rather than
		// added in this method.
		loginPanel.GetComponent<LoginBonus>().def = def;
		loginBonus.i18nCoin = Settings.Text("コイン", "coins");
		loginBonus.mainSaveData = mainSaveData;
		loginBonus.saveDataManager = save;
		loginBonus.itemManager = items;
		// The panel text sits in a back child, and the title and line templates are made as
		// children of that text; [day], [type] and [amount] are placeholders in both languages.
		var loginText = Ui.Text("Text", Ui.Obj("back", loginPanel.gameObject));
		Ui.I18n("i18nBonusTitle", loginText.gameObject, "ログインボーナス", "Login bonus");
		Ui.I18n("i18nDailyLine", loginText.gameObject, "[day]日目: [type] x[amount]", "Day [day]: [type] x[amount]");
		Ui.I18n("i18nDOWReward", loginText.gameObject, "曜日ボーナス: [type] x[amount]", "Day-of-week bonus: [type] x[amount]");
		Ui.Button("Button_OK", loginPanel.gameObject);
		mainScreen.charaManager = charaManager;
		mainScreen.panelLoginBonus = loginBonus;

		// PanelMiscManager holds the reset panel with its yes and no buttons, the reset question
		// and the last-choice labels, plus the managers a reset touches.
		var misc = Ui.Obj("PanelMiscManager", panels).AddComponent<PanelMiscManager>();
		misc.panelReset1 = Ui.Panel("Panel_Reset", panels, s);
		Ui.Text("Text", misc.panelReset1.gameObject);
		Ui.Button("Button_yes", misc.panelReset1.gameObject);
		Ui.Button("Button_no", misc.panelReset1.gameObject);
		misc.i18nReset1 = Ui.I18n("i18nReset1", misc.gameObject, "データをリセットしますか?", "Reset all progress?");
		misc.i18nLastConfirm = Ui.I18n("i18nLastConfirm", misc.gameObject, "最後の選択です。", "The last choice.");
		misc.i18nLastConfirmA = Ui.I18n("i18nLastConfirmA", misc.gameObject, "戦う", "Fight");
		misc.i18nLastConfirmB = Ui.I18n("i18nLastConfirmB", misc.gameObject, "逃げる", "Run");
		misc.stagingHelper = staging;
		misc.mainSaveData = mainSaveData;
		misc.saveDataManager = save;
		misc.charaManager = charaManager;
		misc.userInterfaceSetting = s.ui;
		misc.mutant = mutant;
		misc.buttonStateManager = buttonState;
		// The main screen's reset button opens the reset panel through this manager.
		resetButton.onClick.AddListener(misc.OpenResetPanel);

		// The last-choice panel is made hidden and handed to myUtagePlayer as lastChoicePanel.
		var lastChoice = Ui.Panel("Panel_LastChoice", panels, s, false);
		myUtagePlayer.lastChoicePanel = lastChoice;
		// Two choice buttons, A and B; each gets a LastChoiceButton that plays the scenario lastA
		// or lastB and holds the panel it sits in.
		foreach (var choice in new[] { "A", "B" }) {
			var button = Ui.Button("Button_choice" + choice, lastChoice.gameObject);
			var last = button.gameObject.AddComponent<LastChoiceButton>();
			last.scenarioName = "last" + choice;
			last.myUtagePlayer = myUtagePlayer;
			last.buttonStateManager = buttonState;
			last.lastChoicePanel = lastChoice;
			button.onClick.AddListener(last.Play);
		}

		var moviePanel = Ui.Panel("Panel_MovieReward", panels, s);
		var movie = moviePanel.gameObject.AddComponent<PanelMovieReward>();
		movie.panel = moviePanel;
		movie.mainSceneManager = mainSceneManager;
		movie.soundManager = sound;
		movie.itemManager = items;
		movie.rewardedi18nText = Settings.Text("[coin]コインを獲得しました!", "You got [coin] coins!");
		Ui.Button("Button_watch", moviePanel.gameObject, movie.StartMovieReward);
		Ui.Button("Button_movieClose", moviePanel.gameObject, movie.Close);
		// The rewarded message is a separate panel with its own text and a close button wired to
		// that panel's Close, not the movie panel's.
		movie.rewardedPanel = Ui.Panel("Panel_Rewarded", panels, s);
		movie.rewardedText = Ui.Text("Text", movie.rewardedPanel.gameObject);
		movie.closeText = Ui.Text("Text_Close", movie.rewardedPanel.gameObject, "OK");
		Ui.Button("Button_rewardedClose", movie.rewardedPanel.gameObject, movie.rewardedPanel.Close);
		movieButton.onClick.AddListener(movie.Open);

		var serialPanel = Ui.Panel("Panel_Serial", panels, s);
		var serial = serialPanel.gameObject.AddComponent<PanelSerialKeyReward>();
		serial.mainSaveData = mainSaveData;
		serial.saveDataManager = save;
		serial.panel = serialPanel;
		serial.userInterfaceSetting = s.ui;
		serial.mainSceneManager = mainSceneManager;
		serial.itemManager = items;
		// The serial prompt is one fixed bilingual string rather than an i18n entry.
		serial.serialKeyText = Ui.Text("Text", serialPanel.gameObject, "シリアルコード / Serial code");
		serial.serialKeyResultText = Ui.Text("Text_Result", serialPanel.gameObject);
		serial.serialKeyIF = Ui.Add<InputField>("InputField_serial", serialPanel.gameObject);
		serial.i18nSerialGet = Ui.I18n("i18nSerialGet", serialPanel.gameObject, "[itemname]を獲得しました!", "You got [itemname]!");
		serial.i18nSerialGetCoin = Ui.I18n("i18nSerialGetCoin", serialPanel.gameObject, "[coincount]コインを獲得しました!", "You got [coincount] coins!");
		serial.i18nSerialNoInputError = Ui.I18n("i18nSerialNoInputError", serialPanel.gameObject, "コードを入力してください。", "Please enter a code.");
		serial.i18nSerialAlreadyUsed = Ui.I18n("i18nSerialAlreadyUsed", serialPanel.gameObject, "このコードは使用済みです。", "This code was already used.");
		serial.i18nSerialNotMatchError = Ui.I18n("i18nSerialNotMatchError", serialPanel.gameObject, "コードが一致しません。", "The code does not match.");
		// Each of the three item lists accepts one code; the OK button calls GetBySerialKey, which
		// has these lists and the five message entries above to work with.
		serial.item1Serials = new List<string> { "MUTANT-BOOST-1" };
		serial.item2Serials = new List<string> { "MUTANT-BOOST-2" };
		serial.item3Serials = new List<string> { "MUTANT-BOOST-3" };
		Ui.Button("Button_serialOK", serialPanel.gameObject, serial.GetBySerialKey);
		Ui.Button("Button_serialClose", serialPanel.gameObject, serial.Close);
		serialButton.onClick.AddListener(serial.Open);

		var news = Ui.Obj("NewsPage").AddComponent<NewsPage>();
		news.mainSceneManager = mainSceneManager;
		newsButton.onClick.AddListener(news.Open);

		var applier = Ui.Obj("ServerSideDefApplier").AddComponent<ServerSideDefApplier>();
		applier.developSetting = s.develop;
		applier.rewardSetting = s.reward;
		applier.mainSceneManager = mainSceneManager;
		// ServerSideDefApplier receives the serial and movie buttons as GameObjects, along with
		// the serial panel and the news page.
		applier.ButtonSerialInput = serialButton.gameObject;
		applier.ButtonMovieReward = movieButton.gameObject;
		applier.panelSerialKeyReward = serial;
		applier.newsPage = news;

		// Shop
		var inventory = Ui.Obj("Inventory", frontCanvas).AddComponent<Inventory>();
		var inv = inventory.gameObject;
		inventory.developSetting = s.develop;
		inventory.releaseSetting = s.inventory;
		inventory.userInterfaceSetting = s.ui;
		inventory.mainSceneManager = mainSceneManager;
		inventory.iapManager = iap;
		inventory.adManager = adManager;
		inventory.itemManager = items;
		inventory._i18nManager = i18nManager;
		inventory.i18nCurrencyTextSetting = Settings.Text("[coin]コイン", "[coin] coins");
		// The shop panel is made hidden under Inventory; its two tabs switch between Panel_Items
		// and Panel_Store, each carrying a CanvasGroup.
		inventory.panel = Ui.Panel("Panel_Shop", inv, s, false);
		var shop = inventory.panel.gameObject;
		inventory.text_CurrentCurrency = Ui.Text("Text_Coin", shop);
		inventory.tabShop = Ui.Button("Button_tabShop", shop, inventory.SetShopTab);
		inventory.tabInventry = Ui.Button("Button_tabItems", shop, inventory.SetInventryTab);
		Ui.Button("Button_shopClose", shop, inventory.Close);
		inventory.Panel_Inventry = Ui.Obj("Panel_Items", shop);
		inventory.Panel_InventryCG = inventory.Panel_Inventry.AddComponent<CanvasGroup>();
		inventory.Panel_Shop = Ui.Obj("Panel_Store", shop);
		inventory.Panel_ShopCG = inventory.Panel_Shop.AddComponent<CanvasGroup>();
		inventory.inventryBuyButtons = new List<Button>();
		inventory.inventryUseButtons = new List<Button>();
		inventory.inventryItemDetails = new List<Text>();
		// Three item rows, each with a detail text, a buy button and a use button, matching the
		// three ItemSetting assets in Settings.items; the three lists are filled in step, so index
		// 0 in each belongs to row 1.
		for (var i = 1; i <= 3; i++) {
			inventory.inventryItemDetails.Add(Ui.Text("Text_Item" + i, inventory.Panel_Inventry));
			inventory.inventryBuyButtons.Add(Ui.Button("Button_buy" + i, inventory.Panel_Inventry));
			inventory.inventryUseButtons.Add(Ui.Button("Button_use" + i, inventory.Panel_Inventry));
		}
		inventory.shopBuyButtons = new List<Button>();
		inventory.shopItemDetails = new List<Text>();
		// Four product rows, matching the four coin entries in Settings.inventory.itemDefs.
		for (var i = 1; i <= 4; i++) {
			inventory.shopItemDetails.Add(Ui.Text("Text_Product" + i, inventory.Panel_Shop));
			inventory.shopBuyButtons.Add(Ui.Button("Button_product" + i, inventory.Panel_Shop));
		}
		inventory.Button_OpenTokushouhou = Ui.Button("Button_legal", shop, inventory.OpenTokushouhouPanel).gameObject;
		inventory.panelItemUseConfirm = Ui.Panel("Panel_UseConfirm", inv, s, false);
		// panelItemUseConfirm and Panel_UseConfirm refer to the same panel, once as the panel and
		// once as its GameObject.
		inventory.Panel_UseConfirm = inventory.panelItemUseConfirm.gameObject;
		Ui.I18n("Text", inventory.Panel_UseConfirm, "アイテムを使いますか?", "Use this item?");
		Ui.Button("Button_useYes", inventory.Panel_UseConfirm, inventory.UseItem);
		Ui.Button("Button_useNo", inventory.Panel_UseConfirm, inventory.CloseItemUseConfirmPanel);
		// The legal-notice panel, whose back button returns to the shop through BackToIAPPanel.
		inventory.panelTokushouhou = Ui.Panel("Panel_Legal", inv, s, false);
		inventory.tokushouhouViewportText = Ui.Text("Text", inventory.panelTokushouhou.gameObject);
		Ui.Button("Button_legalBack", inventory.panelTokushouhou.gameObject, inventory.BackToIAPPanel);
		shopButton.onClick.AddListener(inventory.Open);

		// Debug items
		var testItems = Ui.Obj("TestItems", frontCanvas);
		// Debug items sit under TestItems on FrontCanvas, the object LifeCycleManager also
		// receives as TestItems.
		var debug = testItems.AddComponent<DebugAndTestCodeManager>();
		debug.developSetting = s.develop;
		debug.stagingHelper = staging;
		debug.text_debug = Ui.Text("Text_Debug", testItems);
		debug.soundManager = sound;
		debug.fader = fader;
		debug.mainScreen = mainScreen;
		debug.libraryScreen = library;
		debug.buttonStateManager = buttonState;
		debug.utageEngine = engine;
		Ui.Button("Button_testScenario", testItems, debug.ButtonTestFx1);
		Ui.Button("Button_testClicked", testItems, debug.ButtonTestClicked);
		// This button always plays lastA through myUtagePlayer, the same scenario as choice A.
		var testPlayer = Ui.Button("Button_testPlayer", testItems).gameObject.AddComponent<MyUtageTestPlayer>();
		testPlayer.scenarioName = "lastA";
		testPlayer.myUtagePlayer = myUtagePlayer;
		testPlayer.GetComponent<Button>().onClick.AddListener(testPlayer.Play);
		// Play, stop, clear and dump buttons for a ParticleSystem added to this object.
		var particles = Ui.Obj("DebugParticle", testItems).AddComponent<DebugTestButton>();
		particles.myParticleSystem = particles.gameObject.AddComponent<ParticleSystem>();
		Ui.Button("Button_particlePlay", testItems, particles.Particle_Play);
		Ui.Button("Button_particleStop", testItems, particles.Particle_Stop);
		Ui.Button("Button_particleClear", testItems, particles.Particle_Clear);
		Ui.Button("Button_particleDump", testItems, particles.Particle_DumpStatus);
		// The version and build number texts live among the debug items and are handed to
		// LifeCycleManager.
		lifeCycle.Debug_AppVersionText = Ui.Text("Text_AppVersion", testItems);
		lifeCycle.Debug_AppBuildNumberText = Ui.Text("Text_AppBuildNumber", testItems);
		var guide = Ui.Obj("dummy_layout_800x1200_guide", frontCanvas);
		var fonts = Ui.Obj("FontManager").AddComponent<FontManager>();
		// The font is a named blank asset like the art; FontManager gets both canvases as its
		// search targets.
		fonts.mainFont = new Font { name = "font_main" };
		fonts.searchTargets = new List<GameObject> { mainCanvas, frontCanvas };
		// The last button of this scene has been made, so the shared Ui.soundManager is cleared
		// before any other scene builder runs.
		Ui.soundManager = null;

		// References between the managers.
		mainSaveData.developSetting = s.develop;
		mainSaveData.charaManager = charaManager;
		mainSaveData.adManager = adManager;

		items.itemSettings = s.items;
		items.inventorySetting = s.inventory;
		items.soundManager = sound;
		items.levelHelper = levelHelper;

		charaManager.logic = logic;
		charaManager.gameRectRTF = gameRect;
		charaManager.placeholder = placeholder;
		charaManager.gameSetting = s.game;
		charaManager.mutant = mutant;
		charaManager.materialCharaTemplate = template;
		charaManager.levelHelper = levelHelper;
		charaManager.mainSaveData = mainSaveData;
		charaManager.gameObject.AddComponent<DebugCharaTransparentCheck>();

		logic.gameSetting = s.game;
		logic.charaManager = charaManager;
		logic.item = items;
		logic.respawnSecLeftCounts = new List<int> { 1, 2, 3 };

		// Filled in only now because the icon was created after the template.
		template.expIndicatorTexture = expIcon;

		levelHelper.developSetting = s.develop;
		levelHelper.gameSetting = s.game;
		levelHelper.buttonStateManager = buttonState;
		levelHelper.mainSaveData = mainSaveData;
		levelHelper.charaManager = charaManager;
		levelHelper.soundManager = sound;
		levelHelper.adManager = adManager;
		levelHelper.itemManager = items;
		levelHelper.myUtagePlayer = myUtagePlayer;
		// Bilingual EXP line with [current] and [next] placeholders.
		levelHelper.experienceIndicatorText = Settings.Text("経験値 [current] / [next]", "EXP [current] / [next]");
		levelHelper.expIndicatorTexture = expIcon;

		sound.levelHelper = levelHelper;
		sound.charaManager = charaManager;
		sound.item = items;

		// The dummy ad area is an object on FrontCanvas given to AdManager.
		adManager.dummyAdRect = Ui.Obj("dummyAdRect", frontCanvas);
		adManager.lifeCycleManager = lifeCycle;

		iap.developSetting = s.develop;
		iap.inventorySetting = s.inventory;
		// Registers each coin product with the purchasing host: id, title, bilingual description
		// and a yen price of 1.2 times the coin count in integer maths, so coin_100 costs 120 and
		// coin_1200 costs 1440, while any remainder is dropped, as 7 coins would give 84 / 10 = 8.
		foreach (var pair in s.inventory.itemDefs.GetTable()) {
			UnityEngine.Purchasing.PurchasingHost.SetProduct(pair.Key, pair.Value + " coins", pair.Value + "コイン / " + pair.Value + " coins", "¥" + pair.Value * 12 / 10);
		}

		staging.mainScreen = mainScreen;
		staging.buttonStateManager = buttonState;

		// GameStateManager's SetMainScreen and SetLibraryScreen are the button handlers above;
		// here it gets both screens, the fader and the other managers.
		gameState.stagingSetting = s.staging;
		gameState.mainScreen = mainScreen;
		gameState.libraryScreen = library;
		gameState.adManager = adManager;
		gameState.levelHelper = levelHelper;
		gameState.stagingHelper = staging;
		gameState.charaManager = charaManager;
		gameState.saveDataManager = save;
		gameState.mainSaveData = mainSaveData;
		gameState.fader = fader;
		gameState.buttonStateManager = buttonState;

		lifeCycle.developSetting = s.develop;
		lifeCycle.gameSetting = s.game;
		lifeCycle.mainScreen = mainScreen;
		// The local notification text is an i18n entry on LifeCycleManager's own object.
		lifeCycle.i18nLocalNofificationMessage = Ui.I18n("i18nLocalNotification", lifeCycle.gameObject, "ミュータントのエサが満員です!", "The field is full of food for your mutant!");
		lifeCycle.charaManager = charaManager;
		lifeCycle.inventory = inventory;
		lifeCycle.adManager = adManager;
		lifeCycle.mainSaveData = mainSaveData;
		lifeCycle.saveDataManager = save;
		lifeCycle.levelHelper = levelHelper;
		lifeCycle.stagingHelper = staging;
		lifeCycle.soundManager = sound;
		lifeCycle.myUtagePlayer = myUtagePlayer;
		lifeCycle.FrontCanvasObj = frontCanvas;
		lifeCycle.MainCanvasObj = mainCanvas;
		lifeCycle.TestItems = testItems;
		lifeCycle.dummy_layout_800x1200_guide = guide;
		// LifeCycleManager takes the library as a GameObject, while GameStateManager and the debug
		// manager hold the LibraryScreen component.
		lifeCycle.libraryScreen = lib;
		// Panels are searched for under FrontCanvas, the same field CommonSceneManager gets set to
		// its own canvas in Common.
		lifeCycle.hidePanelSearchBase = frontCanvas;
		lifeCycle.expIndicatorTexture = expIcon;
		lifeCycle.fader = fader;
	}
}
