using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The program's start: the boot scene's persistent object. It loads the save and builds the data that nothing
/// else starts, asks the store for its products, fetches the online settings and opens the front end. It also
/// holds the PlayerPrefs keys and the app-wide flags, and answers the social, store and native callbacks.
/// </summary>
public class GameEngine : MonoBehaviour
{
	public enum SOCIAL_REWARDS
	{
		NONE,
		FACEBOOK_LOGIN,
		TWITTER_FOLLOW,
		RATE_GAME,
		BALL_HOP_BOWLING_PLAYED,
		BALL_HOP_BOWLING_ALL_PLAYED,
		BALL_HOP_BOWLING_ANNIVERSARY_PLAYED
	}

	public const string APP_VERSION = "1.3.0";

	// PlayerPrefs keys: user options and settings
	public const string OptionsClothKey = "OptionsClothKey";
	public const string OptionsCurrencyDoubleKey = "OptionsCurrencyDoubleKey";
	public const string OptionsCurrencyQuadKey = "OptionsCurrencyQuadKey";
	public const string OptionsInfinitePowerupsKey = "OptionsInfinitePowerupsKey";
	public const string OptionsLandscapeModeKey = "OptionsLandscapeModeKey";
	public const string OptionsVisualFilterKey = "OptionsVisualFilterKey";
	public const string PauseMissionsSettingsKey = "PauseMissionsSettingsKey";
	public const string SettingsMusicKey = "SettingsMusicKey";
	public const string SettingsSfxKey = "SettingsSfxKey";
	public const string SettingsShotSensitivityKey = "SettingsShotSensitivityKey";
	public const string SettingsTurnSpeedKey = "SettingsTurnSpeedKey";

	// PlayerPrefs keys: ratings and Google+ state
	public const string RATE_GAME_KEY = "RATE_GAME_KEY";
	public const string VERSION_KEY = "VERSION_KEY";
	public const string GOOGLE_PLUS_KEY = "GOOGLE_PLUS_KEY";

	// PlayerPrefs keys: online settings (written from the downloaded settings)
	public const string ENABLE_ALT_GAMEOVER_INTERSTITIAL = "ENABLE_ALT_GAMEOVER_INTERSTITIAL";
	public const string ENABLE_INCENTIVIZED_IN_FE_KEY = "ENABLE_INCENTIVIZED_IN_FE_KEY";
	public const string ENABLE_RATINGS_INTERACTIVE = "ENABLE_RATINGS_INTERACTIVE";
	public const string ENABLE_RATINGS_NOTIFICATION = "ENABLE_RATINGS_NOTIFICATION";
	public const string ENABLE_REMOVE_ADS_BUTTON = "ENABLE_REMOVE_ADS_BUTTON";
	public const string ENABLE_REMOVEADS_SALE_199 = "ENABLE_REMOVEADS_SALE_199";
	public const string ENABLE_REMOVEADS_SALE_99 = "ENABLE_REMOVEADS_SALE_99";
	public const string GOOGLE_PLUS_REWARD = "GOOGLE_PLUS_REWARD";
	public const string ONLINE_REMATCH_BONUS_KEY = "ONLINE_REMATCH_BONUS_KEY";
	public const string ONLINE_VS_COST_KEY = "ONLINE_VS_COST_KEY";
	public const string ONLINE_VS_REWARD_KEY = "ONLINE_VS_REWARD_KEY";
	public const string RATE_GAME_INTERACTIVE_REWARD = "RATE_GAME_INTERACTIVE_REWARD";
	public const string RATE_GAME_NUMGAMES = "RATE_GAME_NUMGAMES";
	public const string RATE_GAME_REWARD = "RATE_GAME_REWARD";
	public const string RATE_GAME_REWARD_NUMGAMES = "RATE_GAME_REWARD_NUMGAMES";
	public const string REMOVE_ADS_LABEL = "REMOVE_ADS_LABEL";
	public const string SERVER_MESSAGE_DETAILS_KEY = "SERVER_MESSAGE_DETAILS_KEY";
	public const string SERVER_MESSAGE_HEADER_KEY = "SERVER_MESSAGE_HEADER_KEY";
	public const string USE_BANNERS = "USE_BANNERS";

