// Job 15: ads, ratings and social rewards. The in-house banner and its cross-promo links, interstitials at their
// locations and the free-gold video (no ad network serves any: the try-later path), the rate-the-game and Google+
// buttons with their rewards gated by the online settings kept in PlayerPrefs, and the native answers that pay.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AdsTests
{
	const string MainMenuExtras = "MasterPanel/MainMenu/08_Anchor_Extras/";

	static void Press(string method)
	{
		UIFE.instance.SendMessage(method);
		Engine.RunFrames(2);
	}

	static GameObject Part(string path)
	{
		return UIFE.instance.transform.Find("2D Foreground/Anchor/" + path).gameObject;
	}


	// the program started on a save of gamesPlayed games, with these PlayerPrefs set as the online settings set them
	static void StartWith(int gamesPlayed, params (string key, object value)[] prefs)
	{
		Play.Start();
		SaveLoadManager.instance.gamesPlayed = gamesPlayed;
		// Saved so that gamesPlayed survives the restart below.
		SaveLoadManager.instance.SaveData();
		foreach ((string key, object value) in prefs)
		{
			if (value is int) PlayerPrefs.SetInt(key, (int)value);
			else PlayerPrefs.SetString(key, (string)value);
		}
		// persistentDataPath is carried across Play.Reset so that Boot.Start reads the save and
		// prefs written above.
		string data = Application.persistentDataPath;
		Play.Reset();
		Application.persistentDataPath = data;
		Boot.Start();
		Engine.RunSeconds(3f);
	}

	[Fact]
	public void TheBannerLinksOutAndNoVideoIsAvailable()
	{
		Play.Start();
		string log = Play.Log(() => Press("OnClick_Shop"));
		Assert.Contains("Admob.HideAds(False): no ad", log);					// the shop turns the banners on
		Transform banner = UIAdBanner.instance.transform.Find("Root_Banner/Anchor_Banner/Panel_Banner/BannerSprite");
		Assert.True(banner.GetComponent<UISprite>().enabled);
		log = Play.Log(() => UIAdBanner.instance.OnAdTouched());
		// The newline makes this match only BallHop, not the longer BallHopAE id.
		Assert.Contains("OpenURL: market://details?id=com.CyviZaertainment.BallHop" + Environment.NewLine, log);
		// Five seconds is enough for the banner to move to the next game.
		Engine.RunSeconds(5f);													// the banner turns to the next game
		log = Play.Log(() => UIAdBanner.instance.OnAdTouched());
		Assert.Contains("OpenURL: market://details?id=com.CyviZaertainment.BallHopAE", log);

		Press("OnClick_GoldPacks");
		Press("OnClick_FreeGold");
		log = Play.Log(() => Press("OnClick_GetFreeGold"));
		Assert.Contains("No Videos Available", log);
		// No video was shown, so the starting 500 GP is unchanged.
		Assert.Equal(500, SaveLoadManager.instance.currency);
		Assert.Empty(Engine.Exceptions);
	}

	// The rate and Google+ buttons show while not done for this version, with their reward from the online settings
	// once the player has played the games it asks for.
	[Theory]
	[InlineData(50, 0, 0, "", true, "+50 GP")]
	[InlineData(50, 3, 0, "", true, null)]
	[InlineData(0, 0, 0, "", true, null)]
	[InlineData(50, 0, 1, "1.2.0", true, "+50 GP")]
	[InlineData(50, 0, 1, GameEngine.APP_VERSION, false, null)]
	public void RewardButtonsFollowTheirSettings(int reward, int numGames, int done, string doneVersion, bool button, string label)
	{
		// The rows cover these cases. A reward shows at 0 games asked for. Asking for 3 games with
		// 0 played hides the label, and a reward of 0 shows none. Rating on 1.2.0 shows the button
		// again, while rating on this version hides it.
		StartWith(0, (GameEngine.RATE_GAME_REWARD, reward), (GameEngine.GOOGLE_PLUS_REWARD, reward), (GameEngine.RATE_GAME_REWARD_NUMGAMES, numGames),
			(GameEngine.RATE_GAME_KEY, done), (GameEngine.GOOGLE_PLUS_KEY, done), (GameEngine.VERSION_KEY, doneVersion));
		foreach (string name in new[] { "Ratings", "GooglePlus" })
		{
			bool versioned = name == "Ratings";									// a +1 is done once for all versions
			// Google+ shows only while its key is 0, whatever the version.
			Assert.Equal(versioned ? button : done == 0, Part(MainMenuExtras + name).activeSelf);
			GameObject reward_label = Part(MainMenuExtras + name + "/Reward");
			Assert.Equal(versioned || done == 0 ? label : null, reward_label.activeSelf ? reward_label.GetComponent<UILabel>().text : null);
		}
	}

	// Interstitials wait for the third game: the start-up one is asked for from the second game played on.
	[Theory]
	[InlineData(1, false)]
	[InlineData(2, true)]
	public void StartUpInterstitialWaitsForGamesPlayed(int gamesPlayed, bool asked)
	{
		string log = Play.Log(() => StartWith(gamesPlayed));
		// With 1 game played nothing is asked for. With 2 games the start-up ad is asked for and
		// no network serves it.
		Assert.Equal(asked, log.Contains("[UIAdInterstitial] no ad network serves StartUp"));
	}

	// What the native side's answers pay: a watched video its GP; the rating and the +1 nothing on a copy that fails the
	// licence check (the reward counts as paid), even with every setting met.
	[Theory]
	[InlineData("VideoReward", 50)]
	[InlineData("RateGameReward", 0)]
	[InlineData("GooglePlusOneReward", 0)]
	public void NativeAnswersPayTheirReward(string answer, int gp)
	{
		// 5 games played meets the 3 asked for, so only the licence check stops the rating and +1
		// rewards.
		StartWith(5, (GameEngine.RATE_GAME_REWARD, 100), (GameEngine.GOOGLE_PLUS_REWARD, 100), (GameEngine.RATE_GAME_REWARD_NUMGAMES, 3));
		Press("OnClick_Ratings");
		Press("onClick_RatingsConfirm");										// asks the store page for a rating
		NativeHandler.instance.SendMessage(answer);
		Engine.RunFrames(2);
		// Only the video pays, giving 500 + 50. The rating and +1 answers leave 500.
		Assert.Equal(500 + gp, SaveLoadManager.instance.currency);
		Assert.Empty(Engine.Exceptions);
	}
}
