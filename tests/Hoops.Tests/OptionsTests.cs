// Job 12: options and settings changed on the front end's options screen, applied, kept in PlayerPrefs across a
// restart of the program; the purchase-gated toggles stay off: billing answers unpaid and the licence check locks purchases.
using System.IO;
using UnityEngine;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// Looked up on every use, so after a restart it finds the new front end's grid and not the old
	/// one.
	/// </summary>
	static Transform Grid { get { return UIFE.instance.transform.Find("2D Foreground/Anchor/ScrollPanel_Settings/Grid"); } }

	static void Send(string method)
	{
		UIFE.instance.SendMessage(method);
		// Two frames let the front end act on the message before the next step reads its screens.
		Engine.RunFrames(2);
	}

	static void Slide(string row, float value)
	{
		Grid.Find(row + "/Slider").GetComponent<UISlider>().value = value;
		Engine.RunFrames(2);
	}

	static void Toggle(string row)
	{
		Grid.Find(row).SendMessage("Toggle");
		Engine.RunFrames(2);
	}

	static bool IsOn(string row) { return Grid.Find(row).GetComponent<OptionsWidget_Toggle>().toggleValue; }

	// The program started again on the same save folder (the host run a second time).
	static void Restart()
	{
		// Play.Reset points persistentDataPath at a new empty folder. That folder is deleted and
		// the old path put back, so the second boot reads the PlayerPrefs the first run kept. The
		// non-recursive Directory.Delete only succeeds because the folder Reset just made is still
		// empty.
		string folder = Application.persistentDataPath;
		Play.Reset();
		Directory.Delete(Application.persistentDataPath);
		Application.persistentDataPath = folder;
		Boot.Start();
		Engine.RunSeconds(3f);
	}

	[Fact]
	public void OptionsChangedOnTheOptionsScreenApplyAndAreKeptAfterARestart()
	{
		Play.Start();
		Send("OnClick_Options");
		Slide("00_Music", 0.3f);
		Slide("01_SoundFX", 0.5f);
		Slide("02_ShotSensitivity", 0.8f);
		Slide("03_TurnSpeed", 0.2f);
		Toggle("04_Cloth");
		Toggle("08_VisualFilter");
		Toggle("09_LandscapeMode");
		Send("Close_Options");

		Assert.True(CameraMain.instance.amplify.enabled);
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		// Floats are compared rounded to three decimal places.
		Assert.Equal(0.8f, PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey), 3);
		Assert.Equal(1, PlayerPrefs.GetInt(GameEngine.OptionsClothKey));

		Restart();
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		Send("OnClick_Options");
		Assert.Equal(0.3f, Grid.Find("00_Music/Slider").GetComponent<UISlider>().value, 3);
		Assert.Equal(0.5f, Grid.Find("01_SoundFX/Slider").GetComponent<UISlider>().value, 3);
		Assert.Equal(0.8f, Grid.Find("02_ShotSensitivity/Slider").GetComponent<UISlider>().value, 3);
		Assert.Equal(0.2f, Grid.Find("03_TurnSpeed/Slider").GetComponent<UISlider>().value, 3);
		Assert.True(IsOn("04_Cloth"));
		Assert.True(IsOn("08_VisualFilter"));
		Assert.True(IsOn("09_LandscapeMode"));
		// Never toggled here: a paid toggle starts off and is still off after the restart.
		Assert.False(IsOn("05_Multiplier2x"));
		Assert.Empty(Engine.Exceptions);
	}

	// In a round, the pause screen's settings change the same PlayerPrefs; landscape mode is refused there.
	[Fact]
	public void PauseSettingsInARoundChangeTheSameOptionsButNotLandscape()
	{
		Play.Start();
		UIFE.instance.PlayGame();
		Engine.RunSeconds(10f);
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrames(2);
		Assert.Equal(GameStateManager.GAME_STATE.PAUSE, GameStateManager.instance.gameState);
		UIGame.instance.Pause_Settings();
		Engine.RunFrames(2);

		Transform grid = UIGame.instance.transform.Find("Anchor/MasterPanel/ScrollPanel_Settings/Grid");
		grid.Find("00_Music/Slider").GetComponent<UISlider>().value = 0.5f;
		grid.Find("04_Cloth").SendMessage("Toggle");
		grid.Find("09_LandscapeMode").SendMessage("Toggle");
		Engine.RunFrames(2);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey), 3);
		Assert.Equal(1, PlayerPrefs.GetInt(GameEngine.OptionsClothKey));
		Assert.Equal(0, PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey));
		Assert.False(grid.Find("09_LandscapeMode").GetComponent<OptionsWidget_Toggle>().toggleValue);
		Assert.Empty(Engine.Exceptions);
	}

	// Turning a paid option on offers its purchase instead; buying it there, billing answers unpaid; closing the offer
	// returns to the options with the toggle still off.
	[Theory]
	[InlineData("05_Multiplier2x", "ConfirmPremium/Multiplier", "OnClick_Multiplier2xConfirm", GameEngine.OptionsCurrencyDoubleKey)]
	[InlineData("06_Multiplier4x", "ConfirmPremium/Multiplier", "OnClick_Multiplier4xConfirm", GameEngine.OptionsCurrencyQuadKey)]
	[InlineData("07_InfinitePowerups", "ConfirmPremium/InfinitePowerups", "OnClick_InfinitePowerupsConfirm", GameEngine.OptionsInfinitePowerupsKey)]
	public void APaidToggleOffersThePurchaseAndStaysOffUnpaid(string row, string offer, string buy, string key)
	{
		Play.Start();
		Send("OnClick_Options");
		// A paid toggle swaps the options panel for its purchase offer instead of turning on.
		Toggle(row);
		Transform overlay = UIFE.instance.transform.Find("2D Foreground/Anchor/OverlayPanel");
		Assert.True(overlay.Find(offer).gameObject.activeInHierarchy);
		Assert.False(overlay.Find("Options").gameObject.activeInHierarchy);

		Send(buy);
		// Time for the purchase to be answered before the offer is closed.
		Engine.RunSeconds(3f);
		overlay.Find("Common/Close").SendMessage("OnClick");
		Engine.RunFrames(2);
		Assert.False(overlay.Find(offer).gameObject.activeInHierarchy);
		Assert.True(overlay.Find("Options").gameObject.activeInHierarchy);
		Assert.False(IsOn(row));
		// The key stays 0 because billing answered unpaid.
		Assert.Equal(0, PlayerPrefs.GetInt(key));
		Assert.Empty(Engine.Exceptions);
	}
}
