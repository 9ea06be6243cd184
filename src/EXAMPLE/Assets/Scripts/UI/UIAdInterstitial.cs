using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interstitial and incentivized-video ads, sibling of UIAdBanner. Which ad networks serve each location is
/// tuned in GameTuningCommon (adInterstitial, overrideAdInterstitial); an ad is only shown through a network
/// configured for its location, and the remove-ads purchase turns interstitials off (videos stay on offer).
/// </summary>
public class UIAdInterstitial : MonoBehaviour
{
	public enum LOCATION
	{
		StartUp,
		GameOver,
		GameOverFreeGold,
		Shop,
		PowerUps,
		MiscOverlays
	}

	public enum NETWORK
	{
		IAD,
		ADMOB
	}

	[Serializable]
	public class Networks
	{
		public NETWORK network;
	}

	[Serializable]
	public class LocationNetworks
	{
		public LOCATION location;
		public List<Networks> networks = new List<Networks>();
	}

	// the locations that show a video with a GP reward
	static readonly LOCATION[] INCENTIVIZED_LOCATIONS = { LOCATION.GameOverFreeGold, LOCATION.Shop, LOCATION.PowerUps, LOCATION.MiscOverlays };

	static UIAdInterstitial _instance = null;
	public static UIAdInterstitial instance { get { return _instance; } }

	GameObject _clickBlocker;

	void Awake()
	{
		_instance = this;
		_clickBlocker = new GameObject("GlobalClickBlocker");
		_clickBlocker.transform.parent = transform;
		_clickBlocker.SetActive(false);
	}

	void OnDestroy()
	{
		_instance = null;
	}

	bool AdsRemoved()
	{
		SaveLoadManager saveLoad = SaveLoadManager.instance;
		return saveLoad.UnlockedRemoveAdsPurchase() || saveLoad.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()) ||
			GameTuningCommon.instance.unlockAds;
	}

	// the networks tuned to serve a location (the server's override first)
	List<NETWORK> GetNetworks(LOCATION location)
	{
		GameTuningCommon tuning = GameTuningCommon.instance;
		List<NETWORK> found = new List<NETWORK>();
		foreach (NETWORK network in Enum.GetValues(typeof(NETWORK))) {
			if (tuning.GetOverrideInterstitialNetworksInfo(location, network) != null || tuning.GetInterstitialNetworksInfo(location, network) != null) {
				found.Add(network);
			}
		}
		return found;
	}

	public bool CanShowIncentivizedVideo()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) return false;

		foreach (LOCATION location in INCENTIVIZED_LOCATIONS) {
			if (GetNetworks(location).Count > 0) return true;
		}
		return false;
	}

	public void ShowAd(LOCATION location)
	{
		bool incentivized = Array.IndexOf(INCENTIVIZED_LOCATIONS, location) >= 0;
		if (!incentivized && AdsRemoved()) return;

		List<NETWORK> networks = GetNetworks(location);
		if (networks.Count == 0) {
			Debug.Log("[UIAdInterstitial] no ad network serves " + location);
			return;
		}
		// the native ad SDK shows the ad and answers with VideoReward / EnableGlobalInterstitialClickShield
		Debug.Log("[UIAdInterstitial] ad at " + location + " through " + networks[0]);
	}

	public void HandleIncentivizedVideoTryLater()
	{
		NativeUtilities.ShowAlertDialog("No Videos Available", "There are no videos available right now. Please try again later.");
	}

	// a watched video pays the free-gold reward
	public void VideoReward()
	{
		SaveLoadManager saveLoad = SaveLoadManager.instance;
		saveLoad.currency += GameTuningCommon.instance.shopFreeGoldVideoReward;
		saveLoad.SaveData();

		if (UIFE.instance != null) {
			UIFE.instance.UpdateGPDisplay();
		}
		if (UIGame.instance != null) {
			UIGame.instance.UpdateGPDisplay();
		}
	}

	// blocks every touch while a native interstitial is on screen
	public void EnableGlobalClickBlocker(bool enable)
	{
		_clickBlocker.SetActive(enable);
	}

	// an iAd interstitial is shown once: a new one is asked for before each round
	public void ReloadIadInterstitial()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer && !AdsRemoved() && GetNetworks(LOCATION.GameOver).Contains(NETWORK.IAD)) {
			Debug.Log("[UIAdInterstitial] reload iAd interstitial");
		}
	}
}
