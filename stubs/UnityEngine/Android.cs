// Stand-in for the Unity engine's Android Java bridge (device): answers the package-info chain from EngineHost's identifier, version and build number.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string kind;

		internal AndroidJavaObject(string kind)
		{
			this.kind = kind;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)Answer(methodName);
		}

		public T Get<T>(string fieldName)
		{
			return (T)Answer(fieldName);
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)Answer(fieldName);
		}

		/// <summary>
		/// Only the package-info chain answers here; any other member throws, where Unity would
		/// invoke the Java method through JNI.
		/// </summary>
		object Answer(string member)
		{
			switch (kind + "." + member) {
			case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("activity");
			case "activity.getApplicationContext": return new AndroidJavaObject("context");
			case "context.getPackageManager": return new AndroidJavaObject("packageManager");
			case "context.getPackageName": return EngineHost.Identifier;
			case "packageManager.getPackageInfo": return new AndroidJavaObject("packageInfo");
			case "packageInfo.versionName": return EngineHost.Version;
			case "packageInfo.versionCode": return EngineHost.BuildNumber;
			}
			throw new UnityException("java.lang.NoSuchMethodError: " + kind + "." + member);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
