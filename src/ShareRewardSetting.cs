/*
 * Asset with a switch, a reward amount and an interval for social connection rewards; they default
 * to on, 30 and 86400.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/App/ShareRewardSetting", fileName = "ShareRewardSetting")]
public class ShareRewardSetting : ScriptableObject
{
    public bool enableSocialConnectorReward = true;
    public int socialConnectReward = 30;
    public int socialConnectRewardInterval = 86400;
}
