using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The clutch shot: after a round that earned it, one last shot for the clutch points, taken in the dark under
// spot lights (player and hoop) against its own clock; the game is over once that ball has landed.
public class ClutchHandler : MonoBehaviour
{
	private static ClutchHandler _instance = null;
	public static ClutchHandler instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("ClutchHandler").AddComponent<ClutchHandler>();
			}
			return _instance;
		}
	}

	private Game _game;
	public Game game
	{
		get { return _game; }
		set { _game = value; }
	}

	private float _timeLeft;
	public float timeLeft
	{
		get { return _timeLeft; }
	}

	private List<ClutchLight> _lights = new List<ClutchLight>();
	private bool _clockRunning;
	private bool _shotMade;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	void Update()
	{
		if (!_clockRunning || GameStateManager.instance.gameState != GameStateManager.GAME_STATE.CLUTCH)
		{
			return;
		}
		_timeLeft -= Time.deltaTime;
		if (_timeLeft <= 0f)
		{
			_timeLeft = 0f;
			EndClutchShot();
		}
	}

	public void RegisterLightTarget(ClutchLight.TARGET_TYPE type, Transform target)
	{
		GetLight(type).target = target;
	}

	ClutchLight GetLight(ClutchLight.TARGET_TYPE type)
	{
		for (int i = 0; i < _lights.Count; i++)
		{
			if (_lights[i].targetType == type)
			{
				return _lights[i];
			}
		}
		GameObject lightObj = new GameObject("ClutchLight " + type);
		lightObj.transform.parent = transform;
		ClutchLight light = lightObj.AddComponent<ClutchLight>();
		light.targetType = type;
		_lights.Add(light);
		return light;
	}

	// The round is over and the clutch shot was earned (Game).
	public void StartClutchShotEffect()
	{
		GameTuningCommon.ClutchTuning tuning = GameTuningCommon.instance.clutchTuning;
		Reset();
		_timeLeft = tuning.clutchTime;
		GameStateManager.instance.gameState = GameStateManager.GAME_STATE.CLUTCH;
		GameAssets.instance.StartClutchShotEffect();
		SFXManager.instance.ClutchEarned();
		SFXManager.instance.ClutchIntro();
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
		{
			HUD3D.instance.Show_TutorialClutch();	// the tutorial's clutch hint, then its clutch clock hint
		}
		StartCoroutine(ClutchIntro(tuning));
	}

	IEnumerator ClutchIntro(GameTuningCommon.ClutchTuning tuning)
	{
		if (_game != null && tuning.clutchPositions != null && tuning.clutchPositions.Length > 0)
		{
			_game.SetPlayerPosition(tuning.clutchPositions[Random.Range(0, tuning.clutchPositions.Length)]);
		}

		// the venue fades out (EnvironmentFader), then the spot lights come on
		yield return new WaitForSeconds(tuning.clutchFadeOutBuffer + tuning.clutchFadeOutDuration + tuning.clutchFadeInBuffer);
		float startTime = Time.time;
		float t = 0f;
		while (t < 1f)
		{
			t = MathS.InverseLerp(startTime, startTime + tuning.clutchFadeInDuration, Time.time);
			SetLightsBrightness(t);
			yield return null;
		}

		yield return new WaitForSeconds(tuning.clutchStartDelay);
		HUD3D.instance.StartClutchTime();
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
		{
			HUD3D.instance.Show_TutorialClutchTimer();
		}
		GameAssets.instance.StartClutchShot();
		_clockRunning = true;
		if (_game != null)
		{
			_game.StartClock();
		}
	}

	// Broadcast by GameAssets.ShotMade.
	void OnShotMade(Game.ShotInfo shotInfo)
	{
		if (shotInfo.ballType == Basketball.BALL_TYPE.CLUTCH)
		{
			_shotMade = true;
		}
	}

	// The clutch ball was shot (Game.RegisterShot) or the clutch clock ran out: wait for the ball to land.
	public void EndClutchShot()
	{
		_clockRunning = false;
		if (_game != null)
		{
			_game.waitingForBalls = false;
			_game.WaitForBalls();
		}
	}

	// The clutch ball has landed (Game): after a pause (none when immediate) the game is over.
	public void EndClutchMode(bool immediate)
	{
		_clockRunning = false;
		StopAllCoroutines();
		StartCoroutine(EndClutchModeHelper(immediate));
	}

	IEnumerator EndClutchModeHelper(bool immediate)
	{
		if (!immediate)
		{
			GameTuningCommon.ClutchTuning tuning = GameTuningCommon.instance.clutchTuning;
			yield return new WaitForSeconds(_shotMade ? tuning.clutchMadeEndDelay : tuning.clutchMissEndDelay);
		}
		SetLightsBrightness(0f);
		SFXManager.instance.Buzzer();
		GameStateManager.instance.gameState = GameStateManager.GAME_STATE.GAME_OVER;
	}

	public void Reset()
	{
		StopAllCoroutines();
		_clockRunning = false;
		_shotMade = false;
		_timeLeft = 0f;
		SetLightsBrightness(0f);
	}

	void SetLightsBrightness(float brightness)
	{
		for (int i = 0; i < _lights.Count; i++)
		{
			_lights[i].SetBrightness(brightness);
		}
	}
}
