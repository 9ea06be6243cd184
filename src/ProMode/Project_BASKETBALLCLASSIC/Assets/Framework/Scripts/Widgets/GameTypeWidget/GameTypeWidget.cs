/*
 * Drives a front-end selector that steps through six ball-limit and time-attack game types,
 * showing one label at a time. Start caches the navigation arrows, backings and labels and maps
 * each type to its label transform. One frame later it restores the type saved in PlayerPrefs
 * through SetLastGameType. NextGameType and PreviousGameType wrap around the mapped types, fade
 * the old label out, slide the new one in, copy the choice to four UIFE widgets and save it. Show
 * and Hide fade the navigation in or out and set the arrow transforms' scale to one or zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------
public class GameTypeWidget : MonoBehaviour
{
    //------------------------------
    private const string _lastSelectedTypeKey = "LastGameType";

    //------------------------------
    public enum GAME_TYPE 
    { 
        /// <summary>
        /// The values run in order from BALL_5 upward, and the selectors do arithmetic on them:
        /// NONE sits just below BALL_5 and PRO_MODE just above TIME_090, so stepping off either end
        /// can be detected.
        /// </summary>
        NONE = -1,
        BALL_5=0,
        BALL_10=1,
        BALL_20=2,
        TIME_030=3,
        TIME_060=4,
        TIME_090=5,
        PRO_MODE=6,
        COUNT=7
    }

    //------------------------------
    private UIFE _uife;

    /// <summary>
    /// Maps only the six ball-limit and time-attack types to their label transforms; PRO_MODE has
    /// no entry, and its count of six is what NextGameType compares against to wrap.
    /// </summary>
    protected Dictionary<GameTypeWidget.GAME_TYPE, Transform> _dictGameType;
    private Transform _tGameTypeLabels;
    protected Transform _transform;

    protected GameObject _toggleNextBacking;
    protected GameObject _toggleNextIcon;
    protected Transform _toggleNext;
    protected GameObject  _togglePrevBacking;
    protected GameObject _togglePrevIcon;
    protected Transform _togglePrev;
    protected GameObject _toggleBacking;

    private GameModeWidget _gameModeTarget;
    /// <summary>
    /// The initializer is overwritten in Start and again one frame later by SetLastGameType.
    /// </summary>
    private GameTypeWidget.GAME_TYPE _selectedType = GameTypeWidget.GAME_TYPE.TIME_060;
    public GameTypeWidget.GAME_TYPE SelectedType
    {
        get { return _selectedType; }
        set { _selectedType = value; }
    }

    //------------------------------
    void Start()
    {
        _uife = UIFE.instance;

        _transform = transform;
        
        _toggleNextBacking = _transform.Find("Detail/Navigation/NextBacking").gameObject;
        _toggleNextIcon = _transform.Find("Detail/Navigation/NextIcon").gameObject;
        _toggleNext = _transform.Find("Detail/Navigation/Next");
        _togglePrevBacking = _transform.Find("Detail/Navigation/PreviousBacking").gameObject;
        _togglePrevIcon = _transform.Find("Detail/Navigation/PreviousIcon").gameObject;
        _togglePrev = _transform.Find("Detail/Navigation/Previous");
        _toggleBacking = _transform.Find("Backing").gameObject;
        _tGameTypeLabels = _transform.Find("Detail/Labels");

        _dictGameType = new Dictionary<GameTypeWidget.GAME_TYPE, Transform>();
        _dictGameType.Add(GameTypeWidget.GAME_TYPE.BALL_5, _tGameTypeLabels.Find("BallLimit00"));
        _dictGameType.Add(GameTypeWidget.GAME_TYPE.BALL_10, _tGameTypeLabels.Find("BallLimit01"));
        _dictGameType.Add(GameTypeWidget.GAME_TYPE.BALL_20, _tGameTypeLabels.Find("BallLimit02"));
        _dictGameType.Add(GameTypeWidget.GAME_TYPE.TIME_030, _tGameTypeLabels.Find("TimeAttack00"));
        _dictGameType.Add(GameTypeWidget.GAME_TYPE.TIME_060, _tGameTypeLabels.Find("TimeAttack01"));
        _dictGameType.Add(GameTypeWidget.GAME_TYPE.TIME_090, _tGameTypeLabels.Find("TimeAttack02"));

        HideLabels();
        // StartCoroutine runs YieldStart only up to its first yield now, so the BALL_5 assignment
        // below happens first and the saved type replaces it on the next frame.
        StartCoroutine(YieldStart());

        _selectedType = GameTypeWidget.GAME_TYPE.BALL_5;
    }


    //------------------------------
    IEnumerator YieldStart()
    {
        yield return 0;

        SetLastGameType();
    }

    //------------------------------
    public void Show()
    {
        TweenAlpha.Begin( _toggleNextBacking, 0.1f, 1.0f );
        TweenAlpha.Begin( _toggleNextIcon, 0.2f, 1.0f );
        TweenAlpha.Begin( _togglePrevBacking, 0.1f, 1.0f );
        TweenAlpha.Begin( _togglePrevIcon, 0.2f, 1.0f );
        TweenAlpha.Begin( _toggleBacking, 0.3f, 1.0f );

        // PRO_MODE has no label in the dictionary, so the lookup is skipped for it.
        if (_selectedType != GAME_TYPE.PRO_MODE)
        {
            GameObject g = _dictGameType[_selectedType].gameObject;
            TweenAlpha.Begin( g, 0.15f, 1.0f );
        }

        // Hide collapses the arrows to zero scale; unit scale makes them visible again.
        _toggleNext.localScale = Vector3.one;
        _togglePrev.localScale = Vector3.one;
    }

    //------------------------------
    public void Hide()
    {
        TweenAlpha.Begin( _toggleNextBacking, 0.3f, 0.0f );
        TweenAlpha.Begin( _toggleNextIcon, 0.2f, 0.0f );
        TweenAlpha.Begin( _togglePrevBacking, 0.3f, 0.0f );
        TweenAlpha.Begin( _togglePrevIcon, 0.2f, 0.0f );
        TweenAlpha.Begin( _toggleBacking, 0.1f, 0.0f );

        HideLabels();

        _toggleNext.localScale = Vector3.zero;
        _togglePrev.localScale = Vector3.zero;
    }

    //------------------------------
    private void HideLabels()
    {
        foreach (KeyValuePair<GameTypeWidget.GAME_TYPE, Transform> item in _dictGameType)
        {
            Transform tLabel = item.Value;
            // A zero-length tween sets alpha to 0 at once rather than fading.
            TweenAlpha.Begin( tLabel.gameObject, 0.0f, 0.0f );
        }
    }

    //------------------------------
    public GameTypeWidget.GAME_TYPE NextGameType()
    {
        // hide current
        GameObject current = _dictGameType[ _selectedType ].gameObject;
        TweenAlpha.Begin( current, 0.1f, 0.0f );

        // update type
        _selectedType++;
        // The dictionary holds 6 entries, the value of PRO_MODE, so stepping past TIME_090 wraps:
        // TIME_090 (5) + 1 = 6, which becomes BALL_5.
        if (_selectedType == (GameTypeWidget.GAME_TYPE)_dictGameType.Count)
        {
            _selectedType = GameTypeWidget.GAME_TYPE.BALL_5;
        }

        // show current
        GameObject next = _dictGameType[_selectedType].gameObject;
        // The new label starts 30 units to the right and slides to x = 0 over 0.3 s while fading
        // in over 0.25 s.
        _dictGameType[_selectedType].localPosition = new Vector3(30, 0, 0);
        TweenAlpha.Begin(next, 0.25f, 1.0f);
        LeanTween.moveLocalX(next, 0, 0.3f).setEase(LeanTweenType.easeOutQuad);

        // update other widgets.
        _uife.FocusShot.type = _selectedType;
        _uife.QuickShot.type = _selectedType;
        _uife.MovingHoop.type = _selectedType;
        _uife.ProMode_3pt.type = _selectedType;

        //set new last type
        PlayerPrefs.SetInt( _lastSelectedTypeKey, (int)_selectedType );

        // return type
        return _selectedType;
    }

    //------------------------------
    public GameTypeWidget.GAME_TYPE PreviousGameType()
    {
        // hide current
        GameObject current = _dictGameType[_selectedType].gameObject;
        TweenAlpha.Begin( current, 0.1f, 0.0f);

        // update type
        _selectedType = _selectedType - 1;
        // From BALL_5, 0 − 1 gives NONE, which wraps to PRO_MODE; the next check steps one further
        // to TIME_090, so PRO_MODE is never selected here.
        if (_selectedType == GameTypeWidget.GAME_TYPE.NONE)
        {
            _selectedType = GameTypeWidget.GAME_TYPE.PRO_MODE;
        }

        if (_selectedType == GameTypeWidget.GAME_TYPE.PRO_MODE)
        {
            _selectedType = _selectedType - 1;
        }

        // show current
        GameObject next = _dictGameType[_selectedType].gameObject;
        // Same as NextGameType, but the label slides in from 30 units to the left.
        _dictGameType[_selectedType].localPosition = new Vector3(-30, 0, 0);
        TweenAlpha.Begin(next, 0.25f, 1.0f);
        LeanTween.moveLocalX(next, 0, 0.3f).setEase( LeanTweenType.easeOutQuad );

        // update other widgets.
        _uife.FocusShot.type = _selectedType;
        _uife.QuickShot.type = _selectedType;
        _uife.MovingHoop.type = _selectedType;
        _uife.ProMode_3pt.type = _selectedType;

        //set new last type
        PlayerPrefs.SetInt( _lastSelectedTypeKey, (int)_selectedType );

        // return type
        return _selectedType;
    }

    //------------------------------
    public GameTypeWidget.GAME_TYPE SetLastGameType(GameTypeWidget.GAME_TYPE sType = GameTypeWidget.GAME_TYPE.NONE)
    {
        // Passing a type selects it directly; the default NONE restores the value that
        // Next/PreviousGameType saved under the LastGameType key, or TIME_060 if nothing was
        // saved. This method writes nothing back to PlayerPrefs and does not update the UIFE
        // widgets.
        _selectedType = sType != GAME_TYPE.NONE ? sType : (GameTypeWidget.GAME_TYPE)PlayerPrefs.GetInt( _lastSelectedTypeKey, (int)GameTypeWidget.GAME_TYPE.TIME_060 );

        LoadManager.instance.myGameTypeDetail = _selectedType;

        // Every label is cleared at once before the selected one fades in over 0.5 s, so no
        // earlier label stays visible.
        HideLabels();
        GameObject g = _dictGameType[_selectedType].gameObject;
        TweenAlpha.Begin( g, 0.5f, 1.0f );

        return _selectedType;
    }

    //------------------------------
    public GameModeWidget gameModeTarget
    {
        get { return _gameModeTarget;  }
        set { _gameModeTarget = value; }
    }
}
