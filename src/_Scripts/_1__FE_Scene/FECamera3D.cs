/*
 * Moves the front-end camera rig smoothly between preset views. Each TARGET maps to an
 * inspector-set FECameraValues preset; Target stores the choice and SetCameraValues copies the
 * preset into target fields. Update re-reads the current target every frame, then eases field of
 * view, rig position, pivot and camera rotations and the camera's local Z toward those targets,
 * each by a step of smoothDeltaTime times lerpMultiple. The SHOP_DESTINATIONS view keeps panning
 * its focus X back and forth between -14 and 14.
 */
using UnityEngine;

public class FECamera3D : MonoBehaviour
{
    public enum TARGET
    {
        NONE = 0,
        CUSTOM,
        GAME_MODE,
        MAIN,
        POWERUPS,
        SHOP,
        SHOP_DESTINATIONS,
        STAGE_SELECT,
        ONLINE_CONNECT
    }

    [System.Serializable]
    public class FECameraValues
    {
        /// <summary>
        /// LocalZ is the camera's local Z distance, FocusPosition the world position of the rig,
        /// and LocalRotation and LocalPivotEuler the local Euler angles of the camera and the
        /// pivot.
        /// </summary>
        public float FOV = 28.8f;
        public float LocalZ = 5;
        public Vector3 LocalRotation = Vector3.zero;
        public Vector3 FocusPosition = Vector3.zero;
        public Vector3 LocalPivotEuler = Vector3.zero;
    }

    public FECameraValues Menu;
    public FECameraValues Custom;
    public FECameraValues ModeSelect;
    public FECameraValues StageSelect;
    public FECameraValues Shop;
    public FECameraValues ShopDestinations;
    public FECameraValues Powerups;
    public FECameraValues OnlineConnect;

    [HideInInspector]
    public AmplifyColorEffect amplify;

    public float lerpMultiple = 5;

    /// <summary>
    /// Preset for the CUSTOM target; TargetCustom resets it to Custom, and SetCustomizeValues can
    /// replace it with any other set.
    /// </summary>
    private FECameraValues _custom;

    private Transform rigTransform;
    private Transform pivotTransform;
    private Transform cameraTransform;
    private Camera camera3D;

    private float targetFOV = 28.8f;
    private Vector3 rigTargetPos;
    private Vector3 targetPivotEuler = Vector3.zero;
    private Vector3 targetCameraEuler = Vector3.zero;
    private float targetCameraZ = -2.75f;

    /// <summary>
    /// Defaults to NONE, which UpdateCurrentTarget ignores, so the targets stay at the Menu preset
    /// applied in Awake until Target is called.
    /// </summary>
    private TARGET rigTargetEnum;

    /// <summary>
    /// Focus X moves panFactor units per second; panValue holds the direction as +1 or -1, and
    /// panMin and panMax bound the sweep.
    /// </summary>
    public float panFactor = 0.25f;
    private float panValue = 1;
    private float panMin = -14;
    private float panMax = 14;

    void Awake()
    {
        // The scene must contain FE/CameraRig with a child named Pivot, or these lookups fail.
        rigTransform = GameObject.Find("FE/CameraRig").transform;
        pivotTransform = rigTransform.FindChild("Pivot");
        cameraTransform = transform;
        amplify = GetComponentInChildren<AmplifyColorEffect>();

        SetCameraValues(Menu);
    }

    public void SetCameraEnabled(bool enabled)
    {
        // Update reads camera3D, so this method must run once before the first Update.
        if (camera3D == null)
            camera3D = transform.GetComponent<Camera>();

        camera3D.enabled = enabled;
    }

