using System;
// Job 4: the scoring rules, played by swipes: shot types, points and GP, on fire and burning up, in-the-zone tiers
// and their bonuses, three-point racks and the money ball, the clutch shot.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoringTests
{
	/// <summary>
	/// rewardsCollected is indexed by bonus type. The zone tiers' score bonus is taken out so that
	/// only a basket's own points are measured.
	/// </summary>
	static int BonusPoints { get { return BonusManager.instance.rewardsCollected[(int)Bonus.BONUS_TYPE.SCORE]; } }
	static int BonusGP { get { return BonusManager.instance.rewardsCollected[(int)Bonus.BONUS_TYPE.CURRENCY]; } }

	// Straight baskets heat the ball: on fire (x2) after the 4th, burning up (x3) after the 7th; from the 2nd on each
	// fills the zone meter (+2, a tier per 6) whose tier bonuses a basket collects; a miss cools it all down.
	[Fact]
	public void StraightBasketsSetTheBallOnFireAndClimbTheZoneTiersUntilAMiss()
	{
		Round.Start(LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.TIME_090);
		StatsManager stats = StatsManager.instance;
		var states = new List<Basketball.BALL_STATE>();
		var points = new List<int>();
		for (int i = 0; i < 9; i++)
		{
			int before = stats.score - BonusPoints;
			Round.Shoot(Round.Make);
			points.Add(stats.score - BonusPoints - before);
			states.Add(BallManager.instance.globalBallState);
		}
		// 2 points a basket, x2 from the 5th, x3 from the 8th.
		Assert.Equal(new[] { 2, 2, 2, 2, 4, 4, 4, 6, 6 }, points);
		// The state changes on the 4th and 7th baskets, but its multiplier applies from the next
		// basket on.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2 }, states.ConvertAll(s => (int)s));
		// Baskets 2 to 9 add 2 each: 16 zone points, which is 2 tiers of 6 with 4 left over.
		Assert.Equal(2, Game.instance.currentZoneTier.tierID);
		Assert.Equal(4, Game.instance.currentZoneScore);
		Assert.Equal("2", Round.Hud("Anchor_TopRight/Grid/Zone_Level/Label"));
		Assert.True(BonusPoints + BonusGP > 0);		// baskets 5 to 9 each took the tier's bonus on offer
		// 4 baskets x1, 3 x2 and 2 x3 give 16. At 5 GP each that is 80, plus the bonus GP.
		Assert.Equal(5 * (1 * 4 + 2 * 3 + 3 * 2) + BonusGP, stats.currency);	// 5 GP a basket, times the fire
		// The first four baskets are at tier 0, the next three at tier 1, the last two at tier 2.
		Assert.Equal(10 * 4 + 20 * 3 + 30 * 2, stats.clutchScore);	// 10 a basket, times the zone tier + 1
		Assert.True(stats.clutchEarned);	// 8 baskets

		Round.Shoot(Round.Miss);
		Assert.Equal(Basketball.BALL_STATE.REGULAR, BallManager.instance.globalBallState);
		Assert.Equal(0, Game.instance.consecutiveBaskets);
		// A miss takes 1 from the zone score (4 to 3) but keeps the tier.
		Assert.Equal(3, Game.instance.currentZoneScore);
		Assert.Equal(2, Game.instance.currentZoneTier.tierID);
		Assert.Empty(Engine.Exceptions);
	}

	// What the hoop trigger, the backboard and the floor make of a shot from the free-throw line.
	[Theory]
	[InlineData(160f, Basketball.SHOT_TYPE.REGULAR, 2)]		// through the hoop
	[InlineData(180f, Basketball.SHOT_TYPE.BANK_SHOT, 2)]	// off the backboard and in
	[InlineData(220f, Basketball.SHOT_TYPE.MISS, 0)]		// off the backboard, over the rim
	[InlineData(400f, Basketball.SHOT_TYPE.AIR_BALL, 0)]	// touches nothing
	public void AShotIsTypedByWhatItTouches(float swipe, Basketball.SHOT_TYPE type, int score)
	{
		Round.Start(LoadManager.GAME_MODE.THREE_SHOTS, GameTypeWidget.GAME_TYPE.BALL_5);
		var types = new List<Basketball.SHOT_TYPE>();
		// Every shot type raised is recorded, so exactly one type must come from one shot.
		MissionEventDispatcher.instance.ShotTypeMade += (sender, shotType) => types.Add(shotType);
		Round.Shoot(swipe);
		Assert.Equal(new[] { type }, types);
		Assert.Equal(score, Round.Score);
		// A miss uses up one of the five balls; a basket leaves the counter at 5.
		Assert.Equal(score == 0 ? "4" : "5", Round.Hud("Anchor_TopLeft/Grid/01_Counter/Label"));
		Assert.Empty(Engine.Exceptions);
	}

	// Three Point: racks of five from five spots in order, the fifth ball of each the money ball (x2); the round ends
	// with its clock on the rack summary, then the usual game over.
	[Fact]
	public void ThreePointRacksEndWithTheMoneyBallAndARackSummary()
	{
		Round.Start(LoadManager.GAME_MODE.THREE_POINT, GameTypeWidget.GAME_TYPE.PRO_MODE);
		Vector3 corner = Round.PlayerAt;
		for (int i = 0; i < 4; i++)
		{
			Round.Shoot(Round.Miss);
		}
		Assert.Equal(Basketball.BALL_TYPE.MONEY, UIPowerup.instance.powerUpBall);
		Round.Shoot(Round.Make);
		// The fifth ball is the money ball: 3 points x2.
		Assert.Equal(3 * 2, Round.Score);
		// Ball4 is the fifth rack slot, counting from 0.
		Assert.True(HUD3D.instance.transform.Find("Panel/Anchor_TopLeft/Grid/03_ThreePointRack/Rack/Ball4/Full").gameObject.activeSelf);

		// After a rack the player moves to the next spot, and the money ball is over.
		Assert.NotEqual(corner, Round.PlayerAt);
		Assert.Equal(Basketball.BALL_TYPE.REGULAR, UIPowerup.instance.powerUpBall);
		Round.Shoot(Round.Make);
		// 6 from the first rack plus 3 for a regular three.
		Assert.Equal(6 + 3, Round.Score);
		Assert.Equal("2", Round.Hud("Anchor_TopLeft/Grid/03_ThreePointRack/RackNumber"));

		Engine.RunSeconds(50f);
		Assert.Equal(GameStateManager.GAME_STATE.GAME_OVER, Round.State);
		Transform summary = Round.UI.transform.Find("Anchor/MasterPanel/GameOverThreePoint");
		Assert.True(summary.gameObject.activeInHierarchy);
		Assert.Equal("2", summary.Find("Rack00/Score/Label").GetComponent<UILabel>().text);	// the money ball counts 2
		// The summary counts per ball (money ball 2, regular 1), so the total is 3 while the score
		// is 9.
		Assert.Equal("3", summary.Find("Total/Score/Label").GetComponent<UILabel>().text);
		Round.UI.Continue_GameOverThreePoint();
		Assert.True(Round.UI.transform.Find("Anchor/MasterPanel/GameOver").gameObject.activeInHierarchy);
		Assert.Equal(9, SaveLoadManager.instance.GetHighScoreFromTypeAndMode(LoadManager.GAME_MODE.THREE_POINT, GameTypeWidget.GAME_TYPE.PRO_MODE));
		Assert.Empty(Engine.Exceptions);
	}

	// Eight baskets earn the clutch shot: when the clock runs out the lights go down, the player takes one shot from
	// the clutch spot against its own clock, and a basket adds the clutch points to the score.
	[Theory]
	[InlineData(140f, 130)]
	[InlineData(400f, 0)]
	public void TheClutchShotAddsItsPointsWhenMade(float swipe, int clutchPoints)
	{
		Round.Start(LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.TIME_030);
		for (int i = 0; i < 8; i++)
		{
			Round.Shoot(Round.Make);
		}
		int score = Round.Score;
		// 8 baskets: four at tier 0, three at tier 1, one at tier 2, which makes 130.
		Assert.Equal(10 * 4 + 20 * 3 + 30 * 1, StatsManager.instance.clutchScore);
		Engine.RunSeconds(13f);
		Assert.Equal(GameStateManager.GAME_STATE.CLUTCH, Round.State);
		Assert.Equal(new Vector3(0f, 0f, 6.525f), Round.PlayerAt);
		Assert.Equal("130", Round.Hud("Anchor_TopRight/Grid/Clutch/Label"));

		Round.Shoot(swipe, 0f);
		float slowest = 1f;
		for (int i = 0; i < 180; i++)
		{
			Engine.Frame();
			slowest = Math.Min(slowest, Time.timeScale);	// the clutch shot's flight ramps down to slow motion and back
		}
		// 0.25 is checked to 2 decimals.
		Assert.Equal(0.25f, slowest, 2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameStateManager.GAME_STATE.GAME_OVER, Round.State);
		Assert.Equal(clutchPoints, StatsManager.instance.earnedClutchScore);
		// The high score kept includes the clutch points.
		Assert.Equal(score + clutchPoints, SaveLoadManager.instance.GetHighScoreFromTypeAndMode(LoadManager.GAME_MODE.ONE_SHOT, GameTypeWidget.GAME_TYPE.TIME_030));
		Assert.Empty(Engine.Exceptions);
	}
}
