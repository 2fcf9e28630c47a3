/*
 * Asset of on/off switches for reward features, each defaulting to true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/App/RewardSetting", fileName = "RewardSetting")]
public class RewardSetting : ScriptableObject
{
    public bool enableMovieReward = true;
    public bool enableSocialConnectorReward = true;
    public bool enableSerialCodeItem = true;
    public bool enableServerDefs = true;
}
