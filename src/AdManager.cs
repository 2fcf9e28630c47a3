using UnityEngine;
using System.Collections.Generic;
using System;
using ChartboostSDK;

public class AdManager : MonoBehaviour
{
	[Header("開発用参照（触らないでください）")]
	public GameObject dummyAdRect; // DontDisable

	private bool initialized;

	[Header("広告設定")]
	public AdMode adMode;

	public bool autoInit = true;
	public List<string> adMobTestDevices;
	public string androidAdMobBannerUnitID = "YOUR_ANDROID_ADMOB_BANNER_UNIT_ID";
	public string androidAdMobInterstitialUnitID = "YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID";
	public string iosAdMobBannerUnitID = "YOUR_IOS_ADMOB_BANNER_UNIT_ID";
	public string iosAdMobInterstitialUnitID = "YOUR_IOS_ADMOB_INTERSTITIAL_UNIT_ID";
	public int imobilePublisherID = 0;
	public bool imobileTestAdMode;
	public int iosImobileMediaID = 0;
	public int androidImobileMediaID = 0;
	public int iosImobileBannerSpotID = 0;
	public int iosImobileFullScreenSpotID = 0;
	public bool androidUseIconAd = true;
	public int androidImobileBannerSpotID = 0;
	public int androidImobileIconSpotID = 0;
	public int androidImobileFullScreenSpotID = 0;
	public bool nendTestAdMode;
	public NendUnityPlugin.AD.NendAdBanner nendBanner1;
	public NendUnityPlugin.AD.NendAdBanner nendTestBanner1;
	public string iosNendInterstitialApiKey = "YOUR_IOS_NEND_INTERSTITIAL_API_KEY";
	public int iosNendInterstitialSpotID = 0;
	public string androidNendInterstitialApiKey = "YOUR_ANDROID_NEND_INTERSTITIAL_API_KEY";
	public int androidNendInterstitialSpotID = 0;
	public bool useNendIconAd;
	public NendUnityPlugin.AD.NendAdIcon nendIcon1;
	public NendUnityPlugin.AD.NendAdIcon nendTestIcon1;

	public static class AdConsts
	{
		public class ApiKeySpotIdPair
		{
			public string apiKey;
			public int spotID;
		}

		public static class nendTestAds
		{
			public static class iOS
			{
				public static ApiKeySpotIdPair
					banner320x50 = new ApiKeySpotIdPair() {
						apiKey = "a6b65f88470563d50234bd11d74b713b8d8f7118",
						spotID = 3172
					};

				public static ApiKeySpotIdPair
					banner320x100 = new ApiKeySpotIdPair() {
						apiKey = "eb63fc019a674d5f9a61f145382d56019bbcf3a5",
						spotID = 70996
					};

				public static ApiKeySpotIdPair
					banner300x100 = new ApiKeySpotIdPair() {
						apiKey = "25af671c887d4258148e1293beebc4cb7a3d99fd",
						spotID = 70998
					};

				public static ApiKeySpotIdPair
					banner300x250 = new ApiKeySpotIdPair() {
						apiKey = "887c1a8e5372188180e638438ec185caa8c3de33",
						spotID = 70356
					};

				public static ApiKeySpotIdPair
					banner728x90 = new ApiKeySpotIdPair() {
						apiKey = "2e326347fc6073caaf796a114cee0c3f9368693d",
						spotID = 70999
					};

				public static ApiKeySpotIdPair
					interstitial = new ApiKeySpotIdPair() {
						apiKey = "3060025130b3d2283c1a4ad538a5b5eedbcc0c22",
						spotID = 213208
					};
			}

			public static class android
			{
				public static ApiKeySpotIdPair
					banner320x50 = new ApiKeySpotIdPair() {
						apiKey = "c5b506ea162448ebb2c613a5aec3c11dfb67b0ea",
						spotID = 3174
					};

				public static ApiKeySpotIdPair
					banner320x100 = new ApiKeySpotIdPair() {
						apiKey = "8910390844996c0690c8f411f44bf89ba6d1df36",
						spotID = 71000
					};