	// The settings are a JSON object: "onlineEnabled" (bool), "servers" (OnlinePlaySettings.GetServerSettingsString
	// form) and any of the keys above, a number stored with SetInt, a text with SetString.
	const string ONLINE_SETTINGS_URL = "http://www.studio.example/allstarbasketball/onlinesettings.php?version=";
	const string LAST_DAILY_ANALYTICS_KEY = "LastDailyAnalytics";
	const int SOCIAL_FOLLOW_REWARD = 50;		// GP for following on Twitter or logging in to Facebook

	private static GameEngine _instance = null;
	public static GameEngine instance { get { return _instance; } }

	public static bool IsOnline { get; set; }
	public static bool IsFirstLoad { get; set; }
	public static bool isAGSInit { get; set; }
	public static int FacebookNumFriendsInstalled { get; set; }
	public static bool onlineSettingsReceived { get; set; }
	public static event Action onlineSettingsReceivedEvent;

	// the social action whose native callback is awaited
	public SOCIAL_REWARDS currentReward { get; set; }

	void Awake()
	{
		_instance = this;
		// Kept across scene loads. OnDestroy clears _instance only if it still points here.
		DontDestroyOnLoad(gameObject);
		IsFirstLoad = true;

		GraphicsSettings.DetermineQualitySettings();
		// At boot only the orientation is applied; the Android resolution is set only when called
		// with true.
		ResetResolution(false);
		InitData();

		if (Amazon.IsAmazon())
		{
			StoreKitAppSpecific.instance.AmazonInitiateItemDataRequest();
		}
		else
		{
			StoreKitAppSpecific.RequestProductSkus();
		}
		LeaderboardManager leaderboards = LeaderboardManager.instance;	// reads the leaderboard table
	}

