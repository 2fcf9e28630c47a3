/*
 * Asset describing a material character: directional wait and walk sprites, damage and death
 * sprites, tint, display size and damage duration.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/Game/MaterialCharaSetting",
                 fileName = "MaterialCharaSetting")]
public class MaterialCharaSetting : ScriptableObject {

	[Header("方向別スプライト設定")]
	public DirectionSetting wait;
	public DirectionSetting walk;

	public Sprite damageSprite;
	public bool damageSpriteNotFlip;
	public Sprite deadSprite;
	public bool deadSpriteNotFlip;

	public Color color = Color.white;
	public Vector2 size = new Vector2(160,160);
	public float damageDurationSec = 0.5f;
}
