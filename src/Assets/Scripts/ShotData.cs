/*
 * Holds one recorded shot as plain public fields: launch position and force, start and sink times,
 * and a clutch flag.
 */
using UnityEngine;

public class ShotData {

	public Vector3 shotPos = Vector3.zero;
	public Vector3 shotForce = Vector3.zero;
	/// <summary>
	/// -1 means no time was recorded; the default constructor and Reset both leave it there.
	/// </summary>
	public float shotTime = -1;
	public float sinkTime = -1;
	public bool isClutch = false;
	
	public ShotData() {} // used to initialize with defaults
	
	public ShotData(Vector3 pos, Vector3 force, float startTime, float endTime, bool clutch) {
		shotPos = pos;
		shotForce = force;
		shotTime = startTime;
		sinkTime = endTime;
		isClutch = clutch;
	}
	
	public void Reset() {
		shotPos = Vector3.zero;
		shotForce = Vector3.zero;
		shotTime = -1f;
		sinkTime = -1f;
		isClutch = false;
	}
}
