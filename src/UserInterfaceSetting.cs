/*
 * Asset supplying the fade duration that MyPanel copies into fadeSpeed in Awake.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/App/UserInterfaceSetting", fileName = "UserInterfaceSetting")]
public class UserInterfaceSetting : ScriptableObject
{
    public float dialogFadeSpeed = 0.3f;
}
