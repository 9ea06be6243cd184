/*
 * Decides whether a basketball has passed down through a hoop and, if so, scores the shot and
 * plays its effects. OnTriggerEnter marks the ball when it comes in near the trigger's height and
 * inside a horizontal radius around the trigger's centre. OnTriggerExit counts a make only when
 * the ball is falling, is now below the trigger, was marked on entry, and has not had a shot type
 * registered yet. A make picks swish or regular scoring, or a clutch bonus instead, then notifies
 * the mission dispatcher and Game, and plays effects for the ball's type and state. The hoop must
 * be assigned through the setter before any make, because scoring reads its values and index.
 */
using UnityEngine;

public class HoopTrigger : MonoBehaviour
{
    Hoop myHoop;
    Transform myTransform;
    Transform _cameraParticleTransform;
    float _initialScaleX;
	
	

    // Accessors
    public Hoop hoop
    {
        set { myHoop = value; }
    }

    // Functions
    void Awake()
    {
        myTransform = transform;
        // Main camera child used as the anchor for screen-space star and confetti particles; a
        // main camera must exist when Awake runs.
        _cameraParticleTransform = Camera.main.transform.Find("ParticleOffset");
        // Reference scale, so the entry radius below grows in proportion when the hoop is scaled
        // later.
        _initialScaleX = myTransform.lossyScale.x;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            Basketball ball = other.gameObject.GetComponent<Basketball>();

            Vector3 ballPosition = ball.GetPosition();

            // Accepts ball positions down to 0.15 below the trigger's origin, so a ball arriving
            // from above still counts when its reported position is slightly low.
            if (ballPosition.y + 0.15f >= myTransform.position.y)
            {
                // Horizontal distance only, in the XZ plane, so height does not affect the radius
                // test.
                float d = Vector2.Distance(new Vector2(ballPosition.x, ballPosition.z), new Vector2(myTransform.position.x, myTransform.position.z));
                float scaleX = myTransform.lossyScale.x / _initialScaleX;
                // The radius is 0.24 at the Awake scale and grows with it: if the lossy X scale
                // goes from 1.0 to 1.73, the radius becomes about 0.415.
                if (d <= 0.24f * scaleX)
                {
                    ball.EnteredTopHoopTrigger();
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            Basketball ball = other.gameObject.GetComponent<Basketball>();

            // Once this ball's make has been registered, later exits are ignored, so one ball is
            // not scored twice.
            if (ball.hasRegisteredShotType)
            {
                return;
            }

            Vector3 ballVelocity = ball.GetVelocity();
            
            // Only a downward-moving ball can count; a ball leaving upward through the trigger is
            // ignored.
            if (ballVelocity.y < 0.0f)
            {
                Vector3 ballPosition = ball.GetPosition();

                // Check that the ball completely passed through the hoop. That the ball was actually made before counting it as made.
                if (ballPosition.y < myTransform.position.y && ball.DidEnterTopHoopTrigger())
                {
                    // Determine whether the ball was a swish or not
                    Basketball.SHOT_TYPE shotType = ball.shotType;
                    // A type already set on the ball, such as SWISH, is kept; NONE becomes REGULAR
                    // and is written back to the ball.
                    if (shotType == Basketball.SHOT_TYPE.NONE)
                    {
                        shotType = Basketball.SHOT_TYPE.REGULAR;
                    }
                    ball.shotType = shotType;

                    ParticleEffectsManager particleManager = ParticleEffectsManager.instance;
                    bool clutchShotMade = false;

                    // Perform based on the SHOT_TYPE
                    if (shotType == Basketball.SHOT_TYPE.SWISH)
                    {
                        // In clutch the normal point and currency score is skipped; the clutch
                        // bonus further down is scored instead.
                        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.CLUTCH)
                        {
                            clutchShotMade = true;
                        }
                        else
                        {
                            // Score with the swish currency value
                            ball.Score(myHoop.GetPointValue(), myHoop.GetCurrencyValueSwish(), true);
                        }

                        particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_Swish_FX);
                        particleManager.PlayParticleType(_cameraParticleTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Blue_Star_Particle_Local_FX, _cameraParticleTransform, true);

                        // AUDIO
                        SFXManager.instance.SwishPerfect();

                        // Camera Shake
                        CameraMain.instance.Shake(GameTuningCommon.instance.cameraTuning.swishShake.shakeTime, GameTuningCommon.instance.cameraTuning.swishShake.shakeMagnitude, GameTuningCommon.instance.cameraTuning.swishShake.shakeFalloff);
                    }
                    else // SHOT_TYPE.REGULAR
                    {
                        // Same clutch rule as for swishes: normal scoring is replaced by the
                        // clutch bonus.
                        if (GameStateManager.instance.gameState == GameStateManager.GAME_STATE.CLUTCH)
                        {
                            clutchShotMade = true;
                        }
                        else
                        {
                            // Score with the regular currency value
                            ball.Score(myHoop.GetPointValue(), myHoop.GetCurrencyValue(), true);
                        }

                        particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_Regular_FX);

                        // AUDIO
                        SFXManager.instance.Swish();

                        // Camera Shake
                        CameraMain.instance.Shake(GameTuningCommon.instance.cameraTuning.shotMadeShake.shakeTime, GameTuningCommon.instance.cameraTuning.shotMadeShake.shakeMagnitude, GameTuningCommon.instance.cameraTuning.shotMadeShake.shakeFalloff);
                    }

                    // Played for every made shot, on top of the swish or regular effects.
                    particleManager.PlayParticleType(_cameraParticleTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Yellow_Star_Particle_Local_FX, _cameraParticleTransform, true);

                    // Score the clutch bonus if Clutch
                    if (clutchShotMade)
                    {
                        // Clutch bonus: points come from StatsManager, with zero currency and
                        // false as the third argument, unlike normal scoring.
                        ball.Score(StatsManager.instance.clutchScore, 0, false);

                        particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Clutch_confetti_blast_double_FX);
                        particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Clutch_confetti_fall_FX, _cameraParticleTransform, true);
                    }

