// Stand-in for ChartboostSDK (rewarded video ad SDK): a cached location's video plays for a second and a half, then completes with Reward; an uncached one fails to load.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { NoAdFound }

	public class CBLocation
	{
		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation MainMenu = new CBLocation("MainMenu");

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		public static int Reward = 10;
		public static bool CachingWorks = true;
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		static Chartboost()
		{
			EngineHost.WorldReset += () =>
			{
				Reward = 10;
				CachingWorks = true;
				cached.Clear();
				didCompleteRewardedVideo = null;
				didCloseRewardedVideo = null;
				didDismissRewardedVideo = null;
				didFailToLoadRewardedVideo = null;
			};
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			Debug.Log("Chartboost: cache rewarded video " + location + (CachingWorks ? "" : " (fails)"));
			if (CachingWorks)
				cached.Add(location);
		}

		/// <summary>
		/// Unlike the Chartboost SDK, which shows a real video ad, this stub waits 1.5 s, then
		/// raises complete, close and dismiss in that order, and caches the location again while
		/// CachingWorks is set.
		/// </summary>
		public static void showRewardedVideo(CBLocation location)
		{
			if (!cached.Remove(location))
			{
				Debug.Log("Chartboost: rewarded video " + location + " failed to load");
				if (didFailToLoadRewardedVideo != null)
					didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
				return;
			}
			Debug.Log("Chartboost: rewarded video " + location + " playing");
			var player = new GameObject("ChartboostVideo").AddComponent<VideoPlayer>();
			player.StartCoroutine(player.Play(location));
		}

		class VideoPlayer : MonoBehaviour
		{
			public IEnumerator Play(CBLocation location)
			{
				yield return new WaitForSeconds(1.5f);
				Debug.Log("Chartboost: rewarded video " + location + " played, reward " + Reward);
				if (CachingWorks)
					cached.Add(location);
				if (didCompleteRewardedVideo != null)
					didCompleteRewardedVideo(location, Reward);
				if (didCloseRewardedVideo != null)
					didCloseRewardedVideo(location);
				if (didDismissRewardedVideo != null)
					didDismissRewardedVideo(location);
				Destroy(gameObject);
			}
		}
	}
}
