/*
 * Drives a timed freeze look on a set of objects. Activation fades each FreezeMaterialVO from its
 * current state to its initial scale and alpha, holds, then deactivates itself, fading the objects
 * to zero and spawning particles. Both phases run as coroutines that share _hoopEffectVO and
 * _normalizedTime, and StopAllCoroutines lets a new call cut off whichever phase is running.
 */
using UnityEngine;
using System.Collections;

public class FreezeHoopEffect : HoopEffect
{
    public Cubemap environmentMap;

    [SerializeField]
    FreezeMaterialVO[] _freezeMaterialVOs;

    void Awake()
    {
        _effectType = EFFECT_TYPE.FREEZE;
        
        // SetInitialValues must run first, because Reset and SetEnvironmentMap use the renderer
        // and material it caches; each object then starts hidden with start scale and alpha at
        // zero.
        for (var i = 0; i < _freezeMaterialVOs.Length; i++)
        {
            _freezeMaterialVOs[i].SetInitialValues();
            _freezeMaterialVOs[i].Reset();
            _freezeMaterialVOs[i].enabled = false;

            _freezeMaterialVOs[i].SetEnvironmentMap(environmentMap);
        }
    }

    public void OnDestroy()
    {
        for (var i = 0; i < _freezeMaterialVOs.Length; i++)
        {
            _freezeMaterialVOs[i].SetEnvironmentMap(null);
        }
        environmentMap = null;
    }

    public override void ActivateHoopEffect (HoopEffectVO effectVO)
    {
        if (effectVO.effectType != _effectType)
            return;

        // Cancels any running fade or hold, so a re-trigger restarts the fade from wherever the
        // objects currently are.
        StopAllCoroutines();
        _hoopEffectVO = effectVO;
        _normalizedTime = 0;

        StartCoroutine(ActivateHelper());
    }
    public override void DeactivateHoopEffect()
    {
        if (_hoopEffectVO.effectType != _effectType)
            return;

        StopAllCoroutines();
        StartCoroutine(DeactivateHelper());

        SFXManager.instance.FreezeTimeShatter();
    }

    IEnumerator ActivateHelper()
    {
        var startTime = Time.time;
        var endTime = startTime + _hoopEffectVO.startFadeDuration;
        
        for (var i = 0; i < _freezeMaterialVOs.Length; i++)
        {
            _freezeMaterialVOs[i].SetStartFromCurrent();
            _freezeMaterialVOs[i].SetEndFromInitialValues();
            
            _freezeMaterialVOs[i].enabled = true;
            _freezeMaterialVOs[i].PlayAnimation();
        }

        var fadeTime = Time.time;
        // fadeTime is subtracted so the whole effect lasts effectHoldDuration: with a 0.5 s fade
        // and a 5 s hold, the wait is 4.5 s.
        yield return StartCoroutine(FadeHelper(startTime, endTime));
        fadeTime = Time.time - fadeTime;
        yield return new WaitForSeconds(_hoopEffectVO.effectHoldDuration - fadeTime);

        // Reset here so that the FadeHelper run by DeactivateHelper does not find it already at 1
        // and skip the fade-out.
        _normalizedTime = 0;
        DeactivateHoopEffect();
    }
    IEnumerator DeactivateHelper()
    {
        var startTime = Time.time;
        var endTime = startTime + _hoopEffectVO.endFadeDuration;

        for (var i = 0; i < _freezeMaterialVOs.Length; i++)
        {            
            _freezeMaterialVOs[i].SetStartFromCurrent();

            _freezeMaterialVOs[i].endAlpha = 0;
            _freezeMaterialVOs[i].endScale = 0;

            // Objects flagged hideOnDeactivate vanish with particles at once; the rest fade to
            // zero scale and alpha first and get their particles afterwards.
            if (_freezeMaterialVOs[i].hideOnDeactivate)
            {
                _freezeMaterialVOs[i].PlayParticles();
                _freezeMaterialVOs[i].enabled = false;
            }            
        }

        yield return StartCoroutine(FadeHelper(startTime, endTime));
            
        for (var i = 0; i < _freezeMaterialVOs.Length; i++)
        {
            if (!_freezeMaterialVOs[i].hideOnDeactivate)
            {
                _freezeMaterialVOs[i].PlayParticles();
                _freezeMaterialVOs[i].enabled = false;
            }            
        }
    }

    IEnumerator FadeHelper(float startTime, float endTime)
    {
        // Runs until InverseLerp of the current time reaches 1, applying the same t to every
        // object once per frame.
        while (_normalizedTime < 1)
        {
            _normalizedTime = MathS.InverseLerp(startTime, endTime, Time.time);

            for (var i = 0; i < _freezeMaterialVOs.Length; i++)
            {
                _freezeMaterialVOs[i].SetTransitionFromNormalizedTime(_normalizedTime);
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
