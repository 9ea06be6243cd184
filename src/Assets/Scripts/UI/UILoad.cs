/*
 * Drives the loading screen, which has an offline panel and an online panel, each with its own
 * fill bar. Awake registers the single static instance and finds the children. Show and
 * ShowOnlineLoadingScreen enable at most one panel and reset both bars. Callers then set
 * LoadingBarProgress, which tweens the bar that matches the current online mode. The instance is
 * cleared on destroy, so it is null before Awake and after teardown.
 */
using UnityEngine;
using System.Collections;

public class UILoad : MonoBehaviour
{
    /// <summary>
    /// Fill width in pixels at progress 1. For example, progress 0.4 gives 0.4 * 365 = 146.
    /// </summary>
    static int _LoadingBarMaxWidth = 365;

    UIPanel _panel;
    UIPanel _onlinePanel;

    static UILoad _instance;
    public static UILoad instance
    {
        get { return _instance; }
    }

    public UIOnlinePlayerStatsWidget onlineLocalPlayerWidget;
    public UIOnlinePlayerStatsWidget onlineOpponentWidget;

    UIWidget _loadingbar_fill;
    UIWidget _online_loadingbar_fill;

    void Awake()
    {
        _instance = this;
        
        // The child paths are fixed. If a child is missing, Find returns null and the GetComponent
        // call throws, so Awake stops before the remaining fields are assigned.
        _panel = transform.Find("Anchor/Panel").GetComponent<UIPanel>();
        _onlinePanel = transform.Find("Anchor/OnlinePanel").GetComponent<UIPanel>();

        _loadingbar_fill = transform.Find("Anchor/Panel/Loadingbar_fill").GetComponent<UIWidget>();
        _online_loadingbar_fill = transform.Find("Anchor/OnlinePanel/Loadingbar_fill").GetComponent<UIWidget>();
        onlineLocalPlayerWidget = transform.Find("Anchor/OnlinePanel/LocalPlayer").GetComponent<UIOnlinePlayerStatsWidget>();
        onlineOpponentWidget = transform.Find("Anchor/OnlinePanel/NetworkPlayer").GetComponent<UIOnlinePlayerStatsWidget>();

        
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void Show(bool show)
    {
        _panel.enabled = show;
        _onlinePanel.enabled = false;
        ResetLoadingBar();

        if (show)
        {
            StartCoroutine(StartActivityIndicator());
        }
    }

    public void ShowOnlineLoadingScreen(bool show)
    {
        _panel.enabled = false;
        _onlinePanel.enabled = show;
        ResetLoadingBar();

        if (show)
        {
            StartCoroutine(StartActivityIndicator());
        }
    }

    float _LoadingBarProgress;
    public float LoadingBarProgress
    {
        get { return _LoadingBarProgress; }
        set
        {
            _LoadingBarProgress = value;

            // The width is truncated when cast to int, so 0.999 * 365 = 364.6 becomes 364. Values
            // above 1 give widths beyond 365.
            float toW = value * _LoadingBarMaxWidth;
            if (GameEngine.IsOnline)
            {
                TweenWidth.Begin(_online_loadingbar_fill, 0.5f, (int)toW);
            }
            else
            {
                TweenWidth.Begin(_loadingbar_fill, 0.5f, (int)toW);
            }
        }
    }

    public void ResetLoadingBar()
    {
        // Both bars go back to a 5-pixel stub rather than 0, whichever panel is showing.
        _loadingbar_fill.width = 5;
        _online_loadingbar_fill.width = 5;
    }

    int i = 0;
    IEnumerator StartActivityIndicator()
    {
        yield return new WaitForSeconds(0f);
    }
}
