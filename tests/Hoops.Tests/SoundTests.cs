// Job 16: the sound as SFXLoader/SFXManager keep it (AudioSource state: clip, loop, volume, playing): front-end music,
// its fade when a round starts, the destination's game music, the volume settings, SFX and the powerup loops.
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
	static AudioSource[] Sources { get { return SFXManager.instance.GetComponents<AudioSource>(); } }

	// SFXLoader.Awake adds 30 pool sources, 3 powerup loop sources, the backup source, then the music source.
	static AudioSource Music { get { return Sources[34]; } }

	static void Slide(string row, float value)
	{
		UIFE.instance.transform.Find("2D Foreground/Anchor/ScrollPanel_Settings/Grid/" + row + "/Slider").GetComponent<UISlider>().value = value;
		// The new slider value reaches the audio sources within these two frames.
		Engine.RunFrames(2);
	}

	static void StartRound(LoadManager.ENVIRONMENT destination)
	{
		LoadManager.instance.myEnvironment = destination;
		// This starts the front-end music's fade before the round loads.
		UIFE.instance.GameStartHelper();		// as UIFE.PlayGame starts a round
		LoadManager.instance.LoadGame(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_10);
	}

	[Fact]
	public void FrontEndMusicFadesOutForARoundAndTheDestinationsMusicPlaysAtTheSetVolume()
	{
		Play.Start();
		Assert.True(Music.isPlaying);
		Assert.True(Music.loop);
		Assert.Equal("FE", Music.clip.name);
		UIFE.instance.SendMessage("OnClick_Options");
		Slide("00_Music", 0.4f);
		Assert.Equal(0.4f, Music.volume, 3);
		UIFE.instance.SendMessage("Close_Options");

		StartRound(LoadManager.ENVIRONMENT.SE_ASIA);
		Engine.RunFrames(10);
		// Ten frames in, the volume is below the set 0.4 but not yet silent.
		Assert.InRange(Music.volume, 0.01f, 0.39f);	// fading
		Engine.RunSeconds(10f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME, GameStateManager.instance.gameState);
		Assert.True(Music.isPlaying);
		Assert.True(Music.loop);
		Assert.Equal("BapBoomFap", Music.clip.name);
		// The destination's music plays at the set volume, not at full volume.
		Assert.Equal(0.4f, Music.volume, 3);
		Assert.Empty(Engine.Exceptions);
	}

	// Music at 0 stops it; raising it again starts the front-end music. SFX at 0 plays no effect; raised, effects play.
	[Fact]
	public void VolumeAtZeroSilencesAndRaisingItAgainResumes()
	{
		Play.Start();
		UIFE.instance.SendMessage("OnClick_Options");
		Slide("00_Music", 0f);
		Assert.False(Music.isPlaying);
		Slide("00_Music", 0.7f);
		Engine.RunFrames(2);
		Assert.True(Music.isPlaying);
		Assert.Equal(0.7f, Music.volume, 3);

		Slide("01_SoundFX", 0f);
		SFXManager.instance.Locked();
		// The first 30 sources are the effect pool. With SFX at 0, none of them may hold the
		// locked clip.
		Assert.DoesNotContain(Sources.Take(30), s => s.clip != null && s.clip.name == "locked");
		Slide("01_SoundFX", 0.6f);
		SFXManager.instance.Locked();
		AudioSource sfx = Sources.Take(30).First(s => s.clip != null && s.clip.name == "locked");
		Assert.Equal(0.6f, sfx.volume, 3);
		Assert.Equal(0.6f, PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey), 3);
		Assert.Empty(Engine.Exceptions);
	}

	// A plasma ball's loop lasts while any of its three balls is live, then fades out and stops; the next plasma
	// powerup's loop is heard again at the SFX volume.
	[Fact]
	public void APowerupLoopPlaysUntilItsLastBallThenFadesAndPlaysAgainNextTime()
	{
		Play.Start();
		StartRound(LoadManager.ENVIRONMENT.USA_WESTCOAST);
		Engine.RunSeconds(10f);
		// Source 30 is the first of the three powerup loop sources.
		AudioSource loop = Sources[30];

		SFXManager.instance.ActivatePlasmaA();
		Assert.True(loop.isPlaying);
		Assert.Equal("plasmaALoop", loop.clip.name);
		SFXManager.instance.DeactivatePowerupBall(Basketball.BALL_TYPE.PLASMA_A);
		// Two of the three plasma balls are gone and the loop stays at full volume.
		SFXManager.instance.DeactivatePowerupBall(Basketball.BALL_TYPE.PLASMA_A);
		Engine.RunSeconds(2f);
		Assert.Equal(1f, loop.volume, 3);
		SFXManager.instance.DeactivatePowerupBall(Basketball.BALL_TYPE.PLASMA_A);
		Engine.RunSeconds(2f);
		Assert.False(loop.isPlaying);

		SFXManager.instance.ActivatePlasmaA();
		Assert.True(loop.isPlaying);
		// The fade's lowered volume does not carry over to the next activation.
		Assert.Equal(1f, loop.volume, 3);
		Assert.Empty(Engine.Exceptions);
	}
}
