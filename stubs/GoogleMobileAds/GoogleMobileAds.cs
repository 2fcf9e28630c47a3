// Stand-in for Google Mobile Ads (ad SDK): prints each call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		readonly List<string> testDevices;

		AdRequest(List<string> testDevices)
		{
			this.testDevices = testDevices;
		}

		public override string ToString()
		{
			return "AdRequest(test devices: " + string.Join(", ", testDevices) + ")";
		}

		public class Builder
		{
			readonly List<string> testDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(testDevices);
			}
		}
	}

	public class BannerView
	{
		readonly string unitId;

		public BannerView(string adUnitId, AdSize size, AdPosition position)
		{
			unitId = adUnitId;
			Debug.Log("AdMob: banner " + adUnitId + " at " + position);
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob: banner " + unitId + " load " + request);
		}
	}

	public class InterstitialAd
	{
		readonly string unitId;
		bool loaded;

		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId)
		{
			unitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob: interstitial " + unitId + " load " + request);
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>
		/// Unlike Google Mobile Ads, which displays the ad and raises AdClosed when the user
		/// dismisses it, this stub raises AdClosed at once, inside Show.
		/// </summary>
		public void Show()
		{
			Debug.Log("AdMob: interstitial " + unitId + " show");
			loaded = false;
			if (AdClosed != null)
				AdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			Debug.Log("AdMob: interstitial " + unitId + " destroy");
			loaded = false;
		}
	}
}
