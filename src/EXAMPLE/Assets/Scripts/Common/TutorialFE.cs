/*
 * Runs a five-step front-end tutorial in which each step is a child panel. Start looks up the five
 * panels by name, and a coroutine hides them all one frame later. Show_Tutorial opens the first
 * panel. Each click handler hides its own panel, passes the matching action on to the UIFE,
 * UIPowerup or SFXManager singletons, then shows the next panel and replays its tweens.
 * Show_Tutorial must not run before Start, because the panel fields are null until then.
 */
using UnityEngine;
using System.Collections;

public class TutorialFE : MonoBehaviour
{
	private static TutorialFE _instance = null;
	/// <summary>
	/// Returns the component whose Awake ran most recently; the value is never cleared.
	/// </summary>
	public static TutorialFE instance
	{
		get
		{
			return _instance;
		}
	}
	
	private Transform _transform;
	
	public void Awake ()
	{
		_instance = this;
		NetworkManager.CHECK_ONLINE_CONNECTABILITY = true;
	}
	
    // Use this for initialization
    void Start ()
	{
		_transform = transform;
		
		InitializeTutorial ();
	}
	
	// Store Unique Panel's
	private GameObject _tutorial00;
	private GameObject _tutorial01;
	private GameObject _tutorial02;
	private GameObject _tutorial03;
	private GameObject _tutorial04;
	
	protected void InitializeTutorial ()
	{
		// Transform.Find returns null for a missing child, so a renamed panel makes .gameObject
		// throw during Start.
		_tutorial00 = _transform.Find ("00_Play").gameObject;
		_tutorial01 = _transform.Find ("01_GameMode").gameObject;
		_tutorial02 = _transform.Find ("02_Powerups_Select").gameObject;
		_tutorial03 = _transform.Find ("03_Powerups_Continue").gameObject;
		_tutorial04 = _transform.Find ("04_Destination").gameObject;
		
		StartCoroutine (YieldInitializeTutorial ());
	}
	
	private IEnumerator YieldInitializeTutorial ()
	{
		// Waits one frame, so the panels stay active through the first frame; a Show_Tutorial call
		// in that frame would be undone here.
		yield return 0;
		
		_tutorial00.SetActive (false);
		_tutorial01.SetActive (false);
		_tutorial02.SetActive (false);
		_tutorial03.SetActive (false);
		_tutorial04.SetActive (false);
	}
	
	// This function resets and plays all tweens for a given tutorial panel
	private void Tutorial_StartTweens (GameObject target)
	{
		// Passing true also collects tweens on inactive children.
		UITweener[] tweens = target.GetComponentsInChildren <UITweener>(true);
		
		foreach (UITweener tween in tweens) {
			// Resetting first makes every show replay the animation from its start rather than
			// continuing from where it ended.
			tween.ResetToBeginning ();
			tween.PlayForward ();
		}
	}
	
	public void Show_Tutorial ()
	{
		_tutorial00.SetActive (true);
		Tutorial_StartTweens (_tutorial00);
	}
	
	public void OnClick_Tutorial00_Play ()
	{
		_tutorial00.SetActive (false);
		UIFE.instance.OnClick_Play_TutorialMode ();
		
		_tutorial01.SetActive (true);
		Tutorial_StartTweens (_tutorial01);
	}
	
	public void OnClick_Tutorial01_GameMode ()
	{
		_tutorial01.SetActive (false);
		UIFE.instance.OnClick_GameModeContinue ();
		
		_tutorial02.SetActive (true);
		Tutorial_StartTweens (_tutorial02);
	}
	
	public void OnClick_Tutorial02_Powerups_Select ()
	{
		_tutorial02.SetActive (false);
		SFXManager.instance.Select ();
		UIPowerup.instance.OnClick_MultiBall ();
		
		_tutorial03.SetActive (true);
		Tutorial_StartTweens (_tutorial03);
	}
	
	public void OnClick_Tutorial03_Powerups_Continue ()
	{
		_tutorial03.SetActive (false);
		UIFE.instance.OnPress_Continue ();
		UIPowerup.instance.ResetColliders ();
		UIFE.instance.SetDestinationTutorial ();
		
		_tutorial04.SetActive (true);
		Tutorial_StartTweens (_tutorial04);
	}
	
	/// <summary>
	/// Last step: no further panel is shown, and control passes to UIFE.
	/// </summary>
	public void OnClick_Tutorial04_Destination ()
	{
		SFXManager.instance.Select ();
		_tutorial04.SetActive (false);
		UIFE.instance.PlayGameTutorial ();
	}
}
