/*
 * Per-level asset holding the music, background, character settings, scenario names, library
 * display data and share text for one level.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/Game/LevelSetting",
                 fileName = "LevelSetting")]
public class LevelSetting : ScriptableObject {
	[Header("レベル別設定")]
	public AudioClip bgm;
	public Sprite background;
	public MutantCharaSetting mutantSetting;
	public MaterialCharaSetting materialSetting;
	public string utageScenarioWhenLevelup;
	public Sprite indicatorIconSprite;

	[Header("図鑑情報")]
	public float libStrength;
	public float libWeight;
	public float libLength;
	public i18nTextSetting i18nLibDetailText;

	public Sprite libUtageButton;
	public Sprite libUtageButtonHighlight;

	public Sprite alternativeImage;
	public Vector2 alternativeImageSize;

	public Sprite libBackground;

	[Header("シェア設定")]
	public i18nTextSetting i18nShareText;

	[Header("次のレベルまでに必要な経験値")]
	public int nextLevelExp = -1;
	/// <summary>
	/// Scenario name for this level's memory playback, set to "Start" by default.
	/// </summary>
	public string memoryScenarioUtageName = "Start";

	private void OnEnable() {
	}

}
