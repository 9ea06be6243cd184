/*
 * Runs the in-match screen of a basketball game: the pause, resume, restart, main menu and shop
 * buttons, the countdown, the settings sliders and the end of a match. At game over the work
 * splits by mode. In an online match the player waits behind the countdown panel until the
 * end-game RPC arrives, then both scores are tallied side by side before the reward and rematch
 * view. A three-point game first shows its own panel, and any other game goes straight to the
 * results and any completed missions. Every finished game, including one cut short by a
 * disconnect, ends in HandleStatTotals, which saves the high score, the totals and the missions.
 * _gameInProgress runs from StartCountdown to GameOver, so GameOver acts only once, and it also
 * tells a disconnect during play from one that comes later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Photon;

public class UIGame : HoopsUIGame 
{
	#region PUBLIC_MEMBERS

	/// <summary>
	/// Sets the tally flags and counters to their starting values; scene references and event
	/// hookups are made in Awake and Start, not here.
	/// </summary>
	public UIGame()
	{
		isFastTally = false;
		isTallyingScore = false;
		_scoreTallyFinishedCount = 0;
		_missionRewardsTotal = 0;
		
    }
	
	#endregion

	#region PRIVATE_MEMBERS 
	
	/// <summary>
	/// Holds the live screen from Awake until OnDestroy sets it back to null, so a read outside
	/// that span returns null.
	/// </summary>
	private static UIGame _instance = null;

    private bool isFastTally;
    private bool isTallyingScore;
    /// <summary>
    /// Counts how many of the two score tallies (local and opponent) have reported back through
    /// OnTallyFinished; ShowOnlineGameEnd sets it to 0 before starting them.
    /// </summary>
    private int _scoreTallyFinishedCount;
    /// <summary>
    /// Running sum of the mission rewards claimed in one pass of CompletedMissionsCoroutine; that
    /// coroutine sets it to 0 and DisplayReward adds to it.
    /// </summary>
    private int _missionRewardsTotal;

    /// <summary>
    /// Cached in Awake so that EnableNetworkEvents can switch the local player's RPC flag; it is
    /// null-checked before use.
    /// </summary>
    private AccessoryCustomizer _customizer = null;
    private Vector3[] powerUpPositions;

    /// <summary>
    /// True from StartCountdown until GameOver. It keeps GameOver from running twice for one match
    /// and tells OnDisconnectedFromOnline whether the link dropped mid-match.
    /// </summary>
    private bool _gameInProgress = false;

    /// <summary>
    /// Source of shot-made events that are passed on to the HUD. OnMainMenuHelper and OnShop
    /// unsubscribe and then null it, so OnDestroy does not unsubscribe a second time.
    /// </summary>
    private MissionEventDispatcher _eventDispatcher = null;

	#endregion
	
	public static UIGame instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Hooks the shot-made handler after Awake has run and then starts the coroutine setup. The
    /// subscription is undone in OnDestroy, OnMainMenuHelper or OnShop, whichever runs first.
    /// </summary>
    public override void Start()
    {
        base.Start();

        _eventDispatcher = MissionEventDispatcher.instance;
        _eventDispatcher.ShotTypeMade += Handle_eventDispatcherShotTypeMade;

        StartCoroutine(YieldStart());
    }

    /// <summary>
    /// Waits for the base setup coroutine to finish before filling the mission rows. Row 0 shows
    /// the hard mission, row 1 the medium one and row 2 the easy one, the same order that
    /// Show_CompletedMissions and CompletedMissionsCoroutine use.
    /// </summary>
    protected override IEnumerator YieldStart()
    {
        yield return StartCoroutine(base.YieldStart());

        MissionManager missionManager = MissionManager.instance;

        Mission0.text = missionManager.currentHardMission.description;
        Mission0.rewardCurrency = missionManager.currentHardMission.rewardValue;

        Mission1.text = missionManager.currentMediumMission.description;
        Mission1.rewardCurrency = missionManager.currentMediumMission.rewardValue;

        Mission2.text = missionManager.currentEasyMission.description;
        Mission2.rewardCurrency = missionManager.currentEasyMission.rewardValue;

        // Runs last so the HUD reset and the unpausing of time happen only once the setup is
        // complete.
        GameRestarted();
    }

	/// <summary>
	/// Publishes the static instance and attaches the network handlers before any Start runs.
	/// </summary>
	void Awake()
    {
		_instance = this;
		_customizer = AccessoryCustomizer.instance;
		// Removes the handlers first and then adds them, so each handler ends up attached exactly
		// once even if it was already attached; removing a delegate that is not attached has no
		// effect in C#. Both calls also set the RPC flag, and the final state is enabled.
		EnableNetworkEvents(false, false);
		EnableNetworkEvents(true, false);

		// The disconnect handlers set this flag when they settle a match, so it is cleared for the
		// new screen.
		StatsManager.instance.overrideWin = false;
		// The opponent counts as present only while a network connection exists;
		// OnDisconnectedFromOnline clears this.
		_opponentAvailable = NetworkManager.CONNECTIONS > 0;
    }

	/// <summary>
	/// The network events are static and outlive this object, so they are detached here to stop
	/// callbacks into a destroyed screen. The static instance is then cleared.
	/// </summary>
	void OnDestroy()
	{
		// do not call event if we destroying
		EnableNetworkEvents(false, true);
		if (_eventDispatcher != null)
		{
			_eventDispatcher.ShotTypeMade -= Handle_eventDispatcherShotTypeMade;	// the tutorial's end leaves without OnMainMenuHelper
		}

		_instance = null;
	}

	/// <summary>
	/// Adds or removes both network handlers together so they stay paired. The RPC flag on the
	/// local player's data follows isEnabled each time, but only once the customizer has been
	/// cached.
	/// </summary>
	void EnableNetworkEvents(bool isEnabled, bool isDestroy)
	{
		if(isEnabled)
		{
			RPCHandler.ShowEndGameEvent += ShowOnlineGameEnd;
			NetworkManager.OnDisconnectedEvent += OnDisconnectedFromOnline;
		}
		else
		{
			RPCHandler.ShowEndGameEvent -= ShowOnlineGameEnd;
			NetworkManager.OnDisconnectedEvent -= OnDisconnectedFromOnline;
		}

		// This player data is destroyed before the others, so set the flag for it last
		if (_customizer != null)
			_customizer.playerData.EnableRPC(isEnabled);
	}

	/// <summary>
	/// Runs when the online link drops. It first hides the countdown and detaches the events so
	/// that no end-game RPC can arrive afterwards. If the local player is still inGame (set by
	/// Show_Countdown and cleared by ShowOnlineGameEnd), a running match is settled by
	/// HandleInGameDisconnect and a match that is not running gets the rematch message. If inGame
	/// is false, the results are already on screen, so the opponent is only marked as having left
	/// and the rematch button is hidden. The connection is closed at the end on every path.
	/// </summary>
	void OnDisconnectedFromOnline(NetworkManager.DisconnectCode code)
	{
        Hide_Countdown();
        EnableNetworkEvents(false, false);
        _opponentAvailable = false;
        
        OnlinePlayerData playerData = AccessoryCustomizer.instance.playerData;
        if(playerData.inGame)
        {
            if(_gameInProgress)
            {
                HandleInGameDisconnect(code);
            }
            else
            {
                // assume it is because opponent rematch'd and local player went to main menu
                _onlinePlayerDisconnectedDescription.text = ONLINE_OPPONENT_DISCONNECTED_REMATCH;
            }
            
            AccessoryCustomizer.instance.opponentData.UpdateP2PState();

            Show(_goOnlinePlayerDisconnected);
        }
        else
        {
            AccessoryCustomizer.instance.opponentData.UpdateP2PState(OnlinePlayerData.P2P_STATUS.LEFT_MATCH);
			Hide(_goOnlineRematchButton);
        }
       
        NetworkManager.Disconnect();
	}

    /// <summary>
    /// Works out who dropped from the disconnect code and the local player's role. For the host,
    /// the two server codes mean the local side lost its link, and for a client the two client
    /// codes do. Any other code counts as the opponent leaving. For example, a client that receives
    /// Code_ServerDisconnected is treated as having been left by the opponent and is awarded the
    /// win.
    /// </summary>
    void HandleInGameDisconnect(NetworkManager.DisconnectCode code)
    {
        // gather some data
        OnlinePlayerData playerData = AccessoryCustomizer.instance.playerData;
        if (playerData.isHost)
        {
            if (code == NetworkManager.DisconnectCode.Code_ServerDisconnected ||
                code == NetworkManager.DisconnectCode.Code_ServerLostConnection)
            {
                HandleLocalPlayerDisconnectInGame();
            }
            else
            {
                HandleOpponentDisconnectInGame();
            }
        }
        else
        {
            if (code == NetworkManager.DisconnectCode.Code_ClientDisconnected ||
                code == NetworkManager.DisconnectCode.Code_ClientLostConnection)
            {
                HandleLocalPlayerDisconnectInGame();
            }
            else
            {
                HandleOpponentDisconnectInGame();
            }
        }
    }

    /// <summary>
    /// Counts a local drop as a loss: it adds one loss and one disconnect, resets the win streak to
    /// zero and saves the player data. Only the currency earned during play is passed to
    /// HandleStatTotals, with no match reward on top.
    /// </summary>
    OnlinePlayerData.P2P_STATUS HandleLocalPlayerDisconnectInGame()
    {
        _onlinePlayerDisconnectedDescription.text = ONLINE_PLAYER_DISCONNECTED_DEFAULT;

        StatsManager smanager = StatsManager.instance;
        smanager.overrideWin = true;
        Game.instance.WaitForBalls();

        OnlinePlayerData playerData = AccessoryCustomizer.instance.playerData;
        playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.DISCONNECTED;
        playerData.losses += 1;
        ++playerData.disconnects;
        playerData.winStreak = 0;
        playerData.UpdateSaveManager();

        int highscore = 0;
        HandleStatTotals(smanager.currency, smanager.earnedTotalScore, out highscore);

        return AccessoryCustomizer.instance.opponentData.p2pStatus;
    }

    /// <summary>
    /// Counts an opponent drop as a win for the local player. The match reward (475 if the key is
    /// unset) is added to the currency earned in play, just as ShowOnlineGameEnd does for a win
    /// that is played out.
    /// </summary>
    OnlinePlayerData.P2P_STATUS HandleOpponentDisconnectInGame()
    {
        _onlinePlayerDisconnectedDescription.text = ONLINE_OPPONENT_DISCONNECTED_DEFAULT;

        StatsManager smanager = StatsManager.instance;
        smanager.overrideWin = true;
        Game.instance.WaitForBalls();

        OnlinePlayerData playerData = AccessoryCustomizer.instance.playerData;
        playerData.wins += 1;
        playerData.winStreak += 1;
        playerData.UpdateSaveManager();

        int highscore = 0;
        HandleStatTotals(smanager.currency + PlayerPrefs.GetInt(GameEngine.ONLINE_VS_REWARD_KEY, 475), smanager.earnedTotalScore, out highscore);

        return OnlinePlayerData.P2P_STATUS.DISCONNECTED;
    }

    /// <summary>
    /// Marks the local player as inGame only in online play. OnDisconnectedFromOnline reads this
    /// flag to tell a drop during the match from one after the results.
    /// </summary>
    public void Show_Countdown()
    {
        AccessoryCustomizer.instance.playerData.inGame = GameEngine.IsOnline;
        Show_CountdownHelper();
    }

    public void Hide_Countdown()
    {
        Hide_CountdownHelper();
    }
    
    /// <summary>
    /// Starts the match and, when online, charges the entry cost. For a rematch the bonus is
    /// credited first, so with the default keys a rematch costs a net 250 - 25 = 225 and a new
    /// match costs 250. The status then moves to CONNECTED, so REMATCH only comes back through
    /// PlayAgain.
    /// </summary>
    public void StartCountdown()
    {
        _gameInProgress = true;

        if (GameEngine.IsOnline)
        {
            // update currency
            SaveLoadManager slManager = SaveLoadManager.instance;
            OnlinePlayerData playerData = AccessoryCustomizer.instance.playerData;

            if(playerData.p2pStatus == OnlinePlayerData.P2P_STATUS.REMATCH)
            {
                slManager.currency += PlayerPrefs.GetInt(GameEngine.ONLINE_REMATCH_BONUS_KEY, 25);
            }

            playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.CONNECTED;
            slManager.currency -= PlayerPrefs.GetInt(GameEngine.ONLINE_VS_COST_KEY, 250);
        }

        StartCountdownHelper();
    }
    
    /// <summary>
    /// Ends the match only once, because _gameInProgress is checked and cleared first. Online, the
    /// player waits behind the countdown panel while the result is reported, by RPC from a client
    /// or directly on the host, and the results then arrive through ShowOnlineGameEnd. Online with
    /// no connection left, this method shows nothing more.
    /// </summary>
    public void GameOver() // message from GameAssets
    {
        if (_gameInProgress)
        {
            _gameInProgress = false;
            GameAssets.instance.EndGame();
            ShowHUD(false);

            if (GameEngine.IsOnline)
            {
                if (NetworkManager.CONNECTIONS > 0)
                {
                    Show_Countdown();

                    if (!NetworkManager.IS_SERVER)
                        RPCHandler.RPCServer(RPCHandler.RemoteCalls.PlayerFinishedGame);
                    else
                        NetworkManager.instance.OnPlayerFinishedGame();
                }
            }
            else if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT)
            {
                HandleGameOverThreePoint();
            }
            else
            {
                HandleGameOver();
            }
        }
    }

    /// <summary>
    /// Saves one finished game. It raises the mission count of games played, compares the score
    /// with the stored best for the current mode and type, adds currency and score to the overall
    /// and per-mode totals, stores the current missions, then saves everything and reports
    /// achievements. Example: with a stored best of 900, a score of 1200 is saved and returned,
    /// while a score of 800 returns 900 unchanged.
    /// </summary>
    void HandleStatTotals(int currency, int score, out int highscore)
    {
        SaveLoadManager slManager = SaveLoadManager.instance;

        _eventDispatcher.OnGamePlayed(this.gameObject, 1);

		LoadManager loadMgr = LoadManager.instance;		
        LoadManager.GAME_MODE gameMode = loadMgr.myGameMode;
		GameTypeWidget.GAME_TYPE gameType = loadMgr.myGameTypeDetail;
        highscore = slManager.GetHighScoreFromTypeAndMode(gameMode, gameType);

        if (score > highscore)
        {
            highscore = score;

            if (gameMode == LoadManager.GAME_MODE.THREE_POINT)
            {
                slManager.SetHighScoreFromTypeAndMode(score, gameMode, GameTypeWidget.GAME_TYPE.PRO_MODE); // We have just one entry for the 3-point challenge
            }
			else
			{
                slManager.SetHighScoreFromTypeAndMode(score, gameMode, gameType);
            }
        }

        // Format N0 adds group separators, so the width of the label depends on the text;
        // RePositionHighScore has to run after the text is set.
        GameOver_HighScore.text = highscore.ToString("N0");
        RePositionHighScore();

        MissionManager mManager = MissionManager.instance;

        slManager.currency += currency;
        slManager.totalScore += score;
        slManager.IncrementTotalScoreInMode(gameMode, score);
        slManager.gamesPlayed++;
        slManager.IncrementGamesPlayedInMode(gameMode, 1);
        slManager.totalCurrency += currency;
        slManager.IncrementTotalCurrencyInMode(gameMode, currency);
        // Missions are stored in easy, medium, hard order, the reverse of the order of the rows on
        // screen.
        slManager.SetCurrentMissions(new MissionData[] { mManager.currentEasyMission, mManager.currentMediumMission, mManager.currentHardMission });

        // One save is made after every increment so that all the totals for the game are stored
        // together.
        slManager.SaveData();

        AchievementManager.instance.ExternalReportDirtyAchievementProgress();

		//Debug Analytics
		Analytics.SetCustomMetric(Analytics.METRIC.POINTS, score.ToString());
		Analytics.SetCustomMetric(Analytics.METRIC.CURRENCY, currency.ToString());
		// The slider values, which run from 0 to 1, are sent as whole percents; for example 0.37
		// becomes 37.
		Analytics.SetCustomMetric(Analytics.METRIC.SENSITIVITY, Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey) * 100).ToString());
		Analytics.SetCustomMetric(Analytics.METRIC.TURN_SPEED, Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey) * 100).ToString());
    }

	/// <summary>
	/// Shows the online results once the end-game RPC arrives. It clears inGame first, so a later
	/// disconnect is not handled as a drop mid-match. It then settles the win, loss or tie for both
	/// players, saves the stats with the reward and starts the two score tallies. When both tallies
	/// finish, OnTallyFinished moves on to HandleOnlineGameOver.
	/// </summary>
	void ShowOnlineGameEnd()
    {
        Hide_Countdown();

        AccessoryCustomizer.instance.playerData.inGame = false;
        AccessoryCustomizer customizer = AccessoryCustomizer.instance;
        OnlinePlayerData playerData = customizer.playerData;
        
        // start tally display
        _gameOverTitleLabel.text = string.Format(ONLINE_RESULTS_TALLY_STRING);
        Show(_goGameOverVs);
        Hide(_goGameOverRewardInfo);
		Hide(_goOnlineRematchButton);
        Hide(_goOnlineLeaveButton);
		
        // Reset before the tallies start, because OnTallyFinished has to count exactly two calls
        // for this match.
        _scoreTallyFinishedCount = 0;

        StatsManager smanager = StatsManager.instance;
        int myScore = smanager.earnedTotalScore;
        int opponentScore = smanager.opponentsEarnedTotalScore;
        int reward = smanager.currency;

        // With the default keys, a win adds 475 to the currency earned in play, a tie adds back
        // 250 - 25 = 225 (the net cost of a rematch) and a loss adds nothing. Only the local
        // player's record is saved here; the opponent's counts change only in memory.
        if (myScore > opponentScore)
        {
            playerData.wins += 1;
            playerData.winStreak += 1;
            reward += PlayerPrefs.GetInt(GameEngine.ONLINE_VS_REWARD_KEY, 475);
            customizer.opponentData.losses += 1;
        }
        else if (opponentScore > myScore)
        {
            playerData.losses += 1;
            playerData.winStreak = 0;
            customizer.opponentData.wins += 1;
        }
        else
        {
            playerData.ties += 1;
            playerData.winStreak = 0;
            reward += PlayerPrefs.GetInt(GameEngine.ONLINE_VS_COST_KEY, 250) - PlayerPrefs.GetInt(GameEngine.ONLINE_REMATCH_BONUS_KEY, 25);
            customizer.opponentData.ties += 1;
        }
        playerData.UpdateSaveManager();

        _p2pStatus.UpdateP2PStatus(customizer.opponentData.p2pStatus);
        _p2pStatus.HideAllStatusWidgets();
        _p2pStatus.ShowStatus(false);
        
        int highscore = 0;

        // set up local info
        _localPlayerInfo.SetPlayerData(playerData);
        _localPlayerInfo.ZeroScores();
        _localPlayerInfo.ShowStats(false);
        _localPlayerInfo.ShowInfo(true);
        _localPlayerInfo.ShowScores(true);
        
        // set up opponent info
        _opponentPlayerInfo.SetPlayerData(customizer.opponentData);
        _opponentPlayerInfo.ZeroScores();
        _opponentPlayerInfo.ShowStats(false);
        _opponentPlayerInfo.ShowInfo(true);
        _opponentPlayerInfo.ShowScores(true);
        _opponentPlayerInfo.Show();

        // show yourself
        Show(_goGameOverOnlineResults);

        // Stats are saved before the tallies run, so the values that are saved do not depend on
        // the animation.
        HandleStatTotals(reward, myScore, out highscore);

        if (SaveLoadManager.instance.onlineWins == 0 && SaveLoadManager.instance.onlineLosses == 0 && SaveLoadManager.instance.onlineTies == 0)
        {
            Analytics.Restart();

            //Debug Analytics
            bool firstTime = true;
            Analytics.SetCustomDimension(Analytics.DIMENSION.FIRST_TIME, firstTime.ToString());
        }

        Analytics.SetCustomDimension(Analytics.DIMENSION.MODE, LoadManager.instance.myGameMode.ToString());
        Analytics.SetCustomDimension(Analytics.DIMENSION.MODE_DETAIL, LoadManager.instance.myGameTypeDetail.ToString());
        Analytics.SetCustomDimension(Analytics.DIMENSION.ENVIRONMENT, LoadManager.instance.myEnvironment.ToString());
        Analytics.SetCustomDimension(Analytics.DIMENSION.GAMES_PLAYED, SaveLoadManager.instance.gamesPlayed.ToString());
        Analytics.TrackEvent("Game Over", "Complete", "Online");

        // Both tallies use OnTallyFinished as their completion callback, so the order in which
        // they finish does not matter.
        _localPlayerInfo.TallyScores(smanager.score, smanager.earnedClutchScore, OnTallyFinished);
        _opponentPlayerInfo.TallyScores(smanager.opponentsScore, smanager.opponentsEarnedClutchScore, OnTallyFinished);
        
        Analytics.TrackView("Game Over Online - " + NetworkManager.SERVER_TYPE.ToString());
    }

    /// <summary>
    /// Waits for both callbacks: the first brings the count to 1, and the second brings it to 2 and
    /// starts the closing coroutine. Any further call would start that coroutine again.
    /// </summary>
    void OnTallyFinished()
    {
        _scoreTallyFinishedCount++;
        if (_scoreTallyFinishedCount > 1)
        {
            StartCoroutine(OnlineTallyFinished());
        }
    }

    /// <summary>
    /// Keeps the final tallied scores on screen for two seconds of scaled time before switching to
    /// the reward view.
    /// </summary>
    IEnumerator OnlineTallyFinished()
    {
        yield return new WaitForSeconds(2.0f);
        HandleOnlineGameOver();
    }

    /// <summary>
    /// Clears the three-point panel, the HUD, the score label and the selected power-up ball, and
    /// unpauses time, for a match that is about to start.
    /// </summary>
    void GameRestarted()
    {
        ResetGameOverThreePoint();
        
        HUD3D.instance.GameRestarted();
        GameOver_Score.text = "0";

        UIPowerup.instance.powerUpBall = Basketball.BALL_TYPE.REGULAR;

        TimeScaling.PauseTime(false);
    }

    /// <summary>
    /// Hides every menu layer and shows the HUD for play, leaving the power-up controls shown.
    /// </summary>
    void GameStarted()
    {
        Hide(_goPause);
        Hide(_goSettings);
        Hide(_goGameOver);
        Hide(_goTitleBar);
        Hide_Missions();

        UIPowerup.instance.Show_Powerups(false);

        ShowHUD(true);
    }


    /// <summary>
    /// From the game-over state it marks the player as asking for a rematch, which StartCountdown
    /// later rewards with the bonus, and restarts. From the pause state it asks for confirmation
    /// first. In any other state it does nothing.
    /// </summary>
    public void PlayAgain()
    {
        switch (GameStateManager.instance.gameState)
        {
            case GameStateManager.GAME_STATE.GAME_OVER:
                AccessoryCustomizer.instance.playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.REMATCH;
                OnRestart();
                RatingsDialog(false);
            break;

            case GameStateManager.GAME_STATE.PAUSE:
                SFXManager.instance.Select();
                Show_AreYouSureRestart();
            break;
        }
    }

    void GamePaused()
    {
        TimeScaling.PauseTime(true);
    }

    // BUTTONS
    public void OnPause()
    {
        SFXManager.instance.Select();
        GameStateManager.instance.gameState = GameStateManager.GAME_STATE.PAUSE; // Update State
        Show_Pause();
        ShowHUDImmediate(false);
        UIPowerup.instance.Hide_Powerups();

        instance.Show_TitleBar(true);

        GameAssets.instance.PauseGame(UICamera.currentTouchID);
    }

    public void OnMainMenu()
    {
        SFXManager.instance.Select();
        UIPowerup.instance.Hide_PowerupSelection();
        OnMainMenuHelper(true);
    }

    /// <summary>
    /// Leaves the match. It sets LEFT_MATCH, detaches the events and disconnects before anything
    /// else, so that no network callback reaches a screen being taken down. When hideAYS_menu is
    /// false, only the network, event and tally cleanup runs; the game is not exited and the front
    /// end is not loaded.
    /// </summary>
    public void OnMainMenuHelper(bool hideAYS_menu)
    {
        AccessoryCustomizer.instance.playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.LEFT_MATCH;
        EnableNetworkEvents(false, false);
        NetworkManager.Disconnect();

        if (_eventDispatcher != null)
        {
            _eventDispatcher.ShotTypeMade -= Handle_eventDispatcherShotTypeMade;
            _eventDispatcher = null;
        }

        if (hideAYS_menu)
        {
            TimeScaling.PauseTime(false);
            GameAssets.instance.ExitGame();
            Hide_AreYouSureMainMenu();
            GameEngine.instance.LoadFE(UIFE.SCREEN.MAIN_MENU);
        }

        GameOver_StopAllTweens();
        // StopCoroutine with a string stops only coroutines that were started with the same string
        // name.
        StopCoroutine("StartCurrencyTally");
        StopCoroutine("CycleRewards");
        StopCoroutine("StartScoreTally");
    }

    /// <summary>
    /// Goes to the shop. Unlike OnMainMenuHelper, it does not touch the network events or the
    /// connection.
    /// </summary>
    public void OnShop()
    {
        if (_eventDispatcher != null)
        {
            _eventDispatcher.ShotTypeMade -= Handle_eventDispatcherShotTypeMade;
            _eventDispatcher = null;
        }

        Hide_AreYouSureShop();
        SFXManager.instance.Select();
        TimeScaling.PauseTime(false);
        GameAssets.instance.ExitGame();
        GameOver_StopAllTweens();
        GameEngine.instance.LoadFE(UIFE.SCREEN.SHOP);
        UIPowerup.instance.Hide_ConfirmPowerupUnlock();
        UIPowerup.instance.HidePowerupScreen();
    }

    /// <summary>
    /// An ad is shown only offline, only when the interstitial flag is 1, and only after games
    /// whose count is not a multiple of RATE_GAME_NUMGAMES. For example, with a value of 5, games 1
    /// to 4 and 6 to 9 show the ad, while games 5 and 10 do not. The modulo is evaluated only when
    /// the first two tests pass.
    /// </summary>
    public void OnRestart()
    {
        int showInterstitialGameOver = PlayerPrefs.GetInt(GameEngine.ENABLE_ALT_GAMEOVER_INTERSTITIAL);
        if (showInterstitialGameOver == 1 && !GameEngine.IsOnline && SaveLoadManager.instance.gamesPlayed % PlayerPrefs.GetInt(GameEngine.RATE_GAME_NUMGAMES) != 0)
        {
            GameOver_ShowAd();
        }
        
        Hide_Pause();
        Hide_GameOver();
        Hide(_goGameOverOnlineResults);
        Hide_AreYouSureRestart();

        SFXManager.instance.Select();

        UIPowerup.instance.UpdateQuantities();

        EnvironmentFader.instance.ResetFades();

        LoadManager.instance.RestartGame();
    }

    /// <summary>
    /// Returns to CLUTCH if the pause started from a clutch shot and to GAME otherwise. The
    /// power-up controls come back only outside clutch play.
    /// </summary>
    public void OnResume()
    {
        SFXManager.instance.Return();
        TimeScaling.PauseTime(false);

        GameStateManager gsManager = GameStateManager.instance;
        gsManager.gameState = (gsManager.previousState == GameStateManager.GAME_STATE.CLUTCH) ? // Update State
                               GameStateManager.GAME_STATE.CLUTCH : GameStateManager.GAME_STATE.GAME;

        Hide_Pause();
        Hide_GameOver();
        Hide_Missions();

        ShowHUDImmediate(true);

        if (gsManager.gameState != GameStateManager.GAME_STATE.CLUTCH)
        {
            UIPowerup.instance.Show_Powerups(false);
        }

        GameAssets.instance.ResumeGame();
    }

	// Buttons
	public void OnClick_Facebook()
	{
		SFXManager.instance.Select();
		AccessoryCustomizer.instance.playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.POSTING_FACEBOOK;
		Facebook.ShowWindow();
	}

	/// <summary>
	/// Posts the share message together with a fixed link and picture.
	/// </summary>
	public void FacebookWallPost()
	{
		Facebook.PostToWall("Get your game on!", GetSocialMessage(),
								"http://www.studio.example/allstarbasketball/asb_redirect.php",
								GetSocialPicUrl());
	}

    String GetSocialPicUrl()
	{
        return "http://www.studio.example/allstarbasketball/facebook/images/allstarbasketball_share.jpg";
    }

    /// <summary>
    /// Builds the share text. The game type adds a length prefix such as "10 Balls " or "60s ", and
    /// three-point games drop it. Online, the text names the opponent only on a strict win, so a
    /// tie gets the generic line. Offline, &gt;= is used so that a score that HandleStatTotals has
    /// just saved as the best still counts as a new high score.
    /// </summary>
    String GetSocialMessage ()
	{
        String timeMessage = string.Empty;

		switch (LoadManager.instance.myGameTypeDetail)
		{
			case GameTypeWidget.GAME_TYPE.BALL_5:
				timeMessage = "5 Balls ";
				break;

			case GameTypeWidget.GAME_TYPE.BALL_10:
				timeMessage = "10 Balls ";
				break;

			case GameTypeWidget.GAME_TYPE.BALL_20:
				timeMessage = "20 Balls ";
				break;

			case GameTypeWidget.GAME_TYPE.TIME_030:
				timeMessage = "30s ";
				break;

			case GameTypeWidget.GAME_TYPE.TIME_060:
				timeMessage = "60s ";
				break;

			case GameTypeWidget.GAME_TYPE.TIME_090:
				timeMessage = "90s ";
				break;

			default:
				timeMessage = string.Empty;
				break;
		}

		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT)
		{
			timeMessage = string.Empty;
		}

		// The display string for the mode is added after the prefix, for example "in 60s "
		// followed by the mode name.
		LevelData.GameModeData gameModeData = LevelData.instance.GetGameModeDataFromEnum(LoadManager.instance.myGameMode);
        
        String finalMessage = string.Empty;
        if (GameEngine.IsOnline)
        {
            // if won then
            if (StatsManager.instance.earnedTotalScore > StatsManager.instance.opponentsEarnedTotalScore)
                finalMessage = "I just beat " + AccessoryCustomizer.instance.opponentData.playerName + " in an online shootout! Are you game? #allstarbasketball #maketheshot";
            else
                finalMessage = "Can you #maketheshot in #allstarbasketball?";
        }
    	else
        {
    		if (StatsManager.instance.earnedTotalScore >= SaveLoadManager.instance.GetHighScoreFromTypeAndMode(LoadManager.instance.myGameMode, LoadManager.instance.myGameTypeDetail))
            {
                finalMessage = "Can you beat my new HIGH SCORE? " + StatsManager.instance.earnedTotalScore + 
                                    " in " + timeMessage + gameModeData.displayString + " #allstarbasketball #maketheshot";
            }
            else
            {
                finalMessage = "Can you beat my score? " + StatsManager.instance.earnedTotalScore +
                                    " in " + timeMessage + gameModeData.displayString + " #allstarbasketball #maketheshot";
            }
        }

        return finalMessage;
	}

	/// <summary>
	/// Sets the posting status while the share window is open; SocialPostingFinished sets it back
	/// to CONNECTED.
	/// </summary>
	public void OnClick_Twitter()
	{
		SFXManager.instance.Select();
		AccessoryCustomizer.instance.playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.POSTING_TWITTER;
		Twitter.SendTwitter(GetSocialMessage(),
		                    "http://www.studio.example/allstarbasketball/asb_redirect.php",
		                    GetSocialPicUrl());
	}
	
	/// <summary>
	/// Sets CONNECTED whatever the status was before the share began.
	/// </summary>
	public void SocialPostingFinished()
	{
		AccessoryCustomizer.instance.playerData.p2pStatus = OnlinePlayerData.P2P_STATUS.CONNECTED;
	}

	public void OnClick_GooglePlay()
	{
        SFXManager.instance.Select();
        OnGooglePlay();
    }

    public void OnClick_AppleGameCenter()
    {
        SFXManager.instance.Select();
        OnGameCenter();
    }

    public void OnClick_AmazonGameCenter()
    {
        SFXManager.instance.Select();
        GameEngine.instance.AmazonGameCircleShowLoggedInWindow();
    }

    public void OnClick_PlayerDisconnected_Continue()
    {
        SFXManager.instance.Select();
        OnMainMenu();
    }
    

    /// <summary>
    /// Plays the select sound itself, so a call through OnClick_AppleGameCenter plays it twice.
    /// </summary>
    void OnGameCenter()
    {
        SFXManager.instance.Select();
        GameCenter.ShowWindow(true);
    }

    /// <summary>
    /// Opens the window that matches whether the player is signed in.
    /// </summary>
    void OnGooglePlay()
    {
        if (GooglePlay.IsSignedIn())
        {
            GooglePlay.ShowLoggedInWindow();
        }
        else
        {
            GooglePlay.ShowLoggedOutWindow();
        }
    }

    /// <summary>
    /// Show_HUD and Hide_HUD are used at game start and game over, while OnPause and OnResume use
    /// the Immediate variants.
    /// </summary>
    void ShowHUD(bool show)
    {
        if (show)
            HUD3D.instance.Show_HUD();
        else
            HUD3D.instance.Hide_HUD();
    }

    void ShowHUDImmediate(bool show)
    {
        if (show)
            HUD3D.instance.Show_HUDImmediate();
        else
            HUD3D.instance.Hide_HUDImmediate();
    }

    /// <summary>
    /// Replaces the tally view with the result title, the reward amount and the local player's
    /// updated record, and hides the opponent panel. The leave button is always shown. The rematch
    /// button is shown only if the opponent has not dropped or left and the player holds at least
    /// the net rematch cost (default 250 - 25 = 225). Otherwise it keeps the hidden state set by
    /// ShowOnlineGameEnd.
    /// </summary>
    void HandleOnlineGameOver()
    {
        StatsManager smanager = StatsManager.instance;
        int yourScore = smanager.earnedTotalScore;
        int opponentScore = smanager.opponentsEarnedTotalScore;

        int refundAmount = PlayerPrefs.GetInt(GameEngine.ONLINE_VS_COST_KEY, 250) - PlayerPrefs.GetInt(GameEngine.ONLINE_REMATCH_BONUS_KEY, 25);

        _gameOverTitleLabel.color = Color.white;
        if (yourScore > opponentScore)
        {
            _gameOverTitleLabel.text = string.Format(MATCH_WON_POINTS_STRING);

            _gameOverRewardIcon.color = Color.white;
            _gameOverRewardValueLabel.color = new Color(0.1f, 1.0f, 1.0f, 1.0f);
            _gameOverRewardValueLabel.text = string.Format(REWARD_AMOUNT_STRING, PlayerPrefs.GetInt(GameEngine.ONLINE_VS_REWARD_KEY, 450));
        }
        else if (opponentScore > yourScore)
        {
            _gameOverTitleLabel.text = string.Format(MATCH_LOST_STRING);
            _gameOverRewardValueLabel.text = string.Format(REWARD_AMOUNT_STRING, 0);
        }
        else
        {
            _gameOverTitleLabel.text = string.Format(MATCH_TIED_STRING);
            _gameOverRewardValueLabel.text = string.Format(REWARD_AMOUNT_STRING, refundAmount);
        }

        _opponentPlayerInfo.Hide();
        _localPlayerInfo.ShowScores(false);
        _localPlayerInfo.SetPlayerData(AccessoryCustomizer.instance.playerData);
        _localPlayerInfo.ShowStats(true);

        // show yourself
        Hide(_goGameOverVs);
        Show(_goGameOverRewardInfo);

        Show(_goOnlineLeaveButton);

        OnlinePlayerData.P2P_STATUS opponentP2PStatus = AccessoryCustomizer.instance.opponentData.p2pStatus;
        if (opponentP2PStatus == OnlinePlayerData.P2P_STATUS.DISCONNECTED ||
            opponentP2PStatus == OnlinePlayerData.P2P_STATUS.LEFT_MATCH)
        {
            Hide(_goOnlineRematchButton);
        }
        else if (SaveLoadManager.instance.currency >= refundAmount)
        {
            Show(_goOnlineRematchButton);
        }

        _p2pStatus.UpdateP2PStatus(opponentP2PStatus);
        _p2pStatus.ShowStatus(true);
    }

    /// <summary>
    /// Three-point games show this panel first; Continue_GameOverThreePoint then runs the usual
    /// offline results.
    /// </summary>
    void HandleGameOverThreePoint()
    {
        Show_GameOverThreePoint();
    }

    public void Continue_GameOverThreePoint()
    {
        Hide_GameOverThreePoint();
        HandleGameOver();
    }

    /// <summary>
    /// Offline results. It resets the labels, collects each bonus type with a positive count for
    /// the results panel, applies the currency multiplier and saves the stats. It then plays either
    /// the mission completion sequence or the plain game-over animation. Leaderboard reports run in
    /// a coroutine.
    /// </summary>
    void HandleGameOver()
    {
        GameOver_Score.text       = "0";
        GameOver_GP_Value.text    = "0";

        List<Transform> tITZ_Bonuses = new List<Transform>();

        BonusManager bManager = BonusManager.instance;

        bManager.SaveEarnedBonuses();

        int[] rewardBonuses = bManager.rewardsCollected;
        int numRewardBonuses = rewardBonuses.Length;
        // The array index is cast to Bonus.BONUS_TYPE, so rewardsCollected has to follow that
        // enum's order, and each entry also needs a matching key in _tITZ_Bonus.
        for (int i = 0; i < numRewardBonuses; i++)
        {
            if (rewardBonuses[i] > 0)
            {
                tITZ_Bonuses.Add(_tITZ_Bonus[(Bonus.BONUS_TYPE)i]);
                UILabel label = _tITZ_Bonus[(Bonus.BONUS_TYPE)i].Find("Quantity").GetComponent<UILabel>();
                label.text = rewardBonuses[i].ToString();
            }
        }

        int score = StatsManager.instance.earnedTotalScore;
		bool doubleReward = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey) == 1;
        // Quad overrides double, so both flags together give 4, not 8. For example, 30 earned
        // becomes 60 with double only and 120 with quad.
        int multiplyFactor = (doubleReward) ? 2 : 1;
		bool quadReward = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey) == 1;
        multiplyFactor = (quadReward) ? 4 : multiplyFactor;
        int currency = StatsManager.instance.currency * multiplyFactor;

        int highscore = 0;
        HandleStatTotals(currency, score, out highscore);

        //Debug Analytics
        Analytics.SetCustomDimension(Analytics.DIMENSION.MODE, LoadManager.instance.myGameMode.ToString());
        Analytics.SetCustomDimension(Analytics.DIMENSION.MODE_DETAIL, LoadManager.instance.myGameTypeDetail.ToString());
        Analytics.SetCustomDimension(Analytics.DIMENSION.ENVIRONMENT, LoadManager.instance.myEnvironment.ToString());
        Analytics.SetCustomDimension(Analytics.DIMENSION.GAMES_PLAYED, SaveLoadManager.instance.gamesPlayed.ToString());
        Analytics.TrackEvent("Game Over", "Complete", "Offline");
        Analytics.TrackView("Game Over Offline");

        UpdateGPDisplay();

        Show(_goTitleBar);

        SetGameOverValues(score, highscore, currency, tITZ_Bonuses);

        if (MissionManager.instance.MissionCompleted())
        {
            StartCoroutine(CompletedMissionsCoroutine());
        }
        else
        {
            Show_GameOver();
            Animate_GameOver();
        }

        GameAssets.instance.ShowGameOver();
        UIPowerup.instance.Hide_PowerupControl();
        SFXManager.instance.PlayGameOverMusic();

        StartCoroutine(ReportLeaderboardScores());
    }

    /// <summary>
    /// Centres the label and value pair around x = 0. The total width is 172 + value width + 15;
    /// for a value 60 wide that is 247, which puts the label at -123.5 and the value at -123.5 +
    /// 187 = 63.5.
    /// </summary>
    public void RePositionHighScore()
    {
        float labelWidth = 172;
        float helpWidth = 15;
        float totalWidth = labelWidth + GameOver_HighScore.width + helpWidth;
        _gGameOver_HighScore.transform.localPosition = new Vector3(-1.0f * totalWidth / 2, _gGameOver_HighScore.transform.localPosition.y, _gGameOver_HighScore.transform.localPosition.z);
        _gGameOver_HighScore_Value.transform.localPosition = new Vector3(-1.0f * totalWidth / 2 + labelWidth + helpWidth, _gGameOver_HighScore_Value.transform.localPosition.y, _gGameOver_HighScore_Value.transform.localPosition.z);
    }

    /// <summary>
    /// Sends three leaderboard reports one after another: the best score for this mode and type,
    /// then total points, then total earned currency. Each is spaced from the last by
    /// WaitForNonScaledSeconds(UI_SCALE_TIME).
    /// </summary>
    IEnumerator ReportLeaderboardScores()
    {
        // Report Highscore
        SaveLoadManager slManager = SaveLoadManager.instance;
        LoadManager loadManager = LoadManager.instance;
        LeaderboardManager.ReportScores(slManager.GetHighScoreFromTypeAndMode(loadManager.myGameMode, loadManager.myGameTypeDetail), loadManager.myGameMode, loadManager.myGameTypeDetail);

        NativeHandler.instance.FacebookReportScore();

        yield return StartCoroutine(WaitForNonScaledSeconds(UI_SCALE_TIME));

        // Report total score
        LeaderboardManager.ReportScores(slManager.totalScore, LeaderboardManager.OVERRIDE_LEADERBOARD_ID.TOTAL_POINTS);

        yield return StartCoroutine(WaitForNonScaledSeconds(UI_SCALE_TIME));

        // Report total earned currency
        LeaderboardManager.ReportScores(slManager.totalCurrency, LeaderboardManager.OVERRIDE_LEADERBOARD_ID.TOTAL_EARNED_CURRENCY);
    }
    
    /// <summary>
    /// Sets up the mission panel for the completion sequence. Progress bars are filled from each
    /// mission, the per-mission completion markers stay hidden until their turn, the long backing
    /// and the completed title are shown, and the reward row is hidden. The overlay collider is
    /// turned off so the panel cannot be dismissed partway; CompletedMissionsCoroutine turns it
    /// back on at the end.
    /// </summary>
    void Show_CompletedMissions()
    {
        MissionManager mManager = MissionManager.instance;
        Mission0.SetProgress(mManager.currentHardMission.missionProgess);
        Mission1.SetProgress(mManager.currentMediumMission.missionProgess);
        Mission2.SetProgress(mManager.currentEasyMission.missionProgess);
        Mission0.Complete.SetActive(true);
        Mission1.Complete.SetActive(true);
        Mission2.Complete.SetActive(true);

        Hide(_goMission0Complete);
        Hide(_goMission1Complete);
        Hide(_goMission2Complete);
        Hide(_goMissionBackingMedium);
        Show(_goMissionBackingLong);
        _missionsTitleLabel.SetActive(false);
        _missionsTitleLabelComplete.SetActive(true);
        Show(_goMissions);
        Hide(_goMissionsReward);
        Show(_goMissionsTitle);
        _missionsOverlay.SetActive(true);
        _missionsOverlayCollider.enabled = false;
    }

    /// <summary>
    /// Steps through the hard, medium and easy missions in that order. For each mission that is
    /// met, it logs analytics, shows its marker, claims and shows the reward, and swaps in a new
    /// mission at zero progress. Missions that are not met are skipped without a pause. After the
    /// close button and the collider are enabled, the new set is saved.
    /// </summary>
    IEnumerator CompletedMissionsCoroutine()
    {
        // This first wait uses scaled time; every later wait goes through WaitForNonScaledSeconds.
        yield return new WaitForSeconds(0.25f);

        Show_CompletedMissions();

        yield return StartCoroutine(WaitForNonScaledSeconds(1.0f));

        MissionManager missionManager = MissionManager.instance;

        MissionData mission = missionManager.currentHardMission;
        // Reset here so that the reward row shows only the rewards claimed in this pass.
        _missionRewardsTotal = 0;
        if (mission.requirementsMet)
        {
            //Debug Analytics
            Analytics.SetCustomDimension(Analytics.DIMENSION.MODE, LoadManager.instance.myGameMode.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.MODE_DETAIL, LoadManager.instance.myGameTypeDetail.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.ENVIRONMENT, LoadManager.instance.myEnvironment.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.MISSION, "Mission " + mission.id.ToString());
            Analytics.TrackEvent("Missions", "Complete", string.Empty);

            Show(_goMission0Complete);
            yield return StartCoroutine(WaitForNonScaledSeconds(1.0f));

            DisplayReward(mission);

            yield return StartCoroutine(WaitForNonScaledSeconds(2.0f));
            Hide(_goMission0Complete);

            Mission0.text = missionManager.GetNewHardMission().description;
            Mission0.SetProgress(0.0f);

            yield return StartCoroutine(WaitForNonScaledSeconds(1.0f));
        }

        mission = missionManager.currentMediumMission;
        if (mission.requirementsMet)
        {
            //Debug Analytics
            Analytics.SetCustomDimension(Analytics.DIMENSION.MODE, LoadManager.instance.myGameMode.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.MODE_DETAIL, LoadManager.instance.myGameTypeDetail.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.ENVIRONMENT, LoadManager.instance.myEnvironment.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.MISSION, "Mission " + mission.id.ToString());
            Analytics.TrackEvent("Missions", "Complete", string.Empty);

            Show(_goMission1Complete);
            yield return StartCoroutine(WaitForNonScaledSeconds(1.0f));

            DisplayReward(mission);

            yield return StartCoroutine(WaitForNonScaledSeconds(2.0f));
            Hide(_goMission1Complete);

            Mission1.text = missionManager.GetNewMediumMission().description;
            Mission1.SetProgress(0.0f);

            yield return StartCoroutine(WaitForNonScaledSeconds(1.0f));
        }

        mission = missionManager.currentEasyMission;
        if (mission.requirementsMet)
        {
            //Debug Analytics
            Analytics.SetCustomDimension(Analytics.DIMENSION.MODE, LoadManager.instance.myGameMode.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.MODE_DETAIL, LoadManager.instance.myGameTypeDetail.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.ENVIRONMENT, LoadManager.instance.myEnvironment.ToString());
            Analytics.SetCustomDimension(Analytics.DIMENSION.MISSION, "Mission " + mission.id.ToString());
            Analytics.TrackEvent("Missions", "Complete", string.Empty);

            Show(_goMission2Complete);
            yield return StartCoroutine(WaitForNonScaledSeconds(1.0f));

            DisplayReward(mission);

            yield return StartCoroutine(WaitForNonScaledSeconds(2.0f));
            Hide(_goMission2Complete);

            Mission2.text = missionManager.GetNewEasyMission().description;
            Mission2.SetProgress(0.0f);

            yield return StartCoroutine(WaitForNonScaledSeconds(1.0f));
        }

        Show(_goMissionsClose);
        _missionsOverlayCollider.enabled = true;

        SaveLoadManager slManager = SaveLoadManager.instance;
        // Stored in easy, medium, hard order, the same as HandleStatTotals, so the replaced
        // missions are the ones saved.
        slManager.SetCurrentMissions(new MissionData[] { missionManager.currentEasyMission, missionManager.currentMediumMission, missionManager.currentHardMission });
        slManager.SaveData();
    }

    /// <summary>
    /// Claims the mission's reward and adds its value to the running total. A value that does not
    /// parse as an int adds 0. The icon sits to the left of the text at x = 195 - width; for
    /// example, a text 80 wide puts it at 115.
    /// </summary>
    void DisplayReward(MissionData mission)
    {
        TaskData.REWARD_TYPE rewardType;
        string rewardValue;

        mission.ClaimReward(out rewardType, out rewardValue);
        int rewardVal = 0;
        int.TryParse(rewardValue, out rewardVal);

        _missionRewardsTotal += rewardVal;
        Missions_Reward_Value.text = string.Format("{0:N0} {1}", _missionRewardsTotal, HoopsFE.CURRENCY_TAG);

        Missions_Reward_Icon.transform.localPosition = new Vector3(195.0f - Missions_Reward_Value.width, -50.0f, 0.0f);

        Show(_goMissionsReward);

        UpdateGPDisplay();
    }

    /// <summary>
    /// Maps a reward type to a sprite name. Power-up rewards use the bonus icon from the tuning
    /// data, and a game-mode unlock, NONE or any type not listed gives an empty string.
    /// </summary>
    string GetRewardIcon(TaskData.REWARD_TYPE rewardType)
    {
        string rewardIcon = string.Empty;

        switch (rewardType)
        {
            case TaskData.REWARD_TYPE.POWERUP_PLASMA_B:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_PLASMA_B);
                break;

            case TaskData.REWARD_TYPE.POWERUP_EXTRA_BALL:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_EXTRA_BALL);
                break;

            case TaskData.REWARD_TYPE.POWERUP_FREEZE_TIME:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_FREEZE_TIME);
                break;

            case TaskData.REWARD_TYPE.POWERUP_HOOP_SIZE:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_HOOP_SIZE);
                break;

            case TaskData.REWARD_TYPE.POWERUP_MAGNET:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_MAGNET);
                break;

            case TaskData.REWARD_TYPE.POWERUP_MULTI_BALL:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_MULTI_BALL);
                break;

            case TaskData.REWARD_TYPE.POWERUP_PLASMA_A:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_PLASMA_A);
                break;

            case TaskData.REWARD_TYPE.POWERUP_SMOKE_BALL:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_SMOKE_BALL);
                break;

            case TaskData.REWARD_TYPE.POWERUP_CURRENCY_BALL:
                rewardIcon = GameTuningCommon.instance.GetBonusIconName(Bonus.BONUS_TYPE.POWER_UP_CURRENCY);
                break;

            case TaskData.REWARD_TYPE.CURRENCY:
                rewardIcon = "shopmenu_icon_GP_coin";
                break;

            case TaskData.REWARD_TYPE.UNLOCK_CUSTOMIZATION:
                rewardIcon = "customizationmenu_button_icon_DNA";
                break;

            case TaskData.REWARD_TYPE.UNLOCK_GAME_MODE:
                rewardIcon = string.Empty;
                break;

            case TaskData.REWARD_TYPE.UNLOCK_LEVEL:
                rewardIcon = "destinationmenu_button_icon_airplane";
                break;

            case TaskData.REWARD_TYPE.NONE:
                rewardIcon = string.Empty;
                break;
        }

        return rewardIcon;
    }

    /// <summary>
    /// Formats both scores with group separators before sending them to the HUD.
    /// </summary>
    public void UpdateHUDStats()
    {
        HUD3D.instance.SetScore(StatsManager.instance.score.ToString("N0"));
        HUD3D.instance.SetClutchScore(StatsManager.instance.clutchScore.ToString("N0"));
    }

    void SfxSelect()
    {
        SFXManager.instance.Select();
    }

    void SfxReturn()
    {
        SFXManager.instance.Return();
    }

    public void OnChange_MusicVolume()
    {
        // ignore this change if we are still initializing
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD)
            return;

        SFXManager.instance.OnChange_MusicVolume(Pause_Settings_Music.value);
    }

    public void OnChange_SfxVolume()
    {
        // ignore this change if we are still initializing
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD)
            return;

        SFXManager.instance.OnChange_SfxVolume(Pause_Settings_SFX.value);
    }

    /// <summary>
    /// Saves the pref only when the slider crosses a tenth. For example, 0.42 to 0.48 floors to 4
    /// both times and is ignored, while 0.48 to 0.51 goes from 4 to 5 and is saved. The click sound
    /// marks the direction of the change. Smaller moves are not stored, so the saved value can
    /// trail the slider within one step.
    /// </summary>
    public void OnChange_ShotSensitivity()
    {
        // ignore this change if we are still initializing
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD)
            return;
        
        float oldValue = PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey);

        if (Mathf.Floor(Pause_Settings_ShotSensitivity.value * 10) != Mathf.Floor(oldValue * 10))
        {
            if (Pause_Settings_ShotSensitivity.value < oldValue)
                SFXManager.instance.Toggle0();
            else
                SFXManager.instance.Toggle1();

            PlayerPrefs.SetFloat(GameEngine.SettingsShotSensitivityKey, Pause_Settings_ShotSensitivity.value);
        }
    }

    /// <summary>
    /// Uses the same tenth-step rule as OnChange_ShotSensitivity, applied to the turn-speed pref.
    /// </summary>
    public void OnChange_TurnSpeed()
    {
        // ignore this change if we are still initializing
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.LOAD)
            return;

        float oldValue = PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey);

        if (Mathf.Floor(Pause_Settings_TurnSpeed.value * 10) != Mathf.Floor(oldValue * 10))
        {
            if (Pause_Settings_TurnSpeed.value < oldValue)
                SFXManager.instance.Toggle0();
            else
                SFXManager.instance.Toggle1();

            PlayerPrefs.SetFloat(GameEngine.SettingsTurnSpeedKey, Pause_Settings_TurnSpeed.value);
        }
    }

    /// <summary>
    /// Opens the shop confirmation only while paused; in any other state the call does nothing.
    /// </summary>
    public void ToggleOptionsShop()
    {
        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.PAUSE)
        {
            Show_AreYouSureShop();
        }
    }

    /// <summary>
    /// Passes each shot-made event from the mission dispatcher straight on to the HUD.
    /// </summary>
    void Handle_eventDispatcherShotTypeMade(UnityEngine.GameObject sender, Basketball.SHOT_TYPE shotType)
    {
        HUD3D.instance.Handle_eventDispatcherShotTypeMade(sender, shotType);
    }

    /// <summary>
    /// Issues the challenge with the stored best for the current mode and type, not the score of
    /// the last game.
    /// </summary>
    public void SocialIssueChallenge()
    {
        LoadManager loadManager = LoadManager.instance;
        LeaderboardManager.Challenge(SaveLoadManager.instance.GetHighScoreFromTypeAndMode(loadManager.myGameMode, loadManager.myGameTypeDetail), loadManager.myGameMode, loadManager.myGameTypeDetail);
    }

    /// <summary>
    /// Waits UI_SCALE_TIME of scaled time, then shows the game-over ad unless the remove-ads
    /// purchase is unlocked or the tuning flag unlockAds is set.
    /// </summary>
    public IEnumerator ShowInterstitialAd()
    {
        yield return new WaitForSeconds(UI_SCALE_TIME);

        if (!SaveLoadManager.instance.UnlockedRemoveAdsPurchase() &&
            !GameTuningCommon.instance.unlockAds)
        {
            UIAdInterstitial.instance.ShowAd(UIAdInterstitial.LOCATION.GameOver);
        }
    }

    /// <summary>
    /// Shows the rewarded video when one is available and logs the state the game is in; otherwise
    /// it shows the try-later message.
    /// </summary>
    public void OnClick_GetFreeGold()
    {
        SFXManager.instance.Select();

        if (UIAdInterstitial.instance.CanShowIncentivizedVideo())
        {
            //Debug Analytics
            Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_STATE, GameStateManager.instance.gameState.ToString());
            Analytics.TrackEvent("Incentivized Ads", "Click", "Free Gold");

            UIAdInterstitial.instance.ShowAd(UIAdInterstitial.LOCATION.GameOverFreeGold);
        }
        else
        {
            UIAdInterstitial.instance.HandleIncentivizedVideoTryLater();
        }
    }

    public void Show_TitleBar(bool show)
    {
        if (show)
            Show(_goTitleBar);
        else
            Hide(_goTitleBar);
    }

    public void OnClick_ClutchShotTryAgainYes()
    {
    }

    public void OnClick_ClutchShotTryAgainNo()
    {
    }

    /// <summary>
    /// Back while paused resumes the game. When not paused, it pauses unless the countdown is
    /// showing, so the button does nothing during the countdown.
    /// </summary>
    public void HandleBackButtonPressed(bool isPaused)
    {
        if (isPaused)
            OnResume();
        else if (_goCountdown.activeSelf == false)
            OnPause();
    }
}