                    // Notify the mission dispatcher of the shot
                    MissionEventDispatcher eventDispatcher = MissionEventDispatcher.instance;
                    if (!ball.hasRegisteredShotType)
                    {
                        // Set before notifying; this flag is what the early return at the top of
                        // this method checks.
                        ball.hasRegisteredShotType = true;
                        eventDispatcher.OnShotTypeMade(gameObject, shotType);
                    }

                    // Send shot distance to the mission dispatcher
                    if (Game.instance.GetNumMultiBallShotMade(ball.groupId) == 0)
                    {
                        // Distance is measured from where the ball was shot to the trigger, and is
                        // only sent when Game reports no multi-ball makes for the ball's group;
                        // this check runs before Game.ShotMade below.
                        eventDispatcher.OnShotDistance(gameObject, (myTransform.position - ball.shotStartPosition).magnitude);
                    }

                    // Notify the main game of the shot
                    Game gameInstance = Game.instance;
                    // The hoop index passed here is the one HoopsManager assigned when it created
                    // the hoop.
                    gameInstance.ShotMade(myHoop.GetHoopIndex(), ball);

                    // Handle ball states
                    Basketball.BALL_TYPE ballType = ball.GetBallType();
                    // Ball types with no case here get no extra effect.
                    switch (ballType)
                    {
                        case Basketball.BALL_TYPE.CURRENCY:
                            // The tuned powerup value is truncated to an int, so a value of 12.9
                            // adds 12 currency.
                            StatsManager.instance.AddCurrency((int)GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.CURRENCY));
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_Currency_FX);

                            // AUDIO
                            SFXManager.instance.SwishCurrencyBall();
                            break;

                        case Basketball.BALL_TYPE.FREEZE_TIME:
                            float duration = GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.FREEZE_TIME);
                            // Sends the freeze effect up the hierarchy to any ActivateHoopEffect
                            // receiver; with DontRequireReceiver nothing fails if none exists. The
                            // effect's final argument is whatever Game.FreezeTimeBallSunk returns
                            // for the tuned duration.
                            SendMessageUpwards("ActivateHoopEffect", new HoopEffectVO(HoopEffect.EFFECT_TYPE.FREEZE, 0.25f, 1.0f, gameInstance.FreezeTimeBallSunk(duration)), SendMessageOptions.DontRequireReceiver);
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_Ice_FX);

                            // AUDIO
                            SFXManager.instance.SwishFreezeTime();
                            break;

                        case Basketball.BALL_TYPE.HOOP_SIZE:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_HoopSize_FX);

                            // AUDIO
                            SFXManager.instance.SwishLarge();
                            break;

                        case Basketball.BALL_TYPE.MAGNET:
                            // A made magnet ball has its lightning target cleared.
                            ball.SetLightningTarget(null);
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_Electric_FX);

                            // AUDIO
                            SFXManager.instance.SwishMagnet();
                            break;

                        case Basketball.BALL_TYPE.MULTI_BALL:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_MultiBall_FX);

                            // AUDIO
                            SFXManager.instance.SwishMultiball();
                            break;

                        case Basketball.BALL_TYPE.PLASMA_A:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_Plasma_A_FX);

                            // AUDIO
                            SFXManager.instance.SwishPlasmaA();
                            break;

                        case Basketball.BALL_TYPE.PLASMA_B:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_Plasma_B_FX);

                            // AUDIO
                            SFXManager.instance.SwishPlasmaB();
                            break;

                        case Basketball.BALL_TYPE.SMOKE_BALL:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_SmokeBall_FX);

                            // AUDIO
                            SFXManager.instance.SwishSmokeBall();
                            break;

                        case Basketball.BALL_TYPE.MONEY:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.MoneyBall_confetti_blast_double_FX);
                            break;
                    }

                    // Handle ball effects
                    Basketball.BALL_STATE ballState = ball.GetBallState();
                    // State effects play in addition to the ball-type effects above, so one make
                    // can trigger both.
                    switch (ballState)
                    {
                        case Basketball.BALL_STATE.ON_FIRE:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_OnFire_FX);

                            // AUDIO
                            SFXManager.instance.SwishOnFire();
                            break;

                        case Basketball.BALL_STATE.BURNING_UP:
                            particleManager.PlayParticleType(myTransform.position, ParticleEffectsManager.PARTICLE_TYPE.Basket_BurningUp_FX);

                            // AUDIO
                            SFXManager.instance.SwishOnFire();
                            break;
                    }
                }
            }
        }
    }
}
