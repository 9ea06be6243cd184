using UnityEngine;

// The in-game camera rig: follows its target (the player's CameraPosition) smoothly, shakes, and holds the
// colour grading (Amplify) and glow effects of the game camera.
public class CameraMain : MonoBehaviour
{
	private static CameraMain _instance = null;
	public static CameraMain instance
	{
		get { return _instance; }
	}

	[HideInInspector]
	public AmplifyColorEffect amplify;
	public Texture[] lutTextures = new Texture[(int)LoadManager.ENVIRONMENT.TOTAL];

	private Camera _camera;
	private GlowCamera _glowCamera;
	private Texture _defaultLutTexture;

	private Transform _target;
	private float _smoothSpeed = 5f;
	private bool _smoothPosition;
	private Vector3 _position;
	private Quaternion _rotation = Quaternion.identity;

	private float _shakeDuration;
	private float _shakeTimeLeft;
	private float _shakeMagnitude;
	private float _shakeFalloff;

	void Awake()
	{
		_instance = this;
		_camera = GetComponentInChildren<Camera>();
		if (_camera == null)
		{
			_camera = gameObject.AddComponent<Camera>();
		}
		if (_camera.GetComponent<CameraZoom>() == null)
		{
			_camera.gameObject.AddComponent<CameraZoom>();
		}
		amplify = GetComponentInChildren<AmplifyColorEffect>();
		if (amplify == null)
		{
			amplify = _camera.gameObject.AddComponent<AmplifyColorEffect>();
			amplify.enabled = false;
		}
		_defaultLutTexture = amplify.LutTexture;
		_glowCamera = GetComponentInChildren<GlowCamera>();
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	void LateUpdate()
	{
		if (_target == null)
		{
			return;
		}

		float t = Mathf.Clamp01(_smoothSpeed * Time.deltaTime);
		if (_smoothPosition)
		{
			_position = MathS.Vector3Lerp(_position, _target.position, t);
			if (Vector3.Distance(_position, _target.position) < 0.01f)
			{
				_smoothPosition = false;
			}
		}
		else
		{
			_position = _target.position;
		}
		_rotation = Quaternion.Slerp(_rotation, _target.rotation, t);

		Vector3 shakeOffset = Vector3.zero;
		if (_shakeTimeLeft > 0f)
		{
			_shakeTimeLeft -= Time.deltaTime;
			float strength = _shakeMagnitude * Mathf.Pow(Mathf.Clamp01(_shakeTimeLeft / _shakeDuration), _shakeFalloff);
			shakeOffset = Random.insideUnitSphere * strength;
		}

		transform.position = _position + shakeOffset;
		transform.rotation = _rotation;
	}

	public Camera GetCamera()
	{
		return _camera;
	}

	public void EnableCamera(bool enable)
	{
		_camera.enabled = enable;
	}

	public void EnableGlowCamera(bool enable)
	{
		if (_glowCamera != null)
		{
			_glowCamera.enabled = enable;
		}
	}

	public void SetFov(float fov)
	{
		_camera.fieldOfView = fov;
	}

	// Follows target; the camera jumps to it and then tracks it.
	public void SetTarget(Transform target)
	{
		_target = target;
		_smoothPosition = false;
		if (target != null)
		{
			_position = target.position;
			_rotation = target.rotation;
			transform.position = _position;
			transform.rotation = _rotation;
		}
	}

	// speed: how fast the camera catches up with its target; smoothPosition: glide to the target's new
	// position (the player moved to another spot) instead of only easing the rotation.
	public void SetSmoothSpeed(float speed, bool smoothPosition)
	{
		_smoothSpeed = speed;
		_smoothPosition = _smoothPosition || smoothPosition;
	}

	// Shakes for time seconds; the offset starts at magnitude and dies away (falloff = steepness of the decay).
	public void Shake(float time, float magnitude, float falloff)
	{
		if (time <= 0f)
		{
			return;
		}
		_shakeDuration = time;
		_shakeTimeLeft = time;
		_shakeMagnitude = magnitude;
		_shakeFalloff = falloff;
	}

	// Back to the front end: no target, no shake, no glow, camera off.
	public void Reset()
	{
		_target = null;
		_smoothPosition = false;
		_shakeTimeLeft = 0f;
		EnableGlowCamera(false);
		_camera.enabled = false;
	}

	// The venue's colour grading LUT (lutTextures, set per LoadManager.ENVIRONMENT); the default one without.
	public void SetAmplifyLutTexture(LoadManager.ENVIRONMENT environment)
	{
		int index = (int)environment;
		Texture lut = index >= 0 && index < lutTextures.Length ? lutTextures[index] : null;
		amplify.LutTexture = lut != null ? lut : _defaultLutTexture;
	}

	public void ResetAmplifyLutTexture()
	{
		amplify.LutTexture = _defaultLutTexture;
	}
}
