/*
 * Asset for a mutant character's directional sprites, action sounds, timings, display size, tint
 * and sound volumes.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "MySettings/Game/MutantCharaSetting",
                 fileName = "MutantCharaSetting")]
public class MutantCharaSetting : ScriptableObject {

	[Header("方向別スプライト設定")]
	public DirectionSetting wait;
	public DirectionSetting walk;
	public DirectionSetting attack;
	public DirectionSetting eat;

	[Header("キャラ行動効果音設定")]
	public AudioClip attackSound;
	public AudioClip eatSound;
	public float dashSpeedSec = 0.2f;
	public float eatWaitSec = 0.8f;

	[Header("キャラクタ表示設定")]
	public Vector2 size = new Vector2(160,160);
	public Color color = Color.white;

	/// <summary>
	/// The inspector limits both volumes to the range 0.1 to 1.0.
	/// </summary>
	[Range(0.1f, 1.0f)] [SerializeField]
	public float attackVolume = 1.0f;
	[Range(0.1f, 1.0f)] [SerializeField]
	public float eatVolume = 1.0f;
}
