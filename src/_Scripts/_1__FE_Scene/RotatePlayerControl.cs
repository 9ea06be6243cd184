/*
 * Lets the player spin the front-end avatar around Y by dragging, but only while UIFE's current
 * screen is in the screens list. Each frame IsInScreen loads that screen's limits and rest
 * rotation from GameTuningCommon, and then touch on iOS or Android, or the left mouse button
 * elsewhere, feeds InputDown, InputMove or InputNone. A press records the start point and
 * rotation, a drag turns by the horizontal world-space distance times a sensitivity, clamped to
 * the min/max range, and with no input the avatar eases back to its rest rotation. Outside the
 * listed screens the rotation snaps to identity.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotatePlayerControl : MonoBehaviour
{
	public List<UIFE.SCREEN> screens;

    private Transform _transform;
    private Vector2 _inputDown;
    private Quaternion _inputDownRotation;
    private Camera _feCamera;

    private Quaternion _originalRotation;
    /// <summary>
    /// Presses and drags are ignored until enableInput is true; returning to rest still happens
    /// while it is false.
    /// </summary>
    private bool _enableInput = false;

    /// <summary>
    /// Degrees measured from the rest rotation's Y angle; per-screen tuning replaces both.
    /// </summary>
    private float _maxRotation = 90;
    private float _minRotation = -90;

    public bool enableInput
    {
        get { return _enableInput; }
        set { _enableInput = value; }
    }

    void Awake()
    {
        _transform = transform;
        _originalRotation = Quaternion.identity;
    }

	void Update()
	{
		if (IsInScreen())
		{
        	if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        	{
	            if (Input.touches.Length == 0)
	                InputNone();
	            else
	            {
	                // Every touch is handled in order, so with several fingers each moving touch
	                // rotates from the same recorded press.
	                for (int i = 0; i < Input.touches.Length; i++)
	                {
	                    if (Input.touches[i].phase == TouchPhase.Began)
	                        InputDown(Input.touches[i].position);
	        			else if (Input.touches[i].phase == TouchPhase.Moved || Input.touches[i].phase == TouchPhase.Stationary)
	                        InputMove(Input.touches[i].position);
	                }
	            }
        	}
        	else
        	{
	            if (Input.GetMouseButtonDown(0))
	                InputDown(Input.mousePosition);
	            else if (Input.GetMouseButton(0))
	                InputMove(Input.mousePosition);
	            else
	                InputNone();
			}
		}
		else
		{
            _transform.localRotation = Quaternion.identity;
		}
	}

    private void InputDown(Vector2 inputPos)
    {
        if (_enableInput)
        {
            // InputMove relies on the camera, start point and start rotation stored here.
            _feCamera = UIFE.instance._camera3D.GetComponent<Camera>();

            _inputDown = inputPos;
            _inputDownRotation = _transform.localRotation;
        }
    }

    private void InputMove(Vector2 inputPos)
    {
        if (_enableInput)
        {
            // Both points are projected at the near clip plane, so their X difference is in world
            // units at that depth.
            Vector3 inputDownWorld = _feCamera.ScreenToWorldPoint(new Vector3(_inputDown.x, _inputDown.y, _feCamera.nearClipPlane));
            Vector3 inputMoveWorld = _feCamera.ScreenToWorldPoint(new Vector3(inputPos.x, inputPos.y, _feCamera.nearClipPlane));

            // The rotation at press time, relative to rest, as a signed angle between -180 and
            // 180.
            float inputYRotation = Mathf.DeltaAngle(_originalRotation.eulerAngles.y, _inputDownRotation.eulerAngles.y);

            if (inputYRotation > 180)
                inputYRotation -= 360;

            // Dragging left gives a positive delta: from rest, 0.5 world units with sensitivity
            // 100 turns 50 degrees, while 1.2 units would ask for 120 and be clamped to 90.
            float yRotDelta = (inputDownWorld.x - inputMoveWorld.x) * GameTuningCommon.instance.feTuning.rotateSensitivity;
            float orginalInputYRotation = inputYRotation + yRotDelta + _originalRotation.eulerAngles.y;

            // Past the maximum, the angle is pinned to the maximum relative to rest.
            if (orginalInputYRotation > _maxRotation + _originalRotation.eulerAngles.y)
            {
                yRotDelta = _maxRotation - inputYRotation;
                orginalInputYRotation = _maxRotation + _originalRotation.eulerAngles.y;
            }

            // Below the minimum, the angle is pinned to the minimum relative to rest.
            if (orginalInputYRotation < _minRotation + _originalRotation.eulerAngles.y)
            {
                yRotDelta = orginalInputYRotation - inputYRotation;
                orginalInputYRotation = _minRotation + _originalRotation.eulerAngles.y;
            }
            
            _transform.localRotation = Quaternion.Euler(0, orginalInputYRotation, 0);
        }
    }

    private void InputNone()
    {
        // Each frame covers deltaTime times returnSpeed of the remaining turn, so the avatar eases
        // back without overshooting.
        _transform.localRotation = Quaternion.Slerp(_transform.localRotation, _originalRotation, Time.deltaTime * GameTuningCommon.instance.feTuning.returnSpeed);
    }

    private bool IsInScreen()
    {
        bool inScreen = false;
        for(int i = 0;i < screens.Count; ++i)
        {
            // The first matching screen wins, and its tuning is reloaded every frame while it
            // stays current.
            if(UIFE.currentScreen == screens[i])
            {
                LoadSettings(UIFE.currentScreen);
                inScreen = true;
                break;
            }
        }
        return inScreen;
    }

    private void LoadSettings(UIFE.SCREEN screen)
    {
        int index = GameTuningCommon.instance.GetRotatePlayerTuningIndex(screen);
        // A negative index means the screen has no tuning, so the previous limits and rest
        // rotation stay in use.
        if(index >=0 )
        {
            _maxRotation = GameTuningCommon.instance.feTuning.rotatePlayerFE[index].maxRotation;
            _minRotation = GameTuningCommon.instance.feTuning.rotatePlayerFE[index].minRotation;
            _originalRotation = Quaternion.Euler(GameTuningCommon.instance.feTuning.rotatePlayerFE[index].startRotation);
        }
    }
}