				public static ApiKeySpotIdPair
					banner300x100 = new ApiKeySpotIdPair() {
						apiKey = "1e9c290a8653a9e739984e2e4fe99f132f25d8c5",
						spotID = 71001
					};

				public static ApiKeySpotIdPair
					banner300x250 = new ApiKeySpotIdPair() {
						apiKey = "49d8153db6499383c5cd084598fe5aa0070e6753",
						spotID = 70357
					};

				public static ApiKeySpotIdPair
					banner728x90 = new ApiKeySpotIdPair() {
						apiKey = "02147cb7b125fb36cd1e3f3a943a92fcd3566b96",
						spotID = 71002
					};

				public static ApiKeySpotIdPair icon = new ApiKeySpotIdPair() {
					apiKey = "0c7b64ba4d44ae78056cdfde9e575d1564bd8fbc",
					spotID = 101282
				};

				public static ApiKeySpotIdPair
					interstitial = new ApiKeySpotIdPair() {
						apiKey = "8c41b4309a07ad2bd2670a9c84512ea5e4a48d53",
						spotID = 213206
					};
			}
		}

		public static class imobileTestAds
		{
			public static class iOS
			{
				public const int PUBLISHER_ID = 34816;
				public const int MEDIA_ID = 135002;
				public const int INTERSTITIAL_SPOT_ID = 342411;
				public const int BANNER_SPOT_ID = 342407;
				public const int BIG_BANNER_SPOT_ID = 342408;
				public const int RECTANGLE_BANNER_SPOT_ID = 342410;
				public const int TEXT_POPUP_SPOT_ID = 342412;
			}

			public static class android
			{
				public const int PUBLISHER_ID = 34816;
				public const int MEDIA_ID = 135179;
				public const int INTERSTITIAL_SPOT_ID = 342418;
				public const int BANNER_SPOT_ID = 342414;
				public const int BIG_BANNER_SPOT_ID = 342415;
				public const int RECTANGLE_BANNER_SPOT_ID = 342416;
				public const int ICON_SPOT_ID = 342417;
				public const int WALL_SPOT_ID = 342419;
				public const int TEXT_POPUP_SPOT_ID = 342420;
			}
		}
	}

	GoogleMobileAds.Api.InterstitialAd adMobInterstitial;
	string adUnitId;
	string admobInterstitialUnitID;
	int media = -1;
	int bannerSpotID = -1;
	int fullscreenSpotID = -1;

	public enum AdMode
	{
		AdMob,
		IMobileOnly,
		NendOnly
	}

	[System.Diagnostics.ConditionalAttribute("LOCAL_DEBUG")]
	public static void LOG(string str, string prefix = "AdManager: ")
	{
		Debug.Log(prefix + str);
	}

	[System.Diagnostics.ConditionalAttribute("LOCAL_DEBUG")]
	public static void LOG2(string str, string prefix = "AdManager: verbose: ")
	{
	}

	void Start()
	{
		if (autoInit)
		{
			InitAd();
		}

	    NewsPage.onNewsClosedAction = () =>
		{
			CountUpAndShowFullscreenAd(InterstitialScene.KawarabanComplete);
		};
	}

