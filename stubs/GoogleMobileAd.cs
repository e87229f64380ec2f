// Stand-in for the GoogleMobileAd ad SDK: no network; it prints what it would show.
using System;
using UnityEngine;

public static class GoogleMobileAd
{
	static bool ready;
	public static bool VideoFails;
	public static event Action<bool> OnRewardedVideoEnd;
	public static bool IsInterstitialReady { get { return ready; } }

	public static void LoadInterstitialAd() { Engine.Output("Ad: interstitial loaded"); ready = true; }
	public static void ShowInterstitialAd()
	{
		Engine.Output(ready ? "Ad: interstitial shown" : "Ad: no interstitial loaded");
		ready = false;
	}
	public static void LoadRewardedVideo()
	{
		// Loading here at once reports a watched video, while the SDK only loads it and shows it
		// later.
		Engine.Output(VideoFails ? "Ad: rewarded video failed to load" : "Ad: rewarded video watched");
		if (OnRewardedVideoEnd != null) OnRewardedVideoEnd(!VideoFails);
	}
	public static void ShowBanner() { Engine.Output("Ad: banner shown"); }
	public static void HideBanner() { Engine.Output("Ad: banner hidden"); }
	internal static void Clear() { ready = false; VideoFails = false; OnRewardedVideoEnd = null; }
}
