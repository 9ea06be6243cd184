/*
 * Runs the in-the-zone bonus rotation and tallies what a round collects. SetActiveBonuses fills
 * the rotation from a zone tier and restarts its timer; Update moves _currentIndex on every
 * cycleTime; OnShotMade pays out the bonus at that index and holds it on offer. _rewardsCollected,
 * indexed by BONUS_TYPE, is replaced by GameStarted and read by SaveEarnedBonuses to add to the
 * save.
 */
using System.Collections.Generic;
using UnityEngine;

// In-the-zone bonuses: the current zone tier's bonuses are offered in turn (one every cycleTime seconds);
// a made shot earns the one on offer. Score and GP count at once, power-up uses and totals are saved at game over.
public class BonusManager : MonoBehaviour
{
	private static BonusManager _instance = null;
	public static BonusManager instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Slot 0 (NONE) is never added to. GameStarted swaps in a new array, so a reference taken from
	/// rewardsCollected earlier keeps the old round's counts.
	/// </summary>
	private int[] _rewardsCollected = new int[(int)Bonus.BONUS_TYPE.COUNT];
	public int[] rewardsCollected
	{
		get { return _rewardsCollected; }
	}

	private List<GameTuningCommon.BonusData> _activeBonuses = new List<GameTuningCommon.BonusData>();
	private int _currentIndex;
	private float _nextCycleTime;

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

	// The tier's bonuses, in the order its bonusOrdering names them (all of them, in data order, without one).
	public void SetActiveBonuses(GameTuningCommon.InTheZoneTier zoneTier)
	{
		_activeBonuses.Clear();
		if (zoneTier != null && zoneTier.BonusData != null)
		{
			if (zoneTier.bonusOrdering != null && zoneTier.bonusOrdering.Length > 0)
			{
				// Names missing from BonusData are skipped, a repeated name adds its bonus twice,
				// and only the first entry with a name can match. Ordering {"b","a"} over data
				// [a,b] gives [b,a].
				for (int i = 0; i < zoneTier.bonusOrdering.Length; i++)
				{
					for (int j = 0; j < zoneTier.BonusData.Length; j++)
					{
						if (zoneTier.BonusData[j].name == zoneTier.bonusOrdering[i])
						{
							_activeBonuses.Add(zoneTier.BonusData[j]);
							break;
						}
					}
				}
			}
			else
			{
				_activeBonuses.AddRange(zoneTier.BonusData);
			}
		}
		_currentIndex = 0;
		_nextCycleTime = Time.time + GameTuningCommon.instance.bonusTuning.cycleTime;
	}

	void Update()
	{
		// One bonus never cycles; with 3 bonuses the modulo takes index 2 back to 0.
		if (_activeBonuses.Count > 1 && Time.time >= _nextCycleTime)
		{
			_currentIndex = (_currentIndex + 1) % _activeBonuses.Count;
			_nextCycleTime = Time.time + GameTuningCommon.instance.bonusTuning.cycleTime;
		}
	}

	// Broadcast by GameAssets.StartGame: a new round collects from zero.
	void GameStarted()
	{
		_rewardsCollected = new int[(int)Bonus.BONUS_TYPE.COUNT];
	}

	// Broadcast by GameAssets.ShotMade.
	void OnShotMade(Game.ShotInfo shotInfo)
	{
		if (_activeBonuses.Count == 0 || GameStateManager.instance.gameState != GameStateManager.GAME_STATE.GAME)
		{
			return;
		}

		GameTuningCommon.BonusData bonus = _activeBonuses[_currentIndex % _activeBonuses.Count];
		if (bonus.bonusType == Bonus.BONUS_TYPE.NONE || bonus.bonusType == Bonus.BONUS_TYPE.COUNT)
		{
			return;
		}

		// Every type is tallied, but only SCORE and CURRENCY take effect now; power-up types wait
		// for SaveEarnedBonuses.
		_rewardsCollected[(int)bonus.bonusType] += bonus.rewardValue;
		if (bonus.bonusType == Bonus.BONUS_TYPE.SCORE)
		{
			StatsManager.instance.AddScore(bonus.rewardValue);
		}
		else if (bonus.bonusType == Bonus.BONUS_TYPE.CURRENCY)
		{
			StatsManager.instance.AddCurrency(bonus.rewardValue);
		}
		HUD3D.instance.ShowBonus(bonus.bonusType, bonus.rewardValue);

		// Pushes the next rotation back so the earned bonus stays on offer for the hold time
		// instead of the rest of the cycle.
		_nextCycleTime = Time.time + GameTuningCommon.instance.bonusTuning.bonusEarnedHoldTime;
	}

	public void SaveEarnedBonuses()
	{
		SaveLoadManager saveLoadManager = SaveLoadManager.instance;
		// SCORE and CURRENCY go only to the totals, since GetPowerup maps them to NONE.
		for (int i = (int)Bonus.BONUS_TYPE.NONE + 1; i < (int)Bonus.BONUS_TYPE.COUNT; i++)
		{
			if (_rewardsCollected[i] <= 0)
			{
				continue;
			}
			Bonus.BONUS_TYPE bonusType = (Bonus.BONUS_TYPE)i;
			saveLoadManager.AddToBonusTotals(bonusType, _rewardsCollected[i]);
			UIPowerup.POWERUP powerup = GetPowerup(bonusType);
			if (powerup != UIPowerup.POWERUP.NONE)
			{
				saveLoadManager.AddUsesFromType(powerup, _rewardsCollected[i]);
			}
		}
	}

	private static UIPowerup.POWERUP GetPowerup(Bonus.BONUS_TYPE bonusType)
	{
		switch (bonusType)
		{
			case Bonus.BONUS_TYPE.POWER_UP_CURRENCY:	return UIPowerup.POWERUP.CURRENCY_BALL;
			case Bonus.BONUS_TYPE.POWER_UP_EXTRA_BALL:	return UIPowerup.POWERUP.EXTRA_BALL;
			case Bonus.BONUS_TYPE.POWER_UP_FREEZE_TIME:	return UIPowerup.POWERUP.FREEZE_TIME;
			case Bonus.BONUS_TYPE.POWER_UP_HOOP_SIZE:	return UIPowerup.POWERUP.HOOP_SIZE;
			case Bonus.BONUS_TYPE.POWER_UP_MAGNET:		return UIPowerup.POWERUP.MAGNET;
			case Bonus.BONUS_TYPE.POWER_UP_MULTI_BALL:	return UIPowerup.POWERUP.MULTI_BALL;
			case Bonus.BONUS_TYPE.POWER_UP_PLASMA_A:	return UIPowerup.POWERUP.PLASMA_A;
			case Bonus.BONUS_TYPE.POWER_UP_PLASMA_B:	return UIPowerup.POWERUP.PLASMA_B;
			case Bonus.BONUS_TYPE.POWER_UP_SMOKE_BALL:	return UIPowerup.POWERUP.SMOKE_BALL;
			default:									return UIPowerup.POWERUP.NONE;
		}
	}
}