    void Update()
    {
        // Re-applied every frame so changes to a preset, including the destination pan, take
        // effect while that target is active.
        UpdateCurrentTarget();

        if (camera3D.fieldOfView != targetFOV)
            camera3D.fieldOfView = MathS.Lerp(camera3D.fieldOfView, targetFOV, Time.smoothDeltaTime * lerpMultiple);

        if (rigTransform.position != rigTargetPos)
            rigTransform.position = MathS.Vector3Lerp(rigTransform.position, rigTargetPos, Time.smoothDeltaTime * lerpMultiple);

        // LerpAngle takes the shorter way round, so 350 to 10 degrees passes through 0; with a
        // step of 0.1 (0.02 s times 5), 350 becomes 352.
        if (pivotTransform.localEulerAngles != targetPivotEuler)
        {
            pivotTransform.localEulerAngles = new Vector3(Mathf.LerpAngle(pivotTransform.localEulerAngles.x, targetPivotEuler.x, Time.smoothDeltaTime * lerpMultiple),
                                                          Mathf.LerpAngle(pivotTransform.localEulerAngles.y, targetPivotEuler.y, Time.smoothDeltaTime * lerpMultiple),
                                                          Mathf.LerpAngle(pivotTransform.localEulerAngles.z, targetPivotEuler.z, Time.smoothDeltaTime * lerpMultiple));
        }

        if (cameraTransform.localEulerAngles != targetCameraEuler)
        {
            cameraTransform.localEulerAngles = new Vector3(Mathf.LerpAngle(cameraTransform.localEulerAngles.x, targetCameraEuler.x, Time.smoothDeltaTime * lerpMultiple),
                                                           Mathf.LerpAngle(cameraTransform.localEulerAngles.y, targetCameraEuler.y, Time.smoothDeltaTime * lerpMultiple),
                                                           Mathf.LerpAngle(cameraTransform.localEulerAngles.z, targetCameraEuler.z, Time.smoothDeltaTime * lerpMultiple));
        }

        // Only Z is eased; the camera's local X and Y are kept.
        if (cameraTransform.localPosition.z != targetCameraZ)
            cameraTransform.localPosition = new Vector3(cameraTransform.localPosition.x, cameraTransform.localPosition.y, MathS.Lerp(cameraTransform.localPosition.z, targetCameraZ, Time.smoothDeltaTime * lerpMultiple));
    }

    public void SetCustomizeValues(FECameraValues values)
    {
        _custom = values;
    }

    public void TargetCustom()
    {
        _custom = Custom;
        Target(TARGET.CUSTOM);
    }

    public void TargetGameMode()
    {
        Target(TARGET.GAME_MODE);
    }

    public void TargetDestination()
    {
        Target(TARGET.STAGE_SELECT);
    }

    public void TargetMain()
    {
        Target(TARGET.MAIN);
    }

    public void TargetPowerups()
    {
        Target(TARGET.POWERUPS);
    }

    public void TargetShop()
    {
        Target(TARGET.SHOP);
    }

    public void TargetShopDestinations()
    {
        Target(TARGET.SHOP_DESTINATIONS);
    }

    public void TargetOnlineConnect()
    {
        Target(TARGET.ONLINE_CONNECT);
    }

    /// <summary>
    /// Applies the preset at once, and Update keeps re-applying it every frame.
    /// </summary>
    public void Target(TARGET value)
    {
        rigTargetEnum = value;
        UpdateCurrentTarget();
    }

    public void UpdateCurrentTarget()
    {
        switch (rigTargetEnum)
        {
            case TARGET.CUSTOM:
                SetCameraValues(_custom);
                break;
            case TARGET.GAME_MODE:
                SetCameraValues(ModeSelect);
                break;
            case TARGET.MAIN:
                SetCameraValues(Menu);
                break;
            case TARGET.POWERUPS:
                SetCameraValues(Powerups);
                break;
            case TARGET.SHOP:
                SetCameraValues(Shop);
                break;
            case TARGET.SHOP_DESTINATIONS:
                // Direction flips only when X sits exactly on a bound, which Clamp ensures after
                // an overshoot: at 13.99 a step of +0.05 clamps to 14, and on the next frame
                // panValue becomes -1.
                if (ShopDestinations.FocusPosition.x == panMin)
                    panValue = 1;
                else if (ShopDestinations.FocusPosition.x == panMax)
                    panValue = -1;

                ShopDestinations.FocusPosition = new Vector3(Mathf.Clamp(ShopDestinations.FocusPosition.x + Time.smoothDeltaTime * (panValue * panFactor), panMin, panMax), ShopDestinations.FocusPosition.y, ShopDestinations.FocusPosition.z);
                SetCameraValues(ShopDestinations);
                break;
            case TARGET.STAGE_SELECT:
                SetCameraValues(StageSelect);
                break;
            case TARGET.ONLINE_CONNECT:
                SetCameraValues(OnlineConnect);
                break;
        }
    }

    private void SetCameraValues(FECameraValues values)
    {
        targetFOV = values.FOV;
        rigTargetPos = values.FocusPosition;
        targetCameraZ = values.LocalZ;
        targetCameraEuler = values.LocalRotation;
        targetPivotEuler = values.LocalPivotEuler;
    }
}
