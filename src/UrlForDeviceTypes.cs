/*
 * Asset holding one URL string for iOS and one for Android.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/Common/UrlForDeviceTypes", fileName = "UrlForDeviceTypes")]
public class UrlForDeviceTypes : ScriptableObject
{
    public string iOS;
    public string android;
}
