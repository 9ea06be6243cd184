/*
 * Drives the front-end scene's startup. Awake disables the glow and 3D cameras, clears three
 * loaded flags and starts a coroutine that loads FE audio, the court environment, the player
 * avatar and the UI in that order, unloading unused resources after each step. Start runs
 * HideLoadScreen alongside it, which advances the loading bar and polls those flags and SFXManager
 * each frame until everything is ready, then switches the game state to FE, starts music, hides
 * the load screen and re-enables the 3D camera. The static instance is set in Awake and cleared in
 * OnDestroy, which also destroys the Universe and DestinationMap objects that LoadUI creates.
 */
using UnityEngine;
using System.Collections;

public class FE : MonoBehaviour
{
    private static FE _instance = null;
    public static FE instance { get { return _instance; } }

    private AccessoryCustomizer _customizer;
    private GameObject _playerObj;
    private GameObject _universe;
    private GameObject _destinationMap;
    private GlowCamera glowCamera;
    private FECamera3D _feCamera3D;

    /// <summary>
    /// These start true, but Awake sets them false before any loader runs; each loader sets its own
    /// flag true when it finishes.
    /// </summary>
    private bool isEnvironmentLoaded = true;
    private bool isUILoaded = true;
    private bool isPlayerLoaded = true;

    void Awake()
    {
        _instance = this;

        glowCamera = GetComponentInChildren<GlowCamera>();
        glowCamera.enabled = false;

        _feCamera3D = GetComponentInChildren<FECamera3D>();
        _feCamera3D.SetCameraEnabled(false);

        isEnvironmentLoaded = false;
        isUILoaded = false;
        isPlayerLoaded = false;

        StartCoroutine(LoadAssets());
    }

    private IEnumerator LoadAssets()
    {
        // Each step waits for the previous one to finish, so the player is built only after the
        // environment exists and the UI only after the player.
        yield return StartCoroutine(SFXManager.instance.LoadFEClips());
        Resources.UnloadUnusedAssets();
        // Passing false makes the environment loader skip its own unload, since the next line
        // unloads anyway.
        yield return StartCoroutine(LoadEnvironment(false));
        Resources.UnloadUnusedAssets();
        yield return StartCoroutine(LoadPlayer());
        Resources.UnloadUnusedAssets();
        yield return StartCoroutine(LoadUI());
        Resources.UnloadUnusedAssets();
    }

    void Start()
    {
        // Started after Awake has cleared the loaded flags, so none of the waits below can pass
        // early.
        StartCoroutine(HideLoadScreen());
    }

    void OnDestroy()
    {
        if (_universe != null)
            Destroy(_universe);
        _universe = null;

        if (_destinationMap != null)
            Destroy(_destinationMap);
        _destinationMap = null;

        _instance = null;
    }

    private IEnumerator HideLoadScreen()
    {
        // The bar sits at 0.8 until the environment is ready, then jumps to 1 while audio, UI and
        // player are still awaited.
        UILoad.instance.LoadingBarProgress = 0.8f;

        while (!isEnvironmentLoaded)
            yield return new WaitForEndOfFrame();

        UILoad.instance.LoadingBarProgress = 1f;

        while (!SFXManager.instance.IsLoaded())
            yield return new WaitForEndOfFrame();

        while (!isUILoaded)
            yield return new WaitForEndOfFrame();

        while (!isPlayerLoaded)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(.25f);

        GameStateManager.instance.gameState = GameStateManager.GAME_STATE.FE;

        //set music
        SFXManager.instance.PlayFEMusic();

        // Toggles the customizer cameras off, on and off across two frames, so they end disabled
        // before the load screen is hidden.
        _customizer.EnableCameras(false);
        yield return new WaitForEndOfFrame();
        _customizer.EnableCameras(true);
        yield return new WaitForEndOfFrame();
        _customizer.EnableCameras(false);

        //hide the loadscreen. allow FE interaction
        UILoad.instance.Show(false);

        // If its first load, capture the player image (because there's a captured render thing)
        if (GameEngine.IsFirstLoad)
        {
            _customizer.CapturePlayerImage();
            GameEngine.instance.GameServicesLogin();
            // Clearing the flag makes later FE loads skip the capture and the login for as long as
            // it stays false.
            GameEngine.IsFirstLoad = false;
        }
        SetFECameraEnabled(true);

        StartCoroutine(GameEngine.instance.SendDailyAnalytics());
    }

    public void SetFECameraEnabled(bool enabled)
    {
        _feCamera3D.SetCameraEnabled(enabled);
    }

