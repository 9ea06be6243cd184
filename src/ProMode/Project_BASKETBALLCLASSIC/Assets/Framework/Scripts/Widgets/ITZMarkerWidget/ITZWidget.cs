/*
 * Shows a tier number inside a circular fill meter and animates it as the tier rises. On show it
 * plays an initialize clip, queues the show clip, and fades the inherited circle material's three
 * colours in from transparent over the show clip's length. SetTargetValues stores a tier and
 * starts a half-second fill. When the fill finishes, OnCircleFilled updates the number and plays a
 * level-up or max animation and sound; a level-up also resets the meter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------------
public class ITZWidget : CircleFillWidget
{
    //---------------------------------------------------
    private const string ANIM_ITZ_SHOW = "ITZHUD_Show";
    private const string ANIM_ITZ_INITIALIZE = "ITZHUD_Initialize";
    private const string ANIM_ITZ_INCREASE = "ITZHUD_Increase";
    private const string ANIM_ITZ_MAX = "ITZHUD_Max";
    private const string ANIM_ITZ_MAXIDLE = "ITZHUD_MaxIdle";

    //---------------------------------------------------
    private UILabel _markerText;
    private Material _material; 
    private Color _matColor;
    private Color _matGradient;
    private Color _matLit;

    /// <summary>
    /// Reaching this tier takes the max-animation path in OnCircleFilled instead of the level-up
    /// path.
    /// </summary>
    private int _maxTier = 9;

    private int _previousTier;
    private int _currentTier;

    private Animation Anim_ITZ;

    //---------------------------------------------------
	protected override void Awake() 
	{
        base.Awake();

        _markerText = _transform.Find( "Label" ).GetComponent<UILabel>();

        // These colours are the full-opacity targets that ShowMaterial fades toward and sets
        // exactly at the end.
        _matColor = _markerCircle_Mat.GetColor(MAT_COLOR);
        _matLit = _markerCircle_Mat.GetColor(MAT_LIT);
        _matGradient = _markerCircle_Mat.GetColor(MAT_GRADIENT);

        Anim_ITZ = GetComponent<Animation>();
	}

    //---------------------------------------------------
    protected override void Start()
    {
        // Overrides the base Start without calling it; Reset sets both tiers to 0 and hides the
        // widget.
        Reset();
    }

    //---------------------------------------------------
    public override void Reset()
    {
        base.Reset();

        _previousTier = 0;
        _currentTier = 0;
        _markerText.text = _currentTier.ToString();

        Show(false);
    }

    //---------------------------------------------------
    public override void OnDestroy()
    {
        _markerText = null;
        Anim_ITZ.Stop();
        Anim_ITZ = null;
        base.OnDestroy();
    }

    //---------------------------------------------------
    public override void Show(bool show)
    {
        base.Show(show);

        if (show)
        {
            UIAnimationHelper.Play(Anim_ITZ, ANIM_ITZ_INITIALIZE);
            UIAnimationHelper.PlayQueued(Anim_ITZ, ANIM_ITZ_SHOW);

            StartCoroutine(ShowMaterial());
        }
    }

    //---------------------------------------------------
    private IEnumerator ShowMaterial()
    {
        // If the show clip has zero length, the loop is skipped and the colours are set directly,
        // so no division by zero occurs. Otherwise t runs from 0 toward 1: with a 0.5 s clip,
        // after 0.2 s counter is 0.3 and t = 0.4, giving 40% of each stored alpha.
        float duration = Anim_ITZ[ANIM_ITZ_SHOW].length;
        float counter = duration;

        while (counter > 0)
        {
            float t = (duration - counter) / duration;

            _markerCircle_Mat.SetColor(MAT_COLOR, new Color( _matColor.r, _matColor.g, _matColor.b, Mathf.Lerp(0, _matColor.a, t)));
            _markerCircle_Mat.SetColor(MAT_GRADIENT, new Color(_matGradient.r, _matGradient.g, _matGradient.b, Mathf.Lerp(0, _matGradient.a, t)));
            _markerCircle_Mat.SetColor(MAT_LIT, new Color(_matLit.r, _matLit.g, _matLit.b, Mathf.Lerp(0, _matLit.a, t)));

            counter -= Time.smoothDeltaTime;

            yield return 0;
        }

        // ensure we set it right.
        _markerCircle_Mat.SetColor(MAT_COLOR, _matColor);
        _markerCircle_Mat.SetColor(MAT_GRADIENT, _matGradient);
        _markerCircle_Mat.SetColor(MAT_LIT, _matLit);
    }
    
    //---------------------------------------------------
    public void SetTargetValues(int tierID, float normalizedFillPercent)
    {
        // set up the number. 
        _currentTier = tierID;

        // The label changes only in OnCircleFilled, after the 0.5 s fill completes.
        FillMeterOverTime(normalizedFillPercent, 0.5f, OnCircleFilled);
    }

    //---------------------------------------------------
    private void OnCircleFilled()
    {
        // This is checked on every completed fill, so filling again at the max tier replays the
        // max animation and sound. A tier equal to or below the previous one changes nothing; for
        // example, previous 3 and target 4 resets the fill and shows 4.
        if (_currentTier == _maxTier) // new tier has changed
        {
            _previousTier = _currentTier;
            _markerText.text = _currentTier.ToString();

            // play max animation
            UIAnimationHelper.Play( Anim_ITZ, ANIM_ITZ_MAX);
            UIAnimationHelper.PlayQueued(Anim_ITZ, ANIM_ITZ_MAXIDLE);

            // play sfx
            SFXManager.instance.BonusBox_MaxLvl();
        }
        else if (_currentTier > _previousTier) // new tier has changed
        {
            // reset meter.
            ResetFill();

            // number
            _previousTier = _currentTier;
            _markerText.text = _currentTier.ToString();

            // play animation
            UIAnimationHelper.Play( Anim_ITZ, ANIM_ITZ_INCREASE);

            // play sfx
            SFXManager.instance.BonusBox_LvlUp();
        }
    }
}
