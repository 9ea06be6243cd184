/*
 * Manages one game mode panel whose parts fade with TweenAlpha. Start caches the child objects and
 * sets them all to alpha 0, and YieldStart decides the lock one frame later from save data,
 * unlockAll or an online event. Setting isActive fades in either the lock parts or the high score,
 * selection and mode icon. Setting type crossfades between the ball and time icons when the type
 * moves between the two groups.
 */
using System.Collections;
using UnityEngine;

public class GameModeWidget : HoopsUI
{
	public static string LastSelectedModeKey = "LastGameMode";

	[System.NonSerialized]
	public UILabel Title;

	[System.NonSerialized]
	public UISprite ModeBallIcon;

	[System.NonSerialized]
	public UISprite ModeTimeIcon;

	private GameObject HighScore_icon;

	private UILabel HighScore_label;

	private GameObject Selected;

	private GameObject Lock;

	private GameObject _lockIconBacking;

	private GameObject _lockIcon;

	private GameObject _gameObject;

	private Transform _transform;

	private bool _locked;

	private LoadManager.GAME_MODE _mode;

	private GameTypeWidget.GAME_TYPE _type;

	private bool _isActive;

	public bool Locked
	{
		get
		{
			return _locked;
		}
		set
		{
			// Only shows or hides the Lock object; it does not rerun the fades that isActive
			// applies.
			if (!value)
			{
				Lock.SetActive(false);
			}
			else
			{
				Lock.SetActive(true);
			}
			_locked = value;
		}
	}

	public LoadManager.GAME_MODE mode
	{
		get
		{
			return _mode;
		}
		set
		{
			_mode = value;
		}
	}

	public GameTypeWidget.GAME_TYPE type
	{
		get
		{
			return _type;
		}
		set
		{
			GameTypeWidget.GAME_TYPE type = _type;
			_type = value;
			// Crossfades only on an active, unlocked panel outside THREE_POINT. Traced: TIME_060
			// to BALL_10 reaches the last branch and brings in the ball icon; PRO_MODE to BALL_10
			// does the same; BALL_10 to BALL_20 changes nothing; TIME_030 to PRO_MODE changes
			// nothing.
			if (isActive && !_locked && mode != LoadManager.GAME_MODE.THREE_POINT)
			{
				if (type == GameTypeWidget.GAME_TYPE.PRO_MODE && (_type == GameTypeWidget.GAME_TYPE.TIME_030 || _type == GameTypeWidget.GAME_TYPE.TIME_060 || _type == GameTypeWidget.GAME_TYPE.TIME_090))
				{
					TweenAlpha.Begin(ModeTimeIcon.cachedGameObject, 0.3f, 1f);
					TweenAlpha.Begin(ModeBallIcon.cachedGameObject, 0.3f, 0f);
				}
				else if (type == GameTypeWidget.GAME_TYPE.NONE || type == GameTypeWidget.GAME_TYPE.BALL_10 || type == GameTypeWidget.GAME_TYPE.BALL_20)
				{
					if (_type == GameTypeWidget.GAME_TYPE.TIME_030 || _type == GameTypeWidget.GAME_TYPE.TIME_060 || _type == GameTypeWidget.GAME_TYPE.TIME_090)
					{
						TweenAlpha.Begin(ModeTimeIcon.cachedGameObject, 0.3f, 1f);
						TweenAlpha.Begin(ModeBallIcon.cachedGameObject, 0.3f, 0f);
					}
				}
				else if (_type == GameTypeWidget.GAME_TYPE.NONE || _type == GameTypeWidget.GAME_TYPE.BALL_10 || _type == GameTypeWidget.GAME_TYPE.BALL_20)
				{
					TweenAlpha.Begin(ModeTimeIcon.cachedGameObject, 0.3f, 0f);
					TweenAlpha.Begin(ModeBallIcon.cachedGameObject, 0.3f, 1f);
				}
			}
		}
	}

