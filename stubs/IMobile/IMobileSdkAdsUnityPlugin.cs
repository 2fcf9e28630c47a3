// Stand-in for IMobileSdkAdsUnityPlugin (i-mobile ad SDK): prints each call.
using UnityEngine;

/// <summary>
/// Each method here only logs its arguments; unlike the real plugin, no spot is registered and no
/// ad appears.
/// </summary>
public static class IMobileSdkAdsUnityPlugin
{
	public enum ImobileSdkAdsInlineAdOrientation { ORIENTATION_LANDSCAPE }
	public enum AdType { inline }
	public enum AdAlignPosition { CENTER }
	public enum AdValignPosition { TOP }

	public static ImobileSdkAdsInlineAdOrientation inlinieAdOrientation;

	public static void registerInline(string publisherId, string mediaId, string spotId)
	{
		Debug.Log("i-mobile: registerInline " + publisherId + "/" + mediaId + "/" + spotId + " " + inlinieAdOrientation);
	}

	public static void registerFullScreen(string publisherId, string mediaId, string spotId)
	{
		Debug.Log("i-mobile: registerFullScreen " + publisherId + "/" + mediaId + "/" + spotId);
	}

	public static void start(string spotId)
	{
		Debug.Log("i-mobile: start " + spotId);
	}

	public static void show(string spotId)
	{
		Debug.Log("i-mobile: show " + spotId);
	}

	public static void show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign, bool sizeAdjust)
	{
		Debug.Log("i-mobile: show " + spotId + " " + type + " " + align + " " + valign + " " + sizeAdjust);
	}
}
