/*
 * Holds the app-wide game state in a single component that is created on first access and kept
 * across scene loads. Assigning gameState records the old value as previousState, so each state
 * change keeps a one-step history. Each frame, Update turns an Escape key press into the front
 * end's return action or the game's back handling, depending on the current state.
 */
using UnityEngine;

public class GameStateManager : MonoBehaviour
{
	public enum GAME_STATE
	{
		LOAD = 0,
		FE = 1,
		GAME = 2,
		PAUSE = 3,
		GAME_OVER = 4,
		TUTORIAL = 5,
		CLUTCH = 6
	};
	
	/// <summary>
	/// Local member data
	/// </summary>
	private static GameStateManager _instance = null;
    private GAME_STATE _currentState;
    private GAME_STATE _previousState;
	
	
	public static GameStateManager instance
	{
		get
		{
			// The first access creates a hidden GameObject to host the component; Awake then runs
			// on it and marks it persistent.
			if(_instance == null)
			{
				// Instantiate the singleton
				_instance  = new GameObject("GameStateManager").AddComponent<GameStateManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
	
	public GAME_STATE gameState
	{
        get { return _currentState; }
        // The outgoing state is saved before the overwrite. Assigning the same state twice
        // therefore leaves previousState equal to gameState.
        set { _previousState = _currentState; _currentState = value; }
	}

    public GAME_STATE previousState
    {
        get { return _previousState; }
        set { _previousState = value; }
    }

	public void Awake()
	{
		DontDestroyOnLoad(this);				
		// HideAndDontSave hides the object from the hierarchy and keeps it out of saved scenes.
		gameObject.hideFlags = HideFlags.HideAndDontSave;
	}
	
	public void OnApplicationQuit()
	{
		Destroy(gameObject);
	}
	
	void OnDestroy()
	{
		// Clearing the static reference lets the next instance access build a new manager.
		_instance = null;
	}
	
	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			switch (_currentState)
			{
				case GAME_STATE.FE:
				{
					UIFE.instance.OnClick_Return();
					break;
				}
				case GAME_STATE.GAME:
				case GAME_STATE.PAUSE:
				{
					// Back presses are ignored during online play.
					if (!GameEngine.IsOnline)
					{
						UIGame.instance.HandleBackButtonPressed(_currentState == GAME_STATE.PAUSE);
					}
					break;
				}	
			}
		}
	}
}