	public void InitAd()
	{
		dummyAdRect.SetActive(false);

		//============ chartboost ============
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		Chartboost.cacheRewardedVideo(CBLocation.MainMenu);

		switch (adMode)
		{
			case AdMode.AdMob:
            // !!!! Androidへのビルド時は#defineを加える
#if (UNITY_EDITOR || !UNITY_IOS)
				adUnitId = androidAdMobBannerUnitID;
				admobInterstitialUnitID = androidAdMobInterstitialUnitID;
#else
				adUnitId = iosAdMobBannerUnitID;
				admobInterstitialUnitID = iosAdMobInterstitialUnitID;
#endif

				// Create an empty ad request.
				GoogleMobileAds.Api.AdRequest request = GetAdMobRequest();

				// Create a smart banner at the bottom of the screen.
				GoogleMobileAds.Api.BannerView bv = new GoogleMobileAds.Api.BannerView(adUnitId,
						GoogleMobileAds.Api.AdSize.SmartBanner,
						GoogleMobileAds.Api.AdPosition.Bottom);

				// Load the banner with the request.
				bv.LoadAd(request);

				// interstitial
				RequestInterstitial();

				// iMobile : インタースティシャルに使用
#if UNITY_IOS
				if (imobileTestAdMode)
				{
					imobilePublisherID = AdConsts.imobileTestAds.iOS.PUBLISHER_ID;
					media = AdConsts.imobileTestAds.iOS.MEDIA_ID;
					fullscreenSpotID = AdConsts.imobileTestAds.iOS.INTERSTITIAL_SPOT_ID;
				}
				else
				{
					media = iosImobileMediaID;
					fullscreenSpotID = iosImobileFullScreenSpotID;
				}
#else
				media = androidImobileMediaID;
				fullscreenSpotID = androidImobileFullScreenSpotID;

				if (imobileTestAdMode)
				{
					imobilePublisherID = AdConsts.imobileTestAds.android.PUBLISHER_ID;
					media = AdConsts.imobileTestAds.android.MEDIA_ID;
					fullscreenSpotID = AdConsts.imobileTestAds.android.WALL_SPOT_ID;
				}
#endif
				IMobileSdkAdsUnityPlugin.registerFullScreen(imobilePublisherID.ToString(), media.ToString(), fullscreenSpotID.ToString());
				IMobileSdkAdsUnityPlugin.start(fullscreenSpotID.ToString());
				break;

			case AdMode.IMobileOnly:
#if UNITY_IOS
				if (imobileTestAdMode)
				{
					imobilePublisherID = AdConsts.imobileTestAds.iOS.PUBLISHER_ID;
					media = AdConsts.imobileTestAds.iOS.MEDIA_ID;
					bannerSpotID = AdConsts.imobileTestAds.iOS.BANNER_SPOT_ID;
					fullscreenSpotID = AdConsts.imobileTestAds.iOS.INTERSTITIAL_SPOT_ID;
				}
				else
				{
					media = iosImobileMediaID;
					bannerSpotID = iosImobileBannerSpotID;
					fullscreenSpotID = iosImobileFullScreenSpotID;
				}
#else
				media = androidImobileMediaID;

				if (androidUseIconAd)
					bannerSpotID = androidImobileIconSpotID;
				else
					bannerSpotID = androidImobileBannerSpotID;

				fullscreenSpotID = androidImobileFullScreenSpotID;

				if (imobileTestAdMode)
				{
					imobilePublisherID = AdConsts.imobileTestAds.android.PUBLISHER_ID;
					media = AdConsts.imobileTestAds.android.MEDIA_ID;
					bannerSpotID = AdConsts.imobileTestAds.android.BANNER_SPOT_ID;
					fullscreenSpotID = AdConsts.imobileTestAds.android.WALL_SPOT_ID;
				}

#endif
				IMobileSdkAdsUnityPlugin.inlinieAdOrientation = IMobileSdkAdsUnityPlugin.ImobileSdkAdsInlineAdOrientation.ORIENTATION_LANDSCAPE;
				IMobileSdkAdsUnityPlugin.registerInline(imobilePublisherID.ToString(), media.ToString(), bannerSpotID.ToString());
				IMobileSdkAdsUnityPlugin.start(bannerSpotID.ToString());
				IMobileSdkAdsUnityPlugin.registerFullScreen(imobilePublisherID.ToString(), media.ToString(), fullscreenSpotID.ToString());
				IMobileSdkAdsUnityPlugin.start(fullscreenSpotID.ToString());

				IMobileSdkAdsUnityPlugin.show(
						bannerSpotID.ToString(),
						IMobileSdkAdsUnityPlugin.AdType.inline,
						IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,
						IMobileSdkAdsUnityPlugin.AdValignPosition.TOP,
						true);

				break;

			case AdMode.NendOnly:

				if (nendTestAdMode)
				{
					iosNendInterstitialApiKey = AdConsts.nendTestAds.iOS.interstitial.apiKey;
					iosNendInterstitialSpotID = AdConsts.nendTestAds.iOS.interstitial.spotID;
					androidNendInterstitialApiKey = AdConsts.nendTestAds.android.interstitial.apiKey;
					androidNendInterstitialSpotID = AdConsts.nendTestAds.android.interstitial.spotID;

					nendBanner1 = nendTestBanner1;
					nendIcon1 = nendTestIcon1;
				}

				if (useNendIconAd)
				{
					nendIcon1.Show();
				}
				else
				{
					nendBanner1.Show();
				}
#if UNITY_IOS
				NendUnityPlugin.AD.NendAdInterstitial.Instance.Load(
						iosNendInterstitialApiKey,
						iosNendInterstitialSpotID.ToString());

#else
				NendUnityPlugin.AD.NendAdInterstitial.Instance.Load(
						androidNendInterstitialApiKey,
						androidNendInterstitialSpotID.ToString());
#endif

				break;
		}

		initialized = true;
	}

