/*
 * Asset storing a base URL and a development folder hash as plain strings.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MySettings/App/ServerSideDefSetting", fileName = "ServerSideDefSetting")]
public class ServerSideDefSetting : ScriptableObject
{
    public string baseUrl;
    public string developFolderHash;
}
