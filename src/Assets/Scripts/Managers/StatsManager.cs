/*
 * Holds the local player's match score, currency and clutch-point tallies in a lazily created
 * singleton component. It also mirrors the opponent's score and earned clutch points as they
 * arrive through RPCHandler events. Setting score or earnedClutchScore sends a buffered RPC with
 * the new total to the other players, and the clutch setter also reports the change to
 * MissionEventDispatcher. AddScore and AddCurrency report the added amount to the dispatcher
 * first. Awake registers the opponent handlers; OnDestroy removes them and clears the singleton,
 * so a later access builds a fresh object.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    private static StatsManager _instance = null;
    /// <summary>
    /// Lazily creates a GameObject carrying this component on first access; AddComponent runs
    /// Awake, which assigns _instance and subscribes to the RPC events.
    /// </summary>
    public static StatsManager instance
    {
	    get
	    {
		    if (_instance == null)
		    {
			    _instance = new GameObject("StatsManager").AddComponent<StatsManager>();
		    }

		    return _instance;
	    }
    }

    /// <summary>
    /// The players currently stored currency
    /// </summary>
    /// <value>
    /// The amount of currency.
    /// </value>
    private int _currency;
    public int currency
    {
		get { return _currency; }
		private set { _currency = value; }
    }
    
    
    /// <summary>
    /// The current score value for the match
    /// </summary>
    /// <value>
    /// The total game's score value.
    /// </value>
    private int _score;
    public int score
    {
	    get { return _score; }
	    // Private, so changes from outside go through AddScore, which reaches both
	    // MissionEventDispatcher and this setter's RPC.
	    private set 
        { 
            _score = value; 
            // Sends the full running total, not the increment, so the receiving handler just
            // overwrites its copy, as UpdateOpponentsScore does.
            RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateOpponentsScore, _score);
        }
    }
    
    /// <summary>
    /// The potential clutch points earned the match if it's won
    /// </summary>
    private int _clutchScore;
    public int clutchScore 
    { 
        get { return _clutchScore; }
        set { _clutchScore = value; }
    }

    private int _earnedClutchScore;
    /// <summary>
    /// The amount the clutch meter has increased based on hoops made
    /// </summary>
    /// <value>
    /// The earned clutch score.
    /// </value>
    public int earnedClutchScore
    {
        get { return _earnedClutchScore; }
        set 
        { 
            // Difference from the old value: going from 30 to 45 reports 15, and a lower value
            // reports a negative increment.
            int increment = value - _earnedClutchScore;
            _earnedClutchScore = value;
            RPCHandler.RPCOthersBuffered(RPCHandler.RemoteCalls.UpdateOpponentsClutchPoints, _earnedClutchScore);
            MissionEventDispatcher.instance.OnIncrementPoints(this.gameObject, increment);
	    }
    }
    
    public int earnedTotalScore
    {
        // Counts earned clutch points, not the potential _clutchScore; score 120 with earned
        // clutch 30 gives 150.
        get { return _earnedClutchScore + _score; }
    }
    
    
    private int _opponentsScore;
    public int opponentsScore
    {
        get { return _opponentsScore; }
    }
    
    private int _opponentsEarnedClutchScore;
    public int opponentsEarnedClutchScore
    {
        get { return _opponentsEarnedClutchScore; }
    }
    
    public int opponentsEarnedTotalScore
    {
        get { return _opponentsScore + _opponentsEarnedClutchScore; }
    }
    
    bool _overrideWin;
    public bool overrideWin
    {
        get { return _overrideWin; }
        set { _overrideWin = value; }
    }
    
    private bool _clutchEarned;
    public bool clutchEarned
    {
        get { return _clutchEarned; }
        set { _clutchEarned = value; }
    }

    private bool _extraClutchTaken = false;
    public bool extraClutchTaken
    {
        get { return _extraClutchTaken; }
        set { _extraClutchTaken = value; }
    }

    void Awake()
    {
        _instance = this;
        Reset();
        // Removing this instance's handlers before adding them keeps each one subscribed at most
        // once.
        RPCHandler.UpdateOpponentsScoreEvent -= UpdateOpponentsScore;
        RPCHandler.UpdateOpponentsClutchPointsEvent -= UpdateOpponentsEarnedClutchScore;
        RPCHandler.UpdateOpponentsFireStateEvent -= UpdateOpponentsFireState;
        RPCHandler.UpdateOpponentsScoreEvent += UpdateOpponentsScore;
        RPCHandler.UpdateOpponentsClutchPointsEvent += UpdateOpponentsEarnedClutchScore;
        RPCHandler.UpdateOpponentsFireStateEvent += UpdateOpponentsFireState;
    }
    
    /// <summary>
    /// Writes the backing fields directly, so no RPC or mission event fires; _overrideWin is left
    /// as it is.
    /// </summary>
    public void Reset()
    {
        _score = 0;
        _currency = 0;
        _clutchScore = 0;
    
        _opponentsScore = 0;
        _opponentsEarnedClutchScore = 0;
    
        _earnedClutchScore = 0;
    
        _clutchEarned = false;

        _extraClutchTaken = false;
    }

    public void OnDestroy()
    {
        RPCHandler.UpdateOpponentsScoreEvent -= UpdateOpponentsScore;
        RPCHandler.UpdateOpponentsClutchPointsEvent -= UpdateOpponentsEarnedClutchScore;
        RPCHandler.UpdateOpponentsFireStateEvent -= UpdateOpponentsFireState;

        _instance = null;
    }
    
    public void AddScore(int addedScore)
    {
        // The dispatcher hears of the points before score changes and before the setter's RPC goes
        // out.
        MissionEventDispatcher.instance.OnIncrementPoints(this.gameObject, addedScore);
        score += addedScore;
    }
    
    public void AddCurrency(int addedCurrency)
    {
        MissionEventDispatcher.instance.OnIncrementCurrency(this.gameObject, addedCurrency);
        // The currency setter sends nothing over the network, unlike score.
        currency += addedCurrency;
    }
    
    private void UpdateOpponentsScore(int scoreVal)
    {
        _opponentsScore = scoreVal;
        // The HUD shows the opponent's plain score, not opponentsEarnedTotalScore.
        HUD3D.instance.SetOpponentScore(_opponentsScore.ToString());
    }
    
    private void UpdateOpponentsEarnedClutchScore(int clutchVal)
    {
        _opponentsEarnedClutchScore = clutchVal;
    }
    
    private void UpdateOpponentsFireState(Basketball.BALL_STATE state)
    {
        // Fire state is passed straight to the HUD and is not stored here.
        HUD3D.instance.UpdateOpponentBallState(state);
    }
}