	GoogleMobileAds.Api.AdRequest GetAdMobRequest()
	{
		GoogleMobileAds.Api.AdRequest.Builder ab = new GoogleMobileAds.Api.AdRequest
				.Builder();

		// adMobのシュミレーター用のIDを設定（Need AdMob SDK > Google Mobile Ads 7.2.0 ??）
		ab.AddTestDevice("SIMULATOR");

		if (adMobTestDevices != null)
		{
			// 各デバイスを試験用デバイスに登録
			foreach (string v in adMobTestDevices)
			{
				if (v != string.Empty)
					ab.AddTestDevice(v);
			}
		}

		// 広告リクエストをビルド
		return ab.Build();
	}

	void RequestInterstitial()
	{
		// Create an empty ad request.
		GoogleMobileAds.Api.AdRequest request = GetAdMobRequest();

		// InterstitialAd インスタンスを作成
		adMobInterstitial = new GoogleMobileAds.Api.InterstitialAd(admobInterstitialUnitID);

		// Called when the ad is closed.
		adMobInterstitial.AdClosed += delegate (object sender, System.EventArgs args)
		{
			adMobInterstitial.Destroy();
			RequestInterstitial();
		};

		// InterstitialAd に 広告リクエストを渡してロードを始める
		adMobInterstitial.LoadAd(request);
	}

	public void ShowFullScreenAd()
	{
		switch (adMode)
		{
			case AdMode.AdMob:
				if (adMobInterstitial.IsLoaded())
				{
					// interstitial 広告を始めるとポーズOnが呼ばれるから、発動を無視を設定
					lifeCycleManager.ignoreNextOnApplicationPause = true;

					// Ad Show する
					adMobInterstitial.Show();
				}
				else
				{
					// ロードしてない時はHTML端末から殺されることがあるから,再度ロード始める
					adMobInterstitial.Destroy();
					RequestInterstitial();
				}

				break;

			case AdMode.IMobileOnly:
				IMobileSdkAdsUnityPlugin.show(fullscreenSpotID.ToString());
				break;

			case AdMode.NendOnly:
				NendUnityPlugin.AD.NendAdInterstitial.Instance.Show();
				break;
		}
	}

	/// <summary>
	/// iMobileポップアップを表示する。
	/// </summary>
	public void ShowIMobilePopup()
	{
		if (!initialized)
			return;

		IMobileSdkAdsUnityPlugin.show(fullscreenSpotID.ToString());
	}

	public enum InterstitialScene
	{
		OnGetExp,
		OnBackToMainByEmaki,
		OnEmaki,
		ShareComplete,
		LVUPComplete,
		KawarabanComplete,
		OnIAPPanelOpen
	}

	[Header("参照")]
	public LifeCycleManager lifeCycleManager;

