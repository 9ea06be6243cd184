/*
 * Base for hoop effects: the virtual methods only filter out VOs of another type, and subclasses
 * add the behavior.
 */
using UnityEngine;

public class HoopEffect : MonoBehaviour
{
    public enum EFFECT_TYPE
    {
        NONE = -1,
        FREEZE,
    }

    /// <summary>
    /// Left unassigned, this holds 0, which is FREEZE rather than NONE.
    /// </summary>
    protected EFFECT_TYPE _effectType;

    protected HoopEffectVO _hoopEffectVO;

    protected float _normalizedTime;

    public virtual void ActivateHoopEffect (HoopEffectVO effectVO)
    {
        if (effectVO.effectType != _effectType)
            return;
    }
    public virtual void DeactivateHoopEffect ()
    {
        if (_hoopEffectVO.effectType != _effectType)
            return;
    }
}
