using System.Collections;
using UnityEngine;

// On the main camera: zooms the field of view and the look point over time (the clutch shot zoom in and out).
public class CameraZoom : MonoBehaviour
{
	public float baseFOV;
	public Vector3 lookOrigin;

	private bool _zooming;
	private Vector3 _look;

	void Awake()
	{
		Reset();
	}

	// Over time real seconds (slow motion does not stretch it): fov fromFov -> toFov, look point fromLook -> toLook.
	public void ZoomOverTime(float time, float fromFov, float toFov, Vector3 fromLook, Vector3 toLook)
	{
		StopAllCoroutines();
		StartCoroutine(Zoom(time, fromFov, toFov, fromLook, toLook));
	}

	IEnumerator Zoom(float time, float fromFov, float toFov, Vector3 fromLook, Vector3 toLook)
	{
		_zooming = true;
		float startTime = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 1f)
		{
			t = MathS.InverseLerp(startTime, startTime + time, Time.realtimeSinceStartup);
			camera.fieldOfView = MathS.Lerp(fromFov, toFov, t);
			_look = MathS.Vector3Lerp(fromLook, toLook, t);
			yield return null;
		}
		_zooming = false;
	}

	// After the camera rig has moved: keep looking at the zoom's look point.
	void LateUpdate()
	{
		if (_zooming)
		{
			transform.rotation = Quaternion.LookRotation(_look - transform.position);
		}
	}

	public void Reset()
	{
		StopAllCoroutines();
		_zooming = false;
		baseFOV = camera.fieldOfView;
		lookOrigin = transform.position + transform.forward;
	}
}
