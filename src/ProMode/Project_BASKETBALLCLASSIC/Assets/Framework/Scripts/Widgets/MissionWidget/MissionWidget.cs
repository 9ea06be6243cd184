/*
 * Shows one mission row: a text label, a reward label with a GP suffix, an optional completion
 * marker, and a progress bar whose fill sprite width scales with a clamped 0–1 value.
 */
using UnityEngine;

//------------------------------
public class MissionWidget : MonoBehaviour
{
    //------------------------------
    [System.NonSerialized]
    public GameObject Complete;
    [System.NonSerialized]
    public UILabel Label;
    [System.NonSerialized]
    public UILabel RewardLabel;

    protected UISprite _pbFill;
    protected Transform tProgress;

    private float _progress;

    private int _pbFullWidth = 468;


    //------------------------------
    private void Start()
    {
        Transform transform = base.transform;

        Transform tComplete = transform.Find("Complete");
        // The completion child is optional, so Complete can stay null; SetCompleteActive checks
        // for that.
        if (tComplete != null) { Complete = tComplete.gameObject; }
        Label = transform.Find("Label").GetComponent<UILabel>();
        RewardLabel = transform.Find("RewardLabel").GetComponent<UILabel>();
        _pbFill = transform.Find("ProgressBar/Fill").GetComponent<UISprite>();
    }

    //------------------------------
    public void SetCompleteActive( bool isActive )
    {
        if (Complete != null)
        {
            Complete.SetActive(isActive);
        }
    }

    //------------------------------
    public string text
    {
        get { return Label.text; }
        set { Label.text = value; }
    }

    //------------------------------
    public string rewardCurrency
    {
        get { return RewardLabel.text; }
        // The getter returns the label text with the suffix appended.
        set { RewardLabel.text = string.Format("{0:N0} {1}", value, "GP"); }
    }

    //------------------------------
    public void SetProgress( float percent01 )
    {
        // UpdateProgress can also be called alone to redraw from the stored value.
        _progress = Mathf.Clamp01(percent01);
        UpdateProgress();
    }

    //------------------------------
    public void UpdateProgress()
    {
        // Zero progress hides the fill sprite; otherwise the width is progress times 468,
        // truncated, e.g. 0.5 gives 234.
        if (_progress <= 0f)
        {
            _pbFill.enabled = false;
        }
        else
        {
            _pbFill.enabled = true;

            _pbFill.width = (int)(_progress * _pbFullWidth);
        }
    }
}
