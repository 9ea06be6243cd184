/*
 * Forwards incoming method calls to the game's ad, audio, social, store and cloud components, each
 * mostly with a null check or a single condition. Many handlers take a single string or no
 * argument, the shape of messages sent to a GameObject by method name. The public bool overloads
 * convert their value to text and reuse the string versions. Awake publishes the component as a
 * static instance, which stays null until a NativeHandler has awakened.
 */
using UnityEngine;

public class NativeHandler : MonoBehaviour
{    
    private static NativeHandler _instance = null;

    public static NativeHandler instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // The last instance to run Awake replaces any earlier one, with no duplicate check.
        _instance = this;
    }

    void ShowInHouseBanner(string showString)
    {
        bool show;
        // bool.TryParse ignores case, so the "True" text from the bool overload parses. Any text
        // that fails to parse leaves show false.
        bool.TryParse(showString, out show);

        // While ads are disabled, the in-house banner is hidden whatever was requested.
        if (UIAdBanner.instance.adDisabled)
        {
            UIAdBanner.instance.ShowInHouseBanner(false);
        }
        else
        {
            UIAdBanner.instance.ShowInHouseBanner(show);
        }
    }

    public void ShowInHouseBanner(bool show)
    {
        ShowInHouseBanner(show.ToString());
    }

    void ShowBanner(string showString)
    {
        // Owning either the remove-ads purchase or the VIP package means the banner's visibility
        // is left unchanged.
        bool hasVipPackage = SaveLoadManager.instance.UnlockedRemoveAdsPurchase() || SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString());

        // GetInt returns 0 for a missing key, so banners stay untouched until USE_BANNERS is
        // stored as 1.
        if (PlayerPrefs.GetInt(GameEngine.USE_BANNERS) == 1 && !hasVipPackage && !UIAdBanner.instance.adDisabled)
        {
            bool show = false;
            bool.TryParse(showString, out show);
            // HideAds takes the opposite of show, so true hides the banner.
            Admob.HideAds(!show);
        }
    }

    public void ShowBanner(bool show)
    {
        ShowBanner(show.ToString());
    }

    public void VideoReward()
    {
        UIAdInterstitial.instance.VideoReward();
    }

    public void EnableAudio()
    {
        AudioListener.pause = false;
    }

    public void DisableAudio()
    {
        AudioListener.pause = true;
    }

    public void ShutDown()
    {
        // The select sound is started before the quit request is made.
        SFXManager.instance.Select();

        Application.Quit();
    }
    #region Facebook Functions
    /// <summary>
    /// Posts share text to Facebook wall.
    /// </summary>
    void FacebookPostToWall()
    {
		SFXManager.instance.Select();
        UIGame.instance.FacebookWallPost();
    }

    /// <summary>
    /// Opens Facebook Fan Page site.
    /// </summary>
    public void FacebookVisitFanpage()
    {
        SFXManager.instance.Select();
        GameEngine.instance.FacebookVisitFanpage();
    }
	
	void FacebookAppInvite()
	{
		SFXManager.instance.Select();
		Facebook.AppInvite("https://fb.me/APP_LINK_ID");
	}

    public void FacebookReportScore()
    {
		// A score is submitted only for THREE_SHOTS with the 60-second time type. Every other
		// combination submits nothing.
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_SHOTS && LoadManager.instance.myGameTypeDetail == GameTypeWidget.GAME_TYPE.TIME_060)
		{
	        // Report score for the leaderboard
	        Facebook.SubmitScore(SaveLoadManager.instance.GetHighScoreFromTypeAndMode(LoadManager.instance.myGameMode, LoadManager.instance.myGameTypeDetail));
		}
	}
	
	public void FacebookSetNumFriendsInstalled(string num)
	{
		GameEngine.instance.FacebookSetNumFriendsInstalled(num);
	}
	
	public void FacebookWavesLink()
	{
        Facebook.VisitFanpage("fb://page/PAGE_ID_1", "https://www.facebook.com/examplepageone");
	}
	
	public void FacebookBHBLink()
	{
        Facebook.VisitFanpage("fb://page/PAGE_ID_2", "https://www.facebook.com/examplepagetwo");
	}
	
	public void FacebookBHAELink()
	{
        Facebook.VisitFanpage("fb://page/PAGE_ID_3", "https://www.facebook.com/examplepagethree");
	}

    public void FacebookRenownLink()
	{
        Facebook.VisitFanpage("fb://page/PAGE_ID_4", "https://www.facebook.com/examplestudio");
	}
    #endregion

    #region Twitter Functions
    void TwitterFollowReward()
    {
		GameEngine.instance.TwitterFollowReward();
	}
    #endregion

    #region Social Functions
    #region Game Center
    void SocialAuthenticate()
    {
		SFXManager.instance.Select();

        // Sign-in passes true only when it is requested from the game over state.
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.GAME_OVER)
        {
            GameCenter.SignIn(true);
        }
        else
        {
            GameCenter.SignIn(false);
        }
    }

    void SocialShowLeaderboards()
    {
		SFXManager.instance.Select();

        LeaderboardManager.ViewCurrentLeaderboard();
    }

    void SocialShowAchievements()
    {
		SFXManager.instance.Select();

        // When no user is authenticated, nothing is shown.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    void SocialIssueChallenge()
    {
		SFXManager.instance.Select();

        if (UIGame.instance != null)
        {
            UIGame.instance.SocialIssueChallenge();
        }
    }
    #endregion
    #endregion
	
    #region Cloud Functions
    /// <summary>
    /// Receives cloud data from the native handler.
    /// </summary>
    /// <param name="data"></param>
    void CloudLoad(string data)
    {
        // Null or empty cloud data is dropped before it reaches GameEngine.
        if(!string.IsNullOrEmpty(data))
        {
            GameEngine.instance.CloudLoad(data);
        }
    }
	
    #endregion
    #region In-App Purchasing
    /// <summary>
    /// Registers the purchase.
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    public void RegisterPurchase(string productId)
    {
        StoreKitAppSpecific.instance.RegisterPurchase(productId);
    }

    void RestoreSuccess()
    {
        NativeUtilities.ShowAlertDialog("Success!", "Purchases were successfully restored.");
    }

    void RestoreFailed(string message)
    {
        NativeUtilities.ShowAlertDialog("Failed", message);
    }
    #endregion

    #region Interstitials
    public void EnableGlobalInterstitialClickShield(string enable)
    {
        bool enableBool = false;
        // Text that fails to parse turns the click blocker off.
        bool.TryParse(enable, out enableBool);

        UIAdInterstitial.instance.EnableGlobalClickBlocker(enableBool);
    }
    #endregion

    /// <summary>
    /// Clouds the done saving.
    /// </summary>
    public void CloudDoneSaving()
    {

    }
	
	/// <summary>
	/// Raises the google play signed in event.
	/// </summary>
	public void OnGooglePlaySignedIn (string postScoresString)
	{
	}

    public void CancelPurchase()
    {
        // Both the front end and power-up UIs are notified, each only if its instance exists.
        if (UIFE.instance != null)
        {
            UIFE.instance.OnCancelPurchase();
        }

        if (UIPowerup.instance != null)
        {
            UIPowerup.instance.OnCancelPurchase();
        }
    }

    public void RequestProductSkus()
    {
        StoreKitAppSpecific.RequestProductSkus();
    }

    public void RemovePurchase(string productId)
    {
        StoreKitAppSpecific.instance.RemovePurchase(productId);
    }
	
	public void RateGameReward()
	{
        GameEngine.instance.RateGameReward();
	}

    public void RateGameClose()
    {
        GameEngine.instance.RateGameClose();
    }
	
	public void GooglePlusOneReward()
	{
        GameEngine.instance.GooglePlusOneReward();
	}
}
