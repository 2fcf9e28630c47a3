// Stand-in for NendUnityPlugin (nend ad SDK): prints each call.
using UnityEngine;

namespace NendUnityPlugin.AD
{
	public class NendAdBanner : MonoBehaviour
	{
		public void Show()
		{
			Debug.Log("nend: banner show");
		}
	}

	public class NendAdIcon : MonoBehaviour
	{
		public void Show()
		{
			Debug.Log("nend: icon show");
		}
	}

	/// <summary>
	/// Load and Show only log here; unlike nend, no ad loads or appears.
	/// </summary>
	public class NendAdInterstitial
	{
		public static readonly NendAdInterstitial Instance = new NendAdInterstitial();

		public void Load(string apiKey, string spotId)
		{
			Debug.Log("nend: interstitial load " + apiKey + "/" + spotId);
		}

		public void Show()
		{
			Debug.Log("nend: interstitial show");
		}
	}
}
