using UnityEngine;

/// <summary>
/// Asset holding version settings, created from the MyLogic/VersionCheckLogic entry of the asset
/// menu.
/// </summary>
[CreateAssetMenu(menuName ="MyLogic/VersionCheckLogic",fileName ="VersionCheckLogic")]
public class VersionCheckLogic : ScriptableObject
{
    public string editorAppVersionString = "0.0.1";
    public string editorBuildString = "1";

    public string GetAppVersion()
    {
#if UNITY_EDITOR
        return editorAppVersionString;
#else
        return GetAppVersionName_Android();
#endif
    }
    public string GetBuildNumberString()
    {
#if UNITY_EDITOR
        return editorBuildString;
#else
        return GetAppVersionCode_Android();
#endif
    }

    /// <summary>
    /// Goes through the Android Java bridge, so it only runs in an Android player.
    /// </summary>
    private string GetAppVersionName_Android()
    {
        // バージョン名を取得 
        return GetPackageInfo().Get<string>("versionName");
    }

    private string GetAppVersionCode_Android()
    {
        return GetPackageInfo().Get<int>("versionCode").ToString();
    }

    /// <summary>
    /// Walks UnityPlayer.currentActivity, then the application context, then PackageManager, and
    /// asks for this app's own package by its package name.
    /// </summary>
    private AndroidJavaObject GetPackageInfo()
    {
        // AndroidJavaObjectのインスタンスを生成（UnityPlayerクラスの追加）
        AndroidJavaClass unityPlayer =
            new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        // UnityPlayerインスタンスからGetStaticメソッドでcurrentActivityの値を取得  
        AndroidJavaObject currentActivity =
            unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        // currentActivityからCallメソッドでgetApplicationContext
        // メソッドを実行してオブジェクトを取得  
        AndroidJavaObject context =
            currentActivity.Call<AndroidJavaObject>("getApplicationContext");

        // contextからgetPackageManagerメソッドを実行しオブジェクトを取得       
        AndroidJavaObject packageManager =
            context.Call<AndroidJavaObject>("getPackageManager");


        // packageManagerからgetPackageInfoメソッドを実行しオブジェクトを取得  
        return packageManager.Call<AndroidJavaObject>(
                    "getPackageInfo", context.Call<string>("getPackageName"), 1);
    }


}
