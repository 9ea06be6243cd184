/*
 * Shows a rotating in-house banner sprite, switches Admob ads on or off, and sizes the banner to
 * the platform and screen aspect ratio. Awake finds the root and the banner's sprite and collider,
 * switches the ad off, and sets the banner preference to 1 if it is missing. Start marks the
 * layout dirty and starts RotateAd, which changes the sprite name every five seconds. LateUpdate
 * reruns SetBannerSize only when the orientation changes or _isDirtyFlag is set. Whether anything
 * is visible depends on the banner preference, any remove-ads or VIP purchase, _adDisabled and the
 * collider force flag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Handle controlling how the in-house banners appear as well as controlling the banner sizes
/// </summary>
public class UIAdBanner : MonoBehaviour
{
	/// <summary>
	/// RotateAd, SetBannerSprite and OnAdTouched index this with _adIndex, so it must hold at least
	/// one entry.
	/// </summary>
	public AdInfo[] adInfo;
	public enum RENOWN_AD
	{
		BALL_HOP_BOWLING,
		BALL_HOP_ANNIVERSARY,
		SUPER_WAVES
	}
	
	[System.Serializable]
	public class AdInfo
	{
		public string name;
		public RENOWN_AD renownAd;
		public string adNamePhonePortrait;
		public string adNamePhoneLandscape;
		public string adNameTabletPortrait;
		public string adNameTabletLandscape;
		public string link;
		public string linkGoogle;
		public string linkItunes;
		public string linkAmazon;
	}
	
	private static UIAdBanner _instance = null;
	public static UIAdBanner instance
	{
		get
		{
			return _instance;
		}
	}
	
	public bool adDisabled
	{
		get
		{
			return _adDisabled;
		}
	}
	
	public enum AD_TYPE
	{
		TYPE_IPHONE_PORTRAIT,
		TYPE_IPHONE_LANDSCAPE,
		TYPE_IPAD_PORTRAIT,
		TYPE_IPAD_LANDSCAPE,
		TYPE_ANDROID,
	}
	
	private UIRoot _uiRoot;
	private UISprite _adSprite;
	private Collider _adCollider;
	// Add in an instance to store the current orientation
	private ScreenOrientation _previousOrientation;
	
	// All references we must listen to for changing internal sizes
	private bool _adDisabled = true;
	private int _adIndex;
	private AD_TYPE _adType = AD_TYPE.TYPE_IPHONE_PORTRAIT;
	
	/// <summary>
	/// Collects resize requests so SetBannerSize runs at most once per LateUpdate.
	/// </summary>
	private bool _isDirtyFlag = false;
	
	private void Awake ()
	{
		_instance = this;
		_uiRoot = transform.FindChild ("Root_Banner").GetComponent <UIRoot>();
		
		Transform banner = _uiRoot.transform.FindChild ("Anchor_Banner/Panel_Banner/BannerSprite");
		_adSprite = banner.GetComponent <UISprite>();
		_adCollider = banner.GetComponent <Collider>();
		_adIndex = 0;
		
		// Keeps both the in-house banner and Admob hidden, and this component disabled, until
		// EnabledAd(true) is called.
		EnabledAd (false);
		
		// Sets the default only when the key is absent, so a stored 0 is kept.
		if ( ! PlayerPrefs.HasKey (GameEngine.USE_BANNERS)) {
			PlayerPrefs.SetInt (GameEngine.USE_BANNERS, (int)1);
		}
	}
	
    // Use this for initialization
    void Start ()
	{
		float dpMultiplier;
		Resolution res;
		Utilities.GetResolutionData (out dpMultiplier, out res);
		
		SetDPAndResolution (dpMultiplier, res);
        StartCoroutine (RotateAd ());
    }
	
	public void OnDestroy ()
	{
		StopAllCoroutines ();
		_instance = null;
	}
	
	/// <summary>
	/// When true, the collider stays off even while the sprite is visible.
	/// </summary>
	private bool _forceInHouseBannerColliderDisabled = false;
	
	private void LateUpdate ()
	{
		if (_previousOrientation != Screen.orientation) {
			_previousOrientation = Screen.orientation;
			_isDirtyFlag = true;
		}
		
		if (_isDirtyFlag) {
			_isDirtyFlag = false;
			SetBannerSize ();
		}
	}
	
	/// <summary>
	/// Raises the ad touched event.
	/// </summary>
	public void OnAdTouched ()
	{
		SFXManager.instance.Select ();
		string adLink;
		
		// The link comes from the current rotation entry: the linkItunes field on iPhone, the
		// Amazon or Google field on Android, and the plain link elsewhere.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			adLink = adInfo [_adIndex].linkItunes;
		}
		else if (Application.platform == RuntimePlatform.Android) {
			if (Amazon.IsAmazon ()) {
				adLink = adInfo [_adIndex].linkAmazon;
			}
			else {
				 adLink = adInfo [_adIndex].linkGoogle;
			}
		}
		else {
			adLink = adInfo [_adIndex].link;
		}
		
		Analytics.TrackEvent ("Ads", "Banner Click", adLink, 0L, true);
		Application.OpenURL (adLink);
	}
	
	
	private void ShowAd (bool show)
	{
		SaveLoadManager saveLoad = SaveLoadManager.instance;
		
		bool purchasedRemoveAd = saveLoad.UnlockedRemoveAdsPurchase () || saveLoad.UnlockedPurchase (StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString ());
		
		// The in-house banner is only updated in this branch; the else branch hides Admob and
		// leaves the sprite as it was.
		if (PlayerPrefs.GetInt (GameEngine.USE_BANNERS) == 1 && !purchasedRemoveAd && ! instance.adDisabled) {
			ShowInHouseBanner (show);
			Admob.HideAds (!show);
		} else {
			Admob.HideAds (true);
		}
	}
	
	public void ShowInHouseBanner (bool show)
	{
		SaveLoadManager saveLoad = SaveLoadManager.instance;
		
		bool purchasedRemoveAd = saveLoad.UnlockedRemoveAdsPurchase () || saveLoad.UnlockedPurchase (StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString ());
		
		_adSprite.enabled = (show && !purchasedRemoveAd);
		// The collider needs every condition the sprite needs, plus the force flag being clear.
		_adCollider.enabled = ( !_forceInHouseBannerColliderDisabled && show && !purchasedRemoveAd);
	}
	
	public void SetForceInHouseBannerColliderDisabled (bool forceDisabled)
	{
		SaveLoadManager saveLoad = SaveLoadManager.instance;
		
		bool purchasedRemoveAd = saveLoad.UnlockedRemoveAdsPurchase () || saveLoad.UnlockedPurchase (StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString ());
		
		_forceInHouseBannerColliderDisabled = forceDisabled;
		// Uses the sprite's current enabled state, so this never turns on a collider for a hidden
		// banner.
		_adCollider.enabled = (!_forceInHouseBannerColliderDisabled && _adSprite.enabled && !purchasedRemoveAd);
	}
	
	public void HideAdsManually (bool val)
	{
		var actualVal = val;

		// On iPhone any call acts as a hide request.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			actualVal = true;
		}
		
		// Only a show request schedules a resize for the next LateUpdate.
		_isDirtyFlag = (actualVal == false);
		
		ShowAd(!actualVal);
		// Whatever ShowAd did, the in-house sprite and collider end up off; only the Admob state
		// depends on actualVal.
		ShowInHouseBanner (false);
	}
	
	public void EnabledAd (bool enable)
	{
		// Disabling the component stops LateUpdate, so orientation changes are not tracked while
		// the ad is off.
		enabled = enable;
		_adDisabled = !enable;

		if (!_adDisabled) {
			_isDirtyFlag = true;
		} else {
			ShowInHouseBanner (false);
		}
		
		ShowAd(!_adDisabled);
	}
	
	public void SetDPAndResolution (float dpMultiplier, Resolution res)
	{
		// Only marks the layout dirty; SetBannerSize reads Screen itself.
		_isDirtyFlag = true;
	}
	
	/// <summary>
	/// Rotates the ad when it is visible.
	/// </summary>
	/// <returns>The ad.</returns>
	private IEnumerator RotateAd ()
	{
		while (true)
		{
			// The first sprite name is set after five seconds unless a resize changes _adType
			// first.
			yield return new WaitForSeconds (5f);
			
			
			_adIndex += 1;
			if (_adIndex >= adInfo.Length) {
				_adIndex = 0;
			}
			
			// Skips a single anniversary entry: with three entries and the anniversary at index 2,
			// index 1 advances to 2 and then wraps to 0.
			if (Amazon.IsAmazon () && adInfo[_adIndex].renownAd == RENOWN_AD.BALL_HOP_ANNIVERSARY) {
				_adIndex += 1;
				if (_adIndex >= adInfo.Length) {
					_adIndex = 0;
				}
			}
			SetBannerSprite (_adType, _adIndex);
		}
	}
	
	private void SetBannerSprite (AD_TYPE type, int index)
	{
		switch (type)
		{
			case AD_TYPE.TYPE_IPAD_LANDSCAPE:
				_adSprite.spriteName = adInfo[index].adNameTabletLandscape;
				break;
			case AD_TYPE.TYPE_IPAD_PORTRAIT:
				_adSprite.spriteName = adInfo[index].adNameTabletPortrait;
				break;
			case AD_TYPE.TYPE_IPHONE_LANDSCAPE:
				_adSprite.spriteName = adInfo[index].adNamePhoneLandscape;
				break;
			case AD_TYPE.TYPE_IPHONE_PORTRAIT:
			// Android uses the phone-portrait artwork.
			case AD_TYPE.TYPE_ANDROID:
				_adSprite.spriteName = adInfo[index].adNamePhonePortrait;
				break;
		}
	}
	
	/// <summary>
	/// Sets the width and height of the sprite in pixels and positions the sprite according to anchor point changes.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="adType">Ad type.</param>
	private void SetSpriteSize (float width, float height, AD_TYPE adType)
	{
		_adSprite.SetRect(0, 0, width, height); // set width and height here
		// Moves the sprite down by half its height, for example to y = -33 for a height of 66.
		var newPosition = new Vector3(0, (-height * 0.5f), 0);
		_adSprite.transform.localPosition = newPosition;
	
		// The sprite name is only chosen again when the type changes, not on every resize.
		if (adType != _adType) {
			_adType = adType;
			SetBannerSprite (_adType, _adIndex);
		}
	}
	
	private void SetBannerSize ()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				bool landscapeMode = Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight;
				
				// On Android the root height is always 768; only the orientation picks the sprite
				// size.
				_uiRoot.manualHeight = 768;
				if (landscapeMode) {
					SetSpriteSize (768, 66, AD_TYPE.TYPE_IPAD_PORTRAIT);
				}
				else {
					SetSpriteSize (448, 70, AD_TYPE.TYPE_ANDROID);
				}
				
				break;
			default:
				// Calculate the screen ratio
				float screenRatio = (float)Screen.width / (float)Screen.height;
				
				// Determine tablet vs phone sizes and landscape vs portrait
				if (screenRatio >= 1.78f)
				{
					_uiRoot.manualHeight = 640;
					SetSpriteSize (960, 32, AD_TYPE.TYPE_IPHONE_LANDSCAPE);
				}
				else if (screenRatio >= 1.5f)
				{
					_uiRoot.manualHeight = 640;
					SetSpriteSize (960, 64, AD_TYPE.TYPE_IPHONE_LANDSCAPE);
				}
				else if (screenRatio >= 1.3f)
				{
					_uiRoot.manualHeight = 768;
					SetSpriteSize (1024, 66, AD_TYPE.TYPE_IPAD_LANDSCAPE);
				}
				else if (screenRatio >= 0.75f)
				{
					_uiRoot.manualHeight = 1024;
					SetSpriteSize (768, 66, AD_TYPE.TYPE_IPAD_PORTRAIT);
				}
				else if (screenRatio >= 0.66f)
				{
					_uiRoot.manualHeight = 960;
					SetSpriteSize (640, 100, AD_TYPE.TYPE_IPHONE_PORTRAIT);
				}
				else
				{
					_uiRoot.manualHeight = 1136;
					SetSpriteSize (640, 100, AD_TYPE.TYPE_IPHONE_PORTRAIT);
				}
		
				break;
		}
	}
}