	// after every boot-scene object's Awake: the load screen, camera and sound the front end needs are there
	void Start()
	{
		StartCoroutine(DownloadOnlineSettings());
		// The settings download runs alongside the front end load. Code that needs the settings
		// checks onlineSettingsReceived or waits for onlineSettingsReceivedEvent.
		LoadManager.instance.LoadFE(UIFE.SCREEN.MAIN_MENU);
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	// the save and everything built from it
	void InitData()
	{
		SaveLoadManager slManager = SaveLoadManager.instance;
		slManager.LoadData();
		// MinValue means the save has no creation date (first run). It is saved at once, so
		// retention days count from the first launch.
		if (slManager.accountCreationDate == DateTime.MinValue)
		{
			slManager.accountCreationDate = DateTime.Now;
			slManager.SaveData();
		}

		LevelData.instance.Init();
		PowerupEconomy.instance.Init();
		MissionManager.instance.Init();
		AchievementManager.instance.Init();
		AccessoryCustomizer.instance.Init();
		BallCustomizer balls = BallCustomizer.instance;		// reads the ball list and the saved ball
	}

	// b is false from the finished tutorial; the front end loads the same way either way
	public void LoadFE(UIFE.SCREEN screen, bool b = true)
	{
		LoadManager.instance.LoadFE(screen);
	}

	IEnumerator DownloadOnlineSettings()
	{
		WWW www = new WWW(ONLINE_SETTINGS_URL + APP_VERSION);
		yield return www;

		// On a network error or a reply that is not a JSON object, nothing is written. The flag
		// stays false and the event never fires.
		Hashtable settings = string.IsNullOrEmpty(www.error) ? MiniJSON.jsonDecode(www.text) as Hashtable : null;
		if (settings == null)
		{
			Debug.Log("GameEngine: no online settings " + www.error);
			yield break;
		}

		foreach (DictionaryEntry setting in settings)
		{
			// MiniJSON gives numbers as double. The cast drops the fraction, so 2.9 is stored as
			// 2. Values other than numbers and text (such as onlineEnabled) are not stored.
			if (setting.Value is double)
			{
				PlayerPrefs.SetInt((string)setting.Key, (int)(double)setting.Value);
			}
			else if (setting.Value is string)
			{
				PlayerPrefs.SetString((string)setting.Key, (string)setting.Value);
			}
		}
		PlayerPrefs.Save();

		// A missing "servers" key is parsed as an empty string.
		NetworkManager.SERVER_SETTINGS = OnlinePlaySettings.GetServerSettingsFromString(settings["servers"] as string ?? string.Empty);
		// Only a JSON true enables online play. A missing key or the text "true" gives false.
		NetworkManager.ONLINE_SETTINGS_ENABLED = true.Equals(settings["onlineEnabled"]);

		// The flag is set before the event fires, so anything that subscribes later can still
		// check it.
		onlineSettingsReceived = true;
		if (onlineSettingsReceivedEvent != null)
		{
			onlineSettingsReceivedEvent();
		}
	}

	#region Options
	public void ResetResolution(bool setResolution)
	{
		// An unset key reads 0, so the default is portrait.
		bool landscape = PlayerPrefs.GetInt(OptionsLandscapeModeKey) == 1;
		Screen.orientation = landscape ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;

		// GraphicsSettings reads the device's pixel size on Android only
		if (setResolution && Application.platform == RuntimePlatform.Android)
		{
			GraphicsSettings.SetResolution(SystemInfo.processorCount);
		}
	}
	#endregion

	#region Game services
	public void GameServicesLogin()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			GameCenter.SignIn(false);
		}
		else if (Amazon.IsAmazon())
		{
			isAGSInit = true;
		}
	}

	// GameCircle's overlay needs a ready service: sign in first when there is none
	public void AmazonGameCircleShowLoggedInWindow()
	{
		// isAGSInit is tested first, so AGSClient is queried only after an Amazon login.
		if (!isAGSInit || !AGSClient.IsServiceReady())
		{
			GameServicesLogin();
		}
	}

	/// <summary>
	/// The cloud save replaces the local one and InitData rebuilds everything from it.
	/// </summary>
	public void CloudLoad(string data)
	{
		SaveLoadManager.instance.SaveCloudData(data);
		InitData();
	}
	#endregion

	#region Social
	public void FacebookSetNumFriendsInstalled(string num)
	{
		int friends;
		// A count that does not parse is taken as 0.
		int.TryParse(num, out friends);
		FacebookNumFriendsInstalled = friends;

		// the friend count comes back once the player is logged in
		if (currentReward == SOCIAL_REWARDS.FACEBOOK_LOGIN && Facebook.IsSessionOpen())
		{
			FacebookLoginReward();
		}
	}

	public void FacebookVisitFanpage()
	{
		NativeHandler.instance.FacebookRenownLink();
	}

	public void FacebookVisitWavesFanpage()
	{
		NativeHandler.instance.FacebookWavesLink();
	}

	public void FacebookVisitBHBFanpage()
	{
		NativeHandler.instance.FacebookBHBLink();
	}

	public void FacebookVisitBHAEFanpage()
	{
		NativeHandler.instance.FacebookBHAELink();
	}

	public void FacebookVisitDalremexFanpage()
	{
		Facebook.VisitFanpage("fb://page/PAGE_ID_5", "https://www.facebook.com/examplepagefive");
	}

	public void FacebookLoginReward()
	{
		// Only while a Facebook login is awaited. GrantSocialReward clears currentReward, so a
		// repeated callback pays nothing.
		if (currentReward == SOCIAL_REWARDS.FACEBOOK_LOGIN)
		{
			GrantSocialReward(SOCIAL_REWARDS.FACEBOOK_LOGIN, SOCIAL_FOLLOW_REWARD);
		}
	}

	public void TwitterFollowReward()
	{
		if (currentReward == SOCIAL_REWARDS.TWITTER_FOLLOW)
		{
			GrantSocialReward(SOCIAL_REWARDS.TWITTER_FOLLOW, SOCIAL_FOLLOW_REWARD);
		}
	}

	public void RateGameReward()
	{
		if (currentReward == SOCIAL_REWARDS.RATE_GAME)
		{
			GrantSocialReward(SOCIAL_REWARDS.RATE_GAME, RatingsReward(RATE_GAME_REWARD));
		}
		if (UIFE.instance != null)
		{
			UIFE.instance.Ratings_ActionsComplete();
		}
	}

	public void RateGameClose()
	{
		currentReward = SOCIAL_REWARDS.NONE;
		if (UIFE.instance != null)
		{
			UIFE.instance.Ratings_ActionsComplete();
		}
	}

	// the +1 itself is recorded under GOOGLE_PLUS_KEY by the front end
	public void GooglePlusOneReward()
	{
		GrantSocialReward(SOCIAL_REWARDS.NONE, RatingsReward(GOOGLE_PLUS_REWARD));
		if (UIFE.instance != null)
		{
			UIFE.instance.GooglePlus_ActionComplete();
		}
	}

	// the rating and Google+ rewards are offered from RATE_GAME_REWARD_NUMGAMES games on (HoopsFE.Update_Ratings_GooglePlus)
	int RatingsReward(string rewardKey)
	{
		// E.g. 4 games played with RATE_GAME_REWARD_NUMGAMES 5 gives 0, which pays nothing. An
		// unset key reads 0, so every player qualifies.
		return SaveLoadManager.instance.gamesPlayed >= PlayerPrefs.GetInt(RATE_GAME_REWARD_NUMGAMES) ? PlayerPrefs.GetInt(rewardKey) : 0;
	}

	// Each social reward is paid once (kept in the save); a copy that fails the licence check counts as paid.
	void GrantSocialReward(SOCIAL_REWARDS reward, int amount)
	{
		// Cleared first, even when nothing is paid.
		currentReward = SOCIAL_REWARDS.NONE;
		SaveLoadManager slManager = SaveLoadManager.instance;
		// A zero amount returns before unlocking, so the reward can still be paid later.
		if (amount <= 0 || slManager.IsSocialRewardUnlocked(reward))
		{
			return;
		}

		// NONE (the Google+ reward) is never unlocked here.
		if (reward != SOCIAL_REWARDS.NONE)
		{
			slManager.UnlockSocialReward(reward);
		}
		StoreKitAppSpecific.instance.RegisterCustomCurrencyPurchase(amount);
		NativeUtilities.ShowAlertDialog("Congratulations!", "You earned " + amount + " " + HoopsFE.CURRENCY_TAG + ".");
	}
	#endregion

	#region Analytics
	public void ChartboostInAppPurchase(string inAppPurchaseData)
	{
		// Only the first line of the purchase data is tracked.
		Analytics.TrackEvent("Chartboost", "In-App Purchase", inAppPurchaseData.Split('\n')[0]);
	}

	public void SendFirstPurchaseAnalytic(string productId)
	{
		StartCoroutine(TrackEventShop("First Purchase", productId));
	}

	public void TrackEventShopPurchaseMoney(string productId)
	{
		StartCoroutine(TrackEventShop("Purchase", productId));
	}

	IEnumerator TrackEventShop(string action, string productId)
	{
		Analytics.SetCustomDimension(Analytics.DIMENSION.PURCHASE_STORE, UIFE.currentScreen.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.ID, productId);
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAMES_PLAYED, SaveLoadManager.instance.gamesPlayed.ToString());
		// The event is sent only after the retention dimension is set, so it carries that
		// dimension.
		yield return StartCoroutine(SetRetentionDaysDimension());
		Analytics.TrackEvent("Shop", action, "Money", 0, true);
	}

	// once a day, on the first front end of the day
	public IEnumerator SendDailyAnalytics()
	{
		// Compares local calendar dates as yyyy-MM-dd text.
		string today = DateTime.Now.ToString("yyyy-MM-dd");
		if (PlayerPrefs.GetString(LAST_DAILY_ANALYTICS_KEY) == today)
		{
			yield break;
		}
		// Marked as sent before anything is sent, so the daily event goes at most once a day.
		PlayerPrefs.SetString(LAST_DAILY_ANALYTICS_KEY, today);

		SaveLoadManager slManager = SaveLoadManager.instance;
		Analytics.SetCustomDimension(Analytics.DIMENSION.GAMES_PLAYED, slManager.gamesPlayed.ToString());
		Analytics.SetCustomDimension(Analytics.DIMENSION.MONETIZE_STATUS, slManager.isMonetizer.ToString());
		yield return StartCoroutine(SetRetentionDaysDimension());
		Analytics.TrackEvent("Daily", "Active", APP_VERSION, slManager.currency, true);
	}

	// days since the save was created
	public IEnumerator SetRetentionDaysDimension()
	{
		// Whole days, rounded down: 47 hours gives 1.
		int days = (DateTime.Now - SaveLoadManager.instance.accountCreationDate).Days;
		Analytics.SetCustomDimension(Analytics.DIMENSION.RETENTION_DAYS, days.ToString());
		yield break;
	}
	#endregion
}