	public class Counter
	{
		public int goal;
		public int count;
		public Action onReached;
		
		public bool CountUp(int amount = 1)
		{
			if (goal == 0)
				return false;
			
			count += amount;
			
			if (goal > count)
				return false;
			
			ForceReachAndReset();
			
			return true;
		}
		
		public void ForceReachAndReset()
		{
			count = 0;
			
			if (onReached != null)
				onReached();
		}
	}

	[Header("インタースティシャル設定")]
	public int interstitialExpInterval = 9;
	public int ivc_OnBackToMainByEmaki = 1;
	public int ivc_OnEmaki = 3;
	public int ivc_ShareComplete = 1;
	public int ivc_LVUPComplete = 1;
	public int ivc_KawarabanComplete = 2;
	public int ivc_OnIAPPanelOpen = 5;

	public Dictionary<InterstitialScene, Counter> interstitialSceneSettings;

	// シーン別に広告の出現回数を制限。
	public int interstitialExp
	{
		get
		{
			lazyinitInterstitialSceneSetting();
			return interstitialSceneSettings[InterstitialScene.OnGetExp].count;
		}
		set
		{
			lazyinitInterstitialSceneSetting();
			interstitialSceneSettings[InterstitialScene.OnGetExp].count = value;
		}
	}

	static Action kd;

	/// <summary>
	/// シーン別のカウンタを進め、目標回数に達したら全画面広告を表示する。
	/// </summary>
	/// <returns><c>true</c>, if fullscreen ad was shown, <c>false</c> otherwise.</returns>
	/// <param name="istScene">Ist scene.</param>
	public bool CountUpAndShowFullscreenAd(InterstitialScene istScene, int amount = 1)
	{
		lazyinitInterstitialSceneSetting();
		return interstitialSceneSettings[istScene].CountUp(amount);
	}

	void lazyinitInterstitialSceneSetting()
	{
		if (interstitialSceneSettings != null)
			return;

		interstitialSceneSettings = new Dictionary<InterstitialScene, AdManager.Counter>();

		var action = new Action(() =>
		{
			ShowFullScreenAd();
		});

		var IstSettingPairs = new Dictionary<InterstitialScene, int>
		{
			{InterstitialScene.OnGetExp, interstitialExpInterval},
			{InterstitialScene.OnBackToMainByEmaki, ivc_OnBackToMainByEmaki},
			{InterstitialScene.OnEmaki, ivc_OnEmaki},
			{InterstitialScene.ShareComplete, ivc_ShareComplete},
			{InterstitialScene.LVUPComplete, ivc_LVUPComplete},
			{InterstitialScene.KawarabanComplete, ivc_KawarabanComplete},
			{InterstitialScene.OnIAPPanelOpen, ivc_OnIAPPanelOpen}
		};

		foreach (InterstitialScene v in Enum.GetValues(typeof(InterstitialScene)))
		{
			if (!IstSettingPairs.ContainsKey(v))
				continue;

			interstitialSceneSettings[v] = new Counter
			{
				goal = IstSettingPairs[v],
				onReached = action
			};
		}
	}
	

	public void UNITTEST_CountUpAndShowFullscreenAd()
	{
		var testCounter = new Counter
		{
			goal = 3,
			onReached = () => {
				Debug.Log("testCounter Reached!");
			}
		};

		bool rst = false, expected = false;

		rst = testCounter.CountUp();
		expected = false;
		Debug.Log("UnitTest 1 result=" + rst + ". expected=" + expected + ", " + (rst == expected ? "succeed." : "FAILURE!!!"));

		rst = testCounter.CountUp();
		expected = false;
		Debug.Log("UnitTest 2 result=" + rst + ". expected=" + expected + ", " + (rst == expected ? "succeed." : "FAILURE!!!"));

		rst = testCounter.CountUp();
		expected = true;
		Debug.Log("UnitTest 3 result=" + rst + ". expected=" + expected + ", " + (rst == expected ? "succeed." : "FAILURE!!!"));
	}


}
