/*
 * Asset holding a lastForceReset flag and a level-up margin in seconds.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/Game/StagingSetting",
                 fileName = "StagingSetting")]
public class StagingSetting : ScriptableObject {
	public bool lastForceReset;
	public float levelUpMarginSec = 1.2f;
}
