/*
 * Holds the player's saved progress in memory as one lazily created ScriptableObject and moves it
 * to and from the SaveLoad node store. LoadData has SaveLoad load the store, then fills each group
 * of fields (high scores, lifetime totals, unlockables, characters, powerups, bonuses, missions,
 * achievements) from string nodes and attributes under "Data/..." paths. SaveData writes the same
 * groups back under the same paths and ends by calling SaveLoad.SaveData. Between those calls,
 * game code changes state through the properties and the Unlock, Lock, Set and Add methods, and
 * InitEventListeners hooks mission events so that shot, clutch, move and powerup events update the
 * counters directly. Each collection is created only inside a Load method, so LoadData must run
 * before anything that reads them, and Destroy saves before it drops everything, including the
 * singleton.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SaveLoadManager : ScriptableObject {
	/// <summary>
	/// Stays at DateTime.MinValue until LoadData or the setter replaces it; SaveData stores it as
	/// the long produced by ToBinary.
	/// </summary>
	private DateTime _accountCreationDate = DateTime.MinValue;
	
	/// <summary>
	/// Prepended to numeric ids to form attribute names, so mission or achievement 12 is stored as
	/// attribute "id12" while the node value holds the bare id list.
	/// </summary>
	private static string MISSION_ID_PREFIX = "id";
	
	private long _currency;
	/// <summary>
	/// Account-wide counters, replaced by a new instance on every LoadLifetimes call; all the long
	/// pass-through properties below read and write its fields, so they need LoadData to have run
	/// first.
	/// </summary>
	private LifeTimeTotalData _lifetimeTotals;
	/// <summary>
	/// One entry per GAME_MODE index from 0 to COUNT-1, indexed by (int)mode; the per-mode
	/// increment methods and the event handlers write here alongside _lifetimeTotals.
	/// </summary>
	private LifeTimeTotalData[] _gameModeLifetimes;
	/// <summary>
	/// The five string sets below are restored from comma-separated node values and written back
	/// the same way by SaveUnlockables.
	/// </summary>
	private HashSet<string> _unlockedAccessories;
	private HashSet<string> _unlockedPurchases;
	private HashSet<string> _unlockedLevels;
	private HashSet<string> _unlockedGameModes;
	private HashSet<string> _unlockedBalls;
	/// <summary>
	/// Only positive reward ids are written by SaveMissionData and read back by LoadMissionData.
	/// </summary>
	private HashSet<int> _claimedRewards;
	/// <summary>
	/// One PowerupData per POWERUP value from HOOP_SIZE up to COUNT-1; every lookup scans the set
	/// comparing powerupType, so the set itself is only a container here.
	/// </summary>
	private HashSet<PowerupData> _powerupData;
	private List<int> _unlockedAchievements;
	/// <summary>
	/// Holds enum values parsed from stored names; NONE is never added on load.
	/// </summary>
	private List<GameEngine.SOCIAL_REWARDS> _unlockedSocialRewards;
	/// <summary>
	/// true means the slot is locked; its length is AppConstants.NumPowerupSlots.
	/// </summary>
	private bool[] _powerupSlotLockStates;
	/// <summary>
	/// Maps each difficulty to a comma-joined string of completed mission ids, for example
	/// "3,7,12".
	/// </summary>
	private Dictionary<MissionData.DIFFICULTY_LEVEL, string> _completedMissions;
	/// <summary>
	/// Maps a mission id to its progress string in "primary,secondary" form.
	/// </summary>
	private Dictionary<int, string> _currentMissions;
	/// <summary>
	/// Same id to "primary,secondary" progress layout as _currentMissions, used for achievements.
	/// </summary>
	private Dictionary<int, string> _achievementProgress;
	private Dictionary<Bonus.BONUS_TYPE, long> _bonusTotals;
	/// <summary>
	/// For each mode, an array of GAME_TYPE.COUNT scores indexed by (int)gameType.
	/// </summary>
	private Dictionary<LoadManager.GAME_MODE, int[]> _highScores;
	/// <summary>
	/// Non-generic table from character key to CharacterData; values are cast back with "as" when
	/// read.
	/// </summary>
	private Hashtable _savedCharacters;
	
	private string	_currentCharacter;
	private string	_currentBall;
	
	private bool	_isMonetizer;
	
	/// <summary>
	/// Kept so DestroyEventListeners removes handlers from the same dispatcher they were added to.
	/// </summary>
	private MissionEventDispatcher	_eventDispatcher;
	
	
#region Object properties and static data
	private static SaveLoadManager _instance;
	
	/// <summary>
	/// Created on first access and marked DontDestroyOnLoad so it survives scene loads. Once
	/// Destroy clears _instance, or Unity's overloaded == reports the object destroyed, the next
	/// access builds a fresh, empty instance that needs LoadData again.
	/// </summary>
	public static SaveLoadManager instance {
		get {
			if(_instance == null) {
				_instance = ScriptableObject.CreateInstance<SaveLoadManager>();
				DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}
	
	public long currency {
		get {
			return _currency;
		}
		set {
			// Negative values clamp to zero, so setting currency to -50 stores 0 and spending more
			// than is held floors at zero.
			_currency = (value >= 0) ? value : 0;
		}
	}
	public DateTime accountCreationDate {
		get {
			return _accountCreationDate;
		}
		set {
			_accountCreationDate = value;
		}
	}
	/// <summary>
	/// From here to onlineWinStreak the properties pass straight through to _lifetimeTotals without
	/// any clamping, unlike currency.
	/// </summary>
	public long gamesPlayed {
		get {
			return _lifetimeTotals.gamesPlayed;
		}
		set {
			_lifetimeTotals.gamesPlayed = value;
		}
	}
	public long totalCurrency {
		get {
			return _lifetimeTotals.totalCurrency;
		}
		set {
			_lifetimeTotals.totalCurrency = value;
		}
	}
	public long totalScore {
		get {
			return _lifetimeTotals.totalScore;
		}
		set {
			_lifetimeTotals.totalScore = value;
		}
	}
	public long totalSwishes {
		get {
			return _lifetimeTotals.totalSwishes;
		}
		set {
			_lifetimeTotals.totalSwishes = value;
		}
	}
	public long totalBackboards {
		get {
			return _lifetimeTotals.totalBackboards;
		}
		set {
			_lifetimeTotals.totalBackboards = value;
		}
	}
	public long totalAirballs {
		get {
			return _lifetimeTotals.totalAirballs;
		}
		set {
			_lifetimeTotals.totalAirballs = value;
		}
	}
	public long totalBricks {
		get {
			return _lifetimeTotals.totalBricks;
		}
		set {
			_lifetimeTotals.totalBricks = value;
		}
	}
	public long totalBaskets {
		get {
			return _lifetimeTotals.totalBaskets;
		}
		set {
			_lifetimeTotals.totalBaskets = value;
		}
	}
	public long totalMisses {
		get {
			return _lifetimeTotals.totalMisses;
		}
		set {
			_lifetimeTotals.totalMisses = value;
		}
	}
	public long totalRimShots {
		get {
			return _lifetimeTotals.totalRimShots;
		}
		set {
			_lifetimeTotals.totalRimShots = value;
		}
	}
	public long totalPositionChanges {
		get {
			return _lifetimeTotals.totalPositionChanges;
		}
		set {
			_lifetimeTotals.totalPositionChanges = value;
		}
	}
	public long clutchShotsMade {
		get {
			return _lifetimeTotals.clutchShotsMade;
		}
		set {
			_lifetimeTotals.clutchShotsMade = value;
		}
	}
	public long clutchShotsMissed {
		get {
			return _lifetimeTotals.clutchShotsMissed;
		}
		set {
			_lifetimeTotals.clutchShotsMissed = value;
		}
	}
	public long onlineWins {
		get {
			return _lifetimeTotals.onlineWins;
		}
		set {
			_lifetimeTotals.onlineWins = value;
		}
	}
	public long onlineLosses {
		get {
			return _lifetimeTotals.onlineLosses;
		}
		set {
			_lifetimeTotals.onlineLosses = value;
		}
	}
	public long onlineTies {
		get {
			return _lifetimeTotals.onlineTies;
		}
		set {
			_lifetimeTotals.onlineTies = value;
		}
	}
	public long onlineDisconnects {
		get {
			return _lifetimeTotals.onlineDisconnects;
		}
		set {
			_lifetimeTotals.onlineDisconnects = value;
		}
	}
	public long onlineWinStreak {
		get {
			return _lifetimeTotals.onlineWinStreak;
		}
		set {
			_lifetimeTotals.onlineWinStreak = value;
		}
	}
	/// <summary>
	/// Used as a key into _savedCharacters and persisted as the "lastused" attribute of
	/// Data/SavedCharacters.
	/// </summary>
	public string currentCharacter {
		get {
			return _currentCharacter;
		}
		set {
			_currentCharacter = value;
		}
	}
	public string currentBall {
		get {
			return _currentBall;
		}
		set {
			_currentBall = value;
		}
	}
	/// <summary>
	/// Persisted as the "True"/"False" text of Data/IsMonetizer.
	/// </summary>
	public bool isMonetizer {
		get {
			return _isMonetizer;
		}
		set {
			_isMonetizer = value;
		}
	}
#endregion
	
#region SaveLoadEncryption
	/// <summary>
	/// Gets its result from Unity's genuine check when the platform offers one and returns true
	/// otherwise; the save data itself is not examined.
	/// </summary>
	public bool IsSaveLoadFileValid() {
		if(Application.genuineCheckAvailable) {
			return Application.genuine;
		}
		
		return true;
	}
#endregion

#region Lifecycle
	/// <summary>
	/// Each call adds another set of subscriptions, so every call should be paired with
	/// DestroyEventListeners, or each event is counted once per call.
	/// </summary>
	public void InitEventListeners() {
		if(_eventDispatcher == null) {
			_eventDispatcher = MissionEventDispatcher.instance;
		}
		_eventDispatcher.IncrementClutchShotsMissed += Handle_eventDispatcherIncrementClutchShotsMissed;
		_eventDispatcher.IncrementClutchShotsMade += Handle_eventDispatcherIncrementClutchShotsMade;
		_eventDispatcher.ShotTypeMade += Handle_eventDispatcherShotTypeMade;
		_eventDispatcher.IncrementMoveCount += Handle_eventDispatcherIncrementMoveCount;
		_eventDispatcher.UsePowerup += Handle_eventDispatcherUsePowerup;
	}
	
	/// <summary>
	/// Returns early when InitEventListeners never ran, since there is no dispatcher to unsubscribe
	/// from.
	/// </summary>
	public void DestroyEventListeners() {
		if(_eventDispatcher == null) {
			return;
		}
		_eventDispatcher.IncrementClutchShotsMissed -= Handle_eventDispatcherIncrementClutchShotsMissed;
		_eventDispatcher.IncrementClutchShotsMade -= Handle_eventDispatcherIncrementClutchShotsMade;
		_eventDispatcher.ShotTypeMade -= Handle_eventDispatcherShotTypeMade;
		_eventDispatcher.IncrementMoveCount -= Handle_eventDispatcherIncrementMoveCount;
		_eventDispatcher.UsePowerup -= Handle_eventDispatcherUsePowerup;
	}
	
	/// <summary>
	/// SaveData runs first so the current state is written out before the collections are cleared
	/// and nulled; clearing _instance makes the instance getter build a new object afterwards, and
	/// Destroy(this) is UnityEngine.Object.Destroy.
	/// </summary>
	public void Destroy() {
		SaveData();
		
		if(_powerupData != null) {
			_powerupData.Clear();
		}
		_powerupData = null;
		
		if(_unlockedAccessories != null) {
			_unlockedAccessories.Clear();
		}
		_unlockedAccessories = null;
		
		if(_unlockedAchievements != null) {
			_unlockedAchievements.Clear();
		}
		_unlockedAchievements = null;
		
		if(_unlockedPurchases != null) {
			_unlockedPurchases.Clear();
		}
		_unlockedPurchases = null;
		
		if(_unlockedLevels != null) {
			_unlockedLevels.Clear();
		}
		_unlockedLevels = null;
		
		if(_unlockedGameModes != null) {
			_unlockedGameModes.Clear();
		}
		_unlockedGameModes = null;
		
		if(_unlockedBalls != null) {
			_unlockedBalls.Clear();
		}
		_unlockedBalls = null;
		
		if(_savedCharacters != null) {
			_savedCharacters.Clear();
		}
		_savedCharacters = null;
		
		if(_bonusTotals != null) {
			_bonusTotals.Clear();
		}
		_bonusTotals = null;
		
		if(_currentMissions != null) {
			_currentMissions.Clear();
		}
		_currentMissions = null;
		
		if(_claimedRewards != null) {
			_claimedRewards.Clear();
		}
		_claimedRewards = null;
		
		if(_completedMissions != null) {
			_completedMissions.Clear();
		}
		_completedMissions = null;
		
		if(_achievementProgress != null) {
			_achievementProgress.Clear();
		}
		_achievementProgress = null;
		
		if(_highScores != null) {
			// Every mode index below COUNT is assigned null (the indexer adds missing keys), and
			// Clear then removes all entries.
			int gameModeCount = (int)LoadManager.GAME_MODE.COUNT;
			for(int i = 0; i < gameModeCount; ++i) {
				_highScores[(LoadManager.GAME_MODE)i] = null;
			}
			
			_highScores.Clear();
		}
		_highScores = null;
		
		_gameModeLifetimes = null;
		_powerupSlotLockStates = null;
		
		_instance = null;
		Destroy(this);
	}
#endregion
	
#region Total and Mode-based counters
	/// <summary>
	/// Returns -1 for NONE, COUNT or anything outside that range; otherwise, for example, a mode at
	/// 5 games with increment 1 returns 6. Only the per-mode entry changes, not the overall
	/// gamesPlayed.
	/// </summary>
	public long IncrementGamesPlayedInMode(LoadManager.GAME_MODE mode, int increment) {
		if(mode <= LoadManager.GAME_MODE.NONE || mode >= LoadManager.GAME_MODE.COUNT) {
			return -1;
		}
		
		_gameModeLifetimes[(int)mode].gamesPlayed += increment;
		return _gameModeLifetimes[(int)mode].gamesPlayed;
	}
	
	/// <summary>
	/// Same range rule and -1 result as IncrementGamesPlayedInMode, applied to the mode's currency
	/// total.
	/// </summary>
	public long IncrementTotalCurrencyInMode(LoadManager.GAME_MODE mode, int increment) {
		if(mode <= LoadManager.GAME_MODE.NONE || mode >= LoadManager.GAME_MODE.COUNT) {
			return -1;
		}
		
		_gameModeLifetimes[(int)mode].totalCurrency += increment;
		return _gameModeLifetimes[(int)mode].totalCurrency;
	}
	
	/// <summary>
	/// Same range rule and -1 result, applied to the mode's score total.
	/// </summary>
	public long IncrementTotalScoreInMode(LoadManager.GAME_MODE mode, int increment) {
		if(mode <= LoadManager.GAME_MODE.NONE || mode >= LoadManager.GAME_MODE.COUNT) {
			return -1;
		}
		
		_gameModeLifetimes[(int)mode].totalScore += increment;
		return _gameModeLifetimes[(int)mode].totalScore;
	}
	
	
	/// <summary>
	/// Accepts only modes present in _highScores (all indices below COUNT after LoadHighScores) and
	/// game types strictly between NONE and COUNT. THREE_POINT always stores in element 6 whatever
	/// the type; other modes use (int)gameType. The score replaces the old one even when it is
	/// lower, so any comparison is left to the caller.
	/// </summary>
	public bool SetHighScoreFromTypeAndMode(int score, LoadManager.GAME_MODE gameMode, GameTypeWidget.GAME_TYPE gameType) {
		if(_highScores.ContainsKey(gameMode) && gameType > GameTypeWidget.GAME_TYPE.NONE && gameType < GameTypeWidget.GAME_TYPE.COUNT) {
			if(gameMode == LoadManager.GAME_MODE.THREE_POINT) {
				_highScores[gameMode][6] = score;
			}
			else {
				_highScores[gameMode][(int)gameType] = score;
			}
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Mirrors the setter's range check and returns 0 for rejected input. SaveData calls this for
	/// every type index below COUNT, so types that fail the check are written as 0, and for
	/// THREE_POINT every valid type is written with element 6's value, which LoadHighScores then
	/// reads back into element 6.
	/// </summary>
	public int GetHighScoreFromTypeAndMode(LoadManager.GAME_MODE gameMode, GameTypeWidget.GAME_TYPE gameType) {
		if(_highScores.ContainsKey(gameMode) && gameType > GameTypeWidget.GAME_TYPE.NONE && gameType < GameTypeWidget.GAME_TYPE.COUNT) {
			if(gameMode == LoadManager.GAME_MODE.THREE_POINT) {
				return _highScores[gameMode][6];
			}
			return _highScores[gameMode][(int)gameType];
		}
		
		return 0;
	}
	
	/// <summary>
	/// Replaces the whole progress map; null entries are skipped, and a duplicate id makes
	/// Dictionary.Add throw ArgumentException partway through.
	/// </summary>
	public void SetAchievementProgress(AchievementData[] dataList) {
		_achievementProgress.Clear();
		
		for(int i = 0; i < dataList.Length; ++i) {
			AchievementData mData = dataList[i];
			if(mData != null) {
				_achievementProgress.Add(mData.id, string.Format("{0},{1}", mData.primaryCurrentNum.ToString(), mData.secondaryCurrentNum.ToString()));
			}
		}
	}
	
	/// <summary>
	/// Returns the live dictionary rather than a copy, so changes made by the caller become part of
	/// the saved state.
	/// </summary>
	public Dictionary<int, string> GetCurrentMissions() {
		return _currentMissions;
	}
	
	/// <summary>
	/// Replaces every current mission with the given list, building the same "primary,secondary"
	/// strings that LoadMissionData restores; duplicate ids throw from Dictionary.Add.
	/// </summary>
	public void SetCurrentMissions(MissionData[] dataList) {
		_currentMissions.Clear();
		
		for(int i = 0; i < dataList.Length; ++i) {
			MissionData mData = dataList[i];
			if(mData != null) {
				_currentMissions.Add(mData.id, mData.primaryCurrentNum.ToString() + "," + mData.secondaryCurrentNum.ToString());
			}
		}
	}
	
	/// <summary>
	/// Appends ",id" to an existing list. After ResetCompletedMissions leaves "", adding id 5 gives
	/// ",5"; the empty first piece parses to 0 and GetCompletedMissions drops it, so the leading
	/// comma is harmless.
	/// </summary>
	public void AddToCompletedMissions(MissionData data) {
		if(_completedMissions.ContainsKey(data.difficulty)) {
			_completedMissions[data.difficulty] = _completedMissions[data.difficulty] + "," + data.id;
		}
		else {
			_completedMissions.Add(data.difficulty, data.id.ToString());
		}
	}
	
	/// <summary>
	/// Leaves the key in place with an empty string, so SaveMissionData still writes an attribute
	/// for that difficulty.
	/// </summary>
	public void ResetCompletedMissions(MissionData.DIFFICULTY_LEVEL difficulty) {
		if(_completedMissions.ContainsKey(difficulty)) {
			_completedMissions[difficulty] = string.Empty;
		}
	}
	
	/// <summary>
	/// Any int is accepted here, but ids of zero or less are dropped when saved and again when
	/// loaded.
	/// </summary>
	public void ClaimReward(int id) {
		if(!_claimedRewards.Contains(id)) {
			_claimedRewards.Add(id);
		}
	}
	
	public bool HasClaimedReward(int id) {
		return _claimedRewards != null && _claimedRewards.Contains(id);
	}
	
	/// <summary>
	/// Builds a new list on each call by splitting on commas and keeping only pieces that parse to
	/// a positive int, so ",3,x,7" yields [3, 7] and an unknown difficulty yields an empty list.
	/// </summary>
	public List<int> GetCompletedMissions(MissionData.DIFFICULTY_LEVEL difficulty) {
		List<int> list = new List<int>();
		if(_completedMissions != null && _completedMissions.ContainsKey(difficulty)) {
			string[] compMissions = _completedMissions[difficulty].Split(new char[] { ',' });
			
			for(int i = 0; i < compMissions.Length; ++i) {
				int compMission;
				int.TryParse(compMissions[i], out compMission);
				
				if(compMission > 0) {
					list.Add(compMission);
				}
			}
		}
			
		return list;
	}
#endregion

#region Powerup Access
	/// <summary>
	/// Returns the stored object itself, so a caller that edits it changes what SaveData writes;
	/// types below HOOP_SIZE were never loaded and give null.
	/// </summary>
	public PowerupData GetPowerupDataFromType(UIPowerup.POWERUP powerupType) {
		foreach(PowerupData data in _powerupData) {
			if(data.powerupType == powerupType) {
				return data;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// For a valid index, stores the state and returns it; an out-of-range index changes nothing
	/// and reports true, meaning locked.
	/// </summary>
	public bool SetPowerupSlotLockState(int index, bool locked) {
		if(index >= 0 && index < AppConstants.NumPowerupSlots) {
			_powerupSlotLockStates[index] = locked;
			return _powerupSlotLockStates[index];
		}
		return true;
	}
	
	/// <summary>
	/// The unlockAll tuning flag makes every valid slot report unlocked without touching the stored
	/// flags, so SaveData still writes the real locks; an out-of-range index reports locked.
	/// </summary>
	public bool GetPowerupSlotLockState(int index) {
		if(index >= 0 && index < AppConstants.NumPowerupSlots) {
			return GameTuningCommon.instance.unlockAll ? false : _powerupSlotLockStates[index];
		}
		return true;
	}
#endregion
	
#region Data Loading and Saving
	/// <summary>
	/// SaveLoad.LoadData must come first because every getter below reads from what it loaded; the
	/// group loaders after it fill separate fields and don't depend on one another's results.
	/// </summary>
	public void LoadData() {
		SaveLoad.LoadData();
		
		// Assigned to the field directly, bypassing the clamping setter, so a negative stored
		// value is kept as is.
		_currency			= SaveLoad.GetNodeValueLong("Data/Currency");
		
		_accountCreationDate= SaveLoad.GetNodeValueDateTime("Data/CreationDate");
		_currentBall		= GetNodeValue("Data/CurrentBall", true);
		
		// bool.TryParse writes false on failure, so a missing or unreadable value leaves the
		// player a non-monetizer.
		bool.TryParse(GetNodeValue("Data/IsMonetizer", true), out _isMonetizer);
		
		LoadHighScores();
		LoadLifetimes();
		LoadUnlockables();
		
		LoadCharacterData();
		
		LoadPowerupData();
		LoadBonusData();
		
		LoadMissionData();
		
		LoadAchievementData();
	}
	
	/// <summary>
	/// Builds a score array for every mode index and type index below COUNT; each score is the
	/// attribute named after the type under "Data/HighScores/&lt;mode name&gt;", and because
	/// int.TryParse writes 0 on failure, a missing attribute loads as 0.
	/// </summary>
	private void LoadHighScores() {
		if(_highScores == null) {
			_highScores = new Dictionary<LoadManager.GAME_MODE, int[]>();
		}
		
		_highScores.Clear();
		int numModes = (int)LoadManager.GAME_MODE.COUNT;
		for(int i = 0; i < numModes; ++i) {
			int numTypes = (int)GameTypeWidget.GAME_TYPE.COUNT;
			int[] highScores = new int[numTypes];
			for(int j = 0; j < numTypes; ++j) {
				int.TryParse(GetNodeAttribute("Data/HighScores/"+((LoadManager.GAME_MODE)i).ToString(), ((GameTypeWidget.GAME_TYPE)j).ToString(), true), out highScores[j]);
			}
			
			_highScores.Add((LoadManager.GAME_MODE)i, highScores);
		}
	}
	
	/// <summary>
	/// Always starts from a new object, so any counter missing from storage loads as 0. The 18
	/// overall attribute names, including the mixed-case "totalCurrency", must match the pairs
	/// SaveData writes exactly; the per-mode nodes carry only the first 13 counters, with no online
	/// figures.
	/// </summary>
	private void LoadLifetimes() {
		_lifetimeTotals = new LifeTimeTotalData();
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "gamesplayed", true), out _lifetimeTotals.gamesPlayed);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalCurrency", true), out _lifetimeTotals.totalCurrency);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalscore", true), out _lifetimeTotals.totalScore);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalswishes", true), out _lifetimeTotals.totalSwishes);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalbackboards", true), out _lifetimeTotals.totalBackboards);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalairballs", true), out _lifetimeTotals.totalAirballs);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalpositionchanges", true), out _lifetimeTotals.totalPositionChanges);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "clutchshotsmade", true), out _lifetimeTotals.clutchShotsMade);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "clutchshotsmissed", true), out _lifetimeTotals.clutchShotsMissed);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalbaskets", true), out _lifetimeTotals.totalBaskets);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalbricks", true), out _lifetimeTotals.totalBricks);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalmisses", true), out _lifetimeTotals.totalMisses);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "totalrimshots", true), out _lifetimeTotals.totalRimShots);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "onlinewins", true), out _lifetimeTotals.onlineWins);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "onlinelosses", true), out _lifetimeTotals.onlineLosses);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "onlineties", true), out _lifetimeTotals.onlineTies);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "onlinedisconnects", true), out _lifetimeTotals.onlineDisconnects);
		long.TryParse(SaveLoad.GetNodeAttribute("Data/LifetimeTotals", "onlinewinstreak", true), out _lifetimeTotals.onlineWinStreak);
		
		int gameModeCount = (int)LoadManager.GAME_MODE.COUNT;
		// The array is created once and reused; each entry is replaced with a newly loaded object
		// on every call.
		if(_gameModeLifetimes == null) {
			_gameModeLifetimes = new LifeTimeTotalData[gameModeCount];
		}
		
		for(int i = 0; i < gameModeCount; ++i) {
			LifeTimeTotalData lData = new LifeTimeTotalData();
			string modeNode = "Data/ModeLifetimes/"+((LoadManager.GAME_MODE)i).ToString();
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "gamesplayed", true), out lData.gamesPlayed);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalCurrency", true), out lData.totalCurrency);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalscore", true), out lData.totalScore);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalswishes", true), out lData.totalSwishes);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalbackboards", true), out lData.totalBackboards);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalairballs", true), out lData.totalAirballs);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalpositionchanges", true), out lData.totalPositionChanges);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "clutchshotsmade", true), out lData.clutchShotsMade);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "clutchshotsmissed", true), out lData.clutchShotsMissed);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalbaskets", true), out lData.totalBaskets);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalbricks", true), out lData.totalBricks);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalmisses", true), out lData.totalMisses);
			long.TryParse(SaveLoad.GetNodeAttribute(modeNode, "totalrimshots", true), out lData.totalRimShots);
			_gameModeLifetimes[i] = lData;
		}
	}
	
	/// <summary>
	/// Each set is cleared and refilled from a comma list. An empty node splits into a single empty
	/// string, which lands in the set, but SaveUnlockables skips empty ids, so it is never written
	/// back.
	/// </summary>
	private void LoadUnlockables() {
		if(_unlockedPurchases == null) {
			_unlockedPurchases = new HashSet<string>();
		}
		_unlockedPurchases.Clear();
		string[] unlPurchases = SaveLoad.GetNodeValue("Data/UnlockedPurchases", true).Split(new char[] { ',' });
		for(int i = 0; i < unlPurchases.Length; ++i) {
			_unlockedPurchases.Add(unlPurchases[i]);
		}
		
		if(_unlockedGameModes == null) {
			_unlockedGameModes = new HashSet<string>();
		}
		_unlockedGameModes.Clear();
		unlPurchases = SaveLoad.GetNodeValue("Data/UnlockedGameModes", true).Split(new char[] { ',' });
		for(int i = 0; i < unlPurchases.Length; ++i) {
			_unlockedGameModes.Add(unlPurchases[i]);
		}
		
		if(_unlockedLevels == null) {
			_unlockedLevels = new HashSet<string>();
		}
		_unlockedLevels.Clear();
		unlPurchases = SaveLoad.GetNodeValue("Data/UnlockedLevels", true).Split(new char[] { ',' });
		for(int i = 0; i < unlPurchases.Length; ++i) {
			_unlockedLevels.Add(unlPurchases[i]);
		}
		
		if(_unlockedAccessories == null) {
			_unlockedAccessories = new HashSet<string>();
		}
		_unlockedAccessories.Clear();
		unlPurchases = SaveLoad.GetNodeValue("Data/UnlockedAccessories", true).Split(new char[] { ',' });
		for(int i = 0; i < unlPurchases.Length; ++i) {
			_unlockedAccessories.Add(unlPurchases[i]);
		}
		
		if(_unlockedBalls == null) {
			_unlockedBalls = new HashSet<string>();
		}
		_unlockedBalls.Clear();
		unlPurchases = SaveLoad.GetNodeValue("Data/UnlockedBalls", true).Split(new char[] { ',' });
		for(int i = 0; i < unlPurchases.Length; ++i) {
			_unlockedBalls.Add(unlPurchases[i]);
		}
		
		// Names are parsed with Utilities.TryParseEnum, with NONE given as the fallback, and NONE
		// results are left out, so only recognised rewards are kept.
		if(_unlockedSocialRewards == null) {
			_unlockedSocialRewards = new List<GameEngine.SOCIAL_REWARDS>();
		}
		_unlockedSocialRewards.Clear();
		unlPurchases = SaveLoad.GetNodeValue("Data/UnlockedSocialRewards", true).Split(new char[] { ',' });
		for(int i = 0; i < unlPurchases.Length; ++i) {
			GameEngine.SOCIAL_REWARDS reward;
			Utilities.TryParseEnum<GameEngine.SOCIAL_REWARDS>(unlPurchases[i], out reward, GameEngine.SOCIAL_REWARDS.NONE);
			
			if(reward != GameEngine.SOCIAL_REWARDS.NONE) {
				_unlockedSocialRewards.Add(reward);
			}
		}
	}
	
	/// <summary>
	/// Creates one PowerupData per type from HOOP_SIZE to COUNT-1, reading the "uses", "timesused"
	/// and "unlocked" attributes of "Data/Powerups/&lt;type name&gt;"; missing numbers load as 0
	/// and a missing unlock flag as false.
	/// </summary>
	private void LoadPowerupData() {
		if(_powerupData == null) {
			_powerupData = new HashSet<PowerupData>();
		}
		_powerupData.Clear();
		
		int powerupCount = (int)UIPowerup.POWERUP.COUNT;
		for(int i = (int)UIPowerup.POWERUP.HOOP_SIZE; i < powerupCount; ++i) {
			long uses;
			long.TryParse(SaveLoad.GetNodeAttribute("Data/Powerups/"+((UIPowerup.POWERUP)i).ToString(), "uses", true), out uses);
			long timesUsed;
			long.TryParse(SaveLoad.GetNodeAttribute("Data/Powerups/"+((UIPowerup.POWERUP)i).ToString(), "timesused", true), out timesUsed);
			bool isUnlocked;
			bool.TryParse(SaveLoad.GetNodeAttribute("Data/Powerups/"+((UIPowerup.POWERUP)i).ToString(), "unlocked", true), out isUnlocked);
			
			PowerupData data = new PowerupData();
			data.powerupType = (UIPowerup.POWERUP)i;
			data.usesAvailable = uses;
			data.timesUsed = timesUsed;
			data.isUnlocked = isUnlocked;
			// Availability is derived from the type on every load and never stored, so editing
			// this switch changes which game types GetAvailablePowerups offers a powerup in.
			switch(data.powerupType) {
			case UIPowerup.POWERUP.HOOP_SIZE:
			case UIPowerup.POWERUP.MAGNET:
			case UIPowerup.POWERUP.CURRENCY_BALL:
			case UIPowerup.POWERUP.PLASMA_A:
			case UIPowerup.POWERUP.PLASMA_B:
			case UIPowerup.POWERUP.MULTI_BALL:
			case UIPowerup.POWERUP.SMOKE_BALL:
				data.gameTypeAvailability = LoadManager.GAME_TYPE.TIME_AND_BALL_BASED;
				break;
			case UIPowerup.POWERUP.FREEZE_TIME:
				data.gameTypeAvailability = LoadManager.GAME_TYPE.TIME_BASED;
				break;
			case UIPowerup.POWERUP.EXTRA_BALL:
				data.gameTypeAvailability = LoadManager.GAME_TYPE.BALL_BASED;
				break;
			default:
				data.gameTypeAvailability = LoadManager.GAME_TYPE.NONE;
				break;
			}
			
			_powerupData.Add(data);
		}
		
		// Load the extra inventory slot locks
		if(_powerupSlotLockStates == null) {
			// All slots start locked and only the indices listed in the stored value are unlocked;
			// with 4 slots, "0,2" gives [false, true, false, true], while empty, non-numeric or
			// out-of-range pieces are ignored.
			_powerupSlotLockStates = new bool[AppConstants.NumPowerupSlots];
		}
		
		for(int i = 0; i < AppConstants.NumPowerupSlots; ++i) {
			_powerupSlotLockStates[i] = true;
		}
		
		string[] powerupSlots = SaveLoad.GetNodeValue("Data/Powerups/UnlockedSlots", true).Split(new char[] { ',' });
		for(int i = 0; i < powerupSlots.Length; ++i) {
			int slot;
			
			if(powerupSlots[i].Length > 0 && int.TryParse(powerupSlots[i], out slot) && slot >= 0 && slot < AppConstants.NumPowerupSlots) {
				_powerupSlotLockStates[slot] = false;
			}
		}
	}
	
	/// <summary>
	/// Fills every bonus type after NONE and below COUNT, with missing values as 0, so
	/// GetBonusTotalsFromType finds a key for each of them after loading.
	/// </summary>
	private void LoadBonusData() {
		if(_bonusTotals == null) {
			_bonusTotals = new Dictionary<Bonus.BONUS_TYPE, long>();
		}
		_bonusTotals.Clear();
		
		int bonusCount = (int)Bonus.BONUS_TYPE.COUNT;
		for(int i = ((int)Bonus.BONUS_TYPE.NONE + 1); i < bonusCount; ++i) {
			long lVal;
			long.TryParse(SaveLoad.GetNodeAttribute("Data/BonusTotals", ((Bonus.BONUS_TYPE)i).ToString(), true), out lVal);
			if(_bonusTotals.ContainsKey((Bonus.BONUS_TYPE)i)) {
				_bonusTotals[(Bonus.BONUS_TYPE)i] = lVal;
			}
			else {
				_bonusTotals.Add((Bonus.BONUS_TYPE)i, lVal);
			}
		}
	}
	
	/// <summary>
	/// Each child node name of Data/SavedCharacters becomes a character key. "lastused" is read
	/// with useHash false, matching the SetNodeAttribute call in SaveData, and the character's
	/// accessory list is the node's own value.
	/// </summary>
	private void LoadCharacterData() {
		if(_savedCharacters == null) {
			_savedCharacters = new Hashtable();
		}
		_savedCharacters.Clear();
		
		string[] chars2Load = SaveLoad.GetChildNodeNames("Data/SavedCharacters");
		_currentCharacter = GetNodeAttribute("Data/SavedCharacters", "lastused", false);
		
		if(chars2Load != null) {
			for(int i = 0; i < chars2Load.Length; ++i) {
				long xp;
				long.TryParse(GetNodeAttribute("Data/SavedCharacters/"+chars2Load[i], "xp", true), out xp);
				
				// The true start value doesn't survive: bool.TryParse writes false on failure, so
				// a missing "lefthanded" attribute loads as right-handed.
				bool isLeftHanded = true;
				bool.TryParse(GetNodeAttribute("Data/SavedCharacters/"+chars2Load[i], "lefthanded", true), out isLeftHanded);
				
				CharacterData loadData = new CharacterData();
				loadData.playerName = GetNodeAttribute("Data/SavedCharacters/"+chars2Load[i], "playername", true);
				loadData.teamName = GetNodeAttribute("Data/SavedCharacters/"+chars2Load[i], "teamname", true);
				loadData.playerNumber = GetNodeAttribute("Data/SavedCharacters/"+chars2Load[i], "playernumber", true);
				loadData.accessoryList = GetNodeValue("Data/SavedCharacters/"+chars2Load[i], true);
				loadData.leftHanded = isLeftHanded;
				loadData.xp = xp;
				_savedCharacters.Add(chars2Load[i], loadData);
			}
		}
	}
	
	/// <summary>
	/// The Data/CurrentMissions value lists the ids, and each id's progress comes from the
	/// attribute "id" plus the raw text, so "12" reads "id12". Pieces that aren't positive numbers
	/// are skipped, and a repeated id makes Dictionary.Add throw.
	/// </summary>
	private void LoadMissionData() {
		if(_currentMissions == null) {
			_currentMissions = new Dictionary<int, string>();
		}
		_currentMissions.Clear();
		
		string[] curMissions = SaveLoad.GetNodeValue("Data/CurrentMissions", true).Split(new char[] { ',' });
		for(int i = 0; i < curMissions.Length; ++i) {
			int mVal;
			int.TryParse(curMissions[i], out mVal);
			if(mVal > 0) {
				_currentMissions.Add(mVal, GetNodeAttribute("Data/CurrentMissions", MISSION_ID_PREFIX+curMissions[i], true));
			}
		}
		
		if(_claimedRewards == null) {
			_claimedRewards = new HashSet<int>();
		}
		_claimedRewards.Clear();
		
		curMissions = SaveLoad.GetNodeValue("Data/ClaimedRewards", true).Split(new char[] { ',' });
		for(int i = 0; i < curMissions.Length; ++i) {
			int mVal;
			int.TryParse(curMissions[i], out mVal);
			if(mVal > 0) {
				_claimedRewards.Add(mVal);
			}
		}
		
		if(_completedMissions == null) {
			_completedMissions = new Dictionary<MissionData.DIFFICULTY_LEVEL, string>();
		}
		_completedMissions.Clear();
		
		// Every difficulty below COUNT gets an entry, empty when nothing is stored, which keeps
		// the Add branch of AddToCompletedMissions from running after a load.
		int difficultyCount = (int)MissionData.DIFFICULTY_LEVEL.COUNT;
		for(int i = 0; i < difficultyCount; ++i) {
			MissionData.DIFFICULTY_LEVEL difficulty = (MissionData.DIFFICULTY_LEVEL)i;
			_completedMissions.Add(difficulty, GetNodeAttribute("Data/CompletedMissions", difficulty.ToString(), true));
		}
	}
	
	/// <summary>
	/// Uses the same layout as missions: an id list in the node value, with "id"-prefixed
	/// attributes holding each achievement's "primary,secondary" progress; only positive ids are
	/// kept.
	/// </summary>
	private void LoadAchievementData() {
		if(_unlockedAchievements == null) {
			_unlockedAchievements = new List<int>();
		}
		_unlockedAchievements.Clear();
		
		string[] unlockedAchievements = SaveLoad.GetNodeValue("Data/UnlockedAchievements", true).Split(new char[] { ',' });
		for(int i = 0; i < unlockedAchievements.Length; ++i) {
			int mVal;
			int.TryParse(unlockedAchievements[i], out mVal);
			if(mVal > 0) {
				_unlockedAchievements.Add(mVal);
			}
		}
		
		if(_achievementProgress == null) {
			_achievementProgress = new Dictionary<int, string>();
		}
		_achievementProgress.Clear();
		
		string[] achProgress = SaveLoad.GetNodeValue("Data/AchievementProgress", true).Split(new char[] { ',' });
		for(int i = 0; i < achProgress.Length; ++i) {
			int mVal;
			int.TryParse(achProgress[i], out mVal);
			
			if(mVal > 0) {
				_achievementProgress.Add(mVal, GetNodeAttribute("Data/AchievementProgress", MISSION_ID_PREFIX+achProgress[i], true));
			}
		}
	}
	
	/// <summary>
	/// Returns the lock state that was applied when the type is found and reports true (locked) for
	/// an unknown type without changing anything.
	/// </summary>
	public bool SetPowerupLock(UIPowerup.POWERUP powerupType, bool isLocked) {
		foreach(PowerupData pData in _powerupData) {
			if(powerupType == pData.powerupType) {
				pData.isUnlocked = !isLocked;
				return isLocked;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// unlockAll overrides the stored flags, and a type with no entry reports locked.
	/// </summary>
	public bool PowerupLocked(UIPowerup.POWERUP powerupType) {
		if(GameTuningCommon.instance.unlockAll) {
			return false;
		}
		
		bool isLocked = true;
		foreach(PowerupData pData in _powerupData) {
			if(powerupType == pData.powerupType) {
				isLocked = !pData.isUnlocked;
				break;
			}
		}
		
		return isLocked;
	}
	
	/// <summary>
	/// Stores the value unclamped; an unknown type is silently ignored.
	/// </summary>
	public void SetPowerupUses(UIPowerup.POWERUP powerupType, long uses) {
		foreach(PowerupData pData in _powerupData) {
			if(powerupType == pData.powerupType) {
				pData.usesAvailable = uses;
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns -1 for an unknown type, so callers can tell it apart from a known powerup with 0
	/// uses.
	/// </summary>
	public long GetPowerupUses(UIPowerup.POWERUP powerupType) {
		long uses = -1;
		foreach(PowerupData pData in _powerupData) {
			if(powerupType == pData.powerupType) {
				uses = pData.usesAvailable;
				break;
			}
		}
		
		return uses;
	}
	
	/// <summary>
	/// Sums timesUsed across all powerups, counting negatives as 0, so counts 3, -1 and 4 give 7.
	/// </summary>
	public long GetTotalPowerupUses() {
		long total = 0;
		foreach(PowerupData pData in _powerupData) {
			total += (pData.timesUsed >= 0) ? pData.timesUsed : 0;
		}
		
		return total;
	}
	
	/// <summary>
	/// Returns copies so callers can't change stored uses; the copies don't carry timesUsed or
	/// isUnlocked, and the lock state isn't checked. A powerup is included only when it has uses
	/// left and its availability shares a bit with gameType.
	/// </summary>
	public List<PowerupData> GetAvailablePowerups(LoadManager.GAME_TYPE gameType) {
		List<PowerupData> dataList = new List<PowerupData>();
		foreach(PowerupData pData in _powerupData) {
			if(pData.usesAvailable > 0) {
				PowerupData newData = new PowerupData();
				newData.powerupType = pData.powerupType;
				newData.usesAvailable = pData.usesAvailable;
				newData.gameTypeAvailability = pData.gameTypeAvailability;
				
				if((newData.gameTypeAvailability & gameType) > 0) {
					dataList.Add(newData);
				}
			}
		}
		
		return dataList;
	}
	
	/// <summary>
	/// Adds without clamping, so a negative addedUses can take usesAvailable below zero; an unknown
	/// type returns 0.
	/// </summary>
	public long AddUsesFromType(UIPowerup.POWERUP powerupType, int addedUses) {
		foreach(PowerupData pData in _powerupData) {
			if(powerupType == pData.powerupType) {
				pData.usesAvailable += addedUses;
				return pData.usesAvailable;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Decrements and clamps at 0, but timesUsed still rises, so a powerup at 0 uses stays at 0
	/// while its use count goes up by one.
	/// </summary>
	public long SubtractUsesFromType(UIPowerup.POWERUP powerupType) {
		foreach(PowerupData pData in _powerupData) {
			if(powerupType == pData.powerupType) {
				pData.usesAvailable--;
				pData.usesAvailable = (pData.usesAvailable < 0) ? 0 : pData.usesAvailable;
				pData.timesUsed++;
				return pData.usesAvailable;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Starts a missing type at numAdded and otherwise adds to it, for example 10 plus 5 returns
	/// 15.
	/// </summary>
	public long AddToBonusTotals(Bonus.BONUS_TYPE bonusType, int numAdded) {
		long newTotal = numAdded;
		if(!_bonusTotals.ContainsKey(bonusType)) {
			_bonusTotals.Add(bonusType, numAdded);
		}
		else {
			newTotal = _bonusTotals[bonusType] + numAdded;
			_bonusTotals[bonusType] = newTotal;
		}
		
		return newTotal;
	}
	
	/// <summary>
	/// Returns 0 for a type with no entry.
	/// </summary>
	public long GetBonusTotalsFromType(Bonus.BONUS_TYPE bonusType) {
		long currentTotal = 0;
		if(_bonusTotals.ContainsKey(bonusType)) {
			currentTotal = _bonusTotals[bonusType];
		}
		
		return currentTotal;
	}
	
	/// <summary>
	/// The set methods below all ignore calls made before LoadData has created their collection.
	/// </summary>
	public void UnlockGameMode(string id) {
		if(_unlockedGameModes != null && !_unlockedGameModes.Contains(id)) {
			_unlockedGameModes.Add(id);
		}
	}
	
	public void LockGameMode(string id) {
		if(_unlockedGameModes != null && _unlockedGameModes.Contains(id)) {
			_unlockedGameModes.Remove(id);
		}
	}
	
	/// <summary>
	/// Every "Unlocked" query here returns false when Unity's genuine check is available and fails,
	/// whatever the stored set holds.
	/// </summary>
	public bool UnlockedGameMode(string id) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return false;
		}
		
		return _unlockedGameModes != null && _unlockedGameModes.Contains(id);;
	}
	
	public void UnlockLevel(string id) {
		if(_unlockedLevels != null && !_unlockedLevels.Contains(id)) {
			_unlockedLevels.Add(id);
		}
	}
	
	public void LockLevel(string id) {
		if(_unlockedLevels != null && _unlockedLevels.Contains(id)) {
			_unlockedLevels.Remove(id);
		}
	}
	
	public bool UnlockedLevel(string id) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return false;
		}
		
		return _unlockedLevels != null && _unlockedLevels.Contains(id);
	}
	
	public void UnlockBall(string id) {
		if(_unlockedBalls != null && !_unlockedBalls.Contains(id)) {
			_unlockedBalls.Add(id);
		}
	}
	
	public void LockBall(string id) {
		if(_unlockedBalls != null && _unlockedBalls.Contains(id)) {
			_unlockedBalls.Remove(id);
		}
	}
	
	public bool UnlockedBall(string id) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return false;
		}
		
		return _unlockedBalls != null && _unlockedBalls.Contains(id);
	}
	
	/// <summary>
	/// Returns a copy, so callers can change the list without changing saved achievements.
	/// </summary>
	public List<int> GetUnlockedAchievements() {
		List<int> achs = new List<int>();
		for(int i = 0; i < _unlockedAchievements.Count; ++i) {
			achs.Add(_unlockedAchievements[i]);
		}
		
		return achs;
	}
	
	public void UnlockAchievement(int id) {
		if(_unlockedAchievements != null && !_unlockedAchievements.Contains(id)) {
			_unlockedAchievements.Add(id);
		}
	}
	
	public void LockAchievement(int id) {
		if(_unlockedAchievements != null && _unlockedAchievements.Contains(id)) {
			_unlockedAchievements.Remove(id);
		}
	}
	
	public bool UnlockedAchievement(int id) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return false;
		}
		
		return _unlockedAchievements != null && _unlockedAchievements.Contains(id);
	}
	
	/// <summary>
	/// Both outputs default to "0", which is what callers get on a failed genuine check or an
	/// unknown id. Stored values have the "primary,secondary" form written by the setters, so
	/// prog[0] and prog[1] are the two halves.
	/// </summary>
	public void FillAchievementProgressFromID(int id, out string primaryProgress, out string secondaryProgress) {
		primaryProgress = "0";
		secondaryProgress = "0";
		
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return;
		}
		
		if(_achievementProgress.ContainsKey(id)) {
			string[] prog = _achievementProgress[id].Split(new char[] { ',' });
			primaryProgress = prog[0];
			secondaryProgress = prog[1];
		}
	}
	
	/// <summary>
	/// Overwrites or adds the progress string; for example 2.5 and 10 are formatted as "2.5,10".
	/// </summary>
	public void SetAchievementProgressFromID(int id, float primaryProgress, float secondaryProgress) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return;
		}
		
		if(!_achievementProgress.ContainsKey(id)) {
			_achievementProgress.Add(id, string.Format("{0},{1}", primaryProgress, secondaryProgress));
		}
		else {
			_achievementProgress[id] = string.Format("{0},{1}", primaryProgress, secondaryProgress);
		}
	}
	
	public void UnlockPurchase(string id) {
		if(_unlockedPurchases != null && !_unlockedPurchases.Contains(id)) {
			_unlockedPurchases.Add(id);
		}
	}
	
	public void LockPurchase(string id) {
		if(_unlockedPurchases != null && _unlockedPurchases.Contains(id)) {
			_unlockedPurchases.Remove(id);
		}
	}
	
	/// <summary>
	/// Checks run in order. A failed genuine check denies everything, unlockAll grants every id
	/// except the three RemoveAds ids, and unlockAds grants only those three. After that the stored
	/// set decides, where owning VIPPackage counts as owning any id.
	/// </summary>
	public bool UnlockedPurchase(string id) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return false;
		}
		
		if(GameTuningCommon.instance.unlockAll &&
			!StoreKitAppSpecific.STORE_ITEM.RemoveAds.ToString().Equals(id.ToString()) &&
			!StoreKitAppSpecific.STORE_ITEM.RemoveAds_199.ToString().Equals(id.ToString()) &&
			!StoreKitAppSpecific.STORE_ITEM.RemoveAds_99.ToString().Equals(id.ToString())
		) {
			return true;
		}
		
		if(GameTuningCommon.instance.unlockAds) {
			if(
				StoreKitAppSpecific.STORE_ITEM.RemoveAds.ToString().Equals(id.ToString()) ||
				StoreKitAppSpecific.STORE_ITEM.RemoveAds_199.ToString().Equals(id.ToString()) ||
				StoreKitAppSpecific.STORE_ITEM.RemoveAds_99.ToString().Equals(id.ToString())
			) {
				return true;
			}
		}
		
		return _unlockedPurchases != null && (_unlockedPurchases.Contains(id) || _unlockedPurchases.Contains(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()));
	}
	
	/// <summary>
	/// True when any of the three remove-ads store items counts as unlocked under
	/// UnlockedPurchase's rules, tuning overrides included.
	/// </summary>
	public bool UnlockedRemoveAdsPurchase() {
		return UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.RemoveAds.ToString()) ||
			UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.RemoveAds_199.ToString()) ||
			UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.RemoveAds_99.ToString());
	}
	
	public void UnlockAccessory(string id) {
		if(_unlockedAccessories != null && !_unlockedAccessories.Contains(id)) {
			_unlockedAccessories.Add(id);
		}
	}
	
	public void LockAccessory(string id) {
		if(_unlockedAccessories != null && _unlockedAccessories.Contains(id)) {
			_unlockedAccessories.Remove(id);
		}
	}
	
	public bool UnlockedAccessory(string id) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return false;
		}
		
		return _unlockedAccessories != null && _unlockedAccessories.Contains(id);
	}
	
	/// <summary>
	/// Adds the reward only when it isn't already in the list, so each reward appears once.
	/// </summary>
	public void UnlockSocialReward(GameEngine.SOCIAL_REWARDS reward) {
		if(_unlockedSocialRewards != null && _unlockedSocialRewards.Contains(reward)) {
			return;
		}
		
		_unlockedSocialRewards.Add(reward);
	}
	
	public bool IsSocialRewardUnlocked(GameEngine.SOCIAL_REWARDS reward) {
		if(Application.genuineCheckAvailable && !Application.genuine) {
			//Now go away you!
			return true;
		}
		
		return _unlockedSocialRewards != null && _unlockedSocialRewards.Contains(reward);
	}
	
	/// <summary>
	/// Stores the given object itself, replacing any earlier entry under the same name, so later
	/// edits to it are saved too.
	/// </summary>
	public void SaveCharacter(string name, CharacterData characterData) {
		if(_savedCharacters != null) {
			if(_savedCharacters.ContainsKey(name)) {
				_savedCharacters[name] = characterData;
			}
			else {
				_savedCharacters.Add(name, characterData);
			}
		}
	}
	
	/// <summary>
	/// Returns null when the name is unknown or the characters haven't been loaded.
	/// </summary>
	public CharacterData LoadCharacter(string name) {
		if(_savedCharacters != null && _savedCharacters.ContainsKey(name)) {
			return _savedCharacters[name] as CharacterData;
		}
		return null;
	}
	
	/// <summary>
	/// Writes each group to its "Data/..." node through UpdateNode and calls SaveLoad.SaveData
	/// last, so every update is in place before the store is written out.
	/// </summary>
	public void SaveData() {
		UpdateNode("Data/Currency", _currency.ToString(), true, false, false);
		UpdateNode("Data/CreationDate", _accountCreationDate.ToBinary().ToString(), true, true, false);
		UpdateNode("Data/CurrentBall", _currentBall, true, true, false);
		
		UpdateNode("Data/IsMonetizer", _isMonetizer.ToString(), true, true, false);
		
		int gameModeCount = (int)LoadManager.GAME_MODE.COUNT;
		for(int i = 0; i < gameModeCount; ++i) {
			int numTypes = (int)GameTypeWidget.GAME_TYPE.COUNT;
			// The attribute array alternates names and values, [type0, score0, type1, score1,
			// ...], so 3 game types give a 6-element array.
			string[] highScores = new string[numTypes * 2];
			for(int k = 0; k < numTypes; ++k) {
				highScores[k * 2] = ((GameTypeWidget.GAME_TYPE)k).ToString();
				highScores[(k * 2) + 1] = GetHighScoreFromTypeAndMode((LoadManager.GAME_MODE)i, (GameTypeWidget.GAME_TYPE)k).ToString();
			}
			
			UpdateNode("Data/HighScores/"+((LoadManager.GAME_MODE)i).ToString(), string.Empty, true, true, false, highScores);
		}
		
		// Name/value pairs whose names must match those read back in LoadLifetimes.
		string[] totalLifetimes = new string[] {	"gamesplayed",	_lifetimeTotals.gamesPlayed.ToString(),
													"totalCurrency", _lifetimeTotals.totalCurrency.ToString(),
													"totalscore",	_lifetimeTotals.totalScore.ToString(),
													"totalswishes",	_lifetimeTotals.totalSwishes.ToString(),
													"totalbackboards", _lifetimeTotals.totalBackboards.ToString(),
													"totalairballs", _lifetimeTotals.totalAirballs.ToString(),
													"totalpositionchanges", _lifetimeTotals.totalPositionChanges.ToString(),
													"clutchshotsmade", _lifetimeTotals.clutchShotsMade.ToString(),
													"clutchshotsmissed", _lifetimeTotals.clutchShotsMissed.ToString(),
													"totalbaskets",	_lifetimeTotals.totalBaskets.ToString(),
													"totalbricks", _lifetimeTotals.totalBricks.ToString(),
													"totalmisses", _lifetimeTotals.totalMisses.ToString(),
													"totalrimshots", _lifetimeTotals.totalRimShots.ToString(),
													"onlinewins", _lifetimeTotals.onlineWins.ToString(),
													"onlinelosses", _lifetimeTotals.onlineLosses.ToString(),
													"onlineties", _lifetimeTotals.onlineTies.ToString(),
													"onlinedisconnects", _lifetimeTotals.onlineDisconnects.ToString(),
													"onlinewinstreak", _lifetimeTotals.onlineWinStreak.ToString() };
		UpdateNode("Data/LifetimeTotals", string.Empty, true, true, false, totalLifetimes);
		
		for(int i = 0; i < gameModeCount; ++i) {
			LoadManager.GAME_MODE curMode = (LoadManager.GAME_MODE)i;
			// Writes zeros for every mode when lifetimes were never loaded.
			LifeTimeTotalData lData = (_gameModeLifetimes != null) ? _gameModeLifetimes[i] : new LifeTimeTotalData();
			totalLifetimes = new string[] { "gamesplayed",	lData.gamesPlayed.ToString(),
												"totalCurrency", lData.totalCurrency.ToString(),
												"totalscore",	lData.totalScore.ToString(),
												"totalswishes",	lData.totalSwishes.ToString(),
												"totalbackboards", lData.totalBackboards.ToString(),
												"totalairballs", lData.totalAirballs.ToString(),
												"totalpositionchanges", lData.totalPositionChanges.ToString(),
												"clutchshotsmade", lData.clutchShotsMade.ToString(),
												"clutchshotsmissed", lData.clutchShotsMissed.ToString(),
												"totalbaskets",	lData.totalBaskets.ToString(),
												"totalbricks", lData.totalBricks.ToString(),
												"totalmisses", lData.totalMisses.ToString(),
												"totalrimshots", lData.totalRimShots.ToString() };
			UpdateNode("Data/ModeLifetimes/"+curMode.ToString(), string.Empty, true, true, false, totalLifetimes);
		}
		
		foreach(PowerupData pData in _powerupData) {
			string[] curPowerup = new string[] { "uses",		pData.usesAvailable.ToString(),
												"timesused", 	pData.timesUsed.ToString(),
												"unlocked", 	pData.isUnlocked.ToString() };
			UpdateNode("Data/Powerups/"+pData.powerupType.ToString(), string.Empty, true, true, false, curPowerup);
		}
		
		// Save our locked powerup slot states
		string unlockedSlots = string.Empty;
		for(int i = 0; i < AppConstants.NumPowerupSlots; ++i) {
			if(!_powerupSlotLockStates[i]) {
				unlockedSlots += i.ToString() + ',';
			}
		}
		
		int slotEnd = unlockedSlots.LastIndexOf(',');
		if(slotEnd >= 0) {
			unlockedSlots = unlockedSlots.Remove(slotEnd);
		}
		
		UpdateNode("Data/Powerups/UnlockedSlots", unlockedSlots, true, true, false);
		
		// Written with needHash false to match how LoadCharacterData reads "lastused".
		SetNodeAttribute("Data/SavedCharacters", "lastused", _currentCharacter, false);

		foreach(DictionaryEntry pair in _savedCharacters) {
			// Each character's node value is its accessory list, and its attributes are the names
			// LoadCharacterData reads back.
			UpdateNode("Data/SavedCharacters/"+pair.Key.ToString(), (pair.Value as CharacterData).accessoryList, true, false, false, new string[] {	"playername", (pair.Value as CharacterData).playerName, 
																																					"teamname", (pair.Value as CharacterData).teamName,
																																					"playernumber", (pair.Value as CharacterData).playerNumber,
																																					"lefthanded", (pair.Value as CharacterData).leftHanded.ToString(),
																																					"xp", (pair.Value as CharacterData).xp.ToString() });
		}

		// Sized for one name/value pair per bonus type present, filled in dictionary order.
		string[] bTotals = new string[_bonusTotals.Count * 2];
		int j = 0;
		foreach(KeyValuePair<Bonus.BONUS_TYPE, long> pair in _bonusTotals) {
			bTotals[j] = pair.Key.ToString();
			bTotals[j+1] = pair.Value.ToString();
			j += 2;
		}
		UpdateNode("Data/BonusTotals", string.Empty, true, true, false, bTotals);
		bTotals = null;
		
		SaveUnlockables();
		SaveMissionData();
		SaveAchievementData();
		
		SaveLoad.SaveData();
	}
	
	/// <summary>
	/// Passes the given string to SaveLoad.SaveEncryptedData without touching any field here.
	/// </summary>
	public void SaveCloudData(string data) {
		SaveLoad.SaveEncryptedData(data);
	}
	
	/// <summary>
	/// Each set is joined into "a,b,c" with empty ids skipped and the trailing comma trimmed, then
	/// written as that node's value.
	/// </summary>
	private void SaveUnlockables() {
		string unVal = string.Empty;
		foreach(string id in _unlockedPurchases) {
			if(id.Length > 0) {
				unVal += id + ",";
			}
		}
		if(unVal.Length > 0 && unVal.LastIndexOf(',') == (unVal.Length-1)) {
			unVal = unVal.Remove(unVal.Length-1, 1);
		}
		
		UpdateNode("Data/UnlockedPurchases", unVal, true, true, false);
		
		unVal = string.Empty;
		foreach(string id in _unlockedLevels) {
			if(id.Length > 0) {
				unVal += id + ",";
			}
		}
		if(unVal.Length > 0 && unVal.LastIndexOf(',') == (unVal.Length-1)) {
			unVal = unVal.Remove(unVal.Length-1, 1);
		}
		
		UpdateNode("Data/UnlockedLevels", unVal, true, true, false);
		
		unVal = string.Empty;
		foreach(string id in _unlockedAccessories) {
			if(id.Length > 0) {
				unVal += id + ",";
			}
		}
		if(unVal.Length > 0 && unVal.LastIndexOf(',') == (unVal.Length-1)) {
			unVal = unVal.Remove(unVal.Length-1, 1);
		}
		
		UpdateNode("Data/UnlockedAccessories", unVal, true, true, false);
		
		unVal = string.Empty;
		foreach(string id in _unlockedGameModes) {
			if(id.Length > 0) {
				unVal += id + ",";
			}
		}
		if(unVal.Length > 0 && unVal.LastIndexOf(',') == (unVal.Length-1)) {
			unVal = unVal.Remove(unVal.Length-1, 1);
		}
		
		UpdateNode("Data/UnlockedGameModes", unVal, true, true, false);
		
		unVal = string.Empty;
		foreach(string id in _unlockedBalls) {
			if(id.Length > 0) {
				unVal += id + ",";
			}
		}
		if(unVal.Length > 0 && unVal.LastIndexOf(',') == (unVal.Length-1)) {
			unVal = unVal.Remove(unVal.Length-1, 1);
		}
		
		UpdateNode("Data/UnlockedBalls", unVal, true, true, false);
		
		unVal = string.Empty;
		// Rewards are stored by enum name, which LoadUnlockables parses back with TryParseEnum.
		int rewardCount = _unlockedSocialRewards.Count;
		for(int i = 0; i < rewardCount; ++i) {
			unVal += _unlockedSocialRewards[i].ToString() + ",";
		}
		if(unVal.Length > 0 && unVal.LastIndexOf(',') == (unVal.Length-1)) {
			unVal = unVal.Remove(unVal.Length-1, 1);
		}
		
		UpdateNode("Data/UnlockedSocialRewards", unVal, true, true, false);
	}
	
	private void SaveMissionData() {
		// Writes the id list as the node value and "id"-prefixed progress attributes, passing true
		// for overrideAttributes. A key of 0 is skipped, which leaves its two slots at the end of
		// curMission null.
		if(_currentMissions != null && _currentMissions.Count > 0) {
			string[] curMission = new string[_currentMissions.Count*2];
			string curMissions = string.Empty;
			int i = 0;
			
			foreach(KeyValuePair<int, string> pair in _currentMissions) {
				string key = pair.Key.ToString();
				if(key.Length > 0 && key != "0") {
					curMissions += key + ",";
					curMission[i] = MISSION_ID_PREFIX+key;
					curMission[i+1] = pair.Value.ToString();
					
					i+=2;
				}
			}
			
			if(curMissions.Length > 0 && curMissions.LastIndexOf(',') == (curMissions.Length-1)) {
				curMissions = curMissions.Remove(curMissions.Length-1, 1);
			}
			UpdateNode("Data/CurrentMissions", curMissions, true, true, true, curMission);
		}
		// Only positive ids are written, matching the filter LoadMissionData applies.
		if(_claimedRewards != null) {
			string rewStr = string.Empty;
			foreach(int rew in _claimedRewards) {
				if(rew > 0) {
					rewStr += rew + ",";
				}
			}
			
			if(rewStr.Length > 0 && rewStr.LastIndexOf(',') == (rewStr.Length-1)) {
				rewStr = rewStr.Remove(rewStr.Length-1, 1);
			}
			UpdateNode("Data/ClaimedRewards", rewStr, true, true, false);
		}
		
		// Sized for one pair per difficulty, which is filled completely once LoadMissionData has
		// added an entry for each difficulty.
		string[] compMissions = new string[(int)MissionData.DIFFICULTY_LEVEL.COUNT*2];
		int j = 0;
		if(_completedMissions != null) {
			foreach(KeyValuePair<MissionData.DIFFICULTY_LEVEL, string> pair in _completedMissions) {
				compMissions[j] = pair.Key.ToString();
				compMissions[j+1] = pair.Value;
				j+=2;
			}
			
			UpdateNode("Data/CompletedMissions", string.Empty, true, true, true, compMissions);
		}
	}
	
	/// <summary>
	/// Mirrors LoadAchievementData: positive unlocked ids as a comma list, then the progress ids as
	/// the node value with "id"-prefixed attributes holding each "primary,secondary" string.
	/// </summary>
	private void SaveAchievementData() {
		string unAchievements = string.Empty;
		foreach(int id in _unlockedAchievements) {
			if(id > 0) {
				unAchievements += id + ",";
			}
		}
		if(unAchievements.Length > 0 && unAchievements.LastIndexOf(',') == (unAchievements.Length-1)) {
			unAchievements = unAchievements.Remove(unAchievements.Length-1, 1);
		}
		
		UpdateNode("Data/UnlockedAchievements", unAchievements, true, true, false);
			
		if(_achievementProgress != null && _achievementProgress.Count > 0) {
			string[] currentAchievements = new string[_achievementProgress.Count*2];
			string achIDs = string.Empty;
			int i = 0;
			
			foreach(KeyValuePair<int, string> pair in _achievementProgress) {
				if(pair.Key > 0) {
					achIDs += string.Format("{0},", pair.Key);
					currentAchievements[i] = string.Format("{0}{1}", MISSION_ID_PREFIX, pair.Key);
					currentAchievements[i+1] = pair.Value;
					
					i+=2;
				}
			}
			
			if(achIDs.Length > 0 && achIDs.LastIndexOf(',') == (achIDs.Length-1)) {
				achIDs = achIDs.Remove(achIDs.Length-1, 1);
			}
			
			UpdateNode("Data/AchievementProgress", achIDs, true, true, true, currentAchievements);
		}
	}
	
	/// <summary>
	/// The four node methods below forward directly to the static SaveLoad calls of the same names.
	/// </summary>
	public void UpdateNode(string element, string elementValue, bool createHash, bool autoCreateNode, bool overrideAttributes, params string[] varAttributes) {
		SaveLoad.UpdateNode(element, elementValue, createHash, autoCreateNode, overrideAttributes, varAttributes);
	}
	
	public string GetNodeValue(string element, bool useHash) {
		return SaveLoad.GetNodeValue(element, useHash);
	}
	
	public string GetNodeAttribute(string element, string attribute, bool useHash) {
		return SaveLoad.GetNodeAttribute(element, attribute, useHash);
	}
	
	public void SetNodeAttribute(string element, string attribute, string attribValue, bool needHash) {
		SaveLoad.SetNodeAttribute(element, attribute, attribValue, needHash);
	}
#endregion

#region Event Handlers
	/// <summary>
	/// Looks up the current mode's lifetime entry by LoadManager.instance.myGameMode, then
	/// increments the matching counters on both _lifetimeTotals and that entry. Bank, rim and swish
	/// shots also count as baskets, while air balls and bricks also count as misses, so for example
	/// a swish adds one to both totalSwishes and totalBaskets; unlisted shot types change nothing.
	/// </summary>
	private void Handle_eventDispatcherShotTypeMade(GameObject sender, Basketball.SHOT_TYPE shotType) {
		LifeTimeTotalData lData = _gameModeLifetimes[(int)LoadManager.instance.myGameMode];
		switch(shotType) {
		case Basketball.SHOT_TYPE.AIR_BALL:
			_lifetimeTotals.totalAirballs++;
			_lifetimeTotals.totalMisses++;
			lData.totalAirballs++;
			lData.totalMisses++;
			break;
		case Basketball.SHOT_TYPE.BANK_SHOT:
			_lifetimeTotals.totalBackboards++;
			_lifetimeTotals.totalBaskets++;
			lData.totalBackboards++;
			lData.totalBaskets++;
			break;
		case Basketball.SHOT_TYPE.BRICK:
			_lifetimeTotals.totalBricks++;
			_lifetimeTotals.totalMisses++;
			lData.totalBricks++;
			lData.totalMisses++;
			break;
		case Basketball.SHOT_TYPE.MISS:
			_lifetimeTotals.totalMisses++;
			lData.totalMisses++;
			break;
		case Basketball.SHOT_TYPE.REGULAR:
			_lifetimeTotals.totalBaskets++;
			lData.totalBaskets++;
			break;
		case Basketball.SHOT_TYPE.RIM_SHOT:
			_lifetimeTotals.totalRimShots++;
			_lifetimeTotals.totalBaskets++;
			lData.totalRimShots++;
			lData.totalBaskets++;
			break;
		case Basketball.SHOT_TYPE.SWISH:
			_lifetimeTotals.totalSwishes++;
			_lifetimeTotals.totalBaskets++;
			lData.totalSwishes++;
			lData.totalBaskets++;
			break;
		}
	}
	
	/// <summary>
	/// Adds the increment to the overall total and to the entry for the current game mode.
	/// </summary>
	private void Handle_eventDispatcherIncrementClutchShotsMade(GameObject sender, int increment) {
		_lifetimeTotals.clutchShotsMade += increment;
		_gameModeLifetimes[(int)LoadManager.instance.myGameMode].clutchShotsMade += increment;
	}
	
	private void Handle_eventDispatcherIncrementClutchShotsMissed(GameObject sender, int increment) {
		_lifetimeTotals.clutchShotsMissed += increment;
		_gameModeLifetimes[(int)LoadManager.instance.myGameMode].clutchShotsMissed += increment;
	}
	
	/// <summary>
	/// Moves are counted as position changes, overall and for the current game mode.
	/// </summary>
	private void Handle_eventDispatcherIncrementMoveCount(GameObject sender, int increment) {
		_lifetimeTotals.totalPositionChanges += increment;
		_gameModeLifetimes[(int)LoadManager.instance.myGameMode].totalPositionChanges += increment;
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so uses are consumed unless the
	/// infinite-powerups option is stored as exactly 1.
	/// </summary>
	private void Handle_eventDispatcherUsePowerup(GameObject sender, UIPowerup.POWERUP powerupUsed) {
		if(PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey) != 1) {
			SubtractUsesFromType(powerupUsed);	
		}
	}
	#endregion
}
