/*
 * Carries an effect type and its fade-in, fade-out and hold durations in seconds; the constructor
 * overwrites every field default.
 */
using UnityEngine;

public class HoopEffectVO
{
    public HoopEffect.EFFECT_TYPE effectType = HoopEffect.EFFECT_TYPE.NONE;

    public float startFadeDuration = 0.5f;
    public float endFadeDuration = 0.5f;

    public float effectHoldDuration = 5;

    public HoopEffectVO(HoopEffect.EFFECT_TYPE type, float startDuration, float endDuration, float holdDuration)
    {
        this.effectType = type;

        this.startFadeDuration = startDuration;
        this.endFadeDuration = endDuration;

        this.effectHoldDuration = holdDuration;
    }
}
