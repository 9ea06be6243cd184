/*
 * Controls a globe map pin that picks among four places found under the Universe(Clone) object.
 * UpdateNearestDestination chooses the place facing the viewer most directly. Drop plays the drop
 * animation, selects that place and, if it is unlocked, starts a radar coroutine; Lift plays the
 * lift animation and deselects all places. The dropped flag keeps Drop and Lift alternating and
 * ends the radar loop.
 */
using System.Collections;
using UnityEngine;

public class DestinationWidget : MonoBehaviour
{
	private const string ANIM_PIN_LIFT = "Pin_Lift";

	private const string ANIM_PIN_DROP = "Pin_Drop";

	private const string ANIM_RING_RADAR = "Ring_Radar";

	private Transform _transform;

	private Transform[] _destinations;

	private int _destinationCount = 4;

	private int _destinationIndex;

	private Animation Anim_Pin;

	private Animation[] Anim_Rings;

	private int _currentRingIndex;

	private GlobeLocation Location_SE_Asia;

	private GlobeLocation Location_Netherlands;

	private GlobeLocation Location_USA_WestCoast;

	private GlobeLocation Location_Practice_Court;

	private bool dropped = true;

	private bool isFirstDrop = true;

	private bool isFirstLift = true;

	public LoadManager.ENVIRONMENT DestinationID
	{
		get
		{
			// Converts by numeric value, so the ENVIRONMENT values must follow the order of
			// _destinations for the unlock check in Drop to name the right place.
			return (LoadManager.ENVIRONMENT)_destinationIndex;
		}
		set
		{
			_destinationIndex = (int)value;
		}
	}

	private void Start()
	{
		_transform = base.transform;
		Transform transform = GameObject.Find("Universe(Clone)").transform;
		_destinations = new Transform[_destinationCount];
		_destinations[0] = transform.Find("EarthMoon/se_asia");
		_destinations[1] = transform.Find("EarthMoon/europe_netherlands");
		_destinations[2] = transform.Find("EarthMoon/usa_westcoast");
		_destinations[3] = transform.Find("EarthMoon/practice_court");
		Location_SE_Asia = _destinations[0].GetComponent<GlobeLocation>();
		Location_Netherlands = _destinations[1].GetComponent<GlobeLocation>();
		Location_USA_WestCoast = _destinations[2].GetComponent<GlobeLocation>();
		Location_Practice_Court = _destinations[3].GetComponent<GlobeLocation>();
		Anim_Pin = _transform.Find("Pin").GetComponent<Animation>();
		Anim_Rings = _transform.Find("Rings").GetComponentsInChildren<Animation>();
		StartCoroutine(YieldStart());
	}

	private IEnumerator YieldStart()
	{
		// Waits one frame after Start. Setting dropped first lets Lift pass its guard, and
		// isFirstLift keeps this first lift silent.
		yield return 0;
		dropped = true;
		Lift();
	}

	public void UpdateNearestDestination()
	{
		_destinationIndex = 0;
		// Each position is pushed 1000 units along z before its angle to forward is taken: (0,0,0)
		// gives 0° and (100,0,0) about 5.7°. The strict comparison keeps the earlier index on a
		// tie.
		float num = Vector3.Angle(new Vector3(_destinations[0].position.x, _destinations[0].position.y, _destinations[0].position.z + 1000f).normalized, Vector3.forward);
		for (int i = 1; i < _destinations.Length; i++)
		{
			float num2 = Vector3.Angle(new Vector3(_destinations[i].position.x, _destinations[i].position.y, _destinations[i].position.z + 1000f).normalized, Vector3.forward);
			if (num2 < num)
			{
				num = num2;
				_destinationIndex = i;
			}
		}
	}

	public void Drop()
	{
		if (dropped)
		{
			return;
		}
		dropped = true;
		if (isFirstDrop)
		{
			isFirstDrop = false;
		}
		else
		{
			SFXManager.instance.PinDrop();
		}
		UIAnimationHelper.Play(Anim_Pin, "Pin_Drop", 0f, 1f);
		Location_Netherlands.Deselect();
		Location_Practice_Court.Deselect();
		Location_SE_Asia.Deselect();
		Location_USA_WestCoast.Deselect();
		// The cases follow the order in which Start fills _destinations.
		switch (_destinationIndex)
		{
		case 0:
			Location_SE_Asia.Select();
			break;
		case 1:
			Location_Netherlands.Select();
			break;
		case 2:
			Location_USA_WestCoast.Select();
			break;
		case 3:
			Location_Practice_Court.Select();
			break;
		}
		if (SaveLoadManager.instance.UnlockedLevel(DestinationID.ToString()) || GameTuningCommon.instance.unlockAll)
		{
			// Stopping by name ends a radar started earlier by name before the new one starts.
			StopCoroutine("Radar");
			StartCoroutine("Radar");
		}
	}

	public void Lift()
	{
		if (dropped)
		{
			dropped = false;
			if (isFirstLift)
			{
				isFirstLift = false;
			}
			else
			{
				SFXManager.instance.PinLift();
			}
			UIAnimationHelper.Play(Anim_Pin, "Pin_Lift", 0f, 1f);
			Location_Netherlands.Deselect();
			Location_Practice_Court.Deselect();
			Location_SE_Asia.Deselect();
			Location_USA_WestCoast.Deselect();
		}
	}

	private IEnumerator Radar()
	{
		// Each radar run claims the current ring and advances the shared index round-robin, so
		// with three rings successive runs use 0, 1, 2, 0.
		int localRingIndex = _currentRingIndex;
		if (++_currentRingIndex >= Anim_Rings.Length)
		{
			_currentRingIndex = 0;
		}
		yield return new WaitForSeconds(0.5f);
		// Replays this ring whenever its animation has finished, until Lift clears dropped; the
		// sound plays only on the stage select screen.
		while (dropped)
		{
			if (!Anim_Rings[localRingIndex].isPlaying)
			{
				UIAnimationHelper.Play(Anim_Rings[localRingIndex], "Ring_Radar", 0f, 1f);
				if (UIFE.currentScreen == UIFE.SCREEN.STAGE_SELECT)
				{
					SFXManager.instance.Radar();
				}
			}
			yield return 0;
		}
	}

	public int GetDestinationCount()
	{
		return _destinationCount;
	}

	public int GetDestinationIndex()
	{
		return _destinationIndex;
	}

	public Vector2 DestinationXY()
	{
		return new Vector2(_destinations[_destinationIndex].position.x, _destinations[_destinationIndex].position.y);
	}

	public bool IsPinDropped()
	{
		return dropped;
	}
}