    /// <summary>
    /// Called either as the ApplyChanges callback or directly when the customizer is already
    /// initialised. It parents the avatar under the customizer with zero local position and
    /// rotation, assigns the FE animator controller, enables eye blinking and front-culled meshes,
    /// and moves the customizer to the UI3D layer before adding the selected ball.
    /// </summary>
    public void InitPlayer()
    {
        _playerObj = _customizer.playerPrefab;

        Transform _playerTransform = _playerObj.transform;
        _playerTransform.parent = _customizer.transform;
        _playerTransform.localEulerAngles = Vector3.zero;
        _playerTransform.localPosition = Vector3.zero;
        // Only the Y angle is forced to 180; X and Z keep their current values.
        _customizer.localEulerAngles = new Vector3(_customizer.localEulerAngles.x, 180, _customizer.localEulerAngles.z);

        // sync the avatar animations
        Animator avatarAnimator = _playerObj.GetComponent<Animator>();
        avatarAnimator.runtimeAnimatorController = _customizer.animController;

        // turn on eye shader
        EyeBlink[] eyeBlinks = _playerObj.GetComponentsInChildren<EyeBlink>();
        for (int i = 0; i < eyeBlinks.Length; i++)
            eyeBlinks[i].enabled = true;

        //turn back on front culled meshes
        GameObject[] frontCulledObjects = GameObject.FindGameObjectsWithTag("FrontCulled");
        for (int i = 0; i < frontCulledObjects.Length; i++)
            frontCulledObjects[i].GetComponent<SkinnedMeshRenderer>().enabled = true;

        _customizer.SetLayer(LayerMask.NameToLayer("UI3D"));

        _customizer.InstantiateBallObject(BallCustomizer.instance.selectedBallPrefab, false);
    }

    public void EnableGlowCamera(bool enable)
    {
        glowCamera.enabled = enable;
    }

    private IEnumerator LoadEnvironment(bool unloadResources = true)
    {
        isEnvironmentLoaded = false;

        const bool showEnvironment = true;
        if (showEnvironment)
        {
            // Loads the FE court prefab, parents it under CourtProFE with zero local pose, and
            // moves every child, inactive ones included, to the UI3D layer.
            var environment = (GameObject)Instantiate(Resources.Load("Environments/Practice_Court/Environment Practice_Court FE"),
                                                        Vector3.zero,
                                                        Quaternion.identity);
            environment.transform.parent = GameObject.Find("CourtProFE").transform;
            environment.transform.localPosition = Vector3.zero;
            environment.transform.localRotation = Quaternion.identity;

            Transform[] allTransforms = environment.GetComponentsInChildren<Transform>(true);
            foreach (Transform trans in allTransforms)
                trans.gameObject.layer = LayerMask.NameToLayer("UI3D");

            yield return new WaitForEndOfFrame();

            // Batching happens after the layer change and a frame wait; batched children should
            // not be moved afterwards.
            StaticBatchingUtility.Combine(environment);

            yield return new WaitForEndOfFrame();

            if (unloadResources)
                Resources.UnloadUnusedAssets();
        }
        else
        {
            GameObject.Find("CourtProFE").SetActive(false);
        }

        isEnvironmentLoaded = true;
    }

    private IEnumerator LoadUI()
    {
        isUILoaded = false;
        //LOAD UI
        GameObject uiPowerup = GameObject.Find("UIPowerup");
        // Reuses a UIPowerup left from an earlier load instead of creating a second one, and the
        // rename drops Unity's "(Clone)" suffix so later Find calls by that name succeed.
        if (uiPowerup == null)
            uiPowerup = (GameObject)Instantiate(Resources.Load("UI/UIPowerup"), Vector3.zero, Quaternion.identity);

        uiPowerup.name = "UIPowerup";

        yield return new WaitForEndOfFrame();

        // Universe and DestinationMap are placed 1000 units apart on either side of the origin on
        // Z, and OnDestroy removes both.
        _universe = (GameObject)Instantiate(Resources.Load("UI/Universe"), new Vector3(0.0f, 0.0f, -1000.0f), Quaternion.identity);

        yield return new WaitForEndOfFrame();

        _destinationMap = (GameObject)Instantiate(Resources.Load("UI/DestinationMap"), new Vector3(0.0f, 0.0f, 1000.0f), Quaternion.identity);

        yield return new WaitForEndOfFrame();

        // Loads the UIFE scene additively and waits until it is done before finding its root and
        // parenting it under this object.
        AsyncOperation async = Application.LoadLevelAdditiveAsync("UIFE");

        while (!async.isDone)
            yield return new WaitForEndOfFrame();

        GameObject uiFE = GameObject.Find("UIFE");
        uiFE.transform.parent = transform;

        yield return new WaitForEndOfFrame();

        isUILoaded = true;
    }

    private IEnumerator LoadPlayer()
    {
        isPlayerLoaded = false;
        _customizer = AccessoryCustomizer.instance;
        // The controller is stored on the customizer here so that InitPlayer can copy it onto the
        // avatar's Animator.
        _customizer.animController = Resources.Load("Characters/Animator Controllers/FE Player Customize Control") as RuntimeAnimatorController;

        yield return new WaitForEndOfFrame();

        // On first use the customizer applies last-used and saved selections and calls InitPlayer
        // when ApplyChanges completes; the flag below does not wait for that callback.
        if (!_customizer.initialized)
        {
            _customizer.SelectLastUsed();
            _customizer.LoadCharacterResources(AccessoryCustomizer.ANIM_STATE.IDLE_MENU);
            _customizer.SelectSaved();
            _customizer.ApplyChanges(InitPlayer, false);

            yield return new WaitForEndOfFrame();
        }
        else
            InitPlayer();

        isPlayerLoaded = true;
    }
}
