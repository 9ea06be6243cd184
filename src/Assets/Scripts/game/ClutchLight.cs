using UnityEngine;

// A spot light of the clutch shot, hung above its target (the player or the hoop) and aimed at it.
public class ClutchLight : MonoBehaviour
{
	public enum TARGET_TYPE
	{
		PLAYER = 0,
		HOOP
	}

	public TARGET_TYPE targetType;
	public Transform target;
	public Vector3 offset = new Vector3(0f, 6f, -1f);
	public float intensity = 2f;

	private Light _light;

	void Awake()
	{
		_light = GetComponent<Light>();
		if (_light == null)
		{
			_light = gameObject.AddComponent<Light>();
		}
		SetBrightness(0f);
	}

	// 0: off .. 1: full intensity.
	public void SetBrightness(float brightness)
	{
		_light.intensity = intensity * brightness;
		_light.enabled = brightness > 0f;
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		transform.position = target.position + offset;
		transform.rotation = Quaternion.LookRotation(target.position - transform.position);
	}
}
