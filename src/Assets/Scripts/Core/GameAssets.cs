/*
 * Builds and owns the in-game scene hierarchy. Init, which a subclass must call, registers the
 * instance, starts sound and UI loading, spawns the terrain collider and gathers the shared
 * manager singletons under this object. CreatePlayer borrows the customizer's player object, and
 * ExitGame hands it back. Most other public methods are relays: each sends one named message to
 * every component under this object, so any child with a method of that name reacts to start,
 * pause, shot and clutch events. IsLoaded reports when the background loads have finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class GameAssets : MonoBehaviour
{
    private GameObject                   _playerObj;
    private PlayerControl                _playerControl;
    private Shadow                       _playerShadow;
    private ParticleEffectsManager       _particleEffectsManager;

    /// <summary>
    /// Both flags start true, and each load coroutine clears its own flag as soon as it is started,
    /// so IsLoaded only waits on loads that have actually begun.
    /// </summary>
    private bool                         isHudLoaded             = true;
    private bool                         isUIGameLoaded          = true;

    /// <summary>
    /// Set by Init and cleared in OnDestroy, so it stays null until a subclass has run Init.
    /// </summary>
    private static GameAssets            _instance               = null;
    public static GameAssets instance
    {
        get { return _instance; }
    }

    public PlayerControl playerControl
    {
        get { return _playerControl; }
    }


    protected void Init()
    {
        _instance = this;

        StartCoroutine(SFXManager.instance.LoadGameClips());

        // Environment
        string filename = "Environments/Common/TerrainCollider";
        GameObject terrainObj = (GameObject)Instantiate(Resources.Load(filename), Vector3.zero, Quaternion.identity);
        terrainObj.transform.parent = transform;


        // StartCoroutine runs each loader up to its first yield at once, so the HUD and UIGame
        // objects already exist when Init returns; only their loaded flags wait a frame.
        StartCoroutine(LoadHud());
        StartCoroutine(LoadUIGame());

        // Parenting the manager singletons here puts them inside this object's hierarchy, so the
        // BroadcastMessage relays below reach them as well.
        HoopsManager.instance.transform.parent                  = this.transform;
        BallManager.instance.transform.parent                   = this.transform;
        ParticleEffectsManager.instance.transform.parent        = this.transform;
        ClutchHandler.instance.transform.parent                 = this.transform;

        GameObject bonusManagerObj                              = new GameObject("BonusManager");
        bonusManagerObj.AddComponent<BonusManager>();
        bonusManagerObj.transform.parent                        = this.transform;
    }

    private IEnumerator                  LoadHud()
    {
        isHudLoaded                                             = false;
        // GetInt returns 0 for a missing key, so the portrait HUD is also chosen when no landscape
        // option has been saved.
        if(PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey) == 0)
        {
            GameObject uiHUD3D                                  = (GameObject)Instantiate(Resources.Load("UI/HUD3D_Portrait"), Vector3.zero, Quaternion.identity);
            uiHUD3D.transform.parent                            = this.transform;
        }
        else
        {
            GameObject uiHUD3D                                  = (GameObject)Instantiate(Resources.Load("UI/HUD3D_Landscape"), Vector3.zero, Quaternion.identity);
            uiHUD3D.transform.parent                            = this.transform;
        }

        yield return null;
        isHudLoaded                                             = true;
    }

    private IEnumerator                  LoadUIGame()
    {
        isUIGameLoaded                                          = false;
        GameObject uiGame                                       = (GameObject)Instantiate(Resources.Load("UI/UIGame"), Vector3.zero, Quaternion.identity);
        uiGame.transform.parent                                 = this.transform;

        yield return null;
        isUIGameLoaded                                          = true;
    }

    /// <summary>
    /// True only once the sound clips are loaded and both UI coroutines have resumed after their
    /// yield.
    /// </summary>
    public bool                          IsLoaded()
    {
        return SFXManager.instance.IsLoaded() && isHudLoaded && isUIGameLoaded;
    }

    private void                         OnDestroy()
    {
        _instance                                               = null;
    }

    /// <summary>
    /// Reuses the customizer's existing player object instead of instantiating a copy, reparents it
    /// here and makes it playable, then returns its PlayerControl. ExitGame gives the object back.
    /// </summary>
    public PlayerControl                 CreatePlayer()
    {
        _playerObj                                              = AccessoryCustomizer.instance.playerPrefab;
        _playerObj.SetActive(true);

        // Every child is set to Default first, and then the loop below moves only the skinned mesh
        // objects to UIPlayer; reversing the two steps would undo the UIPlayer layer.
        Utilities.SetLayerRecursively(_playerObj, LayerMask.NameToLayer("Default"));
        _playerObj.transform.parent                             = this.transform;
        _playerObj.transform.rotation                           = Quaternion.identity;
       

        SkinnedMeshRenderer[] skinnedMeshRenderers              = _playerObj.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for(int i = 0; i < skinnedMeshRenderers.Length; i++)
        {
               skinnedMeshRenderers[i].gameObject.layer        = LayerMask.NameToLayer("UIPlayer");
        }
        // The shadow is created on the first call, while _playerShadow is null; on later calls the
        // same shadow is pointed at the player again.
        if(_playerShadow == null)
        {
            _playerShadow                                       = Shadow.AddShadow(Resources.Load("Characters/PlayerShadow"), _playerObj.transform, 0.075f);
        }
        else
        {
            _playerShadow.referenceTransform                    = _playerObj.transform;
        }
        _playerShadow.Show(true);

        _playerControl                                          = _playerObj.GetComponent<PlayerControl>();
        // A PlayerControl is added only when the object lacks one, and in that case any balls
        // still under its ballSnap are destroyed.
        if(_playerControl == null)
        {
            _playerControl                                      = _playerObj.AddComponent<PlayerControl>();

            // remove old balls
            Transform ballSnap                                  = _playerControl.ballSnap;
            // The count is read once. Destroy takes effect only at the end of the frame, so
            // GetChild(i) still finds every child while this loop runs.
            for(int i = 0, count = ballSnap.childCount; i < count; i++)
            {
                Destroy(ballSnap.GetChild(i).gameObject);
            }
        }

        // Cloth is turned on only when the saved option is exactly 1; a missing key reads as 0 and
        // turns it off.
        if(PlayerPrefs.GetInt(GameEngine.OptionsClothKey) == 1)
        {
            GraphicsSettings.SetClothSettings(transform, true);
        }
        else
        {
            GraphicsSettings.SetClothSettings(transform, false);
        }

        return _playerControl;
    }

    /// <summary>
    /// Needs a live player from CreatePlayer, because ExitGame sets _playerControl to null.
    /// </summary>
    public void                          SetPlayerParent()
    {
        BallManager.instance.SetPlayerParent(_playerControl.ballSnap);
    }

    public void                          SetPowerupPlayerParent()
    {
        BallManager.instance.SetPowerupPlayerParent(_playerControl.ballSnap);
    }

    /// <summary>
    /// Undoes CreatePlayer: it destroys the held balls and the PlayerControl component but keeps
    /// the player object, which goes back under the customizer for reuse.
    /// </summary>
    public void                          ExitGame()
    {
        SFXManager.instance.StopMusic();
        ClutchHandler.instance.Reset();

        if(_playerControl != null)
        {
            // remove old balls
            Transform ballSnap                                  = _playerControl.ballSnap;
            for(int i = 0, count = ballSnap.childCount; i < count; i++)
            {
                Destroy(ballSnap.GetChild(i).gameObject);
            }
            Destroy(_playerControl);
        }
        _playerControl                                          = null;

        if(_playerObj != null)
        {
            _playerObj.transform.parent                         = AccessoryCustomizer.instance.transform;
        }

        Shadow.ClearShadows();
    }

    /// <summary>
    /// Each relay uses BroadcastMessage, which calls the named method on every component of this
    /// object and its children. DontRequireReceiver stops Unity from logging an error when no
    /// component handles the message.
    /// </summary>
    public void                          StartGame()
    {
        ClutchHandler.instance.Reset();
        ParticleEffectsManager.instance.Reset();

        gameObject.BroadcastMessage("GameStarted", SendMessageOptions.DontRequireReceiver);
    }

    public void                          RestartGame()
    {
        SFXManager.instance.StopMusic();
        CameraMain.instance.EnableGlowCamera(false);
        ClutchHandler.instance.Reset();
        ParticleEffectsManager.instance.Reset();
        Renown.Environment.instance.LensFlareResetBrightness();

        gameObject.BroadcastMessage("GameRestarted", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// touchId is not passed on; receivers get GamePaused with no argument.
    /// </summary>
    public void                          PauseGame(int touchId)
    {
        gameObject.BroadcastMessage("GamePaused", SendMessageOptions.DontRequireReceiver);
    }

    public void                          ResumeGame()
    {
        gameObject.BroadcastMessage("GameResumed", SendMessageOptions.DontRequireReceiver);
    }

    public void                          EndGame()
    {
        gameObject.BroadcastMessage("GameEnded", SendMessageOptions.DontRequireReceiver);
    }

    public void                          ShowGameOver()
    {
        gameObject.BroadcastMessage("GameOver", SendMessageOptions.DontRequireReceiver);
    }

    public void                          SendChangeShader(string shaderName)
    {
        gameObject.BroadcastMessage("ChangeShader", shaderName, SendMessageOptions.DontRequireReceiver);
    }

    public void                          StartTutorial()
    {
        gameObject.BroadcastMessage("TutorialStarted", SendMessageOptions.DontRequireReceiver);
    }

    public void                          SwapBall()
    {
        gameObject.BroadcastMessage("SwappedBall", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// BroadcastMessage carries at most one argument, so the three shot values are packed into one
    /// ShotInfo.
    /// </summary>
    public void                          ShotMade(int hoopIndex, Basketball.BALL_STATE ballState, Basketball.BALL_TYPE ballType)
    {
        Game.ShotInfo shotInfo                                  = new Game.ShotInfo();
        shotInfo.hoopIndex                                      = hoopIndex;
        shotInfo.ballState                                      = ballState;
        shotInfo.ballType                                       = ballType;

        gameObject.BroadcastMessage("OnShotMade", shotInfo, SendMessageOptions.DontRequireReceiver);
    }

    public void                          ShotMissed()
    {
        gameObject.BroadcastMessage("MissedShot", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Registers the player and hoop 0 as light targets before broadcasting, so receivers of
    /// ClutchEffectStarted find them already set; CreatePlayer must have run first.
    /// </summary>
    public void                          StartClutchShotEffect()
    {
        ClutchHandler clutchHandler                             = ClutchHandler.instance;
        clutchHandler.RegisterLightTarget(ClutchLight.TARGET_TYPE.PLAYER, _playerObj.transform);
        clutchHandler.RegisterLightTarget(ClutchLight.TARGET_TYPE.HOOP, HoopsManager.instance.GetHoopTransform(0));

        gameObject.BroadcastMessage("ClutchEffectStarted", SendMessageOptions.DontRequireReceiver);
    }

    public void                          StartClutchShot()
    {
        gameObject.BroadcastMessage("ClutchStarted", SendMessageOptions.DontRequireReceiver);
    }

    public void                          InputDown()
    {
        gameObject.BroadcastMessage("OnInputDown", SendMessageOptions.DontRequireReceiver);
    }

    public void                          SetClothSettings(bool enable)
    {
        GraphicsSettings.SetClothSettings(transform, enable);
    }
}