	public bool isActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			_isActive = value;
			// Fades take 0.3 s on an active object but apply at once, with duration 0, while it is
			// inactive.
			float num = (!_gameObject.activeSelf) ? 0f : 0.3f;
			if (_isActive)
			{
				// A locked panel fades in only its lock icon and backing, and returns before the
				// score and mode icons.
				if (_locked)
				{
					TweenAlpha.Begin(_lockIcon, num, 1f);
					TweenAlpha.Begin(_lockIconBacking, num, 1f);
					return;
				}
				TweenAlpha.Begin(HighScore_label.cachedGameObject, num, 1f);
				TweenAlpha.Begin(HighScore_icon, num, 1f);
				TweenAlpha.Begin(Selected, num, 1f);
				// THREE_POINT always shows the ball icon, as do NONE, BALL_10 and BALL_20; any
				// other type shows the time icon.
				if (mode == LoadManager.GAME_MODE.THREE_POINT || type == GameTypeWidget.GAME_TYPE.NONE || type == GameTypeWidget.GAME_TYPE.BALL_10 || type == GameTypeWidget.GAME_TYPE.BALL_20)
				{
					TweenAlpha.Begin(ModeBallIcon.cachedGameObject, num, 1f);
				}
				else
				{
					TweenAlpha.Begin(ModeTimeIcon.cachedGameObject, num, 1f);
				}
			}
			else
			{
				// Deactivating fades every part to 0, the lock parts included.
				TweenAlpha.Begin(Selected, num, 0f);
				TweenAlpha.Begin(ModeTimeIcon.cachedGameObject, num, 0f);
				TweenAlpha.Begin(ModeBallIcon.cachedGameObject, num, 0f);
				TweenAlpha.Begin(HighScore_icon, num, 0f);
				TweenAlpha.Begin(HighScore_label.cachedGameObject, num, 0f);
				TweenAlpha.Begin(_lockIcon, num, 0f);
				TweenAlpha.Begin(_lockIconBacking, num, 0f);
			}
		}
	}

	public void Deactivate()
	{
		isActive = false;
	}

	private void Start()
	{
		_gameObject = base.gameObject;
		_transform = base.transform;
		Title = _transform.Find("title").GetComponent<UILabel>();
		HighScore_icon = _transform.Find("highscore_icon").gameObject;
		HighScore_label = _transform.Find("highscore_label").GetComponent<UILabel>();
		ModeBallIcon = _transform.Find("mode_ball_icon").GetComponent<UISprite>();
		ModeTimeIcon = _transform.Find("mode_time_icon").GetComponent<UISprite>();
		Selected = _transform.Find("selected").gameObject;
		Lock = _transform.Find("Lock").gameObject;
		_lockIcon = _transform.Find("Lock/Icon").gameObject;
		_lockIconBacking = _transform.Find("Lock/IconBacking").gameObject;
		TweenAlpha.Begin(Selected, 0f, 0f);
		TweenAlpha.Begin(ModeTimeIcon.cachedGameObject, 0f, 0f);
		TweenAlpha.Begin(ModeBallIcon.cachedGameObject, 0f, 0f);
		TweenAlpha.Begin(HighScore_icon, 0f, 0f);
		TweenAlpha.Begin(HighScore_label.cachedGameObject, 0f, 0f);
		TweenAlpha.Begin(_lockIcon, 0f, 0f);
		TweenAlpha.Begin(_lockIconBacking, 0f, 0f);
		StartCoroutine(YieldStart());
	}

	private IEnumerator YieldStart()
	{
		// Runs one frame after Start, so a mode assigned during that first frame is the one that
		// decides the lock.
		yield return 0;
		LoadManager.GAME_MODE onlineEventMode = LoadManager.GAME_MODE.NONE;
		// When OnlineEventType is 3, OnlineEventValue is parsed as a mode that counts as unlocked
		// below; a missing type reads as -1 and skips this.
		if (PlayerPrefs.GetInt("OnlineEventType", -1) == 3)
		{
			onlineEventMode = Utilities.ParseEnum<LoadManager.GAME_MODE>(PlayerPrefs.GetString("OnlineEventValue", LoadManager.GAME_MODE.NONE.ToString()));
		}
		if (GameTuningCommon.instance.unlockAll)
		{
			_locked = false;
		}
		else
		{
			// Modes not listed keep the current _locked, which is false unless set earlier;
			// THREE_SHOTS is always unlocked.
			switch (_mode)
			{
			case LoadManager.GAME_MODE.MOVING_BASKETS:
				_locked = !(SaveLoadManager.instance.UnlockedGameMode(LoadManager.GAME_MODE.MOVING_BASKETS.ToString()) || onlineEventMode == LoadManager.GAME_MODE.MOVING_BASKETS);
				break;
			case LoadManager.GAME_MODE.ONE_SHOT:
				_locked = !(SaveLoadManager.instance.UnlockedGameMode(LoadManager.GAME_MODE.ONE_SHOT.ToString()) || onlineEventMode == LoadManager.GAME_MODE.ONE_SHOT);
				break;
			case LoadManager.GAME_MODE.THREE_POINT:
				_locked = !(SaveLoadManager.instance.UnlockedGameMode(LoadManager.GAME_MODE.THREE_POINT.ToString()) || onlineEventMode == LoadManager.GAME_MODE.THREE_POINT);
				break;
			case LoadManager.GAME_MODE.THREE_SHOTS:
				_locked = false;
				break;
			}
		}
		// _locked is written directly, bypassing Locked, so the Lock object is only hidden here
		// and never shown.
		if (!_locked)
		{
			Lock.SetActive(false);
		}
	}

	public void UpdateHighScore(int score)
	{
		HighScore_label.text = score.ToString();
	}

	public void Hide()
	{
		base.Hide(_gameObject);
	}

	public void Show()
	{
		base.Show(_gameObject);
	}
}
