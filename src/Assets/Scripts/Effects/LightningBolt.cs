using UnityEngine;

// Bolt from the (magnet) ball to a target: shown while it has one and pointed at it.
public class LightningBolt : MonoBehaviour
{
	private Transform _target;
	private Renderer _renderer;

	void Awake()
	{
		_renderer = GetComponent<Renderer>();
		SetTarget(null);
	}

	public void SetTarget(Transform target)
	{
		_target = target;
		if (_renderer != null)
		{
			_renderer.enabled = target != null;
		}
	}

	void LateUpdate()
	{
		if (_target == null)
		{
			return;
		}
		Vector3 toTarget = _target.position - transform.position;
		if (toTarget != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(toTarget);
		}
	}
}
