/*
 * Shows banner, interstitial and rewarded ads through GoogleMobileAd. The rewarded-video handler
 * is subscribed only while this component is enabled. The banner appears 0.5 s after
 * StartCheckBannerCorutin and is hidden by StopCheckBannerCorutin, and a video's result is stored
 * and acted on 0.1 s later through setting.
 */
using UnityEngine;
using System.Collections;

// 広告 (バナー、インタースティシャル、リワード動画)
public class AdControoler : MonoBehaviour {

	public SettingManerger setting;
	private bool watchedFlg;

	void OnEnable () {
		GoogleMobileAd.OnRewardedVideoEnd += OnRewardedVideoEnd;
	}

	void OnDisable () {
		GoogleMobileAd.OnRewardedVideoEnd -= OnRewardedVideoEnd;
	}

	//メニューを開いている間バナーを出す
	public void StartCheckBannerCorutin(){
		// Stopping first keeps repeated calls from queuing more than one pending banner.
		StopCoroutine("CheckBanner");
		StartCoroutine("CheckBanner");
	}

	public void StopCheckBannerCorutin(){
		StopCoroutine("CheckBanner");
		GoogleMobileAd.HideBanner();
	}

	IEnumerator CheckBanner(){
		// メニューが開き終わってから表示
		yield return new WaitForSeconds(0.5f);
		GoogleMobileAd.ShowBanner();
	}

	public void ShowAd(){
		if(GoogleMobileAd.IsInterstitialReady){
			GoogleMobileAd.ShowInterstitialAd();
		}
	}

	void OnRewardedVideoEnd(bool watched){
		// SDKのイベントから少し後に処理する (再生ボタンの処理が終わってから)
		watchedFlg = watched;
		Invoke("RewardedVideoEnd",0.1f);
	}

	void RewardedVideoEnd(){
		setting.adLoadObj[0].SetActive(false);
		setting.adLoadObj[1].SetActive(false);
		if(watchedFlg){
			setting.youseiWindow.CallGetAdBunas();
		}else{
			setting.youseiWindow.AdMovieShowFlg = false;
			setting.arratWindow.gameObject.SetActive(true);
			setting.arratWindow.ShowText(2);
		}
	}
}
