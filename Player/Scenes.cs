/*
 * Describes the game's scenes in code and hands them to EngineHost under the names Title, Common
 * and Main. Register sets the app's identity values, makes the single Settings object and
 * registers one builder per scene, which EngineHost calls to make that scene; MainScene lives in
 * its own file as part of this class. Each builder creates its objects, then passes references and
 * handlers between them, and Title sets the Ui helpers' static sound fields around the button
 * calls that need them, as MainScene does.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes written as code: every component of src/ placed where its references
/// say it lives, objects named as GameObject.Find and Find("path") expect.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Stays null until Register runs; the builders read it when invoked, not when registered.
	/// </summary>
	public static Settings settings;

	/// <summary>Makes the settings assets once and registers the scene builders with the engine.</summary>
	public static void Register()
	{
		// EngineHost's identity values are set before Settings is made, because the BuildSetting
		// in Settings copies EngineHost.Identifier.
		EngineHost.Version = "1.0.0";
		EngineHost.Identifier = "jp.example.mutantidle";
		EngineHost.BuildNumber = 7;
		settings = new Settings();
		EngineHost.RegisterScene("Title", () => Title(settings));
		EngineHost.RegisterScene("Common", () => Common(settings));
		EngineHost.RegisterScene("Main", () => MainScene(settings));
	}

	static void Title(Settings s)
	{
		// TitleSceneManager gets the title music, its own simple sound manager, camera effects, a
		// fader and the title canvas.
		var manager = Ui.Obj("TitleSceneManager").AddComponent<TitleSceneManager>();
		manager.developSetting = s.develop;
		manager.titleBGM = Art.Clip("bgm_title");

		var sound = Ui.Obj("SimpleSoundManager").AddComponent<SimpleSoundManager>();
		sound.bgmSource = Ui.Add<AudioSource>("BGM", sound.gameObject);
		manager.simpleSoundManager = sound;

		// The glitch, noise and tween components share the one object named MainCamera.
		var effects = Ui.Obj("MainCamera");
		manager.glitchFx = effects.AddComponent<GlitchFx>();
		manager.noiseFx = effects.AddComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>();
		manager.noiseTween = effects.AddComponent<uTools.uTweenFloat>();

		manager.sceneFader = Ui.Fader("Fader_Title", null);

		var canvas = Ui.Obj("Canvas_Title");
		manager.canvasObject = canvas;
		Ui.Add<Image>("Title", canvas).sprite = Art.Sprite("title_logo");
		manager.nowloadingText = Ui.Text("Text_NowLoading", canvas, "Now Loading...");
		// The simple sound manager and click sound are set only around the two title buttons, and
		// simpleSoundManager is cleared right after them.
		Ui.simpleSoundManager = sound;
		Ui.soundManager = null;
		Ui.clickSound = s.clickSound;
		manager.startButton = Ui.Button("Button_start", canvas, manager.LoadToMain);
		manager.runWithReleaseFlagButton = Ui.Button("Button_release", canvas, manager.LoadWithReleaseMode);
		Ui.simpleSoundManager = null;
	}

	static void Common(Settings s)
	{
		// Common makes its own i18nReplaceManager, as Main does.
		Ui.Obj("i18nReplaceManager").AddComponent<i18nReplaceManager>().developSetting = s.develop;
		// The manager's component is added last, so the panels' own Start runs before it closes them.
		var managerObject = Ui.Obj("CommonSceneManager");
		var fello = managerObject.AddComponent<FelloPush>();
		var parser = managerObject.AddComponent<ServerSideDefParser>();
		parser.developSetting = s.develop;
		// Release and debug use the same defs URL asset from Settings.
		parser.urlForRelease = s.defsUrl;
		parser.urlForDebug = s.defsUrl;

		var fader = Ui.Fader("Fader_Common", null);
		var canvas = Ui.Obj("Canvas_Common");

		// The loading, maintenance and new-version panels are made with the extra false argument,
		// as the hidden screens in Main are; the network error panel is not.
		var loadingPanel = Ui.Panel("Panel_NowLoading", canvas, s, false);
		Ui.Add<Image>("loadingicon", loadingPanel.gameObject).sprite = Art.Sprite("loadingicon");
		Ui.Button("Button_cancel", loadingPanel.gameObject);
		var loading = loadingPanel.gameObject.AddComponent<PanelNowLoading>();

		var errorPanel = Ui.Panel("Panel_NetworkError", canvas, s);
		var error = errorPanel.gameObject.AddComponent<PanelNetworkError>();
		error.developSetting = s.develop;
		error.panel = errorPanel;
		Ui.I18n("Text", errorPanel.gameObject, "通信できませんでした。接続を確認してください。", "Could not connect. Please check the network.");
		Ui.Button("Button_networkErrorClose", errorPanel.gameObject, error.Close);

		var maintenancePanel = Ui.Panel("Panel_Maintenance", canvas, s, false);
		var maintenance = maintenancePanel.gameObject.AddComponent<PanelIsMaintenanceMode>();
		maintenance.fader = fader;
		maintenance.backToTitleI18nText = Settings.Text("タイトルへ", "Back to title");
		maintenance.closeI18nText = Settings.Text("閉じる", "Close");
		// This text holds a double-bracketed placeholder and is handed to CommonSceneManager as
		// panelMaintenanceModeText.
		var maintenanceText = Ui.Text("Text", maintenancePanel.gameObject, "メンテナンス中です。[[maintenanceModeText_ja]]");
		var maintenanceClose = Ui.Button("Button_maintenanceClose", maintenancePanel.gameObject, maintenance.Close);
		maintenance.closeButtonText = Ui.I18n("Text", maintenanceClose.gameObject, "閉じる", "Close").GetComponent<Text>();

		var versionPanel = Ui.Panel("Panel_NewVersion", canvas, s, false);
		var version = versionPanel.gameObject.AddComponent<PanelIsNewVersionRequired>();
		version.developSetting = s.develop;
		version.buildSetting = s.build;
		version.fader = fader;
		version.toGooglePlayI18nText = Settings.Text("Google Playへ", "To Google Play");
		version.toAppleAppStoreI18nText = Settings.Text("App Storeへ", "To the App Store");
		// The new-version panel reuses the maintenance panel's text assets for back-to-title and
		// close.
		version.backToTitleI18nText = maintenance.backToTitleI18nText;
		version.closeI18nText = maintenance.closeI18nText;
		Ui.I18n("Text", versionPanel.gameObject, "新しいバージョンがあります。", "A new version is required.");
		var store = Ui.Button("Button_store", versionPanel.gameObject, version.ToAppStore);
		// Each button's label is a Text child of that button, handed to the panel as its button
		// text field.
		version.toApplicationButtonText = Ui.Text("Text", store.gameObject);
		var versionClose = Ui.Button("Button_newVersionClose", versionPanel.gameObject, version.Close);
		version.closeButtonText = Ui.Text("Text", versionClose.gameObject);

		var manager = managerObject.AddComponent<CommonSceneManager>();
		manager.versionCheckLogic = s.versionCheck;
		manager.fello = fello;
		manager.serverSideDefParser = parser;
		manager.fader = fader;
		manager.hidePanelSearchBase = canvas;
		manager.panelNowLoading = loading;
		manager.panelNetworkError = error;
		manager.panelIsMaintenanceMode = maintenance;
		manager.panelMaintenanceModeText = maintenanceText;
		manager.panelIsNewVersionRequired = version;
	}
}
